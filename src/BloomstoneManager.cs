/*
 * Plays a stone animation sequence sized by the saved "bloomstone" progress value, then moves to
 * the next scene. Awake gets a PHreferences object and loads saved data so that Start, which Unity
 * calls later, can read it. Start runs as a coroutine: for values 1 to 3 it stores the next level
 * name under "LevelToLoad" and loads the "level" scene, and for 4 it loads "endgame".
 */
using UnityEngine;
using System.Collections;

public class BloomstoneManager : MonoBehaviour {
	private PHreferences pHreferences;

	/// <summary>
	/// Reuses a PHreferences already in the scene if one is found, otherwise creates a new
	/// instance; either way, saved data is loaded before Start reads it.
	/// </summary>
	void Awake(){

		if (FindObjectOfType (typeof(PHreferences)) != null) {
			pHreferences = (PHreferences)FindObjectOfType (typeof(PHreferences));
		} 
		else {
			pHreferences = (PHreferences) ScriptableObject.CreateInstance ("PHreferences");
		}
		// Load previously saved information from disk.
		pHreferences.LoadPHreferences ();	

	}

	/// <summary>
	/// Each branch starts all its animations at once but waits for them one after another, each
	/// wait being that object's default clip length plus one second. With clips of 2 and 3 seconds,
	/// value 2 waits 3 then 4 seconds, 7 in all. A missing key or any value outside 1 to 4 matches
	/// no branch, so no animation plays and no scene loads.
	/// </summary>
	IEnumerator Start() {

		if (pHreferences.HasKey ("bloomstone") &&  pHreferences.GetInt ("bloomstone", false) == 1) {
			Messenger.Broadcast ("sfx bloomstone");
			GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().Play ("bloomstone_1part");

			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().clip.length + 1);
			pHreferences.SetString ("LevelToLoad", "level26");
			Application.LoadLevel ("level");

		}
		if (pHreferences.HasKey ("bloomstone") &&  pHreferences.GetInt ("bloomstone", false) == 2) {
			Messenger.Broadcast ("sfx bloomstone");
			GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().Play ("bloomstone_1part");
			GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().Play ("bloomstone_2part");
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().clip.length + 1);
			pHreferences.SetString ("LevelToLoad", "level51");
			Application.LoadLevel ("level");

		}
		if (pHreferences.HasKey ("bloomstone") &&  pHreferences.GetInt ("bloomstone", false) == 3) {
			Messenger.Broadcast ("sfx bloomstone");
			GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().Play ("bloomstone_1part");
			GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().Play ("bloomstone_2part");
			GameObject.Find ("bloomstoneA_003").GetComponent<Animation> ().Play ("bloomstone_3part");
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_003").GetComponent<Animation> ().clip.length + 1);
			pHreferences.SetString ("LevelToLoad", "level76");
			Application.LoadLevel ("level");

		}

		if (pHreferences.HasKey("bloomstone") &&  pHreferences.GetInt ("bloomstone", false) == 4) {
			Messenger.Broadcast ("sfx bloomstone");
			GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().Play ("bloomstone_1part");
			GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().Play ("bloomstone_2part");
			GameObject.Find ("bloomstoneA_003").GetComponent<Animation> ().Play ("bloomstone_3part");
			GameObject.Find ("bloomstoneA_004").GetComponent<Animation> ().Play ("bloomstone_4part");
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_001").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_002").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_003").GetComponent<Animation> ().clip.length + 1);
			yield return new WaitForSeconds (GameObject.Find ("bloomstoneA_004").GetComponent<Animation> ().clip.length + 1);
			// Unlike the other branches, this one sets no "LevelToLoad" before changing scene.
			Application.LoadLevel ("endgame");

		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
