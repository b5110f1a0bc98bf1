/*
 * Plays the exit particle effect for two seconds when sent OnElementSpitOut, and tells the object
 * named teleportIn whether its exit is occupied. Every physics step a dynamic object stays inside
 * this trigger sends OnBlockedEntrance, and its leaving sends OnFreeEntrance. Those messages set
 * the entrance's teleport flag, so an arrival waits until the exit clears. Level-editor mode, read
 * once in Awake, turns the trigger handling off.
 */
using UnityEngine;
using System.Collections;

public class TeleportOut : MonoBehaviour {
	
	public ParticleSystem teleportWormhole;
	
	
	//level editor 
	public GameObject LevelEditorTile;
	public bool tileLevelEditorMode;
	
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

	// Use this for initialization
	void Start () {
	
		teleportWormhole.gameObject.SetActive (false);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnElementSpitOut()
	{
		teleportWormhole.gameObject.SetActive (true);
		StartCoroutine(StopParticle());
	}
	
	
	
	
	void OnTriggerEnter(Collider collider) {
	}
	
	IEnumerator StopParticle() {
		
		yield return new WaitForSeconds(2f);
		
		teleportWormhole.gameObject.SetActive (false);
	}
	
	void OnTriggerStay(Collider collider) 
	{
		if(!tileLevelEditorMode)
		{
			if(collider.gameObject.tag == "dynamic"){
				GameObject teleportIn = GameObject.Find("teleportIn");
				teleportIn.SendMessage("OnBlockedEntrance");
			}
		}
	} 
	
	void OnTriggerExit(Collider collider) 
	{
		if(!tileLevelEditorMode)
		{
			if(collider.gameObject.tag == "dynamic"){
				GameObject teleportIn = GameObject.Find("teleportIn");
				teleportIn.SendMessage("OnFreeEntrance");
			}
		}
	} 
	
	
}
