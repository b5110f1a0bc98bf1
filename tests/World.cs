// Test helper: each test gets a fresh stand-in world, its own persistent data folder, an empty
// messenger and reset outside services; the game's scenes come from the example's builders.
using System;
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Advertisements;

public abstract class World : IDisposable
{
	protected readonly string persistent;

	protected World()
	{
		persistent = Path.Combine(Path.GetTempPath(), "puzzle-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(persistent);
		Engine.echo = false;
		Clear();
		Scenes.SetDataPaths(persistent);
	}

	static void Clear()
	{
		Engine.Reset();
		MessengerInternal.eventTable.Clear();
		Advertisement.ResetStandIn();
		SteamUserStats.ClearStandIn();
		Social.reports.Clear();
		GameManager.levelFailed = false;
	}

	public void Dispose()
	{
		Clear();
		Directory.Delete(persistent, true);
	}

	/// <summary>The saved preferences as a new instance reads them from disk.</summary>
	protected static PHreferences Prefs()
	{
		PHreferences prefs = ScriptableObject.CreateInstance<PHreferences>();
		prefs.LoadPHreferences();
		return prefs;
	}

	/// <summary>
	/// Writes a level file in the shape LevelEditor saves, in a StreamingAssets folder of the test's
	/// own; tiles are (prefab name, x, y).
	/// </summary>
	protected void WriteLevel(string name, int time, params (string tile, float x, float y)[] tiles)
	{
		string streaming = Path.Combine(persistent, "StreamingAssets");
		Directory.CreateDirectory(Path.Combine(streaming, "Levels"));
		Engine.SetDataPaths(persistent, streaming, persistent);
		var level = new LevelEditor.SaveLevelTiles { LevelName = name, LevelAuthor = "", LevelTime = time.ToString(), tilesList = new System.Collections.Generic.List<LevelEditor.Tile>() };
		foreach (var t in tiles) level.tilesList.Add(new LevelEditor.Tile { tileName = t.tile, posX = t.x, posY = t.y });
		File.WriteAllText(Path.Combine(streaming, "Levels", name + ".json"), Newtonsoft.Json.JsonConvert.SerializeObject(level));
	}

	/// <summary>Presses the mouse on world point from, drags to world point to over a few frames, and releases.</summary>
	protected static void Swipe(Vector3 from, Vector3 to)
	{
		Camera camera = Camera.main;
		Input.mousePosition = camera.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.mousePosition = camera.WorldToScreenPoint(to);
		Engine.Run(0.1f);
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	/// <summary>A mouse click at a world point.</summary>
	protected static void Click(Vector3 at)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(at);
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}
}
