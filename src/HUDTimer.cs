/*
 * Runs a level's countdown clock and shows it as minutes and seconds on the Text component of the
 * same object. Messenger events drive it. "timer started" loads the level time from the
 * GameManager and runs CheckTutorial, which may play a one-time tutorial clip with camera and HUD
 * controls locked before setting timerStarted. "timer paused" and "timer play" stop and resume the
 * countdown, and "level finished" writes the remaining seconds back to the GameManager. Update
 * counts down only while timerStarted is true and broadcasts "time is up level dialog" once the
 * value drops below zero, while the tutorial-seen flags live in a PHreferences instance loaded in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class HUDTimer : MonoBehaviour {
	
	/// <summary>
	/// Whole seconds within the current minute, 0 to 59 while the countdown is positive, recomputed
	/// on each running frame.
	/// </summary>
	public int displaySeconds;
	/// <summary>
	/// Whole minutes of the remaining time taken modulo 60, so 3725 seconds gives 62 minutes, shown
	/// as 2.
	/// </summary>
	public int displayMinutes;
	/// <summary>
	/// Remaining time in seconds as a float; it is set from GameManager.levelTime when the timer
	/// starts and reduced by frame time in Update.
	/// </summary>
	public float seconds;
    /// <summary>
    /// Gate for the countdown; CheckTutorial and "timer play" set it, while pausing and running out
    /// of time clear it.
    /// </summary>
    public bool timerStarted;
    /// <summary>
    /// Last formatted "MM:SS" string written to the Text component.
    /// </summary>
    public string displayTime;

    /// <summary>
    /// Preference store holding the tutorial-seen flags; it is found or created in Awake.
    /// </summary>
    private PHreferences pHreferences;
	
	// Use this for initialization
	void Awake () {
        // Reuses a loaded PHreferences instance if one exists, otherwise creates a new one; either
        // way LoadPHreferences runs before CheckTutorial calls GetInt or SetInt.
        if (FindObjectOfType(typeof(PHreferences)))
        {
            pHreferences = FindObjectOfType(typeof(PHreferences)) as PHreferences;
        }
        else
        {
            pHreferences = ScriptableObject.CreateInstance<PHreferences>();
        }

        pHreferences.LoadPHreferences();
    }

	void Start () {
        
	}

    void OnEnable()
    {
        // The event names must match the strings broadcasters send; each handler added here is
        // removed in OnDisable, so every enable is matched by a removal on disable.
        Messenger.AddListener("level finished", OnLevelFinished);
        Messenger.AddListener("timer started", OnTimerStarted);
        Messenger.AddListener("timer paused", OnTimerPaused);
        Messenger.AddListener("timer play", OnTimerPlay);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("level finished", OnLevelFinished);
        Messenger.RemoveListener("timer started", OnTimerStarted);
        Messenger.RemoveListener("timer paused", OnTimerPaused);
        Messenger.RemoveListener("timer play", OnTimerPlay);
    }

    // Update is called once per frame
    void Update () {
        if(timerStarted)
        {
            // Time.deltaTime is scaled time, so a time scale of zero also holds the clock still.
            seconds -= Time.deltaTime;
            // Example: seconds at 125.7 truncates to 125, giving 5 seconds and 2 minutes, shown as
            // "02:05".
            displaySeconds = (int)seconds % 60;
            displayMinutes = ((int)seconds / 60) % 60;
            // OnTimeIsUp runs on the first frame the value falls below zero. Clearing timerStarted
            // stops further ticks, so later frames do not broadcast again unless the timer is
            // resumed. The display below still updates in that frame, and a value just under zero
            // truncates to 0, so the label ends at "00:00".
            if (this.seconds < 0)
            {
                OnTimeIsUp();
            }
            displayTime = displayMinutes.ToString("00") + ":" + displaySeconds.ToString("00");
            // GetComponent runs every frame, so this object needs a Text component or the
            // assignment fails.
            this.gameObject.GetComponent<Text>().text = this.displayTime;
        }
        else
        {
            this.timerStarted = false;
        }
    }

    /// <summary>
    /// Stops the countdown and requests the time-up dialog through Messenger; seconds is left at
    /// its negative value.
    /// </summary>
    void OnTimeIsUp()
    {
        timerStarted = false;
        Messenger.Broadcast("time is up level dialog");
        }

    void OnTimerStarted()
    {
        // The coroutine runs synchronously up to its first yield, so a tutorial's locking of
        // controls happens within this call; it sets timerStarted when it ends, so the clock
        // starts at once without a tutorial and after the tutorial's clip with one.
        StartCoroutine("CheckTutorial");
        // This is set before the handler returns, so the first ticking Update starts from the
        // GameManager's levelTime even when CheckTutorial has already set timerStarted.
        this.seconds = GameObject.Find("GameManager").GetComponent<GameManager>().levelTime;
    }

    void OnTimerPaused()
    {
        // Pausing keeps seconds, so "timer play" resumes from the remaining time.
        this.timerStarted = false;
    }

    void OnTimerPlay()
    {
        // Resumes without reloading the level time; if sent while a tutorial clip is still
        // playing, it also starts the clock early.
        timerStarted = true;
    }

    void OnLevelFinished()
    {
        // Writes back the remaining time truncated to whole seconds, so 42.9 becomes 42. Because
        // OnTimerStarted reads the same field, a later start on this GameManager begins from that
        // value.
        GameObject.Find("GameManager").GetComponent<GameManager>().levelTime = (int)this.seconds;
    }

    /// <summary>
    /// Checks the level name against nine fixed levels, each with its own seen-flag key and prefab.
    /// level1 uses tutorial1 and tutorial_lvl1, and level2, level4, level14, level16, level22,
    /// level27, level56 and level62 use tutorial2 through tutorial9 with the matching tutorial_lvl
    /// prefab. A block runs only when its flag is not 1.
    /// </summary>
    IEnumerator CheckTutorial()
    {
        // Each block follows the same order: lock input, show the prefab, wait for its clip, start
        // the clock, set the flag, then unlock. Blocks for other level names are skipped, so only
        // a matching block yields.
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level1")
        {
            if (pHreferences.GetInt("tutorial1") != 1)
            {
                // CameraColliderOn is sent by name to the GameManager object and paired with
                // CameraColliderOff after the clip.
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                // Disables the pause and zoom buttons and the camera pan and zoom scripts for the
                // clip's duration. Afterwards all four are set back to enabled rather than
                // restored to earlier values.
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                // The prefab is loaded by name from a Resources folder and placed at the position
                // and rotation of the object named "ttpos".
                GameObject tutorial1 = Instantiate(Resources.Load("tutorial_lvl1"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                // Waits exactly the length of the clip whose name equals the prefab name, taken
                // from the first Animation on the instance or its children.
                yield return new WaitForSeconds(tutorial1.GetComponentInChildren<Animation>()["tutorial_lvl1"].length);
                // If this component is disabled or destroyed during the wait, the coroutine stops,
                // so the flag below is never set and the tutorial plays again next time.
                Destroy(tutorial1);
                // The clock starts as soon as the clip ends, in the same frame that controls are
                // unlocked.
                timerStarted = true;

                // The tutorial is marked as seen only after it finishes, which is what makes an
                // interrupted tutorial repeat.
                pHreferences.SetInt("tutorial1", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        // The remaining eight blocks repeat the level1 steps, so any change to the lock or unlock
        // list has to be made in every block.
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level2")
        {
            if (pHreferences.GetInt("tutorial2") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial2 = Instantiate(Resources.Load("tutorial_lvl2"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial2.GetComponentInChildren<Animation>()["tutorial_lvl2"].length);
                Destroy(tutorial2);
                timerStarted = true;

                pHreferences.SetInt("tutorial2", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level4")
        {
            if (pHreferences.GetInt("tutorial3") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial3 = Instantiate(Resources.Load("tutorial_lvl4"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial3.GetComponentInChildren<Animation>()["tutorial_lvl4"].length);
                Destroy(tutorial3);
                timerStarted = true;

                pHreferences.SetInt("tutorial3", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level14")
        {
            if (pHreferences.GetInt("tutorial4") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial4 = Instantiate(Resources.Load("tutorial_lvl14"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial4.GetComponentInChildren<Animation>()["tutorial_lvl14"].length);
                Destroy(tutorial4);
                timerStarted = true;

                pHreferences.SetInt("tutorial4", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level16")
        {
            if (pHreferences.GetInt("tutorial5") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial5 = Instantiate(Resources.Load("tutorial_lvl16"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial5.GetComponentInChildren<Animation>()["tutorial_lvl16"].length);
                Destroy(tutorial5);
                timerStarted = true;

                pHreferences.SetInt("tutorial5", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level22")
        {
            if (pHreferences.GetInt("tutorial6") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial6 = Instantiate(Resources.Load("tutorial_lvl22"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial6.GetComponentInChildren<Animation>()["tutorial_lvl22"].length);
                Destroy(tutorial6);
                timerStarted = true;

                pHreferences.SetInt("tutorial6", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level27")
        {
            if (pHreferences.GetInt("tutorial7") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial7 = Instantiate(Resources.Load("tutorial_lvl27"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial7.GetComponentInChildren<Animation>()["tutorial_lvl27"].length);
                Destroy(tutorial7);
                timerStarted = true;

                pHreferences.SetInt("tutorial7", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level56")
        {
            if (pHreferences.GetInt("tutorial8") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial8 = Instantiate(Resources.Load("tutorial_lvl56"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial8.GetComponentInChildren<Animation>()["tutorial_lvl56"].length);
                Destroy(tutorial8);
                timerStarted = true;

                pHreferences.SetInt("tutorial8", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }
        // Last tutorial block: level62 uses key tutorial9 and prefab tutorial_lvl62.
        if (GameObject.Find("GameManager").GetComponent<GameManager>().levelName == "level62")
        {
            if (pHreferences.GetInt("tutorial9") != 1)
            {
                GameObject.Find("GameManager").SendMessage("CameraColliderOn");

                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = false;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = false;

                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = false;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = false;

                GameObject tutorial9 = Instantiate(Resources.Load("tutorial_lvl62"), GameObject.Find("ttpos").transform.position, GameObject.Find("ttpos").transform.rotation) as GameObject;

                yield return new WaitForSeconds(tutorial9.GetComponentInChildren<Animation>()["tutorial_lvl62"].length);
                Destroy(tutorial9);
                timerStarted = true;

                pHreferences.SetInt("tutorial9", 1);

                GameObject.Find("GameManager").SendMessage("CameraColliderOff");
                GameObject.Find("Panel HUD/Button pause").GetComponent<Button>().interactable = true;
                GameObject.Find("Panel HUD/Button zoom").GetComponent<Button>().interactable = true;
                GameObject.Find("Main Camera").GetComponent<CameraPan>().enabled = true;
                GameObject.Find("Main Camera").GetComponent<CameraZoom>().enabled = true;
            }
        }

        // Reached on every path: levels without a tutorial, tutorials already seen, and after a
        // played tutorial, where it repeats the earlier assignment.
        timerStarted = true;
    }
}
