/*
 * Drives the level editor through its public handlers in a "leveleditor" scene built here, and
 * checks the panels, objects and JSON files they produce. The constructor points the data paths at
 * the test's persistent folder and registers the scenes, the editor scene and every tile, helper
 * and block prefab. OpenEditor then loads the scene and runs a short while so the editor can
 * start. Tests call handlers directly, press with Swipe and Click, and read results through
 * GameObject.Find, tags and the Levels folder. Two tests route a host name to a local LevelServer
 * for upload and listing.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : World
{
	/// <summary>
	/// Every tile name the create handlers can make; the constructor registers all but the first,
	/// yet the tests still find tile_1x1, so it comes from the scenes already registered.
	/// </summary>
	static readonly string[] tiles = { "tile_1x1", "tile_1x2", "tile_angle", "tile_2x2", "tile_1x1_halloween", "tile_1x2_halloween", "tile_angle_halloween", "tile_1x1_christmas", "tile_1x2_christmas", "tile_angle_christmas", "tile_2x2_christmas" };
	/// <summary>
	/// Helpers get the "helper" tag and blocks the "dynamic" tag, which is how the tests count
	/// placed elements with Tagged.
	/// </summary>
	static readonly string[] helpers = { "platform", "mud", "buttonHolder", "magnet", "spikesHolder", "teleportIn", "teleportOut", "fragileHolder" };
	/// <summary>
	/// Names are used exactly as the editor asks for them; a changed spelling here means
	/// GameObject.Find returns null in the create-handler test.
	/// </summary>
	static readonly string[] blocks = { "cup", "headpiece", "egg", "ring", "sfinga", "spear", "tooth", "halloween_chest", "halloween_eye", "halloween_ghost", "halloween_pumpkin", "halloween_tombstone", "halloween_witchhat", "haloween_candle", "christmas_snowman", "christmas_star", "christmas_bell", "christmas_present", "christmas_tree", "christmas_sugar_cane", "christmas_santas_hat" };
	// The editor's handlers give these a collider themselves.
	static readonly string[] colliderAdded = { "buttonHolder", "magnet", "spikesHolder", "teleportIn", "teleportOut", "fragileHolder" };

	/// <summary>
	/// The local Levels folder the editor saves to and loads from, under the persistent folder.
	/// </summary>
	readonly string levels;
	LevelEditor editor;

	/// <summary>
	/// xUnit makes a new instance for each test, so this setup and the editor field are fresh every
	/// time.
	/// </summary>
	public EditorTests()
	{
		levels = Path.Combine(persistent, "StreamingAssets", "Levels");
		Directory.CreateDirectory(levels);
		// All three data paths point into the persistent folder, so the StreamingAssets/Levels
		// folder made just above is the one the editor reads.
		Engine.SetDataPaths(persistent, Path.Combine(persistent, "StreamingAssets"), persistent);
		Scenes.RegisterAll();
		Engine.RegisterScene("leveleditor", Editor);
		// Registered with no builder, so the name resolves while the prefab stays bare.
		Engine.RegisterPrefab("LevelGridItem", null);
		foreach (string name in tiles.Skip(1))
			Scenes.Tile(name);
		foreach (string name in helpers.Concat(blocks))
			Engine.RegisterPrefab(name, go => {
				go.tag = helpers.Contains(name) ? "helper" : "dynamic";
				if (!colliderAdded.Contains(name)) go.AddComponent<BoxCollider>();
				// The save test reads PlatformMover.platformId back from a saved and reloaded
				// platform, so platforms need this component.
				if (name == "platform") go.AddComponent<PlatformMover>();
			});
	}

	/// <summary>The "leveleditor" scene: the editor, its panels, fields, grid canvas and line templates.</summary>
	void Editor()
	{
		GameObject camera = Scenes.Obj("Main Camera");
		camera.tag = "MainCamera";
		// Set back along z so the camera looks at the grid on the z = 0 plane.
		camera.transform.position = new Vector3(0, 0, -15);
		camera.AddComponent<Camera>();
		GameObject canvas = Scenes.Ui("Canvas", null);
		Scenes.Ui("GridCanvas", null);
		GameObject go = Scenes.Obj("LevelEditor");
		// The create handlers place new elements here, which is why the tests expect (2, 1, 0) for
		// them.
		go.transform.position = new Vector3(2, 1, 0);
		editor = go.AddComponent<LevelEditor>();
		go.AddComponent<LevelUpload>();
		// Both panels start 1200 units to the left; showing one slides it to (0, 0) and hiding it
		// returns it to (-1200, 0).
		editor.loadLevelPanel = Scenes.Ui("Panel Load", canvas, -1200, 0);
		editor.saveLevelPanel = Scenes.Ui("Panel Save", canvas, -1200, 0);
		foreach (string field in new[] { "levelNameInput", "levelNameOutput", "levelTimeInput", "levelTimeOutput", "levelAuthorInput", "levelAuthorOutput" }) {
			GameObject input = Scenes.Ui(field, canvas);
			input.AddComponent<InputField>();
			// Fields are wired by name through reflection, so renaming one of these LevelEditor
			// fields makes GetField return null and this line throw.
			typeof(LevelEditor).GetField(field).SetValue(editor, input);
		}
		editor.listLevelNames = Scenes.Ui("Dropdown", editor.loadLevelPanel);
		editor.listLevelNames.AddComponent<Dropdown>();
		// The grid lines are cloned from these templates, so their positions are the origin the
		// line checks count from.
		editor.vertLine = Scenes.Ui("vertLine", canvas, -11.5f, -7.5f);
		editor.horLine = Scenes.Ui("horLine", canvas, -11.5f, -7.5f);
	}

	void OpenEditor()
	{
		Application.LoadLevel("leveleditor");
		// One short run lets the editor's start-up code run before a test calls any handler.
		Engine.Run(0.05f);
	}

	/// <summary>
	/// Gathers the objects of several tags into one array, in the order the tags are given.
	/// </summary>
	static GameObject[] Tagged(params string[] tags) { return tags.SelectMany(GameObject.FindGameObjectsWithTag).ToArray(); }

	static Vector2 Anchored(GameObject panel) { return panel.GetComponent<RectTransform>().anchoredPosition; }

	static void Type(GameObject field, string text) { field.GetComponent<InputField>().text = text; }

	[Fact]
	public void StartDrawsTheLinesAndLoadsTheTestLevelOnItsGrid()
	{
		// The editor loads this test level on start; the bone is not among the prefabs registered
		// here, so it comes from the registered scenes.
		WriteLevel("level0test", 59, ("tile_1x1", 3, -2), ("bone", 3, -1));
		OpenEditor();

		// 75 line clones: child 42 sits 43 units right of the vertical template (-11.5 + 43 =
		// 31.5) and the last child, 74, sits 32 above the horizontal one.
		Assert.Equal(75, GameObject.Find("GridCanvas").transform.childCount);
		Assert.Equal(new Vector3(-11.5f + 43, -7.5f, 0), GameObject.Find("GridCanvas").transform.GetChild(42).position);
		Assert.Equal(new Vector3(-11.5f, -7.5f + 32, 0), GameObject.Find("GridCanvas").transform.GetChild(74).position);
		Assert.Equal(new Vector3(3, -2, 0), GameObject.Find("tile_1x1").transform.position);
		Assert.Equal(new Vector3(3, -1, 0), GameObject.Find("bone").transform.position);
		// A 22 by 14 grid gives 308 grid tiles, the first at (-11, -7).
		Assert.Equal(22 * 14, Tagged("gridtile").Length);
		Assert.Equal(new Vector3(-11, -7, 0), Tagged("gridtile")[0].transform.position);
		Assert.True(editor.LevelEditorMode);
		Assert.Equal(101, editor.levelsNames.Count);
	}

	[Fact]
	public void CreateHandlersPlaceTheirPrefabsAndCreateButtonCallsItsAction()
	{
		OpenEditor();
		// Calls every OnCreate handler found by reflection, so a newly added one is checked with
		// no change to this test.
		foreach (var handler in typeof(LevelEditor).GetMethods().Where(m => m.Name.StartsWith("OnCreate")))
			handler.Invoke(editor, null);
		// One step lets what the handlers created settle before the checks.
		Engine.Step();

		foreach (string name in tiles.Concat(helpers).Concat(blocks).Concat(new[] { "bone", "skull", "coin", "stone" })) {
			GameObject made = GameObject.Find(name);
			Assert.Equal(new Vector3(2, 1, 0), made.transform.position);
			Assert.Equal(Vector3.one, made.GetComponents<BoxCollider>().Single().size);
			bool turned = name.StartsWith("tile_angle") || name.StartsWith("tile_2x2");
			// Only the angle and 2x2 tiles are turned, to Euler(270, 180, 0); the rest keep the
			// identity rotation.
			Assert.True(made.transform.rotation == (turned ? Quaternion.Euler(270, 180, 0) : Quaternion.identity));
		}

		int calls = 0;
		editor.CreateButton(GameObject.Find("Canvas").transform, new Vector3(5, 6, 0), new Vector2(100, 30), () => calls++);
		GameObject button = GameObject.Find("prvi");
		Assert.Equal(new Vector3(5, 6, 0), button.transform.position);
		Assert.Equal("proba", button.GetComponentInChildren<Text>().text);
		// No pointer input exists, so the click is raised by invoking the event directly.
		button.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(1, calls);
	}

	[Fact]
	public void APressPicksAndMarksATileADragMovesItAndTheToolsActOnIt()
	{
		OpenEditor();
		editor.OnCreateTile1x1();
		editor.OnCreateBone();
		// Moving the editor first puts the platform at (-3, 0), apart from the two elements
		// already made at (2, 1).
		editor.transform.position = new Vector3(-3, 0, 0);
		editor.OnCreatePlatform();
		Engine.Step();
		GameObject platform = GameObject.Find("platform");

		// The swipe starts on the platform, so it is picked, dragged to the end point, and the
		// marker follows it.
		Swipe(new Vector3(-3, 0, 0), new Vector3(1.3f, -2.2f, 0));
		Assert.Same(platform, editor.activeElement);
		Assert.Equal(new Vector3(1.3f, -2.2f, 0), platform.transform.position);
		Assert.Equal(platform.transform.position, GameObject.FindGameObjectWithTag("marker").transform.position);

		editor.RotateFrontal();
		// Rounding snaps (1.3, -2.2) to (1, -2); the frontal turn gives 90 degrees about z.
		editor.OnRoundCoordinatesButton();
		Assert.Equal(new Vector3(1, -2, 0), platform.transform.position);
		Assert.True(platform.transform.rotation == Quaternion.Euler(0, 0, 90));
		// A press on empty ground keeps the selection and drags nothing.
		Swipe(new Vector3(8, 5, 0), new Vector3(6, 4, 0));
		Assert.Same(platform, editor.activeElement);
		Assert.Equal(new Vector3(1, -2, 0), platform.transform.position);

		// Behind an open panel a press picks nothing.
		editor.OnSaveButton();
		Click(new Vector3(2, 1, 0));
		Assert.Same(platform, editor.activeElement);
		editor.OnHideSaveLevelPanel();
		Click(new Vector3(2, 1, 0));
		// Both the tile and the bone sit at (2, 1); the test expects the press to pick the tile.
		Assert.Equal("tile_1x1", editor.activeElement.name);
		Assert.Single(Tagged("marker"));

		editor.OnDeleteTile();
		// Destroyed objects go away only on the next step, so checking before it would still find
		// them.
		Engine.Step();
		Assert.Null(GameObject.Find("tile_1x1"));
		Assert.Empty(Tagged("marker"));
	}

	[Fact]
	public void SaveWritesTheFieldsAndTilesUploadSendsItToTheServerAndTheLevelLoadsBack()
	{
		string served = Path.Combine(persistent, "server");
		Directory.CreateDirectory(served);
		using LevelServer server = LevelServer.Start(served);
		// Requests to this host name go to the local server, which stores uploads in its own
		// folder.
		Engine.hostAliases["levels.example"] = server.Host;
		OpenEditor();
		editor.OnCreateTile1x1();
		editor.OnCreateTileAngle();
		editor.transform.position = new Vector3(-4, 2, 0);
		editor.OnCreatePlatform();
		editor.OnCreateSkull();
		GameObject.Find("platform").GetComponent<PlatformMover>().platformId = 3;
		editor.OnSaveButton();
		// 1.1 seconds is enough for the save panel to slide fully in.
		Engine.Run(1.1f);
		Assert.Equal(Vector2.zero, Anchored(editor.saveLevelPanel));

		// With an empty name the upload must write nothing locally or to the server and raise no
		// exception.
		Type(editor.levelNameInput, "");
		editor.OnUploadLevel();
		Engine.Step();
		Assert.Empty(Directory.GetFiles(levels));
		Assert.Empty(Directory.GetFiles(served));
		Assert.Empty(Engine.exceptions);

		Type(editor.levelNameInput, "mine");
		Type(editor.levelAuthorInput, "me");
		Type(editor.levelTimeInput, "120");
		editor.OnUploadLevel();
		Engine.Run(1.1f);
		// The server copy must match the local file byte for byte.
		Assert.Equal(File.ReadAllText(Path.Combine(levels, "mine.json")), File.ReadAllText(Path.Combine(served, "mine.json")));
		editor.OnLoadLevelShow();
		Engine.Step();
		Assert.Equal(new[] { "mine.json" }, editor.levelNamesArray);
		// A successful upload slides the save panel back out.
		Assert.Equal(new Vector2(-1200, 0), Anchored(editor.saveLevelPanel));
		LevelEditor.SaveLevelTiles saved = LevelEditor.LoadJSON(Path.Combine(levels, "mine.json"));
		Assert.Equal(("mine", "me", "120"), (saved.LevelName, saved.LevelAuthor, saved.LevelTime));
		// The expected order differs from the order of creation, in which the platform came before
		// the skull.
		Assert.Equal(new[] { "tile_1x1", "tile_angle", "skull", "platform" }, saved.tilesList.Select(t => t.tileName));
		// Only the platform carries a meta value: its platformId of 3.
		Assert.Equal(new[] { 0, 0, 0, 3 }, saved.tilesList.Select(t => t.meta));

		// Round trip: loading the file rebuilds the same tiles, the platform with its id.
		editor.OnCreateBone();
		// Loading clears the scene first, so the bone made after saving must be gone.
		LevelEditor.LoadLevel("mine.json");
		Engine.Step();
		Assert.Null(GameObject.Find("bone"));
		Assert.Equal(new Vector3(-4, 2, 0), GameObject.Find("platform").transform.position);
		Assert.Equal(3, GameObject.Find("platform").GetComponent<PlatformMover>().platformId);
		Assert.True(GameObject.Find("tile_angle").transform.rotation == Quaternion.Euler(270, 180, 0));
		Assert.Equal(4, Tagged("static", "dynamic", "helper").Length);
	}

	[Fact]
	public void TheLoadPanelListsTheJsonFilesOnceAndLoadsTheChosenLevel()
	{
		WriteLevel("first", 90, ("tile_1x1", 0, 0));
		WriteLevel("second", 45, ("stone", 1, 1), ("stone", 2, 1));
		// The text file checks that only .json files are listed.
		File.WriteAllText(Path.Combine(levels, "notes.txt"), "");
		OpenEditor();
		editor.OnCreateBone();
		editor.OnLoadButton();
		// Pressing twice must not list the files twice.
		editor.OnLoadButton();
		Engine.Run(1.1f);
		Assert.Equal(Vector2.zero, Anchored(editor.loadLevelPanel));
		Dropdown list = editor.listLevelNames.GetComponent<Dropdown>();
		// Sorted before comparing, so the order the files are listed in is not part of the check.
		Assert.Equal(new[] { "first.json", "second.json" }, list.options.Select(o => o.text).OrderBy(n => n));

		list.value = list.options.FindIndex(o => o.text == "second.json");
		editor.OnSelectLevelName();
		Assert.Equal("second", editor.levelNameOutput.GetComponent<InputField>().text);
		// The chosen level's name goes to the name output and its time to the time input.
		Assert.Equal("45", editor.levelTimeInput.GetComponent<InputField>().text);
		editor.OnLoadLevelButton();
		Engine.Run(1.1f);
		Assert.Equal(new Vector2(-1200, 0), Anchored(editor.loadLevelPanel));
		Assert.Equal(new[] { "stone", "stone" }, Tagged("static", "dynamic", "helper").Select(t => t.name));
		// Loading rebuilds the 308-tile grid along with the level's elements.
		Assert.Equal(22 * 14, Tagged("gridtile").Length);

		// A missing file leaves an empty editor: no tiles, no grid.
		editor.LoadLevels("gone.json");
		Engine.Step();
		Assert.Empty(Tagged("static", "dynamic", "helper", "gridtile"));
	}

	[Fact]
	public void TestPlaySavesTheTestLevelAndOpensItInTheLevelScene()
	{
		OpenEditor();
		editor.OnCreateTile1x1();
		editor.OnCreateCoin();
		Type(editor.levelNameInput, "mine");
		Type(editor.levelTimeInput, "120");
		// The typed name and time are ignored: the test level is saved as level0test with time 59.
		editor.OnTestButton();
		Engine.Run(0.1f);

		LevelEditor.SaveLevelTiles saved = LevelEditor.LoadJSON(Path.Combine(levels, "level0test.json"));
		Assert.Equal(("level0test", "level0test", "59"), (saved.LevelName, saved.LevelAuthor, saved.LevelTime));
		Assert.Equal("level0test", Prefs().GetString("LevelToLoad"));
		Assert.Equal("level", Application.loadedLevelName);
		// The coin keeps the (2, 1) position it was made at in the editor.
		Assert.Equal(new Vector3(2, 1, 0), GameObject.Find("coin").transform.position);
		Assert.Equal(59, GameObject.Find("GameManager").GetComponent<GameManager>().levelTime);
	}

	[Fact]
	public void ConvertTurnsAnXmlLevelIntoJsonCarryingMissingValuesOver()
	{
		// The tiles leave values out in turn: the stone has no y or rotation, the last platform no
		// x, meta or rotation.
		File.WriteAllText(Path.Combine(levels, "old.xml"), "<level>"
			+ "<tile><name>platform</name><meta>2</meta><position><x>1.5</x><y>2</y><z>0</z></position><rotation><x>0</x><y>0</y><z>90</z></rotation></tile>"
			+ "<tile><name>stone</name><meta>7</meta><position><x>3</x></position></tile>"
			+ "<tile><name>platform</name><position><y>-1</y></position></tile>"
			+ "</level>");
		// On a machine whose locale writes decimals with a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under this culture "1.5" would not parse as 1.5 with culture-dependent parsing, so the
		// conversion must read decimals invariantly.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The culture is put back in finally, so a failing conversion cannot leave later code on
		// the German locale.
		try { LevelEditor.ConvertLevel("old.xml"); } finally { CultureInfo.CurrentCulture = culture; }

		LevelEditor.SaveLevelTiles level = LevelEditor.LoadJSON(Path.Combine(levels, "old.json"));
		// The name keeps its .json extension, and the time defaults to "180".
		Assert.Equal(("old.json", "Norsatro", "180"), (level.LevelName, level.LevelAuthor, level.LevelTime));
		Assert.Equal(new[] { "platform", "stone", "platform" }, level.tilesList.Select(t => t.tileName));
		Assert.Equal(new[] { 2, 2, 2 }, level.tilesList.Select(t => t.meta));
		// Missing values come from the tile before: the stone takes y 2 and rotation 90 from the
		// first platform, and the last platform takes x 3 from the stone.
		Assert.Equal(new[] { (1.5f, 2f, 90f), (3f, 2f, 90f), (3f, -1f, 90f) }, level.tilesList.Select(t => (t.posX, t.posY, t.rotZ)));
	}

	[Fact]
	public void TheLevelListComesFromTheLevelServer()
	{
		WriteLevel("first", 90);
		WriteLevel("second", 90);
		using (LevelServer server = LevelServer.Start(levels)) {
			Engine.hostAliases["levels.example"] = server.Host;
			OpenEditor();
			editor.OnLoadLevelShow();
			Engine.Step();
		}
		Assert.Equal(new[] { "first.json", "second.json" }, editor.levelNamesArray);
	}
}
