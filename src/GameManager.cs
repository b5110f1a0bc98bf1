/*
 * Runs one play session of the level scene. When a scene loads it reads the game mode and level
 * name from the PHreferences store, loads that level's layout and turns on the matching
 * background. Each frame it then checks whether any object tagged "dynamic" other than those named
 * "stone" is left. On a clear it pauses the timer, shows the score dialog, adds to the stored
 * total, awards stars from the time left and then checks the trophy streaks. Other objects drive
 * it through named Messenger events for retry, time-out, pause, exit, next level, ad completion
 * and bomb removal, and it answers with its own broadcasts for the timer, sound effects and camera
 * zoom.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Chosen in OnLevelWasLoaded from the stored "GameMode" string. It decides how many prefix
	/// characters are stripped from the level name to get its number, which "next level" key gates
	/// scoring, and where OnNextLevel goes. Story is the default value, so an unrecognised mode
	/// string leaves the story path active.
	/// </summary>
	public enum GameMode
	{

        Story,
        Halloween,
        Christmas,
        Easter,
        Custom
	};

    /// <summary>
    /// Shown in the "scorehud" text on every frame and added once to the stored total when the
    /// level is finished; AddPoints raises it by 10 per call.
    /// </summary>
    public int gamePoints;
    /// <summary>
    /// Set by CheckLevelCleared when no non-stone dynamic objects remain. Once true, Update stops
    /// scanning and runs the finish sequence, and OnTimeIsUpDialog ignores a later time-out.
    /// </summary>
    public bool levelFinished;
    public GameObject[] elements;
    /// <summary>
    /// Makes the finish sequence in Update run on one frame only; without it OnLevelFinished and
    /// OnShowScore would repeat every frame after a clear.
    /// </summary>
    public bool dialogFinished;
    /// <summary>
    /// These two flags are only written here, by the four SetMarkers methods below.
    /// </summary>
    public bool canMarkerLeft;
    public bool canMarkerRight;

    public bool seeFall;

    /// <summary>
    /// Holds the stored "LevelToLoad" value, such as "level12" or "halloween3". The digits after
    /// the mode prefix are the level number, and the whole name forms keys such as "level12Status"
    /// and "level12Stars".
    /// </summary>
    public string levelName;

    /// <summary>
    /// Raised by one on each retry path just before the "level" scene is reloaded.
    /// </summary>
    public int levelRetry;
    /// <summary>
    /// Time left in the level. Start copies it into levelMaxTime, and at the finish each unit is
    /// worth 5 points and sets the star count.
    /// </summary>
    public int levelTime;
    /// <summary>
    /// Full time for the level, captured in Start. The star thresholds are quarters of this value.
    /// </summary>
    public int levelMaxTime;

    /// <summary>
    /// Static, so every instance shares it. The retry and time-up dialogs set it so that a clear
    /// during their two-second wait earns no score; Start clears it again.
    /// </summary>
    public static bool levelFailed;

    public bool elementMoved;

    public bool pokaziTrofej;

    /// <summary>
    /// Code of the trophy streak found most recently: 1, 6, 5, 3 or 4, set by the matching Check
    /// method. Each check acts only when the field equals its own code, and Start resets the field
    /// to 0.
    /// </summary>
    public int achievementNumber;

    /// <summary>
    /// Set just before the "level" scene is reloaded on a retry. OnLevelWasLoaded reads it to load
    /// the level file from the data folder, then clears it.
    /// </summary>
    public bool isRetryLevel;

    /// <summary>
    /// Eight background roots. Each OnLevelWasLoaded branch that loads a level turns on one of them
    /// and turns off the other seven.
    /// </summary>
    public GameObject chapter1Back;
    public GameObject chapter2Back;
    public GameObject chapter3Back;
    public GameObject chapter4Back;
    public GameObject halloweenBack;
    public GameObject christmasBack;
    public GameObject easterBack;
    public GameObject customBack;

    /// <summary>
    /// Zoom toggle state: false means the next click zooms in, true means it zooms out.
    /// </summary>
    private bool buttonState;
    public GameMode gameMode;

    /// <summary>
    /// Store for progress, stars, trophies, total score and the level and mode to load. Awake fills
    /// this field before any other method reads it.
    /// </summary>
    PHreferences pHreferences;
    /// <summary>
    /// True only when an object named "SteamManager" exists at Start. Every Steamworks call in this
    /// class is gated on it.
    /// </summary>
    private bool isSteamBuild;
    /// <summary>
    /// Starts true and is not reassigned anywhere in this class. The SocialManager score calls and
    /// Social.ReportProgress calls run whenever it is true.
    /// </summary>
    private bool isAndroidBuild = true;


    /// <summary>
    /// Gets the preference store ready before Start, OnEnable handlers or OnLevelWasLoaded use it.
    /// </summary>
    void Awake()
	{

        // Uses an instance already in the scene so stored values are shared with it; only when
        // none is found is a fresh ScriptableObject created.
        if(FindObjectOfType(typeof(PHreferences)) != null)
        {

            pHreferences = (PHreferences)FindObjectOfType(typeof(PHreferences));

        }
        else
        {

            pHreferences = ScriptableObject.CreateInstance<PHreferences>();

        }

        // Loading must come before every GetString, GetInt or SetInt below, or they would act on
        // an empty store.
        pHreferences.LoadPHreferences();

        // Read here as well as in Start: OnLevelWasLoaded sends "timer started" before Start, and
        // HUDTimer's tutorial check reads levelName then.
        levelName = pHreferences.GetString("LevelToLoad");

        // Caps rendering at 60 frames per second; Update polls the level state once per frame.
        Application.targetFrameRate = 60;

    }


    /// <summary>
    /// Resets the per-level flags and counters each time this component starts in a newly loaded
    /// scene.
    /// </summary>
    void Start () 
	{

        // Steam features are switched on by the presence of a "SteamManager" object, not by a
        // build setting.
        if(GameObject.Find("SteamManager") != null)
        {

            isSteamBuild = true;
        }

        levelFinished = false;
        dialogFinished = false;
        elementMoved = false;

        levelName = pHreferences.GetString("LevelToLoad");

        achievementNumber = 0;
        levelFailed = false;

        // Entering a level creates its Status key. Because of this, the HasKey test in
        // OnLevelFinished is true once the next level has been entered, and from then on finishing
        // this level adds no more to the total.
        pHreferences.SetInt(levelName + "Status", 1);

        // Must run after levelTime holds the starting time; the star thresholds in OnShowStars are
        // fractions of this copy.
        levelMaxTime = levelTime; 

    }


    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable. Add or rename events in
    /// both places, so a disabled manager is not left subscribed.
    /// </summary>
    void OnEnable()
    {

        Messenger.AddListener("retry level", OnRetryLevel);
        Messenger.AddListener("retry level dialog", OnRetryLevelDialog);
        Messenger.AddListener("time is up level dialog", OnTimeIsUpDialog);
        Messenger.AddListener("pause game", OnPause);
        Messenger.AddListener("pause game hide", OnPauseHide);
        Messenger.AddListener("exit level", OnExitLevel);
        Messenger.AddListener("next level", OnNextLevel);

        Messenger.AddListener("after watch ad", AfterWatchAD);
        Messenger<GameObject>.AddListener("bomb destroy", OnBombDestroy);
    }

    void OnDisable()
    {

        Messenger.RemoveListener("retry level", OnRetryLevel);
        Messenger.RemoveListener("retry level dialog", OnRetryLevelDialog);
        Messenger.RemoveListener("time is up level dialog", OnTimeIsUpDialog);
        Messenger.RemoveListener("pause game", OnPause);
        Messenger.RemoveListener("pause game hide", OnPauseHide);
        Messenger.RemoveListener("exit level", OnExitLevel);
        Messenger.RemoveListener("next level", OnNextLevel);

        Messenger.RemoveListener("after watch ad", AfterWatchAD);
        Messenger<GameObject>.RemoveListener("bomb destroy", OnBombDestroy);
    }

     
    /// <summary>
    /// Before a clear, this polls CheckLevelCleared every frame. After a clear, it runs the finish
    /// sequence once, guarded by dialogFinished.
    /// </summary>
    void Update()
    {

        if(levelFinished)
        {

            if(!dialogFinished)
            {

                // The test level opens the "leveleditor" scene instead of showing a score.
                if(levelName == "level0test")
                {

                    Application.LoadLevel("leveleditor");
                }
                else
                {

                    OnLevelFinished();
                    OnShowScore();
                    dialogFinished = true;
                }
            }   

        }
        else
        {

            CheckLevelCleared();
        }

        // Runs every frame, before and after a clear. It needs an object named "scorehud" with a
        // Text component.
        GameObject.Find("scorehud").GetComponent<Text>().text = gamePoints.ToString();
    }

    /// <summary>
    /// Spawns the element's explosion prefab from its CheckElement component at the element's
    /// position and rotation, then removes the element. Destroy takes effect at the end of the
    /// frame, so CheckLevelCleared sees the lower count on a later frame.
    /// </summary>
    void OnBombDestroy(GameObject element)
    {

        Instantiate(element.GetComponent<CheckElement>().explosion, element.transform.position, element.transform.rotation);
        Destroy(element);
    }

    /// <summary>
    /// Adds a fixed 10 points per call to the running level score.
    /// </summary>
    void AddPoints()
    {

        gamePoints = gamePoints + 10;
    }

    /// <summary>
    /// Runs only for a level that has not failed. In order it pauses the timer, slides in the score
    /// dialog, mutes the music, broadcasts the finish, and then updates the stored total once per
    /// level.
    /// </summary>
    void OnLevelFinished()
    {

        if(levelFailed == false)
        {

            Messenger.Broadcast("timer paused");

            OnShowDialogLevelFinished();

            // Expects an object named "MusicManager" in the scene; only its AudioSource is checked
            // before muting.
            if(GameObject.Find("MusicManager").GetComponent<AudioSource>() != null)
            {

                GameObject.Find("MusicManager").GetComponent<AudioSource>().mute = true;
            }

            Messenger.Broadcast("level finished");
            Messenger.Broadcast("sfx dialog drop");
            
            pHreferences.SetInt(levelName + "Status", 1);

            // The stored total is read before any addition, so each mode branch below adds this
            // run's points to it exactly once.
            int progressScore = pHreferences.GetInt("GameScore");

            // The test level keeps its Status write but earns no score or achievements.
            if(levelName == "level0test")
            {

                return;
            }

            


            // Story names have a five-character prefix: "level12" gives 12, and the test is
            // whether "level13Status" exists. Convert.ToInt16 throws if the rest of the name is
            // not a number. New total = old total + gamePoints + levelTime × 5; for example 500 +
            // 40 + 20×5 = 640.
            if(gameMode == GameMode.Story)
            { 

                if(!pHreferences.HasKey("level" + (Convert.ToInt16(levelName.Substring(5)) + 1).ToString() + "Status"))
                {

                    pHreferences.SetInt("GameScore", progressScore + gamePoints + (levelTime * 5));

                    if(isAndroidBuild)
                    {

                        // Reports the same new total that was just stored, not only this run's
                        // points.
                        SocialManager.instance.AddScore(progressScore + gamePoints + (levelTime * 5));
                    }

                    
                }

                // The last story level unlocks its achievement on Steam and through Social, and
                // StoreStats sends the Steam change.
                if(levelName == "level100")
                {

                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.SetAchievement("ACH_BLOOMSTONE");

                    }

                    if(isAndroidBuild)
                    {

                        Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_BLOOMSTONE", 100.0, (bool success) => {
                        });

                    }

                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.StoreStats();

                    }
                    
                }
            }

            // Halloween names have a nine-character prefix: "halloween7" gives 7, and the test is
            // whether "halloween8Status" exists before the score is added.
            if(gameMode == GameMode.Halloween)
            { 

                if(!pHreferences.HasKey("halloween"+ (Convert.ToInt16(levelName.Substring(9)) + 1).ToString() + "Status"))
                {

                    pHreferences.SetInt("GameScore", progressScore + gamePoints + (levelTime * 5));

                    if(isAndroidBuild)
                    {

                        SocialManager.instance.AddScore(progressScore + gamePoints + (levelTime * 5));
                    }

                }

                // The last Halloween level unlocks the Halloween achievement on each platform
                // whose flag is set.
                if(levelName == "halloween15")
                {

                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.SetAchievement("ACH_HALLOWEEN");

                    }

                    if(isAndroidBuild)
                    {

                        Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_HALLOWEEN", 100.0, (bool success) => {
                        });

                    }

                            
                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.StoreStats();

                    }

                }
            }


            // Christmas names also have a nine-character prefix: "christmas4" leads to a check of
            // "christmas5Status".
            if(gameMode == GameMode.Christmas)
            { 

                if(!pHreferences.HasKey("christmas"+ (Convert.ToInt16(levelName.Substring(9)) + 1).ToString() + "Status"))
                {

                    pHreferences.SetInt("GameScore", progressScore + gamePoints + (levelTime * 5));

                    if(isAndroidBuild)
                    {

                        SocialManager.instance.AddScore(progressScore + gamePoints + (levelTime * 5));
                    }

                }

                // The last Christmas level unlocks the Christmas achievement, and on Steam
                // StoreStats follows.
                if(levelName == "christmas15")
                {

                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.SetAchievement("ACH_CHRISTMAS");

                    }

                    if(isAndroidBuild)
                    {

                        Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_CHRISTMAS", 100.0, (bool success) => {
                        });

                    }

                            
                    if(isSteamBuild)
                    {

                        Steamworks.SteamUserStats.StoreStats();

                    }

                }
            } 
            // Easter names have a six-character prefix: "easter3" leads to a check of
            // "easter4Status".
            if(gameMode == GameMode.Easter)
            { 

                if(!pHreferences.HasKey("easter"+ (Convert.ToInt16(levelName.Substring(6)) + 1).ToString() + "Status"))
                {

                    pHreferences.SetInt("GameScore", progressScore + gamePoints + (levelTime * 5));

                    if(isAndroidBuild)
                    {

                        SocialManager.instance.AddScore(progressScore + gamePoints + (levelTime * 5));
                    }

                }

                if(levelName == "easter10")
                {


                }
            }

            // Custom names have a six-character prefix: "custom2" leads to a check of
            // "custom3Status". The score formula is the same as in the other modes.
            if(gameMode == GameMode.Custom)
            { 
            
			if(!pHreferences.HasKey("custom"+ (Convert.ToInt16 (levelName.Substring (6)) + 1).ToString () + "Status"))
				{

					pHreferences.SetInt ("GameScore", progressScore + gamePoints + (levelTime * 5));

                    if(isAndroidBuild)
                    {

                        SocialManager.instance.AddScore(progressScore + gamePoints + (levelTime * 5));
                    }
				}

			if(levelName == "custom10")
				{


				}

            }
        }

    }


    /// <summary>
    /// The level counts as cleared when every object tagged "dynamic" is named exactly "stone", and
    /// also when there are none at all. For example, 5 dynamic objects with 5 stones gives 0 left
    /// and the level is finished; 5 with 4 stones gives 1 left and play goes on. The found array is
    /// also kept in the elements field.
    /// </summary>
    void CheckLevelCleared()
    {

        int stonesCounter = 0;

        elements = GameObject.FindGameObjectsWithTag ("dynamic");

        for (int i = 0; i < elements.Length; i++)
        {

            if(elements[i].name == "stone")
            {

                stonesCounter++;
            }
        }

        if((elements.Length - stonesCounter) == 0)
        {

            Debug.Log (elements.Length.ToString() + " " + stonesCounter);
            levelFinished = true;
        }
    }

    /// <summary>
    /// Setters for the two marker flags; each one only assigns true or false.
    /// </summary>
    void SetMarkersLeft()
    {

        canMarkerLeft = true;
    }

    void SetMarkersLeftFalse()
    {

        canMarkerLeft = false;
    }

    void SetMarkersRight()
    {

        canMarkerRight = true;
    }

    void SetMarkersRightFalse()
    {

        canMarkerRight = false;
    }


    // Pause Game Options
    public void OnRetryLevel()
    {

        // A retry goes through a rewarded ad, and only when some network is reachable; with no
        // connection this does nothing. The reload itself happens in AfterWatchAD when "after
        // watch ad" arrives.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {

            AdsManager.instance.ShowRewardedAd();
        }

    }

    /// <summary>
    /// Hides the pause panel at once instead of tweening it, counts the retry, marks the reload as
    /// a retry and reloads the "level" scene.
    /// </summary>
    public void AfterWatchAD()
    {

        GameObject pausePanel;

        pausePanel = GameObject.Find("PanelPause");

        // Sets the world position to (0, -600) directly, while OnPauseHide tweens the anchored
        // position to the same numbers.
        pausePanel.transform.GetComponent<RectTransform>().position = new Vector2(0f, -600f);

        levelRetry++;
        isRetryLevel = true;

        Application.LoadLevel ("level");

    }

    /// <summary>
    /// Marks the level failed first, so a clear during the dialog's wait does not score, then
    /// starts the dialog coroutine.
    /// </summary>
    public void OnRetryLevelDialog()
    {

        levelFailed = true;
        
        // The coroutine is started by its string name, so renaming PlayRetryDialog means changing
        // this string as well.
        StartCoroutine("PlayRetryDialog");

    }

    /// <summary>
    /// Slides "PanelRetry" to anchor (0, 0) over one second, waits two seconds so the panel stays
    /// visible for about one more second, then counts the retry and reloads the "level" scene.
    /// </summary>
    IEnumerator PlayRetryDialog()
    {
  
        GameObject playRetryDialog;

        playRetryDialog = GameObject.Find("PanelRetry");

        playRetryDialog.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 1f);

        yield return new WaitForSeconds(2f);
        levelRetry++;
        isRetryLevel = true;

        Application.LoadLevel ("level");

    }

    /// <summary>
    /// A time-out after the level is cleared is ignored, so a finished run cannot be turned into a
    /// failure.
    /// </summary>
    public void OnTimeIsUpDialog()
    {

        if(levelFinished == false)
        {

            levelFailed = true;
            
            StartCoroutine("TimeIsUpDialog");

        }

    }

    /// <summary>
    /// Same sequence as PlayRetryDialog but with "PanelTimeIsUp": a one-second slide-in, a
    /// two-second wait, then a reload marked as a retry.
    /// </summary>
    IEnumerator TimeIsUpDialog()
    {
        GameObject timeIsUpDialog;

        timeIsUpDialog = GameObject.Find("PanelTimeIsUp");

        timeIsUpDialog.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 1f);

        yield return new WaitForSeconds(2f);
        levelRetry++;
        isRetryLevel = true;

        Application.LoadLevel ("level");

    }

    /// <summary>
    /// Slides "Panel_Tutorials" to the anchor origin over one second, with snapping off.
    /// </summary>
    public void ShowTutorial()
    {

        GameObject.Find("Panel_Tutorials").GetComponent<RectTransform>()
            .DOAnchorPos(new Vector3(0f, 0f, 0f), 1f, false);

    }

    /// <summary>
    /// Slides the tutorial panel to anchored y -1000 over one second, the opposite of ShowTutorial.
    /// </summary>
    public void HideTutorial()
    {

        GameObject.Find("Panel_Tutorials").GetComponent<RectTransform>()
            .DOAnchorPos(new Vector3(0f, -1000f, 0f), 1f, false);

    }

    /// <summary>
    /// Slides the pause panel in, writes the raw level name, such as "level12", into its
    /// "level_number" text and pauses the timer.
    /// </summary>
    public void OnPause()
    {

        GameObject pausePanel;

        pausePanel = GameObject.Find("PanelPause");

        pausePanel.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 1f);

        GameObject levelNumberText = GameObject.Find("PanelPause/level_number");

        levelNumberText.GetComponent<Text>().text = levelName;

        Messenger.Broadcast("timer paused");
    }

    /// <summary>
    /// Slides the pause panel back to y -600, where AfterWatchAD also puts it, and resumes the
    /// timer.
    /// </summary>
    public void OnPauseHide()
    {

        GameObject pausePanel;

        pausePanel = GameObject.Find("PanelPause");

        pausePanel.transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, -600f), 1f);

        Messenger.Broadcast("timer play");
    }

    /// <summary>
    /// Goes back to the "map" scene without touching the score; only the Status key set in Start
    /// stays saved.
    /// </summary>
    public void OnExitLevel()
    {

        Application.LoadLevel("map");
    }

    /// <summary>
    /// Picks the next scene for the current mode. At the end of a chapter or event it loads a named
    /// scene; otherwise it adds one to the number in the stored "LevelToLoad", saves the new name
    /// and reloads "level". If parsing fails, TryParse leaves 0, so the next name ends in 1.
    /// </summary>
    public void OnNextLevel()
    {
        int lvlnum;

        if(gameMode == GameMode.Story)
        {


            // Story chapter ends at 25, 50, 75 and 100 save the chapter reached as 1 to 4 under
            // "bloomstone" and load a named scene; "LevelToLoad" is not advanced on this path.
            if(levelName == "level25" || levelName == "level50" || levelName == "level75" || levelName == "level100")
            {


              
                
                if(levelName == "level25")
                {

                    pHreferences.SetInt("bloomstone", 1);
                    Application.LoadLevel("anubis2");

                }

                if(levelName == "level50")
                {

                    pHreferences.SetInt("bloomstone", 2);
                    Application.LoadLevel("anubis3");

                }

                if(levelName == "level75")
                {

                    pHreferences.SetInt("bloomstone", 3);
                    Application.LoadLevel("anubis4");

                }

                if(levelName == "level100")
                {

                    pHreferences.SetInt("bloomstone", 4);
                    Application.LoadLevel("bloomstone");

                }
            }  
            else
            {

                // Removes the five-character "level" prefix: "level12" becomes "12", then 13, and
                // "level13" is saved.
                string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 5);

                int.TryParse(levelInt, out lvlnum);

                lvlnum = lvlnum + 1;

                pHreferences.SetString("LevelToLoad", "level" + lvlnum.ToString());

                Application.LoadLevel ("level");
            }


        }
        if (gameMode == GameMode.Halloween)
        {


            // Finishing "halloween15" leads to the "pumpkin2" scene; any other Halloween level
            // moves on by stripping nine characters and adding one.
            if (levelName == "halloween15")
            {

                Application.LoadLevel("pumpkin2");


            }
            else
            {

                string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 9);

                int.TryParse(levelInt, out lvlnum);

                lvlnum = lvlnum + 1;

                pHreferences.SetString("LevelToLoad", "halloween" + lvlnum.ToString());

                Application.LoadLevel("level");

            }

        }

        if (gameMode == GameMode.Christmas)
        {


            // Finishing "christmas15" leads to "santashelper2"; any other Christmas level moves on
            // by stripping nine characters and adding one.
            if (levelName == "christmas15")
            {

                Application.LoadLevel("santashelper2");


            }
            else
            {

                string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 9);

                int.TryParse(levelInt, out lvlnum);

                lvlnum = lvlnum + 1;

                pHreferences.SetString("LevelToLoad", "christmas" + lvlnum.ToString());

                Application.LoadLevel("level");

            }

        }

        if (gameMode == GameMode.Easter)
        {


            // Finishing "easter10" returns to "mainmenu"; any other Easter level moves on by
            // stripping six characters and adding one.
            if (levelName == "easter10")

            {

                Application.LoadLevel("mainmenu");


            }
            else
            {

                string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 6);

                int.TryParse(levelInt, out lvlnum);

                lvlnum = lvlnum + 1;

                pHreferences.SetString("LevelToLoad", "easter" + lvlnum.ToString());

                Application.LoadLevel("level");

            }

        }

        if (gameMode == GameMode.Custom)
        {


			// Finishing "custom10" returns to "mainmenu"; any other custom level moves on by
			// stripping six characters and adding one.
			if (levelName == "custom10")

            {

                Application.LoadLevel("mainmenu");


            }
            else
            {

                string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 6);

                int.TryParse(levelInt, out lvlnum);

                lvlnum = lvlnum + 1;

				pHreferences.SetString("LevelToLoad", "custom" + lvlnum.ToString());

                Application.LoadLevel("level");

            }

        }

        


    }

	// Score Dialog Options

	void OnShowScore()
    {

        // Update calls this right after OnLevelFinished, so the shown total already includes this
        // run. The time text reads, for example, "20 X 5" for 20 units left.
        GameObject scoreText = GameObject.Find("Score Number");

        if(scoreText != null)
        {

            scoreText.GetComponent<Text>().text = pHreferences.GetInt("GameScore").ToString();
        }

        GameObject timeText = GameObject.Find("Time Number");

        if(timeText != null)
        {

            timeText.GetComponent<Text>().text = levelTime.ToString() + " X 5";
        }

        // Stores 1 star as the base value, which OnShowStars may raise. The stored count reflects
        // the latest finish, not the best one.
        pHreferences.SetInt(levelName + "Stars", 1);

        StartCoroutine("OnShowStars");
    }


    /// <summary>
    /// Compares the time left with quarters of levelMaxTime, using integer division. With 60, the
    /// quarter is 15, so 45 or more gives 3 stars, 30 or more gives 2, and 15 or more gives 1;
    /// below 15 no star is shown. With 10, 10/4 = 2, so the thresholds are 6, 4 and 2. If
    /// levelMaxTime is 0, every threshold is 0 and the level gets 3 stars. Stars appear 0.7 seconds
    /// apart, and trophy checks start one second after the last.
    /// </summary>
    IEnumerator OnShowStars()
    {

        if(levelTime >= ( levelMaxTime / 4) * 3)
        {

            yield return new WaitForSeconds(0.7f);
            // Each star needs a "starN" object with an Animation that has a clip named "star", and
            // a child "star" Image that starts disabled.
            GameObject.Find("star1/star").GetComponent<Image>().enabled = true;

            GameObject.Find("star1").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star one");

            yield return new WaitForSeconds(0.7f);
            GameObject.Find("star2/star").GetComponent<Image>().enabled = true;
            GameObject.Find("star2").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star two");

            yield return new WaitForSeconds(0.7f);
            GameObject.Find("star3/star").GetComponent<Image>().enabled = true;
            GameObject.Find("star3").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star three");

            pHreferences.SetInt(levelName + "Stars", 3);
            

        }
        else if (levelTime >= ( levelMaxTime / 4) * 2)
        {

            yield return new WaitForSeconds(0.7f);
            GameObject.Find("star1/star").GetComponent<Image>().enabled = true;

            GameObject.Find("star1").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star one");

            yield return new WaitForSeconds(0.7f);
            GameObject.Find("star2/star").GetComponent<Image>().enabled = true;
            GameObject.Find("star2").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star two");    

            pHreferences.SetInt(levelName + "Stars", 2);
        }
        else if (levelTime >= (levelMaxTime / 4))
        {

            yield return new WaitForSeconds(0.7f);
            GameObject.Find("star1/star").GetComponent<Image>().enabled = true;

            GameObject.Find("star1").GetComponent<Animation>().Play("star");

            Messenger.Broadcast("sfx star one");

            pHreferences.SetInt(levelName + "Stars", 1);
        }

        yield return new WaitForSeconds(1f);

        OnShowTrophy();

    }

    /// <summary>
    /// Slides "Panel Dialog Score" to the anchor origin over one second.
    /// </summary>
    void OnShowDialogLevelFinished()
    {

        GameObject dialogScorePanel;

        dialogScorePanel = GameObject.Find("Panel Dialog Score");

        dialogScorePanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 0f), 1f);

    }

    /// <summary>
    /// Slides the score dialog up to anchored y 1874 over one second.
    /// </summary>
    void OnHideDialogLevelFinished()
    {
        GameObject dialogScorePanel;

        dialogScorePanel = GameObject.Find("Panel Dialog Score");

        dialogScorePanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 1874f), 1f);
    }


    /// <summary>
    /// Runs the six trophy checks in this order after the stars are shown. A trophy popup is
    /// spawned only when no object tagged "achievement" exists, so a trophy found later in the same
    /// finish may be recorded without a popup of its own.
    /// </summary>
    void OnShowTrophy()
    {

        CheckChildOfTime();
        CheckFireRing();
        CheckBlackSun();
        CheckCupOfSorrow();
        CheckStarDog();
        CheckThemBones();

    }

    /// <summary>
    /// Scans "level0Stars" to "level100Stars", 101 keys, for three three-star levels in a row; any
    /// lower value resets the run. For example, 3,3,2,3,3,3 gives counter values 1,2,0,1,2,3 and
    /// sets code 1. The code stays set even if the run breaks later.
    /// </summary>
    void CheckChildOfTime()
    {

        int counter = 0;

        for (int i = 0; i <= 100; i++)
        {

            int result = pHreferences.GetInt("level" + i + "Stars");

            if(result == 3)
            {

                counter++;

                if(counter == 3)
                {

                    achievementNumber = 1;
                }

            }

            if(result < 3)
            {

                counter = 0;

            }


        }
            
        if(achievementNumber == 1)
        {
            
            // First award only: the flag is stored, the popup is shown, the achievement is
            // reported and the music volume is set to 0. The trophy flag keeps all of this from
            // repeating on later finishes.
            if(pHreferences.GetInt("trophyChildOfTime") == 0)
            {
                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_child_of_time"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

                }
                pHreferences.SetInt("trophyChildOfTime", 1);

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_CHILD_OF_TIME");

                }


                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_CHILD_OF_TIME", 100.0, (bool success) => {
                    });

                }

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Messenger.Broadcast("sfx trophy");

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }


            // Without Steam, isAchieved stays false, so the Social report below runs again on
            // every finish while the run holds. On Steam, the achievement is set again only if
            // Steam reports it as missing.
            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_CHILD_OF_TIME", out isAchieved);
            }

            if(achievementNumber == 1 && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_CHILD_OF_TIME");

                }


                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_CHILD_OF_TIME", 100.0, (bool success) => {
                    });

                }

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Debug.Log("ach na steam: " + achievementNumber);

            }
        }
    }

    /// <summary>
    /// Awarded for finishing "level25", whatever the stars. The first time, the trophy flag is
    /// stored before the popup and the reports.
    /// </summary>
    void CheckFireRing()
    {

        if(levelName == "level25")
        {

            if(pHreferences.GetInt("trophyFireRing") == 0)
            {

                pHreferences.SetInt("trophyFireRing", 1);

                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_fire_ring"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }

                Messenger.Broadcast("sfx trophy");

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_FIRE_RING");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_FIRE_RING", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }


            // Like the other checks, this sets the Steam achievement again whenever Steam reports
            // it missing, even after the stored flag is set.
            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_FIRE_RING", out isAchieved);

            }

            if(levelName == "level25" && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_FIRE_RING");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_FIRE_RING", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Debug.Log("ach na steam: " + achievementNumber);

            }

        }
    }

    /// <summary>
    /// Scans levels 75 to 100, 26 keys, for ten three-star levels in a row and sets code 6.
    /// </summary>
    void CheckBlackSun()
    {


        int counter = 0;

        for (int i = 75; i <= 100; i++)
        {

            int result = pHreferences.GetInt("level" + i + "Stars");

            if(result == 3)
            {

                counter++;

                if(counter == 10)
                {

                    achievementNumber = 6;
                }

            }

            if(result < 3)
            {

                counter = 0;

            }

        }



        // Award steps match the other trophies: a popup if none is present, a stored flag,
        // platform reports, a sound cue and music volume at 0.
        if(achievementNumber == 6)
        {

            if(pHreferences.GetInt("trophyBlackSun") == 0)
            {

                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_black_sun"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }

                pHreferences.SetInt("trophyBlackSun", 1);

                Messenger.Broadcast("sfx trophy");

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_BLACK_SUN");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_BLACK_SUN", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }


            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_BLACK_SUN", out isAchieved);

            }

            if(achievementNumber == 6 && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_BLACK_SUN");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_BLACK_SUN", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Debug.Log("ach na steam: " + achievementNumber);

            }

        }
    }


    /// <summary>
    /// Scans levels 50 to 75 for ten three-star levels in a row and sets code 5; level 75 is also
    /// in the Black Sun range.
    /// </summary>
    void CheckCupOfSorrow()
    {

        int counter = 0;

        for (int i = 50; i <= 75; i++)
        {

            int result = pHreferences.GetInt("level" + i + "Stars");

            if(result == 3)
            {

                counter++;

                if(counter == 10)
                {

                    achievementNumber = 5;
                }

            }

            if(result < 3)
            {

                counter = 0;

            }


        }



        // First award stores "trophyCupOfSorrow", so later finishes skip the popup and the sound.
        if(achievementNumber == 5)
        {

            if(pHreferences.GetInt("trophyCupOfSorrow") == 0)
            {

                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_cup_of_sorrow"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }

                pHreferences.SetInt("trophyCupOfSorrow", 1);

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_CUP_OF_SORROW");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_CUP_OF_SORROW", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Messenger.Broadcast("sfx trophy");

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }

            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_CUP_OF_SORROW", out isAchieved);

            }

            if(achievementNumber == 5  && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_CUP_OF_SORROW");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_CUP_OF_SORROW", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Debug.Log("ach na steam: " + achievementNumber);

            }

        }
    }

    /// <summary>
    /// Scans all 101 story star keys for ten three-star levels in a row and sets code 3.
    /// </summary>
    void CheckStarDog()
    {

        int counter = 0;

        for (int i = 0; i <= 100; i++)
        {

            int result = pHreferences.GetInt("level" + i + "Stars");

            if(result == 3)
            {

                counter++;

                if(counter == 10)
                {

                    achievementNumber = 3;
                }

            }

            if(result < 3)
            {

                counter = 0;

            }


        }

        // The Steam and Social ids for this trophy are written without the underscore used in the
        // trophy's prefab name.
        if(achievementNumber == 3)
        {

            if(pHreferences.GetInt("trophyStarDog") == 0)
            {

                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_star_dog"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }

                pHreferences.SetInt("trophyStarDog", 1);

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_STARDOG");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_STARDOG", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Messenger.Broadcast("sfx trophy");

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }

            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_STARDOG", out isAchieved);

            }

            if(achievementNumber == 3  && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_STARDOG");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_STARDOG", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                Debug.Log("ach na steam: " + achievementNumber);

            }

        }
    }

    /// <summary>
    /// Uses the same scan as CheckStarDog but needs a longer run and sets code 4. Any run long
    /// enough for this one also meets Star Dog's run of ten.
    /// </summary>
    void CheckThemBones()
    {

        int counter = 0;

        for (int i = 0; i <= 100; i++)
        {

            int result = pHreferences.GetInt("level" + i + "Stars");

            if(result == 3)
            {

                counter++;

                // This needs 25 consecutive three-star levels among levels 0 to 100.
                if(counter == 25)
                {

                    achievementNumber = 4;
                }

            }

            if(result < 3)
            {

                counter = 0;

            }


        }



        // Award steps match the other trophies, keyed on "trophyThemBones".
        if(achievementNumber == 4)
        {

            if(pHreferences.GetInt("trophyThemBones") == 0)
            {

                if(GameObject.FindGameObjectsWithTag("achievement").Length == 0)
                {

                    GameObject achievement = Instantiate(Resources.Load("trophie_them_bones"), this.transform.position, Quaternion.identity) as GameObject;
                    achievement.transform.SetParent(GameObject.Find("Canvas").transform);
                    achievement.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }

                pHreferences.SetInt("trophyThemBones", 1);

                Messenger.Broadcast("sfx trophy");

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_THEM_BONES");

                }

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_THEM_BONES", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }

                GameObject.Find("MusicManager").GetComponent<AudioSource>().volume = 0f;

            }

            bool isAchieved = false;

            if(isSteamBuild)
            {

                Steamworks.SteamUserStats.GetAchievement("ACH_THEM_BONES", out isAchieved);

            }

            if(achievementNumber == 4  && isAchieved == false)
            {

                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.SetAchievement("ACH_THEM_BONES");

                }
            

                if(isAndroidBuild)
                {

                    Social.ReportProgress("PLAY_GAMES_ACHIEVEMENT_THEM_BONES", 100.0, (bool success) => {
                    });

                }

                        
                if(isSteamBuild)
                {

                    Steamworks.SteamUserStats.StoreStats();

                }
                    
                Debug.Log("ach na steam: " + achievementNumber);

            }

        }
    }


    /// <summary>
    /// Each click flips buttonState and broadcasts the opposite zoom event, starting with "camera
    /// zoom in".
    /// </summary>
    public void OnZoomClick()
    {

        if(buttonState == false)
        {

            buttonState = true;

            Messenger.Broadcast("camera zoom in");
        }
        else
        {
            buttonState = false;

            Messenger.Broadcast("camera zoom out");
        }


    }

    /// <summary>
    /// Both collider toggles expect Camera.main to carry a Collider component.
    /// </summary>
    void CameraColliderOn()
    {

        Camera.main.GetComponent<Collider>().enabled = true;
    }

    void CameraColliderOff()
    {

        Camera.main.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Unity calls this after a scene loads. It maps the stored "GameMode" string to gameMode, and
    /// an unmatched string keeps the previous value. It then runs the matching branch: load the
    /// level file, switch the background, reload from the data folder on a retry, and broadcast
    /// "timer started".
    /// </summary>
    void OnLevelWasLoaded(int levelIndex) 
    {

        Debug.Log(pHreferences.GetString("GameMode") + gameMode + pHreferences.GetString("LevelToLoad"));

        if(pHreferences.GetString("GameMode") == "halloween")
        {

            gameMode = GameMode.Halloween;


        }
        if (pHreferences.GetString("GameMode") == "story")
        {

            gameMode = GameMode.Story;


        }

        if (pHreferences.GetString("GameMode") == "christmas")
        {

            gameMode = GameMode.Christmas;


        }

        if (pHreferences.GetString("GameMode") == "easter")
        {

            gameMode = GameMode.Easter;


        }

        if (pHreferences.GetString("GameMode") == "custom")
        {

            gameMode = GameMode.Custom;


        }

        Debug.Log(pHreferences.GetString("GameMode") + gameMode + pHreferences.GetString("LevelToLoad"));

        // Also runs when gameMode is still Story for any other reason, including the default value
        // after an unmatched mode string, and it accepts "Story" with a capital letter.
        if (gameMode == GameMode.Story || pHreferences.GetString("GameMode") == "story" || pHreferences.GetString("GameMode") == "Story")
        {
            gameMode = GameMode.Story;
            int lvlnum;

            // Needs a "LevelToLoad" of at least five characters; Remove throws on anything
            // shorter.
            string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 5);

            

                int.TryParse(levelInt, out lvlnum);

            Debug.Log(lvlnum.ToString());

            // The level file is loaded only in the scene named "level" when a level name is
            // stored, for example "level12.json".
            if (Application.loadedLevelName == "level" && pHreferences.GetString("LevelToLoad") != string.Empty)
            {
                Debug.Log(Application.loadedLevelName + pHreferences.GetString("LevelToLoad"));
                LevelEditor.LoadLevel(pHreferences.GetString("LevelToLoad") + ".json");

                // Chapters by number: 1–25, 26–50, 51–75 and 76–100. A number outside these
                // ranges, such as 0, leaves the backgrounds unchanged.
                if (lvlnum >= 1 && lvlnum <= 25)
                {

                    chapter1Back.SetActive(true);
                    chapter2Back.SetActive(false);
                    chapter3Back.SetActive(false);
                    chapter4Back.SetActive(false);
                    halloweenBack.SetActive(false);
                    christmasBack.SetActive(false);
                    easterBack.SetActive(false);
                    customBack.SetActive(false);
                }

                if (lvlnum >= 26 && lvlnum <= 50)
                {

                    chapter1Back.SetActive(false);
                    chapter2Back.SetActive(true);
                    chapter3Back.SetActive(false);
                    chapter4Back.SetActive(false);
                    halloweenBack.SetActive(false);
                    christmasBack.SetActive(false);
                    easterBack.SetActive(false);
                    customBack.SetActive(false);
                }

                if (lvlnum >= 51 && lvlnum <= 75)
                {

                    chapter1Back.SetActive(false);
                    chapter2Back.SetActive(false);
                    chapter3Back.SetActive(true);
                    chapter4Back.SetActive(false);
                    halloweenBack.SetActive(false);
                    christmasBack.SetActive(false);
                    easterBack.SetActive(false);
                    customBack.SetActive(false);
                }

                if (lvlnum >= 76 && lvlnum <= 100)
                {

                    chapter1Back.SetActive(false);
                    chapter2Back.SetActive(false);
                    chapter3Back.SetActive(false);
                    chapter4Back.SetActive(true);
                    halloweenBack.SetActive(false);
                    christmasBack.SetActive(false);
                    easterBack.SetActive(false);
                    customBack.SetActive(false);

                    }
            }

            // On a retry, the level is loaded again from Application.dataPath + "/Levels/", after
            // the load above, and the flag is cleared so the next normal load skips this step.
            if(isRetryLevel)
            {

                string resetLevelName = pHreferences.GetString("LevelToLoad");

                LevelEditor.LoadLevel(Application.dataPath + "/Levels/" + resetLevelName + ".json");
                
                isRetryLevel = false;
            }

            // Sent on every load that reaches this branch, whatever the scene name.
            Messenger.Broadcast("timer started");
            
        }


        // Halloween uses one background for all its levels; the parsed number is not used for it.
        if (pHreferences.GetString("GameMode") == "halloween")
        {
            gameMode = GameMode.Halloween;
            int lvlnum;

            string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 9);

            int.TryParse(levelInt, out lvlnum);

            if (Application.loadedLevelName == "level" && pHreferences.GetString("LevelToLoad") != string.Empty)
            {
                LevelEditor.LoadLevel(pHreferences.GetString("LevelToLoad") + ".json");

                chapter1Back.SetActive(false);
                chapter2Back.SetActive(false);
                chapter3Back.SetActive(false);
                chapter4Back.SetActive(false);
                halloweenBack.SetActive(true);
                christmasBack.SetActive(false);
                easterBack.SetActive(false);
                customBack.SetActive(false);
            }

            if (isRetryLevel)
            {

                string resetLevelName = pHreferences.GetString("LevelToLoad");

                LevelEditor.LoadLevel(Application.dataPath + "/Levels/" + resetLevelName + ".json");

                isRetryLevel = false;
            }

            Messenger.Broadcast("timer started");

        }

        // The length check makes sure something follows the nine-character prefix. A bare
        // "christmas" skips the whole branch, including the timer start.
        if (pHreferences.GetString("GameMode") == "christmas" && pHreferences.GetString("LevelToLoad").Length > 9)
        {
            gameMode = GameMode.Christmas;
            int lvlnum;

            string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 9);

            int.TryParse(levelInt, out lvlnum);

            if (Application.loadedLevelName == "level" && pHreferences.GetString("LevelToLoad") != string.Empty)
            {
                LevelEditor.LoadLevel(pHreferences.GetString("LevelToLoad") + ".json");

                chapter1Back.SetActive(false);
                chapter2Back.SetActive(false);
                chapter3Back.SetActive(false);
                chapter4Back.SetActive(false);
                halloweenBack.SetActive(false);
                christmasBack.SetActive(true);
                easterBack.SetActive(false);
                customBack.SetActive(false);
            }

            if (isRetryLevel)
            {

                string resetLevelName = pHreferences.GetString("LevelToLoad");

                LevelEditor.LoadLevel(Application.dataPath + "/Levels/" + resetLevelName + ".json");

                isRetryLevel = false;
            }

            Messenger.Broadcast("timer started");

        }

        // Requires more than the six-character "easter" prefix before it strips the name and loads
        // the level.
        if (pHreferences.GetString("GameMode") == "easter" && pHreferences.GetString("LevelToLoad").Length > 6)
        {
            gameMode = GameMode.Easter;
            int lvlnum;

            string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 6);

            int.TryParse(levelInt, out lvlnum);

            if (Application.loadedLevelName == "level" && pHreferences.GetString("LevelToLoad") != string.Empty)
            {
                LevelEditor.LoadLevel(pHreferences.GetString("LevelToLoad") + ".json");

                chapter1Back.SetActive(false);
                chapter2Back.SetActive(false);
                chapter3Back.SetActive(false);
                chapter4Back.SetActive(false);
                halloweenBack.SetActive(false);
                christmasBack.SetActive(false);
                easterBack.SetActive(true);
                customBack.SetActive(false);
            }

            if (isRetryLevel)
            {

                string resetLevelName = pHreferences.GetString("LevelToLoad");

                LevelEditor.LoadLevel(Application.dataPath + "/Levels/" + resetLevelName + ".json");

                isRetryLevel = false;
            }

            Messenger.Broadcast("timer started");

        }

        // Requires more than the six-character "custom" prefix; the custom background is turned on
        // only in the "level" scene.
        if (pHreferences.GetString("GameMode") == "custom" && pHreferences.GetString("LevelToLoad").Length > 6)
        {
            gameMode = GameMode.Custom;
            int lvlnum;

            string levelInt = pHreferences.GetString("LevelToLoad").Remove(0, 6);

            int.TryParse(levelInt, out lvlnum);

            if (Application.loadedLevelName == "level" && pHreferences.GetString("LevelToLoad") != string.Empty)
            {
                LevelEditor.LoadLevel(pHreferences.GetString("LevelToLoad") + ".json");

                chapter1Back.SetActive(false);
                chapter2Back.SetActive(false);
                chapter3Back.SetActive(false);
                chapter4Back.SetActive(false);
                halloweenBack.SetActive(false);
                christmasBack.SetActive(false);
                easterBack.SetActive(false);
                customBack.SetActive(true);
            }

            if (isRetryLevel)
            {

                string resetLevelName = pHreferences.GetString("LevelToLoad");

                LevelEditor.LoadLevel(Application.dataPath + "/Levels/" + resetLevelName + ".json");

                isRetryLevel = false;
            }

            Messenger.Broadcast("timer started");

        }

    }
}
