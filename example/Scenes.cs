// The host's part of the game: what Unity's scenes and prefabs would hold, made as plain objects on
// the Unity stand-in, named as the scripts look them up, with the inspector fields set.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder adds its name to visited and then creates its objects. RegisterAll hands the
/// builders to Engine under the names Application.LoadLevel is called with, and LevelPrefabs
/// registers the prefabs that the level scripts instantiate by name.
/// </summary>
public static class Scenes
{
	/// <summary>The scenes loaded so far, in order.</summary>
	public static readonly List<string> visited = new List<string>();

	/// <summary>Points the data folders at persistent (the player's own) and the repository's StreamingAssets.</summary>
	public static void SetDataPaths(string persistent)
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "StreamingAssets"))) root = Path.GetDirectoryName(root);
		Engine.SetDataPaths(persistent, Path.Combine(root, "StreamingAssets"), root);
	}

	public static void RegisterAll()
	{
		// Clearing first keeps visited to the scenes of this run when RegisterAll is called again.
		visited.Clear();
		Engine.RegisterScene("splash", Splash);
		Engine.RegisterScene("mainmenu", MainMenu);
		Engine.RegisterScene("level", Level);
		LevelPrefabs();
	}

	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the new object's local transform values instead of adjusting them to
		// hold its world position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A UI object: its transform is a RectTransform at the anchored position given.</summary>
	public static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return go;
	}

	public static AudioClip Clip(string name, float seconds)
	{
		// The clip is mono at 44100 samples a second, so a length in seconds gives that many
		// seconds times 44100 samples: 60 gives 2,646,000 and 0.5 gives 22,050.
		AudioClip clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		clip.name = name;
		return clip;
	}

	public static Animation Animated(GameObject go, string clipName, float seconds)
	{
		Animation animation = go.AddComponent<Animation>();
		// The clip is stored under its own name, so playing the animation by that name finds it.
		animation.AddClip(new AnimationClip { name = clipName, length = seconds }, clipName);
		return animation;
	}

	static void Splash()
	{
		visited.Add("splash");
		Obj("SplashManager").AddComponent<SplashManager>();
	}

	static void MainMenu()
	{
		visited.Add("mainmenu");
		Obj("AdsManager").AddComponent<AdsManager>();
		Obj("SocialManager").AddComponent<SocialManager>();
		GameObject canvas = Ui("Canvas", null);
		GameObject button = Ui("button_level1", canvas);
		OnTouchLoad load = button.AddComponent<OnTouchLoad>();
		load.levelToLoad = "level1";
		button.AddComponent<LevelSelect>().levelEnabled = true;
		// The click goes to OnTouchLoad.OnClick, so invoking onClick takes the same path a
		// player's tap would, with levelToLoad set to level1.
		button.AddComponent<Button>().onClick.AddListener(load.OnClick);
	}

	/// <summary>The "level" scene: everything GameManager, HUDTimer and the blocks look up.</summary>
	public static void Level()
	{
		visited.Add("level");
		GameObject canvas = Ui("Canvas", null);
		GameObject gameManagerObject = Obj("GameManager");
		GameManager gameManager = gameManagerObject.AddComponent<GameManager>();
		gameManagerObject.AddComponent<CheatCode>();
		// Each chapter and event background that GameManager refers to exists here as one empty
		// object.
		gameManager.chapter1Back = Obj("background chapter1");
		gameManager.chapter2Back = Obj("background chapter2");
		gameManager.chapter3Back = Obj("background chapter3");
		gameManager.chapter4Back = Obj("background chapter4");
		gameManager.halloweenBack = Obj("background halloween");
		gameManager.christmasBack = Obj("background christmas");
		gameManager.easterBack = Obj("background easter");
		gameManager.customBack = Obj("background custom");

		GameObject music = Obj("MusicManager");
		music.AddComponent<AudioSource>();
		RandomMusicPlay musicPlay = music.AddComponent<RandomMusicPlay>();
		musicPlay.music1 = Clip("music1", 60);
		musicPlay.music2 = Clip("music2", 60);
		musicPlay.music3 = Clip("music3", 60);
		SoundEffects(Obj("SFX"));

		Ui("scorehud", canvas).AddComponent<Text>();
		GameObject timer = Ui("timer", canvas);
		timer.AddComponent<Text>();
		timer.AddComponent<HUDTimer>();
		Ui("level_number", Ui("PanelPause", canvas, 0, -600)).AddComponent<Text>();
		Ui("PanelRetry", canvas, 0, -800);
		Ui("PanelTimeIsUp", canvas, 0, -800);
		Ui("Panel_Tutorials", canvas, 0, -1000);
		GameObject score = Ui("Panel Dialog Score", canvas, 0, 1874);
		Ui("Score Number", score).AddComponent<Text>();
		Ui("Time Number", score).AddComponent<Text>();
		// There are three stars, star1 to star3, each with a half-second star animation and a
		// child Image named star that starts hidden.
		for (int i = 1; i <= 3; i++) {
			GameObject star = Ui("star" + i, score);
			Animated(star, "star", 0.5f);
			Ui("star", star).AddComponent<Image>().enabled = false;
		}
		GameObject hud = Ui("Panel HUD", canvas);
		// Pause and zoom clicks call the GameManager created above directly.
		Ui("Button pause", hud).AddComponent<Button>().onClick.AddListener(gameManager.OnPause);
		Ui("Button zoom", hud).AddComponent<Button>().onClick.AddListener(gameManager.OnZoomClick);

		GameObject camera = Obj("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(1, 2, -15);
		camera.AddComponent<Camera>();
		CameraPan pan = camera.AddComponent<CameraPan>();
		pan.speed = 0.1f;
		pan.minimumX = -5; pan.maximumX = 10; pan.minimumY = -5; pan.maximumY = 10;
		camera.AddComponent<CameraZoom>();
		camera.AddComponent<ShakeCamera>();
		// Switched on during tutorials, it stands in front of the level and takes the clicks.
		BoxCollider blocker = camera.AddComponent<BoxCollider>();
		// The collider is a 100 by 100 slab, 0.1 thick, centred one unit ahead along the camera's
		// local z, and the camera sits at z -15; it starts disabled so that clicks reach the
		// level.
		blocker.center = new Vector3(0, 0, 1);
		blocker.size = new Vector3(100, 100, 0.1f);
		blocker.enabled = false;
		Obj("ttpos");
	}

	public static SFX SoundEffects(GameObject go)
	{
		go.AddComponent<AudioSource>();
		SFX sfx = go.AddComponent<SFX>();
		// Every public AudioClip field of SFX gets a half-second clip named after the field;
		// fields of other types are left unset.
		foreach (var field in typeof(SFX).GetFields())
			if (field.FieldType == typeof(AudioClip)) field.SetValue(sfx, Clip(field.Name, 0.5f));
		return sfx;
	}

	/// <summary>A static tile: a unit box tagged "static".</summary>
	public static GameObject Tile(string name)
	{
		return Engine.RegisterPrefab(name, go => {
			go.tag = "static";
			go.AddComponent<BoxCollider>();
		});
	}

	/// <summary>A block: a unit box tagged "dynamic" with CheckElement.</summary>
	public static GameObject Block(string name)
	{
		return Engine.RegisterPrefab(name, go => {
			go.tag = "dynamic";
			go.AddComponent<BoxCollider>();
			// The explosion prefab is registered at the top of LevelPrefabs, ahead of the blocks
			// whose setup loads it through Resources.Load.
			go.AddComponent<CheckElement>().explosion = Resources.Load("explosion") as GameObject;
		});
	}

	public static readonly string[] tutorials = { "tutorial_lvl1", "tutorial_lvl2", "tutorial_lvl4", "tutorial_lvl14", "tutorial_lvl16", "tutorial_lvl22", "tutorial_lvl27", "tutorial_lvl56", "tutorial_lvl62" };
	public static readonly string[] trophies = { "trophie_child_of_time", "trophie_star_dog", "trophie_them_bones", "trophie_cup_of_sorrow", "trophie_black_sun", "trophie_fire_ring" };

	public static void LevelPrefabs()
	{
		Engine.RegisterPrefab("explosion", go => go.AddComponent<ParticleSystem>());
		Engine.RegisterPrefab("elemselector", go => go.tag = "marker");
		Tile("tile_1x1");
		foreach (string name in new[] { "bone", "skull", "coin", "stone" }) Block(name);
		foreach (string name in tutorials)
			Engine.RegisterPrefab(name, go => Animated(Obj("animation", go), name, 3f));
		foreach (string name in trophies)
			Engine.RegisterPrefab(name, go => {
				go.tag = "achievement";
				go.AddComponent<RectTransform>();
			});
	}
}
