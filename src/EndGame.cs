/*
 * Loads the "mainmenu" scene whenever OnEndGame runs; nothing else happens per frame.
 */
using UnityEngine;

public class EndGame : MonoBehaviour {

	private void Start () {
		
	}

	private void Update () {
		
	}
	
	void OnEndGame () {
		Application.LoadLevel("mainmenu");
	}
}
