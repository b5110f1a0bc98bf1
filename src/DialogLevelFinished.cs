/*
 * Subscribes to the "level finished" message while enabled and drops the subscription when
 * disabled, so a disabled dialog receives no calls.
 */
using UnityEngine;
public class DialogLevelFinished : MonoBehaviour {

	
	private void Start () {
		
	}
	
	void OnEnable() {
		Messenger.AddListener("level finished", OnLevelFinished);

    }

    void OnDisable() {
		Messenger.RemoveListener("level finished", OnLevelFinished);

    }
	
	void Update () {
		
	}
	
	void OnLevelFinished () {
		GameObject dialogScore = GameObject.Find("Panel Dialog Score");
	
	}
}
