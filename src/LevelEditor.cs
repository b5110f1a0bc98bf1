/*
 * Builds, edits, saves and loads levels made of prefab tiles, and also rebuilds a saved level in
 * scenes other than the editor. In the "leveleditor" scene, button handlers spawn prefabs from
 * Resources, Update picks and drags tagged objects, and the rotate, round and delete handlers act
 * on the picked object. SaveLevel gathers every object tagged static, dynamic or helper into a
 * SaveLevelTiles record and writes it as JSON. LoadLevel reads such a file and instantiates each
 * tile by its stored name, so an object's name must stay equal to its Resources path. The static
 * fields are scratch state shared by these steps, and shootRay turns picking off while the load or
 * save panel is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using DG.Tweening;

public class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Panels slide in to anchor (0, 0) when shown and out to x = -1200 when hidden, both over one
    /// second.
    /// </summary>
    public GameObject loadLevelPanel;
    public GameObject saveLevelPanel;

    /// <summary>
    /// Input fields hold the name, author and time to save; output fields show the header of the
    /// level chosen in the load list.
    /// </summary>
    public GameObject levelNameInput;
    public GameObject levelNameOutput;

    public GameObject levelTimeInput;
    public GameObject levelTimeOutput;

    public GameObject levelAuthorInput;
    public GameObject levelAuthorOutput;

    public GameObject listLevelNames;

    /// <summary>
    /// Gates picking and dragging in Update; it is cleared while a load or save panel is open so
    /// clicks on the panel don't pick tiles, and set again when a panel hides.
    /// </summary>
    public static bool shootRay;

    /// <summary>
    /// One placed object as stored in a level file: its name doubles as the Resources path
    /// LoadLevel instantiates, meta carries a platform's platformId (0 for anything else), and
    /// rotation is in Euler degrees as read from eulerAngles.
    /// </summary>
    [Serializable]
    public class Tile
    {
        [SerializeField]
        public string tileName;
        [SerializeField]
        public int meta;
        [SerializeField]
        public float posX;
        [SerializeField]
        public float posY;
        [SerializeField]
        public float posZ;
        [SerializeField]
        public float rotX;
        [SerializeField]
        public float rotY;
        [SerializeField]
        public float rotZ;
    }

    /// <summary>
    /// Root of a level file: header text fields plus the tiles in the order static, dynamic, then
    /// helper, as SaveLevel collects them. LevelTime is text here, but LoadLevel converts it to a
    /// 16-bit integer for the game manager.
    /// </summary>
    [Serializable]
    public class SaveLevelTiles
    {
        [SerializeField]
        public string LevelName;
        [SerializeField]
        public string LevelAuthor;
        [SerializeField]
        public string LevelTime;

        public List<Tile> tilesList;

    }

    /// <summary>
    /// Filled by tag lookups in SaveLevel and OnRoundCoordinatesButton; they only hold the latest
    /// snapshot.
    /// </summary>
    public GameObject[] levelStaticTiles;
    public GameObject[] levelDynamicTiles;
    public GameObject[] levelHelperTiles;
    public List<Tile> localTilesList;

    /// <summary>
    /// Static scratch shared by the static load and convert methods: LoadLevel and ConvertLevel
    /// overwrite these per tile, and levelName also carries the last chosen or saved file name,
    /// with ".json", to OnLoadLevelButton and OnUploadLevel.
    /// </summary>
    public static SaveLevelTiles saveLevel;
    public static string tileName;
    public static float posX;
    public static float posY;
    public static float posZ;
    public static float rotX;
    public static float rotY;
    public static float rotZ;
    public static GameObject levelTile;
    public static string levelName;
    public string levelAuthor;
    public static int tileMetaData;
    /// <summary>
    /// Set in Start only in the editor scene; Update does nothing while it is false.
    /// </summary>
    public bool LevelEditorMode;

    public GameObject levelListObject;
    /// <summary>
    /// Filled by LevelDownload with one entry per line of the server's reply.
    /// </summary>
    public string[] levelNamesArray;
    /// <summary>
    /// The object last picked in Update; the rotate and delete handlers act on it and expect a pick
    /// to have happened first.
    /// </summary>
    public GameObject activeElement;
    /// <summary>
    /// True from a press that hit a tagged object until the next press; Update only drags while it
    /// holds.
    /// </summary>
    private bool dragging;
    /// <summary>
    /// Start appends "level0.json" through "level100.json", 101 names, each time it runs.
    /// </summary>
    public List<string> levelsNames;
    public int levelNo;

    public GameObject vertLine;
    public GameObject horLine;

    /// <summary>
    /// Draws the editor grid by cloning the two template lines at one-unit steps: 43 vertical
    /// copies to the right of vertLine and 32 horizontal copies above horLine. Each copy is
    /// parented under the object named "GridCanvas", which must exist in the scene.
    /// </summary>
    private void GenerateLines()
    {
        Vector3 horPosition = horLine.transform.position;
        Vector3 vertPosition = vertLine.transform.position;
        for (int i = 1; i < 44; i++)
        {
            GameObject go = Instantiate(vertLine, new Vector3(vertPosition.x + i * 1.0f, vertPosition.y , vertPosition.z), Quaternion.identity) as GameObject;
            go.transform.SetParent(GameObject.Find("GridCanvas").transform);
        }
        for (int i = 1; i < 33; i++)
        {
            GameObject go = Instantiate(horLine, new Vector3(horPosition.x , horPosition.y + i * 1.0f, horPosition.z), Quaternion.identity) as GameObject;
            go.transform.SetParent(GameObject.Find("GridCanvas").transform);
        }
    }

    void Start()
    {
         shootRay = true;
        // Editor-only setup; "level0test.json" is the file the test button writes, so the editor
        // opens on the last tested layout.
        if (Application.loadedLevelName == "leveleditor")
        {
            GenerateLines();
            LevelEditorMode = true;
            LoadLevel("level0test.json");
        }
        for (int i = 0; i < 101; i++)
        {
            levelsNames.Add("level" + i.ToString() + ".json");
        }
    }

    void Update()
    {
        if(LevelEditorMode == true)
        {
            // A press picks the tagged object under the pointer and marks it; holding the button
            // drags it with the pointer at its own depth.
            if (shootRay && Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                // A press counts only if the ray hits a collider tagged static, dynamic or helper;
                // anything else, including a miss, clears dragging so a later hold does not move
                // the old pick.
                dragging = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && (hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper");
                if (dragging)
                {
                    activeElement = hit.collider.gameObject;
                    // Only one marker exists at a time: the previous selection marker is removed
                    // before a new "elemselector" is parented to the pick, so it follows the
                    // object while dragged and goes with it when the object is destroyed.
                    if (GameObject.FindGameObjectWithTag("marker"))
                    {
                        Destroy(GameObject.FindGameObjectWithTag("marker"));
                    }
                    GameObject marker = Instantiate(Resources.Load("elemselector"), activeElement.transform.position, Quaternion.identity) as GameObject;
                    marker.transform.SetParent(activeElement.transform);
                }
            }
            else if (shootRay && dragging && Input.GetMouseButton(0))
            {
                // The z passed to ScreenToWorldPoint is the distance from the camera measured
                // along z, so the object stays at its own depth. Example: a camera at z = -10 and
                // an object at z = 0 give 10, and the object ends at z = 0 under the pointer.
                activeElement.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, activeElement.transform.position.z - Camera.main.transform.position.z));
            }
        }
    }

    public void OnLoadButton()
    {
        // Picking is turned off before the panel slides in; OnHideLoadLevelPanel turns it back on.
        shootRay = false;

        OnShowLevelPanel();
    }

    public void OnSaveButton()
    {
        shootRay = false;
        // Slides the save panel in; OnHideSaveLevelPanel, which SaveLevel calls after a write,
        // turns picking back on.
        saveLevelPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0.0f, 0.0f), 1.0f);
    }

    public void OnTestButton()
    {
        // Saves the current scene objects under the test name; because a name is passed, SaveLevel
        // also switches to the play scene.
        SaveLevel("level0test");
    }

    public void OnSelectLevelName()
    {
        // The chosen option's text is a file name with ".json", taken from OnShowLevelPanel's
        // listing; it is kept in the static levelName for OnLoadLevelButton.
        levelName = listLevelNames.GetComponent<Dropdown>().options[listLevelNames.GetComponent<Dropdown>().value].text;

        string platformLevelPath = GetPlatformLevelPath();
        // When the file is gone, LoadJSON returns an empty record, so all six fields become empty.
        SaveLevelTiles tSaveLevel = LoadJSON(platformLevelPath + levelName);
        levelNameOutput.GetComponent<InputField>().text = tSaveLevel.LevelName;
        levelAuthorOutput.GetComponent<InputField>().text = tSaveLevel.LevelAuthor;
        levelTimeOutput.GetComponent<InputField>().text = tSaveLevel.LevelTime;

        // Copying the header into the input fields as well means a following save keeps the same
        // name, author and time unless they are edited.
        levelNameInput.GetComponent<InputField>().text = tSaveLevel.LevelName;
        levelAuthorInput.GetComponent<InputField>().text = tSaveLevel.LevelAuthor;
        levelTimeInput.GetComponent<InputField>().text = tSaveLevel.LevelTime;
    }

    public void OnShowLevelPanel()
    {
        loadLevelPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0.0f, 0.0f), 1.0f);
        string platformLevelPath = GetPlatformLevelPath();
        DirectoryInfo levelDirectoryInfo = new DirectoryInfo(platformLevelPath);
        // Lists the level folder itself, not subfolders; only names ending in ".json" become
        // options.
        FileInfo[] Files = levelDirectoryInfo.GetFiles();
        // The old options are cleared first, so each opening lists each file once.
        listLevelNames.GetComponent<Dropdown>().options.Clear();
        foreach (FileInfo file in Files)
        {
            if (file.Name.Substring(file.Name.Length - 5) == ".json")
            {
                listLevelNames.GetComponent<Dropdown>().options.Add(new Dropdown.OptionData(file.Name));
            }
        }

    }

    /// <summary>
    /// Builds a Button object under panel with a child Text and hooks method to its click; the
    /// position is set in world space.
    /// </summary>
    public void CreateButton(Transform panel, Vector3 position, Vector2 size, UnityEngine.Events.UnityAction method)
    {
        GameObject btn = new GameObject();
        GameObject go = new GameObject();
        btn.transform.parent = panel;
        btn.AddComponent<RectTransform>();
        btn.AddComponent<Button>();
        btn.name = "prvi";
        go.AddComponent<Text>();
        btn.transform.position = position;
        go.GetComponent<Text>().text = "proba";
        go.name = "btnText";
        go.transform.SetParent(btn.transform);
        btn.GetComponent<Button>().onClick.AddListener(method);
    }

    public void OnHideLoadLevelPanel()
    {
        // Slides the panel off to x = -1200 and re-enables picking at once, before the one-second
        // slide ends.
        loadLevelPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-1200.0f, 0.0f), 1.0f);
        shootRay = true;
    }

    public void OnHideSaveLevelPanel()
    {
        saveLevelPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-1200.0f, 0.0f), 1.0f);
        shootRay = true;
    }

    public void OnLoadLevelButton()
    {
        // Does nothing until a level has been chosen in the list, leaving the panel open.
        if (string.IsNullOrEmpty(levelName))
        {
            return;
        }
        // The panel hides first, so picking is back on while LoadLevel rebuilds the scene.
        OnHideLoadLevelPanel();
        LoadLevel(levelName);
    }


    /// <summary>
    /// Fills the editor area with one "LevelGridItem" per whole-unit cell, x from -11 to 10 and y
    /// from -7 to 6, 22 × 14 = 308 items. The "gridtile" tag lets LoadLevel remove them before
    /// drawing a new grid.
    /// </summary>
    public static void OnDrawGrid()
    {
        for (int i = -11; i < 11; i++)
        {
            for (int j = -7; j < 7; j++)
            {
                GameObject go = Instantiate(Resources.Load("LevelGridItem"), new Vector3(i, j, 0.0f), Quaternion.identity) as GameObject;
                go.tag = "gridtile";
            }
        }
    }

    /// <summary>
    /// Snaps a position to whole units per axis. Math.Round rounds halves to the even neighbour, so
    /// 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    Vector3 GiveMeRoundV3(Transform tempTransform)
    {
        float tempX = tempTransform.position.x;
        float tempY = tempTransform.position.y;
        float tempZ = tempTransform.position.z;
        tempX = (float)Math.Round(tempX);
        tempY = (float)Math.Round(tempY);
        tempZ = (float)Math.Round(tempZ);
        return new Vector3(tempX, tempY, tempZ);
    }

    /// <summary>
    /// Snaps each Euler angle to the nearest multiple of 90 degrees: 134 gives 1.49, which rounds
    /// to 1 and yields 90, while 135 gives 1.5, which rounds to even 2 and yields 180. An angle
    /// such as 359 becomes 360.
    /// </summary>
    Vector3 GiveMeRoundEulerV3(Transform tempTransform)
    {
        float tempX = tempTransform.eulerAngles.x;
        float tempY = tempTransform.eulerAngles.y;
        float tempZ = tempTransform.eulerAngles.z;
        tempX = (float)Math.Round(tempX / 90.0) * 90.0f;
        tempY = (float)Math.Round(tempY / 90.0) * 90.0f;
        tempZ = (float)Math.Round(tempZ / 90.0) * 90.0f;
        return new Vector3(tempX, tempY, tempZ);
    }

    /// <summary>
    /// Snaps every tagged object in place; the result is only kept in a file once SaveLevel runs.
    /// </summary>
    public void OnRoundCoordinatesButton()
    {
        levelStaticTiles = GameObject.FindGameObjectsWithTag("static");
        levelDynamicTiles = GameObject.FindGameObjectsWithTag("dynamic");
        levelHelperTiles = GameObject.FindGameObjectsWithTag("helper");
        tileMetaData = 0;
        foreach (GameObject tempGO in levelStaticTiles)
        {
            tempGO.transform.position = GiveMeRoundV3(tempGO.transform);
            tempGO.transform.eulerAngles = GiveMeRoundEulerV3(tempGO.transform);
        }
        foreach (GameObject tempGO in levelDynamicTiles)
        {
            tempGO.transform.position = GiveMeRoundV3(tempGO.transform);
            tempGO.transform.eulerAngles = GiveMeRoundEulerV3(tempGO.transform);
        }
        foreach (GameObject tempGO in levelHelperTiles)
        {
            tempGO.transform.position = GiveMeRoundV3(tempGO.transform);
            tempGO.transform.eulerAngles = GiveMeRoundEulerV3(tempGO.transform);
        }
    }

    /// <summary>
    /// Reads and deserializes a whole level file. A missing file gives a new record whose header
    /// strings and tilesList are null; a present file with bad JSON lets the Json.NET exception
    /// through.
    /// </summary>
    public static LevelEditor.SaveLevelTiles LoadJSON(string path)
    {
        string dataAsJson = string.Empty;
        LevelEditor.SaveLevelTiles tSaveJSON = new LevelEditor.SaveLevelTiles();

        if (File.Exists(path))
        {
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                using (StreamReader sw = new StreamReader(stream))
                {
                    dataAsJson = sw.ReadToEnd();
                }
            }

            tSaveJSON = JsonConvert.DeserializeObject<LevelEditor.SaveLevelTiles>(dataAsJson);
        }

        return tSaveJSON;
    }

    /// <summary>
    /// Writes the record as one JSON line. Both modes start from an empty file: Create truncates an
    /// existing one and CreateNew makes a new one.
    /// </summary>
    public static void SaveJSON(LevelEditor.SaveLevelTiles tSaveJSON, string path)
    {
        string jsonObject = JsonConvert.SerializeObject(tSaveJSON);

        FileMode fileMode;
        if (File.Exists(path))
        {
            fileMode = FileMode.Create;
        }
        else
        {
            fileMode = FileMode.CreateNew;
        }

        using (FileStream stream = new FileStream(path, fileMode))
        {
            using (StreamWriter sw = new StreamWriter(stream))
            {
                sw.Write(jsonObject);
            }
        }
    }

    /// <summary>
    /// With no argument, the file name comes from the name field; with one, it is a test save that
    /// writes fixed header values and then opens the play scene.
    /// </summary>
    public void SaveLevel(string saveLevelName="")
    {
        if (saveLevelName == string.Empty)
        {
            levelName = levelNameInput.GetComponent<InputField>().text;
        }
        else
        {
            levelName = saveLevelName;
        }

        // An empty name writes nothing and leaves the panel open, with levelName left empty.
        if (string.IsNullOrEmpty(levelName))
        {
            return;
        }
        // Example: the text "castle" is saved as "castle.json" in the level folder, and levelName
        // keeps "castle.json".
        levelName += ".json";


        string platformLevelPath = GetPlatformLevelPath() + levelName;

        saveLevel = new SaveLevelTiles();
        saveLevel.tilesList = new List<Tile>();

        // The stored LevelName is the raw text from the input field, not the file name.
        saveLevel.LevelName = levelNameInput.GetComponent<InputField>().text;
        saveLevel.LevelAuthor = levelAuthorInput.GetComponent<InputField>().text;
        saveLevel.LevelTime = levelTimeInput.GetComponent<InputField>().text;

        // A test save replaces the header values read above with fixed ones, time "59".
        if (saveLevelName !=string.Empty)
        {
            saveLevel.LevelName = "level0test";
            saveLevel.LevelAuthor = "level0test";
            saveLevel.LevelTime = "59";
        }

        // Positions and angles are stored exactly as they are; run OnRoundCoordinatesButton first
        // to store grid-snapped values.
        levelStaticTiles = GameObject.FindGameObjectsWithTag("static");
        levelDynamicTiles = GameObject.FindGameObjectsWithTag("dynamic");
        levelHelperTiles = GameObject.FindGameObjectsWithTag("helper");

        // Static and dynamic objects are stored with meta 0; only helper objects named "platform"
        // carry their PlatformMover platformId.
        tileMetaData = 0;
        foreach (GameObject tempGO in levelStaticTiles)
        {

            saveLevel.tilesList.Add(new Tile { tileName = tempGO.name, meta = tileMetaData, posX = tempGO.transform.position.x, posY = tempGO.transform.position.y, posZ = tempGO.transform.position.z, rotX = tempGO.transform.eulerAngles.x, rotY = tempGO.transform.eulerAngles.y, rotZ = tempGO.transform.eulerAngles.z });
        }
        foreach (GameObject tempGO in levelDynamicTiles)
        {
            saveLevel.tilesList.Add(new Tile { tileName = tempGO.name, meta = tileMetaData, posX = tempGO.transform.position.x, posY = tempGO.transform.position.y, posZ = tempGO.transform.position.z, rotX = tempGO.transform.eulerAngles.x, rotY = tempGO.transform.eulerAngles.y, rotZ = tempGO.transform.eulerAngles.z });
        }
        foreach (GameObject tempGO in levelHelperTiles)
        {
            // Reset for each helper, so a platform's id does not carry over to the next object.
            tileMetaData = 0;
            if (tempGO.name == "platform")
            {
                tileMetaData = tempGO.GetComponent<PlatformMover>().platformId;
            }
            saveLevel.tilesList.Add(new Tile { tileName = tempGO.name, meta = tileMetaData, posX = tempGO.transform.position.x, posY = tempGO.transform.position.y, posZ = tempGO.transform.position.z, rotX = tempGO.transform.eulerAngles.x, rotY = tempGO.transform.eulerAngles.y, rotZ = tempGO.transform.eulerAngles.z });
        }

        SaveJSON(saveLevel, platformLevelPath);

        OnHideSaveLevelPanel();

        // After a test save, the test name is put under "LevelToLoad" in PHreferences, reusing an
        // instance found in the scene or creating one, and the scene "level" is loaded.
        if(saveLevelName != string.Empty)
        {
            PHreferences prefs;
            if(FindObjectOfType(typeof(PHreferences)) != null)
            {
                prefs = (PHreferences)FindObjectOfType(typeof(PHreferences));
            }
            else
            {
                prefs = ScriptableObject.CreateInstance<PHreferences>();
            }
            prefs.LoadPHreferences();
            prefs.SetString("LevelToLoad", saveLevelName);
            Application.LoadLevel("level");
        }
    }

    public void LoadLevels(string levelName)
    {
        LoadLevel(levelName);
    }

    /// <summary>
    /// Turns an XML level in the level folder into a JSON file with the same base name, so "a.xml"
    /// becomes "a.json". The position, rotation, name and meta children of each tile element fill
    /// the static scratch fields, and one Tile is added per tile element.
    /// </summary>
    public static void ConvertLevel(string tLevelName)
    {
        string platformLevelPath = GetPlatformLevelPath() + tLevelName;
        if (tLevelName.Substring(tLevelName.Length - 4) == ".xml")
        {
            levelName = tLevelName.Substring(0, tLevelName.Length - 4) + ".json";
        }

        // The stream is closed once the XML is read, also when reading throws.
        FileStream fs = System.IO.File.OpenRead(platformLevelPath);
        // The output path is built after levelName has been switched to the ".json" name.
        platformLevelPath = GetPlatformLevelPath() + levelName;
        XmlDocument readLevelXML = new XmlDocument();
        // With no resolver, the document loads without fetching external DTDs or entities.
        readLevelXML.XmlResolver = null;
        saveLevel = new LevelEditor.SaveLevelTiles();
        saveLevel.tilesList = new List<Tile>();
        saveLevel.LevelName = levelName;
        saveLevel.LevelAuthor = "Norsatro";
        saveLevel.LevelTime = "180";
        
        using (fs)
        {
            readLevelXML.Load(fs);
        }
        // GetElementsByTagName finds tile elements at any depth in the document.
        XmlNodeList nodeList = readLevelXML.GetElementsByTagName("tile");
        foreach (XmlNode node in nodeList)
        {
            // Children missing from a tile element keep the values left by the previous tile,
            // since the scratch fields are static and not reset between tiles.
            XmlNodeList nodeCN = node.ChildNodes;
            foreach (XmlNode n in nodeCN)
            {
                if (n.Name == "position")
                {
                    XmlNodeList positionNodes = n.ChildNodes;
                    foreach (XmlNode position in positionNodes)
                    {
                        if (position.Name == "x")
                        {
                            // Read with the invariant culture, so "1.5" means the same on a
                            // machine with comma decimals.
                            posX = float.Parse(position.InnerText, CultureInfo.InvariantCulture);
                        }
                        if (position.Name == "y")
                        {
                            posY = float.Parse(position.InnerText, CultureInfo.InvariantCulture);
                        }
                        if (position.Name == "z")
                        {
                            posZ = float.Parse(position.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }
                if (n.Name == "rotation")
                {
                    XmlNodeList rotationNodes = n.ChildNodes;
                    foreach (XmlNode rotation in rotationNodes)
                    {
                        if (rotation.Name == "x")
                        {
                            rotX = float.Parse(rotation.InnerText, CultureInfo.InvariantCulture);
                        }
                        if (rotation.Name == "y")
                        {
                            rotY = float.Parse(rotation.InnerText, CultureInfo.InvariantCulture);
                        }
                        if (rotation.Name == "z")
                        {
                            rotZ = float.Parse(rotation.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }
                if (n.Name == "name")
                {
                    tileName = n.InnerText;

                }
                // meta is read only when the name read so far is "platform", so the name element
                // has to come before meta. A meta that fails to parse sets tileMetaData to 0.
                if (n.Name == "meta")
                {
                    if (tileName == "platform")
                    {
                        int.TryParse(n.InnerText, out tileMetaData);
                    }
                }
            }
            saveLevel.tilesList.Add(new Tile { tileName = tileName, meta = tileMetaData, posX = posX, posY = posY, posZ = posZ, rotX = rotX, rotY = rotY, rotZ = rotZ });
        }
        SaveJSON(saveLevel, platformLevelPath);
    }

    /// <summary>
    /// On Android, files are read from persistent data because StreamingAssets there sits inside
    /// the packaged app and can't be listed or opened with System.IO; elsewhere the StreamingAssets
    /// folder is used. The trailing slash lets callers append a file name directly.
    /// </summary>
    public static string GetPlatformLevelPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.persistentDataPath + "/Levels/";
        }
        return Application.streamingAssetsPath + "/Levels/";
    }

    /// <summary>
    /// Rebuilds a level from a file name relative to the level folder. In the editor scene it first
    /// clears all tagged objects, the grid and the marker; Destroy takes effect at the end of the
    /// frame, so new tiles are placed alongside the old ones until then. A missing file returns
    /// after this clearing, leaving an empty editor with no grid.
    /// </summary>
    public static void LoadLevel(string levelName)
    {

        if (Application.loadedLevelName == "leveleditor")
        {
            //  reset for new level   
            GameObject[] staticTiles = GameObject.FindGameObjectsWithTag("static");
            GameObject[] dynamicTiles = GameObject.FindGameObjectsWithTag("dynamic");
            GameObject[] helperTiles = GameObject.FindGameObjectsWithTag("helper");
            GameObject[] gridTiles = GameObject.FindGameObjectsWithTag("gridtile");
            for (int i = 0; i < staticTiles.Length; i++)
            {
                Destroy(staticTiles[i]);
            }
            for (int i = 0; i < dynamicTiles.Length; i++)
            {
                Destroy(dynamicTiles[i]);
            }
            for (int i = 0; i < helperTiles.Length; i++)
            {
                Destroy(helperTiles[i]);
            }
            for (int i = 0; i < gridTiles.Length; i++)
            {
                Destroy(gridTiles[i]);
            }
            if (GameObject.FindGameObjectWithTag("marker"))
            {
                Destroy(GameObject.FindGameObjectWithTag("marker"));
            }
        }

        // levelName here is the parameter, not the static field; it must include the extension, as
        // in "level3.json".
        string platformLevelPath = GetPlatformLevelPath() + levelName;

        if(!File.Exists(platformLevelPath))
        {
            return;
        }
        Debug.Log(platformLevelPath + Application.platform.ToString());
        // tilesList is walked in its stored order; meta is applied only to objects named
        // "platform".
        saveLevel = LoadJSON(platformLevelPath);

        foreach (Tile tempTile in saveLevel.tilesList)
        {
            posX = tempTile.posX;
            posY = tempTile.posY;
            posZ = tempTile.posZ;
            rotX = tempTile.rotX;
            rotY = tempTile.rotY;
            rotZ = tempTile.rotZ;
            tileName = tempTile.tileName;
            tileMetaData = tempTile.meta;

            // The Resources path is the stored name. The clone is renamed back to it because
            // Instantiate appends "(Clone)", which would break the next save and load.
            levelTile = Instantiate(Resources.Load(tileName), new Vector3(posX, posY, posZ), Quaternion.identity) as GameObject;
            levelTile.transform.rotation = Quaternion.Euler(rotX, rotY, rotZ);
            levelTile.name = tileName;
            if (levelTile.name == "platform")
            {
                levelTile.GetComponent<PlatformMover>().platformId = tileMetaData;
            }
            if (Application.loadedLevelName == "leveleditor")
            {
                // In the editor, these six helpers get a unit box collider so Update's raycast can
                // pick them; the matching create handlers add the same collider.
                if ((levelTile.name == "teleportIn") || (levelTile.name == "teleportOut") || (levelTile.name == "buttonHolder") || (levelTile.name == "magnet") || (levelTile.name == "spikesHolder") || (levelTile.name == "fragileHolder") )
                {
                    BoxCollider newComp = levelTile.AddComponent<BoxCollider>();
                    newComp.center = new Vector3(0.0f,0.0f,0.0f);
                    newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
        }

        GameObject gameManager = GameObject.Find("GameManager");
        if(gameManager != null)
        {
            // The LevelTime text becomes the manager's time, so "59" gives 59. A null string gives
            // 0, while text that isn't a whole number within the 16-bit range throws.
            gameManager.GetComponent<GameManager>().levelTime = System.Convert.ToInt16(saveLevel.LevelTime);
        }

        if (Application.loadedLevelName == "leveleditor")
        {
            // The grid is drawn after the tiles.
            OnDrawGrid();
        }
    }

    /// <summary>
    /// Coroutine that fetches a file listing from the level server and splits the reply on newlines
    /// into levelNamesArray; on an error, the array is left as it was.
    /// </summary>
    IEnumerator LevelDownload()
    {
        WWW listRequest = new WWW("http://levels.example/files/dalehd/listfiles.php");
        yield return listRequest;

        if (listRequest.error != null)
        {
        }
        else
        {
            levelNamesArray = listRequest.text.Split("\n".ToCharArray());
        }
    }

    public void OnCreateTile1x1()
    {
        // Each create handler spawns at this editor object's position and rotation and sets the
        // name to the Resources path, which SaveLevel stores and LoadLevel instantiates by.
        GameObject go = Instantiate(Resources.Load("tile_1x1"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x1";
    }

    public void OnCreateTile1x2()
    {
        GameObject go = Instantiate(Resources.Load("tile_1x2"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x2";
    }

    public void OnCreateTileAngle()
    {
        GameObject go = Instantiate(Resources.Load("tile_angle"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_angle";
        // Angle and 2x2 tiles are turned to Euler (270, 180, 0) after spawning; having no parent,
        // this is their world rotation.
        go.transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
    }

    public void OnCreateTile2x2()
    {
        GameObject go = Instantiate(Resources.Load("tile_2x2"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_2x2";
        go.transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
    }
    //	*** halloween
    public void OnCreateTile1x1HW()
    {
        GameObject go = Instantiate(Resources.Load("tile_1x1_halloween"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x1_halloween";
    }

    public void OnCreateTile1x2HW()
    {
        GameObject go = Instantiate(Resources.Load("tile_1x2_halloween"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x2_halloween";
    }

    public void OnCreateTileAngleHW()
    {
        GameObject go = Instantiate(Resources.Load("tile_angle_halloween"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_angle_halloween";
        go.transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
    }
    //	***christmas

    public void OnCreateTile1x1CM()
    {
        GameObject go = Instantiate(Resources.Load("tile_1x1_christmas"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x1_christmas";
    }

    public void OnCreateTile1x2CM()
    {
        GameObject go = Instantiate(Resources.Load("tile_1x2_christmas"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_1x2_christmas";
    }

    public void OnCreateTileAngleCM()
    {
        GameObject go = Instantiate(Resources.Load("tile_angle_christmas"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_angle_christmas";
        go.transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
    }

    public void OnCreateTile2x2CM()
    {
        GameObject go = Instantiate(Resources.Load("tile_2x2_christmas"), transform.position, transform.rotation) as GameObject;
        go.name = "tile_2x2_christmas";
        go.transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
    }


    public void OnCreateBone()
    {
        GameObject go = Instantiate(Resources.Load("bone"), transform.position, transform.rotation) as GameObject;
        go.name = "bone";
    }

    public void OnCreateMagnetButton()
    {
        GameObject go = Instantiate(Resources.Load("buttonHolder"), transform.position, transform.rotation) as GameObject;
        go.name = "buttonHolder";
        // The unit box collider makes the holder pickable by Update's raycast, as LoadLevel does
        // for the same names.
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void OnCreateCoin()
    {
        GameObject go = Instantiate(Resources.Load("coin"), transform.position, transform.rotation) as GameObject;
        go.name = "coin";
    }

    public void OnCreateCup()
    {
        GameObject go = Instantiate(Resources.Load("cup"), transform.position, transform.rotation) as GameObject;
        go.name = "cup";
    }

    public void OnCreateHeadpiece()
    {
        GameObject go = Instantiate(Resources.Load("headpiece"), transform.position, transform.rotation) as GameObject;
        go.name = "headpiece";
    }

    public void OnCreateMagnet()
    {
        GameObject go = Instantiate(Resources.Load("magnet"), transform.position, transform.rotation) as GameObject;
        go.name = "magnet";
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void OnCreateEgg()
    {
        GameObject go = Instantiate(Resources.Load("egg"), transform.position, transform.rotation) as GameObject;
        go.name = "egg";
    }

    public void OnCreateMud()
    {
        GameObject go = Instantiate(Resources.Load("mud"), transform.position, transform.rotation) as GameObject;
        go.name = "mud";
    }

    public void OnCreatePlatform()
    {
        GameObject go = Instantiate(Resources.Load("platform"), transform.position, transform.rotation) as GameObject;
        // The new platform keeps the prefab's platformId, which SaveLevel stores as meta.
        go.name = "platform";
    }

    public void OnCreateRing()
    {
        GameObject go = Instantiate(Resources.Load("ring"), transform.position, transform.rotation) as GameObject;
        go.name = "ring";
    }

    public void OnCreateSphynx()
    {
        GameObject go = Instantiate(Resources.Load("sfinga"), transform.position, transform.rotation) as GameObject;
        go.name = "sfinga";
    }

    public void OnCreateSkull()
    {
        GameObject go = Instantiate(Resources.Load("skull"), transform.position, transform.rotation) as GameObject;
        go.name = "skull";
    }

    public void OnCreateSpear()
    {
        GameObject go = Instantiate(Resources.Load("spear"), transform.position, transform.rotation) as GameObject;
        go.name = "spear";
    }

    public void OnCreateSpikes()
    {
        GameObject go = Instantiate(Resources.Load("spikesHolder"), transform.position, transform.rotation) as GameObject;
        go.name = "spikesHolder";
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);

    }

    public void OnCreateStone()
    {
        GameObject go = Instantiate(Resources.Load("stone"), transform.position, transform.rotation) as GameObject;
        go.name = "stone";
    }

    public void OnCreateTeleportIn()
    {
        GameObject go = Instantiate(Resources.Load("teleportIn"), transform.position, transform.rotation) as GameObject;
        go.name = "teleportIn";
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void OnCreateTeleportOut()
    {
        GameObject go = Instantiate(Resources.Load("teleportOut"), transform.position, transform.rotation) as GameObject;
        go.name = "teleportOut";
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void OnCreateTooth()
    {
        GameObject go = Instantiate(Resources.Load("tooth"), transform.position, transform.rotation) as GameObject;
        go.name = "tooth";
    }

    public void OnCreateCrumble()
    {
        GameObject go = Instantiate(Resources.Load("fragileHolder"), transform.position, transform.rotation) as GameObject;
        go.name = "fragileHolder";
        BoxCollider newComp = go.AddComponent<BoxCollider>();
        newComp.center = new Vector3(0.0f, 0.0f, 0.0f);
        newComp.size = new Vector3(1.0f, 1.0f, 1.0f);
    }
    //	*****	hallowen
    public void OnCreateChestHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_chest"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_chest";
    }

    public void OnCreateEyeHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_eye"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_eye";
    }

    public void OnCreateGhostHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_ghost"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_ghost";
    }

    public void OnCreatePumpkinHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_pumpkin"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_pumpkin";
    }

    public void OnCreateTombstoneHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_tombstone"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_tombstone";
    }

    public void OnCreateWitchhatHW()
    {
        GameObject go = Instantiate(Resources.Load("halloween_witchhat"), transform.position, transform.rotation) as GameObject;
        go.name = "halloween_witchhat";
    }

    public void OnCreateCandleHW()
    {
        // The name string equals the load path, so the two must change together.
        GameObject go = Instantiate(Resources.Load("haloween_candle"), transform.position, transform.rotation) as GameObject;
        go.name = "haloween_candle";
    }

    //	*****	christmas

    public void OnCreateSnowmanCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_snowman"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_snowman";
    }

    public void OnCreateStarCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_star"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_star";
    }

    public void OnCreateBellCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_bell"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_bell";
    }

    public void OnCreatePresentCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_present"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_present";
    }

    public void OnCreateChristmasTreeCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_tree"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_tree";
    }

    public void OnCreateSugarCaneCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_sugar_cane"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_sugar_cane";
    }

    public void OnCreateSantasHatCM()
    {
        GameObject go = Instantiate(Resources.Load("christmas_santas_hat"), transform.position, transform.rotation) as GameObject;
        go.name = "christmas_santas_hat";
    }

    /// <summary>
    /// Each rotate handler turns the picked object 90 degrees about a world axis (x, y or z), so
    /// four presses return it to where it started. It needs activeElement from a prior pick.
    /// </summary>
    public void RotateHorizontal()
    {
        activeElement.transform.Rotate(Vector3.right * 90.0f, Space.World);
    }

    public void RotateVertical()
    {
        activeElement.transform.Rotate(Vector3.up * 90.0f, Space.World);
    }

    public void RotateFrontal()
    {
        activeElement.transform.Rotate(Vector3.forward * 90.0f, Space.World);
    }

    public void OnRotateContextShow()
    {

    }

    public void OnRotateContextHide()
    {

    }

    public void OnDeleteTile()
    {
        // The marker is a child of the picked object. Destroy is deferred to the end of the frame,
        // so the tag lookup still finds the marker and removes it explicitly.
        Destroy(activeElement);
        if(GameObject.FindGameObjectWithTag("marker"))
        {
            Destroy(GameObject.FindGameObjectWithTag("marker"));
        }
    }

    public void OnLoadLevel()
    {
        // Runs LevelDownload as a coroutine so the request does not block the frame.
        StartCoroutine(LevelDownload());
    }
    public void OnLoadLevelShow()
    {
        OnLoadLevel();

    }
    public void OnLoadLevelHide()
    {

    }

    public void OnSaveLevelShow()
    {

    }
    public void OnSaveLevelHide()
    {

    }

    public void OnUploadLevel()
    {
        // Saves from the input fields, then sends levelName, with ".json", to listeners of "upload
        // level". If the name field is empty, nothing is written and an empty name is sent.
        SaveLevel(string.Empty);
        Messenger<string>.Broadcast("upload level", levelName);
    }

    public void OnLevelNameChange()
    {

    }

    public void OnLevelAuthorChange()
    {

    }
}
