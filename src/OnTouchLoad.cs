/*
 * Awake finds or creates the PHreferences object and loads the save file. OnClick either stores
 * levelToLoad under LevelToLoad and opens the shared level scene, or opens the bloomstone scene
 * directly.
 */
using UnityEngine;

public class OnTouchLoad : MonoBehaviour {

	public string levelToLoad;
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


	public void OnClick(){	

		if(levelToLoad != "bloomstone"){
			pHreferences.SetString("LevelToLoad", levelToLoad);		
			Application.LoadLevel("level");	
		}else{
				Application.LoadLevel("bloomstone");	
		}
	
	}


	public void OnModeFinished(){
		Application.LoadLevel(levelToLoad);
	}
}
