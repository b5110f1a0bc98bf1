/*
 * Slides the options panel and the credits panel in and out with one-second DOTween anchor tweens.
 * It keeps the music and sound toggles in step with the saved MusicOn and SoundOn integers in
 * PHreferences.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class OptionsManager : MonoBehaviour {

	public static bool optionsOpen;
	public GameObject creditsPanel;
	public GameObject toogleSound;
	public GameObject toogleMusic;
	private PHreferences pHreferences;
	
	void Awake(){

		// PHREFERENCES - LOAD PLAYER SAVE FILE:
		if(FindObjectOfType(typeof(PHreferences))) {
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		} else{
			pHreferences = ScriptableObject.CreateInstance<PHreferences>();
		}
		
		pHreferences.LoadPHreferences();

	}

	// Use this for initialization
	void Start () {
		// optionsOpen is static, so all instances share it; Start sets it back to false.
		optionsOpen = false;
	}
	
	// Update is called once per frame
	void Update () {

		
	}

	public void OnHide(){
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,-800,0),1f);
		optionsOpen = false;
	}

	public void OnShow(){
		transform.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,0,0),1f);
		optionsOpen = true;
		// A stored 1 reads as on and 0 as off. A key never saved reads as 0 through GetInt, so the
		// toggle starts off.
		toogleMusic.GetComponent<Toggle>().isOn = Convert.ToBoolean(pHreferences.GetInt("MusicOn"));
		toogleSound.GetComponent<Toggle>().isOn = Convert.ToBoolean(pHreferences.GetInt("SoundOn"));
	}

	public void OnShowCredits(){		
		creditsPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,0,0),1f);	
	}

	public void OnHideCredits(){		
		creditsPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0,-800,0),1f);
	}

	public void OnSetMusic(){

		// Each SetInt rewrites the whole prefs file.
		if(toogleMusic.GetComponent<Toggle>().isOn){
			pHreferences.SetInt("MusicOn",1);	
		} 
		
		if(!toogleMusic.GetComponent<Toggle>().isOn) {
			pHreferences.SetInt("MusicOn",0);
		}
		
	}

	public void OnSetSound(){
	
		if(toogleSound.GetComponent<Toggle>().isOn){
			pHreferences.SetInt("SoundOn",1);	
		} 
		
		if(!toogleSound.GetComponent<Toggle>().isOn) {
			pHreferences.SetInt("SoundOn",0);
		}
		
	}
}
