/*
 * Slides the chapter panel in and out with DOTween, loads the main menu scene on a message, and
 * can mark levels open in PHreferences.
 */
using UnityEngine;
using DG.Tweening;

public class ChapterManager : MonoBehaviour
{
	private PHreferences pHreferences;

	void Awake ()
	{
	// Reuses a PHreferences object if one exists, otherwise creates one, then loads its values
	// before any method reads them.
	if (FindObjectOfType(typeof(PHreferences)) != null) {
				pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
	} else {
				pHreferences = ScriptableObject.CreateInstance<PHreferences>();
	}
	pHreferences.LoadPHreferences();
	}	

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnEnable ()
	{
		Messenger.AddListener ("back to mmenu", OnBackToMainMenu);
		Messenger.AddListener("exit chapter selector",OnChapterSelectorExit);
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener ("back to mmenu", OnBackToMainMenu);
		Messenger.RemoveListener("exit chapter selector",OnChapterSelectorExit);
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	void OnChapterSelectorExit ()
	{
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),1f);
	}
	void OnChapterSelected ()
	{
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector2(1000,0),1f);
	}
	void OnBackToMainMenu ()
	{
		Application.LoadLevel("mainmenu");
	}
	public void OnOpenLevels(){
				// Writes 1 to level1Status through level99Status; the loop stops before 100.
				for (int i = 1; i<100; i++) {
						pHreferences.SetInt ("level" + i + "Status", 1);
				}

	}
}
