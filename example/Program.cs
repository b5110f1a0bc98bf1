// Starts the game as Unity would: loads the first scene ("splash") and runs the frame loop, then
// plays level1 as a player would: clicks the level button, waits out the tutorial, and swipes the
// left block onto its match with the mouse.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		// A fresh folder under the temp path, made unique for each run by a GUID, holds the saved
		// player data, so a run starts with no earlier progress; the finally block deletes it
		// however Main returns.
		string persistent = Path.Combine(Path.GetTempPath(), "puzzle-example-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(persistent);
		try {
			Engine.echo = false;
			Engine.Reset();
			Scenes.SetDataPaths(persistent);
			Scenes.RegisterAll();

			Application.LoadLevel("splash");
			// RunUntil reports false when the condition has not become true within its limit, and
			// each failed wait ends the run through Fail with exit code 1.
			if (!Engine.RunUntil(() => Application.loadedLevelName == "mainmenu", 10)) return Fail("the main menu did not open");
			GameObject.Find("button_level1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			if (!Engine.RunUntil(() => Application.loadedLevelName == "level", 1)) return Fail("the level did not open");
			// The 3.5 outlasts the 3-second animations that Scenes gives the tutorial prefabs.
			Engine.Run(3.5f);

			Camera camera = Camera.main;
			GameObject left = null;
			// The block with the smallest world x wins; on a tie the first one found stays.
			foreach (GameObject block in GameObject.FindGameObjectsWithTag("dynamic"))
				if (left == null || block.transform.position.x < left.transform.position.x) left = block;
			Input.mousePosition = camera.WorldToScreenPoint(left.transform.position);
			Input.SetMouseButton(0, true);
			// One step with the button held at the block's own screen point lets the press
			// register there before the pointer moves 1.5 world units to the right.
			Engine.Step();
			Input.mousePosition = camera.WorldToScreenPoint(left.transform.position + new Vector3(1.5f, 0, 0));
			Engine.Run(0.2f);
			Input.SetMouseButton(0, false);
			Engine.Step();

			GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
			if (!Engine.RunUntil(() => gameManager.dialogFinished, 5)) return Fail("the level was not finished");
			Engine.Run(4f);

			PHreferences prefs = ScriptableObject.CreateInstance<PHreferences>();
			prefs.LoadPHreferences();
			Console.WriteLine("scenes: " + string.Join(" -> ", Scenes.visited));
			Console.WriteLine("seconds left: " + gameManager.levelTime);
			Console.WriteLine("GameScore: " + prefs.GetInt("GameScore"));
			Console.WriteLine("level1Stars: " + prefs.GetInt("level1Stars"));
			foreach (Exception e in Engine.exceptions) Console.WriteLine("script error: " + e.Message);
			// The exit code is 0 only when no script exception was recorded.
			return Engine.exceptions.Count == 0 ? 0 : 1;
		} finally {
			Directory.Delete(persistent, true);
		}
	}

	static int Fail(string what)
	{
		Console.WriteLine("failed: " + what);
		foreach (string line in Engine.log) if (!line.StartsWith("Log")) Console.WriteLine(line);
		return 1;
	}
}
