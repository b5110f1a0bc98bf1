/*
 * Switches a level-select screen between a mode chooser panel and five level panels. Each open
 * handler stores the chosen mode under "GameMode" in the PHreferences instance loaded in Awake,
 * then shows its panel, hides the chooser and sets the state on the LevelSelectBack component of
 * "back_button". The matching close handlers are reached through Messenger events that are
 * subscribed in OnEnable and removed in OnDisable, and they reverse the visibility. Every panel
 * except story also slides with DOTween over one second, to (0,0) on open and to (1000,0) on
 * close.
 */
using UnityEngine;
using DG.Tweening;

public class GameModeManager: MonoBehaviour {

	public GameObject gameModeSelector;
	public GameObject storyLevels;	
	public GameObject halloweenLevels;
	public GameObject christmasLevels;
	public GameObject easterLevels;
	public GameObject customLevels;
	
	/// <summary>
	/// Every open handler writes to this, so Awake must have run before any of them is called.
	/// </summary>
	private PHreferences pHreferences;

	// Use this for initialization
	void Awake() {
		// Used stored ph_references if current, if not create new reference instance.
		if(FindObjectOfType(typeof(PHreferences)) != null) {
			// An existing PHreferences in the scene is reused so that the mode is written to the
			// same instance other code reads; otherwise a new one is created.
			pHreferences = (PHreferences)FindObjectOfType(typeof(PHreferences));
		} else {
			pHreferences = ScriptableObject.CreateInstance<PHreferences>();
		}
		
		// Loads the stored values before any handler overwrites "GameMode".
		pHreferences.LoadPHreferences();
	}
	
	void OnEnable() {
		// The event strings must match the broadcast names exactly, and each one is removed in
		// OnDisable with the same string and handler.
		Messenger.AddListener ("back to game mode chapter", OnCloseStoryLevels);
		Messenger.AddListener ("back to game mode halloween", OnCloseHalloween);
		Messenger.AddListener ("back to game mode christmas", OnCloseChristmas); 
		Messenger.AddListener ("back to game mode easter", OnCloseEaster);
		Messenger.AddListener ("back to game mode custom", OnCloseCustom);
	}
	
	void OnDisable() {
		Messenger.RemoveListener ("back to game mode chapter", OnCloseStoryLevels);
		Messenger.RemoveListener ("back to game mode halloween", OnCloseHalloween);
		Messenger.RemoveListener ("back to game mode christmas", OnCloseChristmas); 
		Messenger.RemoveListener ("back to game mode easter", OnCloseEaster);
		Messenger.RemoveListener ("back to game mode custom", OnCloseCustom);
	}
	
	void Start () {
	
	}

	void Update() {
	}
	
	public void OnStoryLevels() {
		pHreferences.SetString("GameMode", "story");
		storyLevels.SetActive(true);
		gameModeSelector.SetActive(false);
		// GameObject.Find only sees active objects, so this throws if "back_button" is missing,
		// inactive or has no LevelSelectBack.
		GameObject.Find("back_button").GetComponent<LevelSelectBack>().buttonState = LevelSelectBack.State.OnChapterSelect;
	}
	
	/// <summary>
	/// Unlike the other four panels, the story panel has no slide tween and only toggles
	/// visibility.
	/// </summary>
	public void OnCloseStoryLevels() {
		
		storyLevels.SetActive(false);
		gameModeSelector.SetActive(true);
	}
	
	public void OnHalloween() {
		pHreferences.SetString("GameMode", "halloween");
		halloweenLevels.SetActive(true);
		gameModeSelector.SetActive(false);		
		GameObject.Find("back_button").GetComponent<LevelSelectBack>().buttonState = LevelSelectBack.State.OnHalloweenSelect;
		
		// Slides the panel from wherever the last close left it, normally (1000,0), to the
		// anchored origin.
		halloweenLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0), 1f); 
	}
	
	public void OnCloseHalloween() {
		halloweenLevels.SetActive(false);
		gameModeSelector.SetActive(true);
		
		// The panel is hidden first, and the tween moves it back to (1000,0), the point the next
		// OnHalloween slides in from.
		halloweenLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000,0), 1f); 
	}
	
	public void OnChristmas() {
		pHreferences.SetString("GameMode", "christmas");
		christmasLevels.SetActive(true);
		gameModeSelector.SetActive(false);
		GameObject.Find("back_button").GetComponent<LevelSelectBack>().buttonState = LevelSelectBack.State.OnChristmasSelect;
		
		christmasLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0), 1f); 
	}
	
	public void OnCloseChristmas() {
		christmasLevels.SetActive(false);
		gameModeSelector.SetActive(true);		
		christmasLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000,0), 1f); 
	}
	
	public void OnEaster() {
		pHreferences.SetString("GameMode", "easter");
		easterLevels.SetActive(true);
		gameModeSelector.SetActive(false);		
		GameObject.Find("back_button").GetComponent<LevelSelectBack>().buttonState = LevelSelectBack.State.OnEasterSelect;
		
		easterLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0), 1f); 
	}
	
	public void OnCloseEaster() {
		easterLevels.SetActive(false);
		gameModeSelector.SetActive(true);
		
		easterLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000,0), 1f); 
	}
	
	/*
	 * Custom play
	 */
	public void OnCustom() {
		pHreferences.SetString("GameMode", "custom");
		customLevels.SetActive(true);
		gameModeSelector.SetActive(false);		
		GameObject.Find("back_button").GetComponent<LevelSelectBack>().buttonState = LevelSelectBack.State.OnCustomSelect;
		
		customLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0), 1f);
	}
	
	public void OnCloseCustom() {
		customLevels.SetActive(false);
		gameModeSelector.SetActive(true);

		customLevels.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000,0), 1f);
	}
}
