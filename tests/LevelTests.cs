// Playing a level in the "level" scene: start, countdown, tutorials, swipes and matches, the finish
// with its score, stars and trophies, next levels, pause, retry, zoom and pan, cheat codes, test play.
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The constructor registers every scene and records seven messages in heard, so the tests can
/// assert which sounds, shakes and retry dialogs fired, and in what order.
/// </summary>
public class LevelTests : World
{
	/// <summary>
	/// Names of the watched messages in arrival order; a message sent twice appears twice, which
	/// the slide counts below rely on.
	/// </summary>
	readonly List<string> heard = new List<string>();

	public LevelTests()
	{
		Scenes.RegisterAll();
		// foreach gives each pass its own m, so every lambda records the name it was subscribed
		// for.
		foreach (string m in new[] { "sfx slide", "sfx drop", "sfx connect", "camera shake", "sfx trophy", "sfx star three", "retry level dialog" })
			Messenger.AddListener(m, () => heard.Add(m));
	}

	/// <summary>Opens a level as the menus do (services kept from the menu, GameMode and LevelToLoad saved) and runs its first frame.</summary>
	static GameManager Play(string level, string mode = "story")
	{
		// Each service is created only when its instance is missing, so repeated Play calls reuse
		// the same ones, as a session coming from the menu would.
		if (SocialManager.instance == null) new GameObject("SocialManager").AddComponent<SocialManager>();
		if (AdsManager.instance == null) new GameObject("AdsManager").AddComponent<AdsManager>();
		Application.LoadLevel("map"); // back to the menus first, so the last level's scripts are gone
		Engine.Step();
		// The mode and level are saved before the level scene loads, because that scene takes them
		// from the preferences when it starts.
		PHreferences prefs = Prefs();
		prefs.SetString("GameMode", mode);
		prefs.SetString("LevelToLoad", level);
		Application.LoadLevel("level");
		Engine.Step();
		// The GameManager is looked up after the load's step, and one more step then runs its
		// first frame, so the board and timer exist on return.
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		Engine.Step();
		return gm;
	}

	/// <summary>A floor x=0..3 with a bone at 0 and a skull at 3: nothing to match, so it stays unfinished.</summary>
	void Board(string name, int time = 60)
	{
		WriteLevel(name, time, ("tile_1x1", 0, 0), ("tile_1x1", 1, 0), ("tile_1x1", 2, 0), ("tile_1x1", 3, 0), ("bone", 0, 1), ("skull", 3, 1));
	}

	/// <summary>
	/// Lays tiles at y=0 for each x from from to to inclusive, then appends the extra blocks;
	/// Floor(0, 3) gives four tiles at x 0, 1, 2 and 3. A from greater than to+1 gives Range a
	/// negative count, which throws.
	/// </summary>
	static (string, float, float)[] Floor(int from, int to, params (string, float, float)[] blocks)
	{
		return Enumerable.Range(from, to - from + 1).Select(x => ("tile_1x1", (float)x, 0f)).Concat(blocks).ToArray();
	}

	/// <summary>
	/// The text is handed to the game for the frame this step runs.
	/// </summary>
	static void Type(string text) { Input.inputString = text; Engine.Step(); }
	static string TextOf(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	static Vector2 Anchored(string path) { return GameObject.Find(path).GetComponent<RectTransform>().anchoredPosition; }
	static Vector3 At(float x, float y) { return new Vector3(x, y, 0); }
	/// <summary>
	/// Only blocks carry the dynamic tag and tiles do not: in the stone test a Floor of ten tiles
	/// plus six blocks counts 6. A cleared board therefore counts 0.
	/// </summary>
	static int Blocks() { return GameObject.FindGameObjectsWithTag("dynamic").Length; }
	/// <summary>
	/// Play loads the level once, so one Play gives 1, and a reload made by the game raises the
	/// count to 2.
	/// </summary>
	static int LevelLoads() { return Scenes.visited.Count(s => s == "level"); }

	[Fact]
	public void LevelStartBuildsTheBoardShowsItsBackgroundAndStartsTheTimer()
	{
		WriteLevel("level30", 90, ("tile_1x1", 0, 0), ("bone", 0, 1));
		GameManager gm = Play("level30");
		GameObject bone = GameObject.FindGameObjectWithTag("dynamic");
		Assert.Equal("bone", bone.name);
		Assert.Equal(At(0, 1), bone.transform.position);
		Assert.Equal(90, gm.levelMaxTime);
		// Opening a level marks its status key as 1.
		Assert.Equal(1, Prefs().GetInt("level30Status"));
		// 90 seconds less the 1.5 run and the frames Play stepped leaves 88 whole seconds, shown
		// as 01:28.
		Engine.Run(1.5f);
		Assert.Equal("01:28", TextOf("timer"));

		// Eight background names, of which each pass expects exactly one to be present.
		string[] backs = { "chapter1", "chapter2", "chapter3", "chapter4", "halloween", "christmas", "easter", "custom" };
		// Story backgrounds follow the chapter: level25 is still chapter1, level26 is already
		// chapter2, level75 is chapter3 and level100 is chapter4. The other modes use their own
		// background.
		foreach (var (mode, level, back) in new[] { ("story", "level25", "chapter1"), ("story", "level26", "chapter2"), ("story", "level75", "chapter3"),
			("story", "level100", "chapter4"), ("halloween", "halloween2", "halloween"), ("christmas", "christmas2", "christmas"), ("easter", "easter2", "easter"), ("custom", "custom2", "custom") }) {
			Play(level, mode);
			Assert.Equal(new[] { back }, backs.Where(b => GameObject.Find("background " + b) != null));
		}
	}

	[Fact]
	public void CountdownPausesResumesAndTimeUpReloadsTheLevelEvenIfTheBoardIsClearedAfter()
	{
		Board("level3", 5);
		Play("level3");
		Engine.Run(1f);
		Assert.Equal("00:03", TextOf("timer"));
		// While paused by message, the display stays at 00:03 for two seconds. After timer play
		// resumes it, the remaining seconds run out within 4.5 s.
		Messenger.Broadcast("timer paused");
		Engine.Run(2f);
		Assert.Equal("00:03", TextOf("timer"));
		Messenger.Broadcast("timer play");
		Assert.True(Engine.RunUntil(() => GameManager.levelFailed, 4.5f));
		// In the star test, typing phime finishes a level. Typed after the failure, it must not
		// turn the failure into a finish: the time-up panel shows, the score dialog stays at its
		// resting y of 1874 and no GameScore is saved.
		Type("phime");
		Engine.Run(1.2f);
		Assert.Equal(new Vector2(0, 0), Anchored("PanelTimeIsUp"));
		Assert.Equal(new Vector2(0, 1874), Anchored("Panel Dialog Score"));
		Assert.False(Prefs().HasKey("GameScore"));
		// About a second later the level reloads, which makes its second visit.
		Engine.Run(1f);
		Assert.Equal(2, LevelLoads());
	}

	[Fact]
	public void TutorialLocksTheControlsForItsClipOnlyTheFirstTime()
	{
		Board("level4");
		Play("level4");
		// The first play of level 4 runs its tutorial clip with pause and zoom disabled and the
		// camera collider on.
		Button pause = GameObject.Find("Panel HUD/Button pause").GetComponent<Button>();
		Assert.NotNull(GameObject.Find("tutorial_lvl4(Clone)"));
		Assert.False(pause.interactable);
		Assert.False(Camera.main.GetComponent<CameraZoom>().enabled);
		Assert.True(Camera.main.GetComponent<Collider>().enabled);
		// After 3.1 s the clip is gone and the timer still shows 00:59, so the 60-second countdown
		// waited for the clip. The controls come back and the collider goes off.
		Engine.Run(3.1f);
		Assert.Null(GameObject.Find("tutorial_lvl4(Clone)"));
		Assert.Equal("00:59", TextOf("timer"));
		Assert.True(pause.interactable && Camera.main.GetComponent<CameraPan>().enabled);
		Assert.False(Camera.main.GetComponent<Collider>().enabled);
		// The seen flag is kept under tutorial3. With it set, the second play shows no clip and
		// pause is usable at once.
		Assert.Equal(1, Prefs().GetInt("tutorial3"));

		Play("level4");
		Assert.Null(GameObject.Find("tutorial_lvl4(Clone)"));
		Assert.True(GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable);
	}

	[Fact]
	public void SwipeCountsFreeCellsDrawsMarkersStopsAtObstaclesAndFallsOffAnEdge()
	{
		// A wall at (4,1) ends the floor's run; the coin's ledge at 6 has a landing tile below cell 7.
		WriteLevel("level3", 60, Floor(0, 3, ("tile_1x1", 4, 1), ("skull", 0, 1), ("bone", 1, 1), ("tile_1x1", 6, 0), ("coin", 6, 1), ("tile_1x1", 7, -2)));
		Play("level3");
		GameObject skull = GameObject.Find("skull"), bone = GameObject.Find("bone"), coin = GameObject.Find("coin");
		// The bone at x=1 has the skull at x=0 on its left, so this swipe moves nothing and, as
		// the heard list at the end shows, plays no slide.
		Swipe(At(1, 1), At(-1, 1));
		Engine.Run(0.5f);
		Assert.Equal(At(1, 1), bone.transform.position);

		// This is a manual drag: press on the bone, hold it and move toward x=6. While the button
		// is held, markers stand at x 1, 2 and 3, with none at the wall's 4 or beyond.
		Input.mousePosition = Camera.main.WorldToScreenPoint(At(1, 1));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.mousePosition = Camera.main.WorldToScreenPoint(At(6, 1));
		Engine.Run(0.1f);
		Assert.Equal(new[] { 1f, 2f, 3f }, GameObject.FindGameObjectsWithTag("marker").Select(m => m.transform.position.x).OrderBy(x => x));
		// Release moves the bone to the last free cell, 3, and clears the markers. Because it
		// lands on floor, no drop sound is sent.
		Input.SetMouseButton(0, false);
		Engine.Run(0.5f);
		Assert.Equal(At(3, 1), bone.transform.position);
		Assert.Empty(GameObject.FindGameObjectsWithTag("marker"));
		Assert.DoesNotContain("sfx drop", heard);

		// The coin leaves the ledge at 6, passes into cell 7 and falls onto the tile at (7,-2),
		// coming to rest at (7,-1); the skull never moved. That makes two slides (the drag and the
		// coin) and one drop.
		Swipe(At(6, 1), At(9, 1));
		Engine.Run(1f);
		Assert.Equal(At(7, -1), coin.transform.position);
		Assert.Equal(At(0, 1), skull.transform.position);
		Assert.Equal(new[] { "sfx slide", "sfx slide", "sfx drop" }, heard);
	}

	[Fact]
	public void SlidingOntoItsTwinInTheShippedLevelOneRemovesBothWithPoints()
	{
		Play("level1");
		Engine.Run(3.5f);
		// The camera position is kept so the test can show that the shake moved it.
		Vector3 camera = Camera.main.transform.position;
		// Swiping the block at x=0 onto its twin removes both and leaves an explosion; a match is
		// worth 10.
		Swipe(At(0, 1), At(1.5f, 1));
		Engine.Run(0.3f);
		Assert.Equal(0, Blocks());
		Assert.NotNull(GameObject.Find("explosion(Clone)"));
		Assert.NotEqual(camera, Camera.main.transform.position);
		Assert.Equal(new[] { "sfx slide", "sfx connect", "camera shake" }, heard);
		Assert.Equal("10", TextOf("scorehud"));

		// Landing beside its twin matches once, also when the tweens, kept from the level before,
		// land it before its Update.
		heard.Clear();
		// The bone at (5,3) on the raised tile slides left off it, drops to (4,1) beside the bone
		// at 3 and matches, while the skulls at 0 and 2 stay apart. Exactly one connect is heard,
		// and the score reads 10 again because it restarts each level.
		WriteLevel("level3", 60, Floor(0, 4, ("skull", 0, 1), ("skull", 2, 1), ("bone", 3, 1), ("tile_1x1", 5, 2), ("bone", 5, 3)));
		Play("level3");
		Swipe(At(5, 3), At(3, 3));
		Engine.Run(1f);
		Assert.Equal(new[] { "sfx slide", "sfx drop", "sfx connect", "camera shake" }, heard);
		Assert.Equal("10", TextOf("scorehud"));
	}

	[Fact]
	public void OnlySameNamedBlocksMatchStonesNeverAndAStoneOnlyBoardIsCleared()
	{
		// Bones sit at 0 and 6, skulls at 2 and 4, and stones at 7 and 9.
		WriteLevel("level3", 60, Floor(0, 9, ("bone", 0, 1), ("skull", 2, 1), ("skull", 4, 1), ("bone", 6, 1), ("stone", 7, 1), ("stone", 9, 1)));
		GameManager gm = Play("level3");
		// Stone 7 stops at 8 against stone 9 and the two stones stay; bone 0 stops at 1 against
		// skull 2 and, with different names, nothing matches. All six blocks remain.
		Swipe(At(7, 1), At(9, 1));
		Engine.Run(0.5f);
		Swipe(At(0, 1), At(3, 1));
		Engine.Run(0.5f);
		Assert.Equal(6, Blocks());
		Assert.Equal(new[] { 8f, 9f }, GameObject.FindGameObjectsWithTag("dynamic").Where(b => b.name == "stone").Select(b => b.transform.position.x).OrderBy(x => x));

		// Skull 4 slides to 3 beside skull 2, and both go.
		Swipe(At(4, 1), At(2.4f, 1));
		Engine.Run(0.5f);
		Assert.Equal(new[] { "bone", "bone", "stone", "stone" }, GameObject.FindGameObjectsWithTag("dynamic").Select(b => b.name).OrderBy(n => n));
		// Bone 1 slides through the emptied cells to 5, beside bone 6. Only the two stones are
		// left, and that counts as cleared: the dialog finishes with 2 × 10 points and no retry.
		Swipe(At(1, 1), At(8, 1));
		Engine.Run(1f);
		Assert.Equal(2, Blocks());
		Assert.True(gm.dialogFinished);
		Assert.Equal("20", TextOf("scorehud"));
		Assert.DoesNotContain("retry level dialog", heard);
	}

	[Fact]
	public void PairlessMatchFailsTheLevelWhichTakesNoPressesScoresNothingAndReloads()
	{
		// Three bones: the first two pair up, and the one at 4 is left with no twin.
		WriteLevel("level3", 60, Floor(0, 4, ("bone", 0, 1), ("bone", 2, 1), ("bone", 4, 1)));
		Play("level3");
		// Bone 0 moves to 1 beside bone 2. Their match leaves bone 4 alone, which fails the level
		// and brings up the retry panel.
		Swipe(At(0, 1), At(1.6f, 1));
		Engine.Run(1.2f);
		Assert.Contains("retry level dialog", heard);
		Assert.Equal(new Vector2(0, 0), Anchored("PanelRetry"));
		GameObject last = GameObject.FindGameObjectWithTag("dynamic");
		// A swipe on the failed board is ignored, so the last bone stays at 4.
		Swipe(At(4, 1), At(2, 1));
		Assert.Equal(At(4, 1), last.transform.position);
		// The finishing input after a failure saves no score and opens no score dialog. A second
		// later the level reloads with its three bones rebuilt.
		Type("phime");
		Engine.Step();
		Assert.False(Prefs().HasKey("GameScore"));
		Assert.Equal(new Vector2(0, 1874), Anchored("Panel Dialog Score"));
		Engine.Run(1f);
		Assert.Equal(2, LevelLoads());
		Assert.Equal(3, Blocks());
	}

	[Fact]
	public void ClearedBoardOpensTheDialogAndSavesScoreAndStars()
	{
		// Matching the two bones leaves only the stone, which finishes this 40-second level.
		WriteLevel("level3", 40, Floor(0, 3, ("bone", 0, 1), ("bone", 2, 1), ("stone", 3, 1)));
		GameManager gm = Play("level3");
		Swipe(At(0, 1), At(1.6f, 1));
		Engine.Run(3f);
		string timer = TextOf("timer");
		// The score is 10 for the match plus 5 per second left. With 39 left that is 10 + 195 =
		// 205, saved, sent to the leaderboard and shown, with the time line reading 39 X 5.
		int score = 10 + 5 * gm.levelTime;
		Assert.InRange(gm.levelTime, 38, 39);
		Assert.Equal(score, Prefs().GetInt("GameScore"));
		Assert.Equal(score, Social.reports.Single(r => r.kind == "score" && r.id == "PLAY_GAMES_LEADERBOARD_SCORE").value);
		Assert.Equal(score.ToString(), TextOf("Score Number"));
		Assert.Equal(gm.levelTime + " X 5", TextOf("Time Number"));
		Assert.Equal(new Vector2(0, 0), Anchored("Panel Dialog Score"));
		// Finishing mutes the music source and saves three stars, lighting all three star images.
		Assert.True(GameObject.Find("MusicManager").GetComponent<AudioSource>().mute);
		Assert.Equal(3, Prefs().GetInt("level3Stars"));
		Assert.True(Enumerable.Range(1, 3).All(i => GameObject.Find("star" + i + "/star").GetComponent<Image>().enabled));
		Assert.Contains("sfx star three", heard);
		// The timer text does not change over a further second, so the countdown stopped at the
		// finish.
		Engine.Run(1f);
		Assert.Equal(timer, TextOf("timer"));
	}

	[Fact]
	public void StarsFollowTheQuartersOfTheLevelTime()
	{
		Board("level3", 40);
		// Seconds waited -> seconds left 30, 29, 19, 3 of 40 (quarter 10).
		foreach (var (wait, stars, shown) in new[] { (9.5f, 3, 3), (10.5f, 2, 2), (20.5f, 1, 1), (36.5f, 1, 0) }) {
			Play("level3");
			// The test waits in half-second steps, then finishes with phime. 30 left is three
			// quarters of 40 and gives 3 stars; 29 gives 2; 19, under half, gives 1; 3, under one
			// quarter, still saves 1 but lights no star image.
			Engine.Run(wait, 0.5f);
			Type("phime");
			Engine.Run(2.5f, 0.1f);
			Assert.Equal(stars, Prefs().GetInt("level3Stars"));
			Assert.Equal(shown, Enumerable.Range(1, 3).Count(i => GameObject.Find("star" + i + "/star").GetComponent<Image>().enabled));
		}
	}

	/// <summary>
	/// Writes an empty 40-second level and plays it. With no blocks the board counts as cleared, so
	/// the level finishes at once with three stars, which the streak test needs.
	/// </summary>
	void Finish(string level)
	{
		WriteLevel(level, 40);
		Play(level);
		Engine.Run(3.5f, 0.1f);
	}

	/// <summary>
	/// Marks levels from..to inclusive as three-starred without playing them.
	/// </summary>
	static void ThreeStars(int from, int to)
	{
		PHreferences prefs = Prefs();
		for (int i = from; i <= to; i++) prefs.SetInt("level" + i + "Stars", 3);
	}

	[Fact]
	public void EachStarTrophyNeedsItsWholeStreak()
	{
		// A trophy comes only once the finished level completes its stretch of three-star levels.
		// With 50 preset, 51 falls short and 52 earns ChildOfTime. With 53–57 preset, 58 falls
		// short and 59 earns StarDog and CupOfSorrow together. ThemBones waits for 74 and BlackSun
		// for 84.
		ThreeStars(50, 50);
		Finish("level51");
		Assert.Equal(0, Prefs().GetInt("trophyChildOfTime"));
		Finish("level52");
		Assert.Equal(1, Prefs().GetInt("trophyChildOfTime"));
		ThreeStars(53, 57);
		Finish("level58");
		Assert.Equal(0, Prefs().GetInt("trophyStarDog") + Prefs().GetInt("trophyCupOfSorrow"));
		Finish("level59");
		Assert.Equal(2, Prefs().GetInt("trophyStarDog") + Prefs().GetInt("trophyCupOfSorrow"));
		ThreeStars(60, 72);
		Finish("level73");
		Assert.Equal(0, Prefs().GetInt("trophyThemBones"));
		Finish("level74");
		Assert.Equal(1, Prefs().GetInt("trophyThemBones"));
		ThreeStars(75, 82);
		Finish("level83");
		Assert.Equal(0, Prefs().GetInt("trophyBlackSun"));
		Finish("level84");
		Assert.Equal(1, Prefs().GetInt("trophyBlackSun"));
		// Distinct keeps the first-seen order, so this also fixes the order the reports arrive in,
		// with CupOfSorrow before Stardog.
		Assert.Equal(new[] { "PLAY_GAMES_ACHIEVEMENT_CHILD_OF_TIME", "PLAY_GAMES_ACHIEVEMENT_CUP_OF_SORROW", "PLAY_GAMES_ACHIEVEMENT_STARDOG", "PLAY_GAMES_ACHIEVEMENT_THEM_BONES", "PLAY_GAMES_ACHIEVEMENT_BLACK_SUN" },
			Social.reports.Where(r => r.kind == "progress").Select(r => r.id).Distinct());
	}

	[Fact]
	public void FireRingTrophyPopsUpOnceAndIsReportedToSteamAndPlayGames()
	{
		// Music is on, so the volume of 0 asserted while the popup shows does not come from the
		// setting.
		Prefs().SetInt("MusicOn", 1);
		// DontDestroyOnLoad keeps this object through the map and level loads inside Play.
		Object.DontDestroyOnLoad(new GameObject("SteamManager"));
		WriteLevel("level25", 40);
		Play("level25");
		Assert.True(Engine.RunUntil(() => GameObject.FindGameObjectWithTag("achievement") != null, 4));
		GameObject popup = GameObject.FindGameObjectWithTag("achievement");
		Assert.Equal("trophie_fire_ring(Clone)", popup.name);
		Assert.Equal("Canvas", popup.transform.parent.name);
		Assert.Equal(0f, GameObject.Find("MusicManager").GetComponent<AudioSource>().volume);
		Assert.Equal(1, Prefs().GetInt("trophyFireRing"));
		Assert.Equal(new[] { "ACH_FIRE_RING" }, SteamUserStats.Achieved);
		Assert.Contains(Social.reports, r => r.id == "PLAY_GAMES_ACHIEVEMENT_FIRE_RING");

		// Replaying level25 earns nothing new: no popup, and still only one trophy sound in total.
		Play("level25");
		Engine.Run(3.5f, 0.1f);
		Assert.Null(GameObject.FindGameObjectWithTag("achievement"));
		Assert.Single(heard, "sfx trophy");
	}

	[Fact]
	public void EachModeScoresALevelOnceAndGoesOnToItsNextLevel()
	{
		foreach (string mode in new[] { "story", "halloween", "christmas", "easter", "custom" }) {
			// Story levels are named levelN, while the other modes use their mode name, as in
			// halloween3.
			string prefix = mode == "story" ? "level" : mode;
			// Empty 30-second boards finish at once. Each first finish adds 5 × 29 = 145 to the
			// running total with no match points, and the leaderboard gets that total.
			WriteLevel(prefix + "3", 30);
			WriteLevel(prefix + "4", 30);
			int before = Prefs().GetInt("GameScore");
			GameManager gm = Play(prefix + "3", mode);
			Assert.True(Engine.RunUntil(() => gm.dialogFinished, 1));
			int score = Prefs().GetInt("GameScore");
			Assert.Equal(before + 5 * 29, score);
			Assert.Equal(score, Social.reports.Last(r => r.kind == "score").value);

			// next level stores and loads the level numbered one higher.
			Messenger.Broadcast("next level");
			Engine.Run(0.1f);
			Assert.Equal(prefix + "4", Prefs().GetString("LevelToLoad"));
			Assert.Equal(prefix + "4", GameObject.Find("GameManager").GetComponent<GameManager>().levelName);

			// Finishing the same level again leaves the total unchanged.
			before = Prefs().GetInt("GameScore");
			gm = Play(prefix + "3", mode);
			Assert.True(Engine.RunUntil(() => gm.dialogFinished, 1));
			Assert.Equal(before, Prefs().GetInt("GameScore"));
		}
	}

	[Fact]
	public void LastLevelsEndTheirChapterOrModeAndReportTheModesAchievement()
	{
		Object.DontDestroyOnLoad(new GameObject("SteamManager"));
		// After next level, the last level of each chapter or mode goes to the listed scene. The
		// bloomstone count rises from 1 to 4 through the story and stays at 4 afterwards.
		foreach (var (mode, level, scene, bloomstone) in new[] { ("story", "level25", "anubis2", 1), ("story", "level50", "anubis3", 2), ("story", "level75", "anubis4", 3),
			("story", "level100", "bloomstone", 4), ("halloween", "halloween15", "pumpkin2", 4), ("christmas", "christmas15", "santashelper2", 4), ("easter", "easter10", "mainmenu", 4), ("custom", "custom10", "mainmenu", 4) }) {
			WriteLevel(level, 30);
			GameManager gm = Play(level, mode);
			Assert.True(Engine.RunUntil(() => gm.dialogFinished, 1));
			Messenger.Broadcast("next level");
			Engine.Step();
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(bloomstone, Prefs().GetInt("bloomstone"));
		}
		// Steam and Play Games each receive exactly these three achievements across all eight
		// passes.
		Assert.Equal(new[] { "ACH_BLOOMSTONE", "ACH_CHRISTMAS", "ACH_HALLOWEEN" }, SteamUserStats.Achieved);
		Assert.Equal(new[] { "PLAY_GAMES_ACHIEVEMENT_BLOOMSTONE", "PLAY_GAMES_ACHIEVEMENT_HALLOWEEN", "PLAY_GAMES_ACHIEVEMENT_CHRISTMAS" },
			Social.reports.Where(r => r.kind == "progress").Select(r => r.id));
	}

	[Fact]
	public void PauseSlidesItsPanelAndHoldsTheTimerTutorialPanelSlidesAndExitLoadsTheMap()
	{
		Board("level3");
		GameManager gm = Play("level3");
		// Clicking pause slides PanelPause to the origin within 1.1 s and shows the level name,
		// and the timer text holds while paused.
		GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().onClick.Invoke();
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(0, 0), Anchored("PanelPause"));
		Assert.Equal("level3", TextOf("PanelPause/level_number"));
		string timer = TextOf("timer");
		Engine.Run(1f);
		Assert.Equal(timer, TextOf("timer"));
		// Hiding returns the panel to y -600 and lets the countdown move on. The tutorial panel
		// rests at y -1000 and slides the same way.
		gm.OnPauseHide();
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(0, -600), Anchored("PanelPause"));
		Assert.NotEqual(timer, TextOf("timer"));
		gm.ShowTutorial();
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(0, 0), Anchored("Panel_Tutorials"));
		gm.HideTutorial();
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(0, -1000), Anchored("Panel_Tutorials"));
		// Exiting loads the map in one step.
		gm.OnExitLevel();
		Engine.Step();
		Assert.Equal("map", Application.loadedLevelName);
	}

	[Fact]
	public void RetryShowsARewardedAdThenReloadsTheLevelOnlyWhenOnline()
	{
		Board("level3");
		GameManager gm = Play("level3");
		// The bone at 0 is moved to 2, against the skull at 3, so the test can see the reload put
		// it back.
		Swipe(At(0, 1), At(3, 1));
		Engine.Run(0.5f);
		// Offline, retry shows no ad and loads nothing.
		Engine.SetReachability(NetworkReachability.NotReachable);
		gm.OnRetryLevel();
		Engine.Step();
		Assert.Equal(0, Advertisement.ShowCount);
		Assert.Equal(1, LevelLoads());
		// A carrier network counts as online: the rewarded placement is shown and the level
		// reloads, with the bone back at (0,1).
		Engine.SetReachability(NetworkReachability.ReachableViaCarrierDataNetwork);
		gm.OnRetryLevel();
		Engine.Run(0.1f);
		Assert.Equal("rewardedVideo", Advertisement.LastPlacementId);
		Assert.Equal(2, LevelLoads());
		Assert.Equal(At(0, 1), GameObject.Find("bone").transform.position);
	}

	[Fact]
	public void ZoomAlternatesWithTheButtonAndWheelAndTheCameraPansWithinItsBounds()
	{
		Board("level3");
		Play("level3");
		Button zoom = GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>();
		Transform camera = Camera.main.transform;
		// Each button press switches the zoom; after each 1.1 s move the camera is expected at z
		// -15, then -25, then -15.
		foreach (float z in new[] { -15f, -25f, -15f }) {
			zoom.onClick.Invoke();
			Engine.Run(1.1f);
			Assert.Equal(z, camera.position.z);
		}
		// A wheel step down zooms to -25, and a step up zooms to -15.
		foreach (float wheel in new[] { -0.1f, 0.1f }) {
			Input.SetAxis("Mouse ScrollWheel", wheel);
			Engine.Step();
			Input.SetAxis("Mouse ScrollWheel", 0);
			Engine.Run(1.1f);
			Assert.Equal(wheel < 0 ? -25f : -15f, camera.position.z);
		}

		// A right-button drag pans along x. Mouse X 20 gives x 3, checked to three decimals, and
		// 500 is held at the bound of 10.
		Input.SetMouseButton(1, true);
		Input.SetAxis("Mouse X", 20);
		Engine.Step();
		Assert.Equal(3f, camera.position.x, 3);
		Input.SetAxis("Mouse X", 500);
		Engine.Step();
		Input.SetMouseButton(1, false);
		Assert.Equal(10f, camera.position.x);
		// Two moving touches also pan: starting from x 10, a delta of (30,-10) on the first touch
		// leaves the camera at (7, 3, -15).
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(30, -10) }, new Touch { phase = TouchPhase.Moved });
		Engine.Step();
		Assert.Equal(new Vector3(7, 3, -15), camera.position);
	}

	[Fact]
	public void TypingACheatCodeFinishesTheLevel()
	{
		Board("level3");
		GameManager gm = Play("level3");
		// The code arrives over two frames. The first half alone finishes nothing; the rest
		// completes it, and the score dialog slides in.
		Type("Dale");
		Engine.Step();
		Assert.False(gm.dialogFinished);
		Type("hd");
		Engine.Run(1.1f);
		Assert.True(gm.dialogFinished);
		Assert.Equal(new Vector2(0, 0), Anchored("Panel Dialog Score"));
	}

	[Fact]
	public void FinishedTestLevelReturnsToTheEditorWithoutScoring()
	{
		// A level named level0test, once finished, loads the level editor and saves no score.
		WriteLevel("level0test", 30);
		Play("level0test");
		Engine.Step();
		Assert.Equal("leveleditor", Application.loadedLevelName);
		Assert.False(Prefs().HasKey("GameScore"));
	}
}
