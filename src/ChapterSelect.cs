/*
 * Controls one chapter button, chosen by chapterName: each frame it checks whether that chapter's
 * unlock condition holds and, if so, hides the lock sprite and sets chapterUnlocked. A click on an
 * unlocked button activates the chapter's level dialog panel, tells it to enter, points the back
 * button at that chapter, and sends OnChapterSelected to the chapters panel. Every lookup is by
 * GameObject name, so the scene objects must keep those exact names.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class ChapterSelect : MonoBehaviour
{
		public string chapterName;
		/// <summary>
		/// Only ever set to true here, so once a chapter unlocks it stays unlocked for this
		/// component's life.
		/// </summary>
		public bool chapterUnlocked;
		public GameObject panelDialogChapter1;
		public GameObject panelDialogChapter2;
		public GameObject panelDialogChapter3;
		public GameObject panelDialogChapter4;
		private PHreferences pHreferences;

	/// <summary>
	/// Same load pattern as ChapterManager: reuse an existing PHreferences or create one, then load
	/// it.
	/// </summary>
	void Awake ()
	{
		if (FindObjectOfType(typeof(PHreferences)) != null) {
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		} else {
			pHreferences = ScriptableObject.CreateInstance<PHreferences>();
		}
		pHreferences.LoadPHreferences();
	}
	void Start ()
	{ 
	}
	
	void Update ()
	{
	// Chapter 1 follows the first level button's enabled flag; chapters 2 to 4 follow the status
	// of levels 26, 51 and 76. The lock is hidden by making its image fully transparent rather
	// than disabling it.
	if (GameObject.Find ("button_level1").GetComponent<LevelSelect> ().levelEnabled && chapterName == "chapter1") {
				GameObject chapterLock = GameObject.Find ("chapter1_button/sprite_lock");
				chapterLock.GetComponent<Image> ().color = new Color(0,0,0,0);
				chapterUnlocked = true;
				
		}
		if (pHreferences.GetInt ("level26Status", false) == 1 && chapterName == "chapter2") {
				GameObject chapterLock = GameObject.Find ("chapter2_button/sprite_lock");
				chapterLock.GetComponent<Image> ().color = new Color(0,0,0,0);
				chapterUnlocked = true;
		}

		if (pHreferences.GetInt ("level51Status", false) == 1 && chapterName == "chapter3") {
				GameObject chapterLock = GameObject.Find ("chapter3_button/sprite_lock");
				chapterLock.GetComponent<Image> ().color = new Color(0,0,0,0);
				chapterUnlocked = true;
		}

		if (pHreferences.GetInt ("level76Status", false) == 1 && chapterName == "chapter4") {
				GameObject chapterLock = GameObject.Find ("chapter4_button/sprite_lock");
				chapterLock.GetComponent<Image> ().color = new Color(0,0,0,0);
				chapterUnlocked = true;
		}
	}

	public void OnClick () {
		if ((chapterName == "chapter1") &&(chapterUnlocked)) {
		// The panel is activated before SendMessage because Unity does not deliver messages to
		// inactive objects.
		panelDialogChapter1.SetActive (true);
		panelDialogChapter1.SendMessage ("OnLevelSelectorEnter");
		GameObject.Find ("back_button").GetComponent<LevelSelectBack> ().buttonState = LevelSelectBack.State.OnLevelSelect1;
		GameObject chapterPanel = GameObject.Find ("Panel Chapters");
		chapterPanel.SendMessage ("OnChapterSelected");
						
				}
		if ((chapterName == "chapter2") &&(chapterUnlocked)) {
		panelDialogChapter2.SetActive (true);
		panelDialogChapter2.SendMessage ("OnLevelSelectorEnter");
		GameObject.Find ("back_button").GetComponent<LevelSelectBack> ().buttonState = LevelSelectBack.State.OnLevelSelect2;
		GameObject chapterPanel = GameObject.Find ("Panel Chapters");
		chapterPanel.SendMessage ("OnChapterSelected");
				}
		if ((chapterName == "chapter3") &&(chapterUnlocked)) {
		panelDialogChapter3.SetActive (true);
		panelDialogChapter3.SendMessage ("OnLevelSelectorEnter");
		GameObject.Find ("back_button").GetComponent<LevelSelectBack> ().buttonState = LevelSelectBack.State.OnLevelSelect3;
		GameObject chapterPanel = GameObject.Find ("Panel Chapters");
		chapterPanel.SendMessage ("OnChapterSelected");
				}
		if ((chapterName == "chapter4") &&(chapterUnlocked)) {
		panelDialogChapter4.SetActive (true);
		panelDialogChapter4.SendMessage ("OnLevelSelectorEnter");
		GameObject.Find ("back_button").GetComponent<LevelSelectBack> ().buttonState = LevelSelectBack.State.OnLevelSelect4;
		GameObject chapterPanel = GameObject.Find ("Panel Chapters");
		chapterPanel.SendMessage ("OnChapterSelected");
				} 
	}    
}
