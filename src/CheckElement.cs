/*
 * Runs one grid-aligned puzzle piece that slides left or right by mouse or touch, falls when
 * unsupported, rides platforms and disappears when it touches a piece of the same name.
 * OnMouseDown fills distanceCounterLeft/Right with raycasts, and OnMouseUp reads those counts, so
 * a press must come before a release. In between, OnMouseDrag redraws "marker" objects and
 * refreshes canLeft/canRight. On release, OnMouseUp turns the swipe into a DOTween slide whose
 * callbacks (OnItemMoved, OnItemStopped) move artifactState through Moving back to Idle. Update
 * watches artifactState to start falls and to run CrossCheck once per arrival at Idle; CrossCheck
 * destroys matched pairs and then tests whether any name is left without a partner. All gameplay
 * pauses while the scene's level editor reports editor mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

/// <summary>
/// The OnMouse callbacks only fire when the object has a Collider; the rules below treat positions
/// as whole-unit grid cells that are one unit apart.
/// </summary>
public class CheckElement : MonoBehaviour
{
    //SWIPE Vars
    public Vector3 startPos;
    public Vector3 endPos;
    /// <summary>
    /// 0 means no swipe, 1 means left and 2 means right; OnMouseUp sets it, and Update clears it
    /// when the chosen side becomes blocked.
    /// </summary>
    private int swipeDirection;

    /// <summary>
    /// Pan speed and clamp bounds for the touch camera pan in OnMouseDown.
    /// </summary>
    public int speed = 3;
    public int minimumX = -1;
    public int maximumX = 4;

    public int minimumY = -1;
    public int maximumY = 4;

    public float mouseSensitivity = 1f;

    private Vector3 lastPosition;
    private Vector3 delta;

    public Vector3 touchDeltaPosition;
    public Vector3 fwd;
    public RaycastHit hit;

    public GameObject explosion;

    public float hitOffset;
    public bool tweenDone;

    /// <summary>
    /// True when no collider tagged static, dynamic or helper lies within 0.51 units on that side;
    /// LeftRightCheck recomputes these during drags and on every tween step.
    /// </summary>
    public bool canLeft;
    public bool canRight;

    public bool onMagnet;
    public bool onMud;
    public bool inFall;

    /// <summary>
    /// Only Idle pieces start a slide, Idle and OnMud pieces can match, and Dropped or OnPlatform
    /// pieces are left alone by Update's blocked-swipe handling.
    /// </summary>
    public enum State
    {
        Idle,
        Moving,
        Dropped,
        OnPlatform,
        OnMud,
        OnMagnet
    }


    public Vector3 roundPosition;
    public Vector3 point;

    public GameObject[] markers;

    public float moveOffset;

    //markes
    public int posObstacleLeft;
    public bool canObstacleLeft;
    public int posObstacleRight;
    public bool canObstacleRight;
    public bool canMoveTo;

    public float tweenTime;
    public Vector3 markerLeftDistance;
    public Vector3 markerRightDistance;

    /// <summary>
    /// Inclusive x bounds of the marker loops in DrawMarkers.
    /// </summary>
    public int loopLeft;
    public int loopRight;

    public bool toDestroy;
    public bool onPlatform;

    public int crossChecked;

    /// <summary>
    /// Number of cells the piece may slide into on each side, found by OnMouseDown's scan and reset
    /// to 0 once a slide starts.
    /// </summary>
    public int distanceCounterRight;
    public int distanceCounterLeft;

    /// <summary>
    /// Requested swipe length in cells, capped at the matching distance counter.
    /// </summary>
    public int tempCountLeft;
    public int tempCountRight;

    public State artifactState;
    /// <summary>
    /// Holds the state from the end of the previous Update, so Update can spot the frame in which
    /// the piece turns Idle.
    /// </summary>
    public State previousArtifactState;
    public int destroyIndex;
    public string name;

    public int tmpCounter;
    /// <summary>
    /// A piece with this set broadcasts "was on magnet switch" when CrossCheck destroys it.
    /// </summary>
    public bool onSwitch;

    /// <summary>
    /// Id of the platform the piece rides, taken from PlatformMover or from the piece underneath;
    /// OnUnparentPlatform sets it back to 0.
    /// </summary>
    public int platformId;

    public GameObject LevelEditorTile;
    public bool tileLevelEditorMode;

    /// <summary>
    /// Without a LevelEditor object LevelEditorTile stays null, and CheckLevelEditorState depends
    /// on it being set here.
    /// </summary>
    void Awake()
    {
        if (GameObject.Find("LevelEditor") != null)
        {
            LevelEditorTile = GameObject.Find("LevelEditor");
            tileLevelEditorMode = LevelEditorTile.GetComponent<LevelEditor>().LevelEditorMode;
        }
        else
        {
            tileLevelEditorMode = false;
        }
    }

    /// <summary>
    /// Starting in Idle makes the first Update test for support underneath.
    /// </summary>
    void Start()
    {
        onSwitch = false;
        tmpCounter = 0;
        posObstacleLeft = 0;
        posObstacleRight = 0;
        crossChecked = 0;
        toDestroy = false;
        distanceCounterRight = 0;
        distanceCounterLeft = 0;
        artifactState = State.Idle;
        platformId = 0;
    }

    private void CheckLevelEditorState()
    {
        tileLevelEditorMode = LevelEditorTile.GetComponent<LevelEditor>().LevelEditorMode;
    }

    void Update()
    {
        if (!tileLevelEditorMode)
        {
            // An Idle piece without support switches to Dropped inside OnItemIdle, so the
            // CrossCheck below runs only for a piece still resting on something.
            if (artifactState == State.Idle)
            {
                OnItemIdle();

                // previousArtifactState is only refreshed at the end of Update, so CrossCheck runs
                // on the first frame of Idle and not on later ones; pieces named "stone" never
                // match.
                if (gameObject.name != "stone" && previousArtifactState != State.Idle)
                {
                    CrossCheck();
                }
            }

            // A falling piece looks for a platform or a platform-borne piece on every frame.
            if (artifactState == State.Dropped && artifactState != State.Moving)
            {
                CheckForPlatform();
            }

            previousArtifactState = artifactState;
        }

        // This block sits outside the editor check. If a left swipe is active but the left side is
        // now blocked, the tween stops and the piece snaps to whole units; a magnet piece keeps
        // its OnMagnet state.
        if (swipeDirection == 1 && canLeft == false && artifactState != State.Dropped && artifactState != State.OnPlatform)
        {
            swipeDirection = 0;
            transform.DOKill();

            if (artifactState != State.OnMagnet)
            {
                artifactState = State.Idle;
            }

            RoundPosition();
        }

        if (swipeDirection == 2 && canRight == false && artifactState != State.Dropped && artifactState != State.OnPlatform)
        {
            swipeDirection = 0;
            transform.DOKill();

            if (artifactState != State.OnMagnet)
            {
                artifactState = State.Idle;
            }

            RoundPosition();
        }
    }

    public Vector2 touchZDeltaPosition;
    public Vector3 touchZDeltaMousePosition;
    public float cameraZ;

    /// <summary>
    /// The z argument is the camera-to-piece depth, so the release point lands on the piece's own
    /// plane, as startPos does in OnMouseDown.
    /// </summary>
    void OnMouseUp()
    {
        if (!tileLevelEditorMode)
        {
            touchZDeltaMousePosition = Vector3.zero;

            endPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z - Camera.main.transform.position.z));
            touchDeltaPosition = endPos - startPos;

            // A drag must pass half a unit to count. Example: x delta -2.3 gives CeilToInt(1.8) =
            // 2 cells; with distanceCounterLeft 1, tempCountLeft becomes 1.
            if (touchDeltaPosition.x < -0.5f)
            {
                swipeDirection = 1;

                if (distanceCounterLeft >= Mathf.CeilToInt(Mathf.Abs(touchDeltaPosition.x) - 0.5f))
                {
                    tempCountLeft = Mathf.CeilToInt(Mathf.Abs(touchDeltaPosition.x) - 0.5f);
                }
                else
                {
                    tempCountLeft = distanceCounterLeft;
                }
            }

            if (touchDeltaPosition.x > 0.5f)
            {
                swipeDirection = 2;

                if (distanceCounterRight >= Mathf.CeilToInt(Mathf.Abs(touchDeltaPosition.x) - 0.5f))
                {
                    tempCountRight = Mathf.CeilToInt(Mathf.Abs(touchDeltaPosition.x) - 0.5f);
                }
                else
                {
                    tempCountRight = distanceCounterRight;
                }
            }

            if (touchDeltaPosition.x >= -0.5f && touchDeltaPosition.x <= 0.5f)
            {
                tempCountLeft = 0;
                tempCountRight = 0;
            }

            // Removes the markers that OnMouseDrag drew.
            markers = GameObject.FindGameObjectsWithTag("marker");
            for (int i = 0; i < markers.Length; i++)
            {
                Destroy(markers[i]);
            }

            // Of the six states, only Idle gets through this test.
            if (artifactState != State.OnMud && artifactState != State.OnMagnet && artifactState != State.Dropped && artifactState != State.OnPlatform && artifactState != State.Moving)
            {
                MoveElementToMarker();
            }

            // A piece on a platform steps a single cell instead.
            if (artifactState == State.OnPlatform)
            {
                MoveElementFromPlatform();
            }
        }
    }

    void OnMouseDown()
    {
        // Assumes every object tagged dynamic has a CheckElement; no new press is taken while any
        // piece is sliding.
        int movingCount = GameObject.FindGameObjectsWithTag("dynamic").Where(x => x.GetComponent<CheckElement>().artifactState == State.Moving).Count();

        if (!tileLevelEditorMode && GameManager.levelFailed == false && movingCount == 0)
        {
            distanceCounterRight = 0;
            distanceCounterLeft = 0;

            // With a touch present, the camera pans by the touch delta times speed and is then
            // clamped to the min/max bounds.
            if(Input.touchCount >= 1)
            {
                touchZDeltaPosition = Input.GetTouch(0).deltaPosition;
                Camera.main.transform.Translate(-touchZDeltaPosition.x * speed, -touchZDeltaPosition.y * speed, 0f);

                Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x, minimumX, maximumX), Mathf.Clamp(Camera.main.transform.position.y, minimumY, maximumY), Camera.main.transform.position.z);
            }

            if (Input.GetMouseButton(0))
            {
                // A zero vector marks "no press recorded"; OnMouseUp resets it to zero.
                if (touchZDeltaMousePosition == Vector3.zero)
                {
                    touchZDeltaMousePosition = Input.mousePosition;
                    cameraZ = Camera.main.transform.position.z;
                }

                delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastPosition;
                lastPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            startPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z - Camera.main.transform.position.z));

            // Each pass needs support under the probe cell and a free cell beyond it. Example:
            // piece at x=2, floor under x=2..4, wall at x=5: passes at 2 and 3 count, x=4 sees the
            // wall, result 2. With no floor at x=4 and no wall, the count is still 2, ending one
            // cell past the ledge, where the piece then drops.
            while (Physics.Raycast(transform.position + new Vector3(distanceCounterRight, 0, 0), new Vector3(0, -1, 0), 0.51f) && !Physics.Raycast(transform.position + new Vector3(distanceCounterRight, 0, 0), new Vector3(1, 0, 0), 0.51f))
            {
                distanceCounterRight++;
            }

            while (Physics.Raycast(transform.position - new Vector3(distanceCounterLeft, 0, 0), new Vector3(0, -1, 0), 0.51f) && !Physics.Raycast(transform.position - new Vector3(distanceCounterLeft, 0, 0), new Vector3(-1, 0, 0), 0.51f))
            {
                distanceCounterLeft++;
            }
        }
    }

    void OnMouseDrag()
    {
        if (!tileLevelEditorMode && GameManager.levelFailed == false)
        {
            DrawMarkers();
            LeftRightCheck();
        }
    }

    /// <summary>
    /// Snaps each axis to the nearest whole unit, e.g. 2.49 becomes 2 and 2.51 becomes 3.
    /// </summary>
    void RoundPosition()
    {
        transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
    }

    void MoveElementToMarker()
    {
        if (swipeDirection == 1 && canLeft == true)
        {
            // The duration comes from the full free distance, not the cells requested: with
            // distanceCounterLeft 3 and tempCountLeft 1, the one-cell slide takes 0.3 s.
            tweenTime = distanceCounterLeft / 10f;

            // The target x is computed now, so clearing the counters right after does not change
            // the tween.
            transform.DOMoveX(transform.position.x - tempCountLeft, tweenTime).OnComplete(OnItemStopped).OnUpdate(OnItemMoved);

            posObstacleLeft = 0;
            distanceCounterLeft = 0;
            tempCountLeft = 0;

            Messenger.Broadcast("sfx slide");
        }

        if (swipeDirection == 2 && canRight == true)
        {
            tweenTime = distanceCounterRight / 10f;

            transform.DOMoveX(transform.position.x + tempCountRight, tweenTime).OnComplete(OnItemStopped).OnUpdate(OnItemMoved);

            posObstacleRight = 0;
            distanceCounterRight = 0;
            tempCountRight = 0;

            Messenger.Broadcast("sfx slide");
        }
    }

    /// <summary>
    /// Steps exactly one cell in 0.25 s, with y rounded and z forced to 0; OnUnparentPlatform then
    /// detaches the piece from the platform.
    /// </summary>
    void MoveElementFromPlatform()
    {
        if (!Physics.Raycast(transform.position, new Vector3(-1, 0, 0), out hit, 0.51f))
        {
            if (swipeDirection == 1)
            {
                artifactState = State.Moving;
                transform.DOMove(new Vector3(transform.position.x - 1f, Mathf.Round(transform.position.y), 0f), 0.25f).OnComplete(OnUnparentPlatform);
            }
        }

        if (!Physics.Raycast(transform.position, new Vector3(1, 0, 0), out hit, 0.51f))
        {
            if (swipeDirection == 2)
            {
                artifactState = State.Moving;
                transform.DOMove(new Vector3(transform.position.x + 1f, Mathf.Round(transform.position.y), 0f), 0.25f).OnComplete(OnUnparentPlatform);
            }
        }
    }

    /// <summary>
    /// Colliders with other tags within 0.51 units leave the side open.
    /// </summary>
    void LeftRightCheck()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, new Vector3(-1, 0, 0), out hit, 0.51f))
        {
            if (hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper")
                canLeft = false;
            else
                canLeft = true;
        }

        else
        {
            canLeft = true;
        }

        if (Physics.Raycast(transform.position, new Vector3(1, 0, 0), out hit, 0.51f))
        {
            if (hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper")
            {
                canRight = false;
            }
            else
            {
                canRight = true;
            }
        }
        else
        {
            canRight = true;
        }
    }

    /// <summary>
    /// Runs on each tween step; the Moving state is what OnMouseDown counts to refuse new presses.
    /// </summary>
    private void OnItemMoved()
    {
        artifactState = State.Moving;

        if (artifactState != State.OnPlatform)
        {
            CheckForPlatform();
            LeftRightCheck();
        }
    }

    /// <summary>
    /// Uses a 0.55-unit probe, a little longer than the 0.51 support check, to tell whether the
    /// piece stopped on a platform.
    /// </summary>
    private void OnItemStopped()
    {
        RoundPosition();
        artifactState = State.Idle;

        if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 0.55f))
        {
            if (hit.collider.name == "platform")
            {
                Messenger.Broadcast("platform stop");
            }
        }
    }

    private void OnItemFallStopped()
    {
        Messenger.Broadcast("sfx drop");

        RoundPosition();
        artifactState = State.Idle;
        // Matched here, so Update does not match again before the destroys apply.
        previousArtifactState = State.Idle;

        if (artifactState != State.Dropped && artifactState != State.Moving && gameObject.name != "stone")
        {
            CrossCheck();
        }
    }

    /// <summary>
    /// Dropped keeps OnMouseUp from starting a slide until the fall ends.
    /// </summary>
    private void OnItemIdle()
    {
        if (!Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 0.51f))
        {
            artifactState = State.Dropped;
            RoundPosition();
            ItemFall();
        }
    }

    void ItemFall()
    {
        // If nothing lies below at any distance, no tween starts and the piece stays Dropped.
        if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, Mathf.Infinity))
        {
            if (hit.collider.name == "platform")
            {
                Messenger.Broadcast("platform stop");
            }

            // Example: piece at y=5 above a floor whose top is at 1.5 (hit distance 3.5) gives 5 -
            // 3.5 + 0.51 = 2.01, which OnItemFallStopped rounds to 2.
            var maxHeight = transform.position.y - hit.distance + 0.51f;
            // CheckForPlatform on each fall step lets a falling piece catch a platform or a
            // platform-borne piece and kill this tween.
            transform.DOMoveY(maxHeight, 0.5f).OnComplete(OnItemFallStopped).OnUpdate(CheckForPlatform).SetEase(Ease.InOutExpo);
        }
    }

    /// <summary>
    /// Spawns the explosion, removes the piece and asks for the retry dialog.
    /// </summary>
    void OnSpikes()
    {
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);

        Messenger.Broadcast("sfx connect");
        Messenger.Broadcast("retry level dialog");
    }

    void OnMagnetOff()
    {
        artifactState = State.Idle;
    }

    /// <summary>
    /// Sets the flags only and leaves artifactState unchanged.
    /// </summary>
    void OnMagnet()
    {
        onMagnet = true;
        canLeft = false;
        canRight = false;
    }

    /// <summary>
    /// Stops any slide, snaps to grid and matches at once; CrossCheck accepts OnMud as a matchable
    /// state.
    /// </summary>
    void OnMud()
    {
        artifactState = State.OnMud;
        transform.DOKill();
        RoundPosition();

        if (gameObject.name != "stone")
        {
            CrossCheck();
        }
    }

    IEnumerator Pauza()
    {
        yield return new WaitForSeconds(0.5f);
    }

    void CheckForPlatform()
    {
        if (GameManager.levelFailed == false)
        {
            // A platform directly below (within 0.55) captures the piece and restarts the platform
            // with the piece as a child.
            if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 0.55f))
            {
                if (hit.collider.name == "platform")
                {
                    transform.DOKill();
                    platformId = hit.collider.GetComponent<PlatformMover>().platformId;
                    artifactState = State.OnPlatform;
                    Messenger<GameObject>.Broadcast("platform parent element", gameObject);
                    Messenger.Broadcast("platform stop");
                    Messenger.Broadcast("sfx drop");
                    Messenger.Broadcast("platform start");
                }
            }

            // The 1.55-unit probe reaches a piece up to about one cell below; if that piece is on
            // a platform, this piece joins the same platform.
            if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 1.55f))
            {
                if (hit.collider.tag == "dynamic")
                {
                    if (hit.transform.GetComponent<CheckElement>().artifactState == State.OnPlatform)
                    {
                        Messenger.Broadcast("platform stop");
                        transform.DOKill();
                        artifactState = State.OnPlatform;
                        platformId = hit.collider.GetComponent<CheckElement>().platformId;
                        Messenger<GameObject>.Broadcast("platform parent element", gameObject);
                    }
                    else if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 0.51f))
                    {
                        if (hit.collider.tag == "dynamic" && artifactState == State.Dropped && hit.collider.gameObject.name != "stone")
                        {
                            transform.DOKill();
                            artifactState = State.Idle;
                            previousArtifactState = State.Idle;

                            if (gameObject.name != "stone")
                            {
                                CrossCheck();
                            }
                        }
                    }
                }
            }
        }
    }

    void OnUnparentPlatform()
    {
        platformId = 0;
        Messenger<GameObject>.Broadcast("platform unparent element", gameObject);
        RoundPosition();
        artifactState = State.Idle;
    }

    void CheckWalls()
    {
        if (Physics.Raycast(transform.position, new Vector3(0, 1, 0), out hit, 0.55f))
        {
            if (hit.collider.tag == "static" && artifactState == State.OnPlatform)
            {
            }
        }
    }

    /// <summary>
    /// Returns the name of every dynamic-tagged object, duplicates included, so equal names can be
    /// counted.
    /// </summary>
    public List<string> CountElement()
    {
        GameObject[] allElements = GameObject.FindGameObjectsWithTag("dynamic");
        List<string> allElementsInScene = new List<string>();

        foreach (GameObject element in allElements)
        {
            allElementsInScene.Add(element.name);
        }

        return allElementsInScene;
    }

    /// <summary>
    /// Probes down, left, right and up. Each same-named neighbour in Idle or OnMud is destroyed,
    /// with an explosion at this piece's position, and then this piece is destroyed too. The name
    /// list is trimmed to match, so CheckPairLess sees the counts as they will be after the
    /// removals.
    /// </summary>
    void CrossCheck()
    {
        RaycastHit hit;
        List<string> allElementsInScene = CountElement();

        if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 0.51f))
        {
            if (hit.collider.gameObject.name == gameObject.name)
            {
                if (hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.Idle || hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.OnMud)
                {
                    if (artifactState == State.Idle || artifactState == State.OnMud)
                    {
                        Messenger.Broadcast("sfx connect");
                        Messenger.Broadcast("camera shake");

                        if (hit.collider.gameObject.GetComponent<CheckElement>().onSwitch == true)
                        {
                            Messenger.Broadcast("was on magnet switch");
                        }

                        // List.Remove drops one occurrence of the name, matching one destroyed
                        // object.
                        allElementsInScene.Remove(hit.collider.gameObject.name);

                        Destroy(hit.collider.gameObject);
                        Instantiate(explosion, transform.position, transform.rotation);
                        toDestroy = true;
                    }
                }
            }
        }

        if (Physics.Raycast(transform.position, new Vector3(-1, 0, 0), out hit, 0.51f))
        {
            if (hit.collider.gameObject.name == gameObject.name)
            {
                if (hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.Idle || hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.OnMud)
                {
                    if (artifactState == State.Idle || artifactState == State.OnMud)
                    {
                        Messenger.Broadcast("sfx connect");
                        Messenger.Broadcast("camera shake");

                        if (hit.collider.gameObject.GetComponent<CheckElement>().onSwitch == true)
                        {
                            Messenger.Broadcast("was on magnet switch");
                        }

                        allElementsInScene.Remove(hit.collider.gameObject.name);

                        Destroy(hit.collider.gameObject);
                        Instantiate(explosion, transform.position, transform.rotation);
                        toDestroy = true;
                    }
                }
            }
        }

        if (Physics.Raycast(transform.position, new Vector3(1, 0, 0), out hit, 0.51f))
        {
            if (hit.collider.gameObject.name == gameObject.name)
            {
                if (hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.Idle || hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.OnMud)
                {
                    if (artifactState == State.Idle || artifactState == State.OnMud)
                    {
                        Messenger.Broadcast("sfx connect");
                        Messenger.Broadcast("camera shake");

                        if (hit.collider.gameObject.GetComponent<CheckElement>().onSwitch == true)
                        {
                            Messenger.Broadcast("was on magnet switch");
                        }

                        allElementsInScene.Remove(hit.collider.gameObject.name);

                        Destroy(hit.collider.gameObject);
                        Instantiate(explosion, transform.position, transform.rotation);
                        toDestroy = true;
                    }
                }
            }
        }

        if (Physics.Raycast(transform.position, new Vector3(0, 1, 0), out hit, 0.51f))
        {
            if (hit.collider.gameObject.name == gameObject.name)
            {
                if (hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.Idle || hit.collider.gameObject.GetComponent<CheckElement>().artifactState == State.OnMud)
                {
                    if (artifactState == State.Idle || artifactState == State.OnMud)
                    {
                        Messenger.Broadcast("sfx connect");
                        Messenger.Broadcast("camera shake");

                        if (hit.collider.gameObject.GetComponent<CheckElement>().onSwitch == true)
                        {
                            Messenger.Broadcast("was on magnet switch");
                        }

                        allElementsInScene.Remove(hit.collider.gameObject.name);

                        Destroy(hit.collider.gameObject);
                        Instantiate(explosion, transform.position, transform.rotation);
                        toDestroy = true;
                    }
                }
            }
        }

        if (toDestroy == true)
        {
            if (gameObject.GetComponent<CheckElement>().onSwitch == true)
            {
                Messenger.Broadcast("was on magnet switch");
            }

            allElementsInScene.Remove(gameObject.name);
            // Destroy takes effect at the end of the frame, so the code below still runs.
            Destroy(gameObject);

            CheckPairLess(allElementsInScene);
            // One AddPoints per CrossCheck, however many neighbours matched.
            GameObject.Find("GameManager").SendMessage("AddPoints");
        }
    }

    /// <summary>
    /// Groups names and stops at the first non-stone name that appears once. Example: red, red,
    /// blue, blue, green after a red match leaves blue×2 and green×1, so the retry dialog opens.
    /// </summary>
    public void CheckPairLess(List<string> pairNames)
    {
        var pairStack = from i in pairNames
                        group i by i
                            into g
                        select g;

        foreach (var i in pairStack)
        {
            if (i.Count() == 1 && i.Key != "stone")
            {
                Messenger.Broadcast("retry level dialog");
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the markers each drag frame, one per cell from the piece toward the pointer, capped
    /// by the free distance on that side.
    /// </summary>
    void DrawMarkers()
    {
        markers = GameObject.FindGameObjectsWithTag("marker");

        for (int i = 0; i < markers.Length; i++)
        {
            Destroy(markers[i]);
        }

        point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z - Camera.main.transform.position.z));

        // Example: piece at x=5, pointer rounds to 2 (3 cells), distanceCounterLeft 1: loopLeft is
        // 4, so markers go at 5 and 4.
        if (Mathf.RoundToInt(transform.position.x) > Mathf.RoundToInt(point.x))
        {
            if (Mathf.Abs(Mathf.RoundToInt(transform.position.x) - Mathf.RoundToInt(point.x)) > distanceCounterLeft)
            {
                loopLeft = Mathf.RoundToInt(transform.position.x) - distanceCounterLeft;
            }
            else
            {
                loopLeft = Mathf.RoundToInt(point.x);
            }

            for (int i = Mathf.RoundToInt(transform.position.x); i >= loopLeft; i--)
            {
                var markerPosition = new Vector3(i, transform.position.y, 0);
                Instantiate(Resources.Load("elemselector"), markerPosition, Quaternion.identity);
            }
        }

        if (Mathf.RoundToInt(transform.position.x) < Mathf.RoundToInt(point.x))
        {
            if (Mathf.Abs(Mathf.RoundToInt(transform.position.x) - Mathf.RoundToInt(point.x)) > distanceCounterRight)
            {
                loopRight = Mathf.RoundToInt(transform.position.x) + distanceCounterRight;
            }
            else
            {
                loopRight = Mathf.RoundToInt(point.x);
            }

            for (int i = Mathf.RoundToInt(transform.position.x); i <= loopRight; i++)
            {
                var markerPosition = new Vector3(i, transform.position.y, 0);
                Instantiate(Resources.Load("elemselector"), markerPosition, Quaternion.identity);
            }
        }

        // With the pointer over the piece's own cell, one marker is drawn and the obstacle flags
        // are taken from GameManager.
        if(Mathf.RoundToInt(transform.position.x) == Mathf.RoundToInt(point.x))
        {
            var markerPosition = new Vector3(transform.position.x, transform.position.y, 0);
            Instantiate(Resources.Load("elemselector"), markerPosition, Quaternion.identity);

            if(!GameObject.Find("GameManager").GetComponent<GameManager>().canMarkerRight) { posObstacleRight = 1; }
            if (!GameObject.Find("GameManager").GetComponent<GameManager>().canMarkerLeft) { posObstacleLeft = 1; }
        }
    }
}
