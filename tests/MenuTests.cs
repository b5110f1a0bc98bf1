/*
 * Drives the menu side of the game one scene at a time: the splash, the intro, the main menu
 * options, music and sound effects, the map's modes and chapters, level buttons, trophies,
 * progress reset, the bloomstone cutscene, the ending and the preferences store. Most tests build
 * a bare scene through Open, whose callback runs when the scene loads and fills the fields or
 * locals the test then inspects. Other tests load the scenes that Scenes.RegisterAll provides. Map
 * fills modes, back, chapters and levels, so a test must call it before touching them. State
 * handed between screens is checked through the preferences, read back by fresh Prefs() instances.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = LevelSelectBack.State;

public class MenuTests : World
{
	/// <summary>
	/// These fields are filled by Map while the map scene is built, and stay null in tests that
	/// never call it.
	/// </summary>
	GameModeManager modes;
	LevelSelectBack back;
	GameObject chapters;
	/// <summary>
	/// Level panels of the four chapters, with index 0 for chapter1.
	/// </summary>
	GameObject[] levels = new GameObject[4];

	/// <summary>Builds a scene as the host would, loads it and runs the frame its scripts start in.</summary>
	static void Open(string scene, Action build)
	{
		// The build callback runs at load time, so anything it assigns to captured locals exists
		// only after Open returns.
		Engine.RegisterScene(scene, build);
		Application.LoadLevel(scene);
		Engine.Step();
		Engine.Step();
	}

	/// <summary>
	/// The cast assumes a UI object whose transform is a RectTransform.
	/// </summary>
	static Vector2 At(GameObject ui) { return ((RectTransform)ui.transform).anchoredPosition; }

	/// <summary>
	/// Panels start hidden at (x, 0): the seasonal ones at 1000, the story and level panels at 0.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, float x)
	{
		GameObject panel = Scenes.Ui(name, parent, x, 0);
		panel.SetActive(false);
		return panel;
	}

	static Toggle Toggle(string name, GameObject parent) { return Scenes.Ui(name, parent).AddComponent<Toggle>(); }

	/// <summary>
	/// The "map" scene: the mode picker, each mode's level panel ("Panel Chapters" for the story),
	/// the four chapter buttons with their lock sprites and level panels, and the back button.
	/// </summary>
	void Map(bool level1Enabled = true)
	{
		Open("map", () => {
			GameObject canvas = Scenes.Ui("Canvas", null);
			// level1Enabled feeds the level 1 button; the chapter test turns it off so chapter 1
			// stays locked.
			Scenes.Ui("button_level1", canvas).AddComponent<LevelSelect>().levelEnabled = level1Enabled;
			GameObject button = Scenes.Ui("back_button", canvas);
			back = button.AddComponent<LevelSelectBack>();
			// The click is wired through a Button, so BackClick reaches the back handler the way a
			// player's click would.
			button.AddComponent<Button>().onClick.AddListener(back.OnClick);
			modes = Scenes.Obj("GameModeManager").AddComponent<GameModeManager>();
			modes.gameModeSelector = Scenes.Ui("Panel GameModes", canvas);
			modes.storyLevels = chapters = Panel("Panel Chapters", canvas, 0);
			chapters.AddComponent<ChapterManager>();
			modes.halloweenLevels = Panel("Panel Halloween", canvas, 1000);
			modes.christmasLevels = Panel("Panel Christmas", canvas, 1000);
			modes.easterLevels = Panel("Panel Easter", canvas, 1000);
			modes.customLevels = Panel("Panel Custom", canvas, 1000);
			// The level panels are made first so that each chapter button below can be handed all
			// four.
			for (int i = 0; i < 4; i++) levels[i] = Panel("Panel Levels" + (i + 1), canvas, 0);
			for (int i = 1; i <= 4; i++) {
				GameObject chapter = Scenes.Ui("chapter" + i + "_button", chapters);
				Scenes.Ui("sprite_lock", chapter).AddComponent<Image>();
				// Each chapter button has its own name but holds all four level panels.
				ChapterSelect select = chapter.AddComponent<ChapterSelect>();
				select.chapterName = "chapter" + i;
				select.panelDialogChapter1 = levels[0];
				select.panelDialogChapter2 = levels[1];
				select.panelDialogChapter3 = levels[2];
				select.panelDialogChapter4 = levels[3];
			}
		});
	}

	static ChapterSelect Chapter(int i) { return GameObject.Find("chapter" + i + "_button").GetComponent<ChapterSelect>(); }
	/// <summary>
	/// A lock counts as shown whenever its image is not fully transparent.
	/// </summary>
	static bool Locked(int i) { return GameObject.Find("chapter" + i + "_button/sprite_lock").GetComponent<Image>().color.a > 0; }
	static void BackClick() { GameObject.Find("back_button").GetComponent<Button>().onClick.Invoke(); }

	[Fact]
	public void FirstLaunchGoesFullscreenCopiesTheLevelsAndOpensTheMenuAfterThreeSeconds()
	{
		// These three are the only level sources in the streaming folder here.
		string[] shipped = { "level100", "halloween15", "christmas15" };
		foreach (string name in shipped) WriteLevel(name, 60);
		Scenes.RegisterAll();
		Application.LoadLevel("splash");
		// The splash reaches the main menu no sooner than three seconds. A first launch saves
		// FullscreenOn as 1 and makes the screen fullscreen.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "mainmenu", 5));
		Assert.True(Time.time >= 3f);
		Assert.Equal(1, Prefs().GetInt("FullscreenOn"));
		Assert.True(Screen.fullScreen);
		// The other 127 names have no source here, and leave no empty copy.
		string copies = Path.Combine(persistent, "Levels");
		Assert.Equal(shipped.Length, Directory.GetFiles(copies).Length);
		// Each copy must match its source text exactly.
		foreach (string name in shipped) Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Levels", name + ".json")), File.ReadAllText(Path.Combine(copies, name + ".json")));
	}

	[Fact]
	public void LaterLaunchStaysWindowedCopiesNothingAndSkipsTheIntro()
	{
		// With windowed mode saved, the intro already seen and a Levels folder already present,
		// the splash turns fullscreen off even though the screen started fullscreen, and it copies
		// nothing.
		Prefs().SetInt("FullscreenOn", 0);
		Prefs().SetInt("introShow", 1);
		Directory.CreateDirectory(Path.Combine(persistent, "Levels"));
		Screen.fullScreen = true;
		Scenes.RegisterAll();
		Application.LoadLevel("splash");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "mainmenu", 5));
		Assert.True(Time.time >= 3f);
		Assert.False(Screen.fullScreen);
		Assert.Empty(Directory.GetFiles(Path.Combine(persistent, "Levels")));

		// Because introShow is saved, the intro goes straight on to the map.
		Open("intro", () => Scenes.Obj("IntroManager").AddComponent<IntroManager>());
		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void IntroStaysOnFirstRunAndSkipOpensTheMap()
	{
		// On first run the intro is still showing after a second and saves introShow as 1, which
		// is what the later launch checks for.
		Open("intro", () => Scenes.Obj("IntroManager").AddComponent<IntroManager>());
		Engine.Run(1);
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.Equal(1, Prefs().GetInt("introShow"));
		GameObject.Find("IntroManager").GetComponent<IntroManager>().OnSkipIntro();
		Engine.Step();
		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsShowSavedTogglesSaveThemAndSlideWithTheCredits()
	{
		// MusicOn is saved as 1 and SoundOn never, so showing the options turns the music toggle
		// on and leaves the sound toggle off.
		Prefs().SetInt("MusicOn", 1);
		OptionsManager options = null;
		CreditsManager credits = null;
		Open("mainmenu", () => {
			GameObject canvas = Scenes.Ui("Canvas", null);
			options = Scenes.Ui("Panel Options", canvas, 0, -800).AddComponent<OptionsManager>();
			options.toogleMusic = Toggle("toggle music", options.gameObject).gameObject;
			options.toogleSound = Toggle("toggle sound", options.gameObject).gameObject;
			options.creditsPanel = Scenes.Ui("Panel Credits", canvas, 0, -800);
			credits = Scenes.Ui("Panel About", canvas, -2000, 0).AddComponent<CreditsManager>();
		});
		// Three slides started together all reach the origin within 1.1 s.
		options.OnShow();
		options.OnShowCredits();
		credits.OnShow();
		Engine.Run(1.1f);
		Assert.True(OptionsManager.optionsOpen);
		Assert.Equal(Vector2.zero, At(options.gameObject));
		Assert.Equal(Vector2.zero, At(options.creditsPanel));
		Assert.Equal(Vector2.zero, At(credits.gameObject));
		Toggle music = options.toogleMusic.GetComponent<Toggle>(), sound = options.toogleSound.GetComponent<Toggle>();
		Assert.True(music.isOn);
		Assert.False(sound.isOn);

		// Each handler reads its toggle's current state and saves it as 1 for on and 0 for off.
		music.isOn = false;
		options.OnSetMusic();
		sound.isOn = true;
		options.OnSetSound();
		Assert.Equal(0, Prefs().GetInt("MusicOn"));
		Assert.Equal(1, Prefs().GetInt("SoundOn"));

		// Hiding sends each panel back to where the scene placed it and clears the static
		// optionsOpen flag.
		options.OnHide();
		options.OnHideCredits();
		credits.OnHide();
		Engine.Run(1.1f);
		Assert.False(OptionsManager.optionsOpen);
		Assert.Equal(new Vector2(0, -800), At(options.gameObject));
		Assert.Equal(new Vector2(0, -800), At(options.creditsPanel));
		Assert.Equal(new Vector2(-2000, 0), At(credits.gameObject));
	}

	[Fact]
	public void MusicPlaysOneOfThreeClipsFollowsMusicOnAndChainsClips()
	{
		Prefs().SetInt("MusicOn", 1);
		RandomMusicPlay music = null;
		Open("level", () => {
			GameObject go = Scenes.Obj("MusicManager");
			go.AddComponent<AudioSource>();
			music = go.AddComponent<RandomMusicPlay>();
			music.music1 = Scenes.Clip("music1", 1);
			music.music2 = Scenes.Clip("music2", 1);
			music.music3 = Scenes.Clip("music3", 1);
		});
		AudioSource source = music.GetComponent<AudioSource>();
		Assert.Contains(source.clip, new[] { music.music1, music.music2, music.music3 });
		Assert.True(source.isPlaying);
		Assert.Equal(1, source.volume);
		// Saved by another instance, as another screen saves it.
		Prefs().SetInt("MusicOn", 0);
		Engine.Step();
		Assert.Equal(0, source.volume);
		// The source is still playing after 1.5 s: turning music off drops the volume to 0 without
		// stopping playback.
		Engine.Run(1.5f);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void EachSoundMessagePlaysDropAndTeleportOnlyOnASilentSource()
	{
		SFX sfx = null;
		Open("level", () => sfx = Scenes.SoundEffects(Scenes.Obj("SFX")));
		AudioSource source = sfx.GetComponent<AudioSource>();
		// Nineteen messages, each sent after 0.6 s of silence, and every one must start the
		// source.
		foreach (string fx in new[] { "slide", "connect", "drop", "crumble", "gray", "magnet button", "magnet on", "magnet off", "mud", "spike",
			"teleport", "trophy", "dialog drop", "block button", "bloomstone", "star one", "star two", "star three", "bomb" }) {
			Engine.Run(0.6f);
			Assert.False(source.isPlaying);
			Messenger.Broadcast("sfx " + fx);
			Assert.True(source.isPlaying, fx);
		}
		// Sent while the bomb sound is still playing, sfx drop loads the teleport clip; after 0.6
		// s of silence the same message loads the drop clip.
		Messenger.Broadcast("sfx drop");
		Assert.Same(sfx.teleportInOutFX, source.clip);
		Engine.Run(0.6f);
		Messenger.Broadcast("sfx drop");
		Assert.Same(sfx.dropFX, source.clip);
	}

	[Fact]
	public void MusicAndSoundSettingsAreOffAtZeroOnAtOneAndOtherValuesKeepTheVolume()
	{
		// The scene's scripts share this first instance, as FindObjectOfType finds it.
		PHreferences prefs = Prefs();
		// Both settings start at 2, against volumes of 0.4 set in the scene.
		prefs.SetInt("MusicOn", 2);
		prefs.SetInt("SoundOn", 2);
		OptionsManager options = null;
		AudioSource music = null, sound = null;
		Open("level", () => {
			options = Scenes.Ui("Panel Options", Scenes.Ui("Canvas", null), 0, -800).AddComponent<OptionsManager>();
			options.toogleMusic = Toggle("toggle music", options.gameObject).gameObject;
			options.toogleSound = Toggle("toggle sound", options.gameObject).gameObject;
			GameObject go = Scenes.Obj("MusicManager");
			music = go.AddComponent<AudioSource>();
			music.volume = 0.4f;
			go.AddComponent<RandomMusicPlay>().music1 = Scenes.Clip("music1", 60);
			sound = Scenes.SoundEffects(Scenes.Obj("SFX")).GetComponent<AudioSource>();
			sound.volume = 0.4f;
		});
		// 2 leaves the volume as found, 0 sets it to 0 and 1 sets it to 1, so the final 2 keeps
		// the 1 left by the pass before. The toggles show on for any non-zero value.
		foreach (var (value, volume) in new[] { (2, 0.4f), (0, 0f), (1, 1f), (2, 1f) }) {
			prefs.SetInt("MusicOn", value);
			prefs.SetInt("SoundOn", value);
			Engine.Step();
			options.OnShow();
			Assert.Equal(volume, music.volume);
			Assert.Equal(volume, sound.volume);
			Assert.Equal(value != 0, options.toogleMusic.GetComponent<Toggle>().isOn);
			Assert.Equal(value != 0, options.toogleSound.GetComponent<Toggle>().isOn);
		}
	}

	[Fact]
	public void StoryModeIsStoredShowsTheChaptersAndTheBackButtonClosesThem()
	{
		Map();
		// Choosing the story saves GameMode as story, swaps the mode picker for the chapters and
		// sets the back button to leave them.
		modes.OnStoryLevels();
		Assert.Equal("story", Prefs().GetString("GameMode"));
		Assert.True(chapters.activeSelf);
		Assert.False(modes.gameModeSelector.activeSelf);
		Assert.Equal(State.OnChapterSelect, back.buttonState);
		BackClick();
		Assert.False(chapters.activeSelf);
		Assert.True(modes.gameModeSelector.activeSelf);
	}

	[Fact]
	public void EachSeasonalModeStoresItsNameSlidesInAndItsBackStateClosesIt()
	{
		Map();
		// Each seasonal mode saves its name and slides its panel from x 1000 to the origin in 1.1
		// s. Back returns the panel to 1000, hides it and brings the picker back.
		foreach (var (open, mode, state, panel) in new (Action, string, State, GameObject)[] {
			(modes.OnHalloween, "halloween", State.OnHalloweenSelect, modes.halloweenLevels),
			(modes.OnChristmas, "christmas", State.OnChristmasSelect, modes.christmasLevels),
			(modes.OnEaster, "easter", State.OnEasterSelect, modes.easterLevels),
			(modes.OnCustom, "custom", State.OnCustomSelect, modes.customLevels) }) {
			open();
			Engine.Run(1.1f);
			Assert.Equal(mode, Prefs().GetString("GameMode"));
			Assert.Equal(state, back.buttonState);
			Assert.True(panel.activeSelf);
			Assert.False(modes.gameModeSelector.activeSelf);
			Assert.Equal(Vector2.zero, At(panel));
			BackClick();
			Engine.Run(1.1f);
			Assert.False(panel.activeSelf);
			Assert.True(modes.gameModeSelector.activeSelf);
			Assert.Equal(new Vector2(1000, 0), At(panel));
		}
	}

	[Fact]
	public void BackButtonLeavesAChaptersLevelsForTheChaptersThenTheModePicker()
	{
		Map();
		modes.OnStoryLevels();
		Engine.Step();
		// Opening chapter 1's levels pushes the chapter panel out to x 1000.
		Chapter(1).OnClick();
		Engine.Run(1.1f);
		Assert.True(levels[0].activeSelf);
		Assert.Equal(State.OnLevelSelect1, back.buttonState);
		Assert.Equal(new Vector2(1000, 0), At(chapters));

		// The first back slides the chapters in again. The second leaves them for the picker at
		// once, with no wait.
		BackClick();
		Engine.Run(1.1f);
		Assert.Equal(Vector2.zero, At(chapters));
		Assert.Equal(State.OnChapterSelect, back.buttonState);
		Assert.True(chapters.activeSelf);

		BackClick();
		Assert.False(chapters.activeSelf);
		Assert.True(modes.gameModeSelector.activeSelf);
	}

	[Fact]
	public void ChaptersOpenFromLevelOneAndTheirFirstLevelsAndLockedOnesIgnoreClicks()
	{
		// Chapter 2 is unlocked by level26Status 1, and chapter 3 stays locked with level51Status
		// 0. With the level 1 button disabled, chapter 1 is locked too, and chapter 4 has no
		// status saved.
		Prefs().SetInt("level26Status", 1);
		Prefs().SetInt("level51Status", 0);
		Map(level1Enabled: false);
		modes.OnStoryLevels();
		Engine.Step();
		Assert.Equal(new[] { true, false, true, true }, new[] { Locked(1), Locked(2), Locked(3), Locked(4) });

		// Clicks on locked chapters open nothing and leave the back state and the chapter panel as
		// they were.
		Chapter(1).OnClick();
		Chapter(3).OnClick();
		Engine.Run(1.1f);
		Assert.DoesNotContain(levels, panel => panel.activeSelf);
		Assert.Equal(State.OnChapterSelect, back.buttonState);
		Assert.Equal(Vector2.zero, At(chapters));

		Chapter(2).OnClick();
		Engine.Run(1.1f);
		Assert.True(levels[1].activeSelf);
		Assert.Equal(State.OnLevelSelect2, back.buttonState);
		Assert.Equal(new Vector2(1000, 0), At(chapters));

		// Opening the levels saves status 1 up to level99 and leaves level100 unsaved.
		chapters.GetComponent<ChapterManager>().OnOpenLevels();
		Assert.Equal(1, Prefs().GetInt("level99Status"));
		Assert.False(Prefs().HasKey("level100Status"));
		// The back to mmenu message loads the main menu.
		Messenger.Broadcast("back to mmenu");
		Engine.Step();
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelButtonStoresItsLevelAndOpensTheLevelSceneButBloomstoneOpensDirectly()
	{
		Scenes.RegisterAll();
		Application.LoadLevel("mainmenu");
		Engine.Step();
		// The bloomstone button loads its scene directly and stores no level.
		OnTouchLoad stone = Scenes.Obj("button_bloomstone").AddComponent<OnTouchLoad>();
		stone.levelToLoad = "bloomstone";
		stone.OnClick();
		Engine.Step();
		Assert.Equal("bloomstone", Application.loadedLevelName);
		Assert.False(Prefs().HasKey("LevelToLoad"));

		Application.LoadLevel("mainmenu");
		Engine.Step();
		// The main menu's level 1 button, from the registered scene, stores level1 and opens the
		// level scene.
		GameObject.Find("button_level1").GetComponent<Button>().onClick.Invoke();
		Engine.Step();
		Assert.Equal("level", Application.loadedLevelName);
		Assert.Equal("level1", Prefs().GetString("LevelToLoad"));

		OnTouchLoad finished = Scenes.Obj("button_mode_finished").AddComponent<OnTouchLoad>();
		finished.levelToLoad = "mainmenu";
		// OnModeFinished loads its levelToLoad, which here is the main menu.
		finished.OnModeFinished();
		Engine.Step();
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void TrophyRoomShowsEarnedTrophiesInFullColour()
	{
		// Trophies saved as 1 turn white, while those saved as 0 or never saved keep the scene's
		// dim colour.
		Prefs().SetInt("trophyChildOfTime", 1);
		Prefs().SetInt("trophyFireRing", 1);
		Prefs().SetInt("trophyStarDog", 0);
		Color dim = new Color(0.3f, 0.3f, 0.3f, 0.5f);
		string[] trophies = { "child_of_time", "cup_of_sorrow", "black_sun", "fire_ring", "star_dog", "them_bones" };
		Open("trophies", () => {
			GameObject canvas = Scenes.Ui("Canvas", null);
			foreach (string name in trophies) Scenes.Ui(name, canvas).AddComponent<Image>().color = dim;
			Scenes.Obj("ShowTrophy").AddComponent<ShowTrophy>();
		});
		foreach (string name in trophies)
			Assert.Equal(name == "child_of_time" || name == "fire_ring" ? Color.white : dim, GameObject.Find(name).GetComponent<Image>().color);
	}

	[Fact]
	public void ResetProgressClearsLevelsOneTo100AndKeepsTheRest()
	{
		PHreferences prefs = Prefs();
		// The keys for levels 1, 99 and 100 are removed, and GameScore, which is not a level key,
		// stays.
		foreach (string key in new[] { "level1Status", "level1Stars", "level99Stars", "level100Status", "GameScore" }) prefs.SetInt(key, 3);
		Open("mainmenu", () => Scenes.Obj("ResetProgress").AddComponent<ResetProgress>());
		GameObject.Find("ResetProgress").SendMessage("OnYes");
		// Prefs is read again so the check covers what the store now holds.
		prefs = Prefs();
		Assert.False(prefs.HasKey("level1Status") || prefs.HasKey("level1Stars") || prefs.HasKey("level99Stars") || prefs.HasKey("level100Status"));
		Assert.Equal(3, prefs.GetInt("GameScore"));
	}

	/// <summary>The "bloomstone" scene: four parts whose animations last 1, 2, 3 and 4 seconds.</summary>
	static void Bloomstone()
	{
		Open("bloomstone", () => {
			Scenes.Obj("BloomstoneManager").AddComponent<BloomstoneManager>();
			for (int i = 1; i <= 4; i++) Scenes.Animated(Scenes.Obj("bloomstoneA_00" + i), "bloomstone_" + i + "part", i);
		});
	}

	static bool Playing(int part) { return GameObject.Find("bloomstoneA_00" + part).GetComponent<Animation>().IsPlaying("bloomstone_" + part + "part"); }

	[Fact]
	public void SecondBloomstonePlaysTwoPartsThenOpensLevel51()
	{
		// Counts the bloomstone sound, which plays once per visit.
		int sounds = 0;
		Messenger.AddListener("sfx bloomstone", () => sounds++);
		Prefs().SetInt("bloomstone", 2);
		Bloomstone();
		Assert.Equal(1, sounds);
		// A count of 2 plays parts 1 and 2 only.
		Assert.Equal(new[] { true, true, false, false }, new[] { Playing(1), Playing(2), Playing(3), Playing(4) });
		// The scene is still showing at 4.8 s and has moved on to level51 by 5.1 s.
		Engine.Run(4.8f);
		Assert.Equal("bloomstone", Application.loadedLevelName);
		Engine.Run(0.3f);
		Assert.Equal("level", Application.loadedLevelName);
		Assert.Equal("level51", Prefs().GetString("LevelToLoad"));
	}

	[Fact]
	public void BloomstoneCountPicksLevel26Level76TheEndingOrNothing()
	{
		PHreferences prefs = Prefs();
		// Count 1 opens level26, 3 opens level76 and 4 opens the ending. Count 5 and an unsaved
		// count stay in the scene after 15 s with no level stored.
		foreach (var (count, scene, level) in new[] { (1, "level", "level26"), (3, "level", "level76"), (4, "endgame", ""), (5, "bloomstone", ""), (-1, "bloomstone", "") }) {
			// Blanking LevelToLoad on each pass keeps a level stored by the previous pass from
			// satisfying the check.
			prefs.SetString("LevelToLoad", "");
			if (count < 0) prefs.DeleteKey("bloomstone");
			else prefs.SetInt("bloomstone", count);
			Bloomstone();
			Engine.Run(15);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(level, Prefs().GetString("LevelToLoad"));
		}
	}

	[Fact]
	public void EndOfGameReturnsToTheMainMenu()
	{
		Open("endgame", () => Scenes.Obj("EndGame").AddComponent<EndGame>());
		// OnEndGame loads the main menu in one step.
		GameObject.Find("EndGame").SendMessage("OnEndGame");
		Engine.Step();
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void PreferencesKeepTypedValuesInTheirFileForANewInstance()
	{
		PHreferences prefs = Prefs();
		// The second SetInt replaces the first.
		prefs.SetInt("GameScore", 120);
		prefs.SetInt("GameScore", 150);
		prefs.SetBool("seen", true);
		prefs.SetFloat("speed", 0.5f);
		prefs.SetString("GameMode", "easter");
		prefs.SetInt("tutorial1", 1);
		prefs.DeleteKey("tutorial1");
		// Deleting a key that was never saved is allowed.
		prefs.DeleteKey("never saved");

		// A fresh instance reads back what the first one saved.
		PHreferences read = Prefs();
		Assert.Equal(150, read.GetInt("GameScore"));
		Assert.True(read.GetBool("seen"));
		Assert.Equal(0.5f, read.GetFloat("speed"));
		Assert.Equal("easter", read.GetString("GameMode"));
		Assert.False(read.HasKey("tutorial1"));
		// A missing int reads as 0 by default, or -1 when asked with the second argument true; a
		// missing string reads as empty and a missing bool as false.
		Assert.Equal(0, read.GetInt("tutorial1"));
		Assert.Equal(-1, read.GetInt("tutorial1", true));
		Assert.Equal("", read.GetString("missing"));
		Assert.False(read.GetBool("missing"));
		// The values are stored in prefs.json in the persistent folder.
		Assert.True(File.Exists(Path.Combine(persistent, "prefs.json")));
	}
}
