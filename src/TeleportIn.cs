using UnityEngine;
using System.Collections;

/// <summary>
/// Entrance of a teleporter pair: sends "dynamic" objects to the object named "teleportOut" after
/// half a second.
/// </summary>
public class TeleportIn : MonoBehaviour {

	public ParticleSystem teleportWormhole;
	public GameObject teleportOut;
	public bool canTeleport;
	
	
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
	
		canTeleport = true;
		// Found by name, so only one exit per scene is reached; every entrance uses the first
		// match.
		teleportOut = GameObject.Find("teleportOut");
		
		teleportWormhole.gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Returning IEnumerator lets Unity run this handler as a coroutine so it can wait before
	/// moving the object.
	/// </summary>
	IEnumerator OnTriggerEnter(Collider collider) {
		if(!tileLevelEditorMode)
		{	
			if(canTeleport && collider.gameObject.tag == "dynamic"){
				// Closed until the move, so neither handler starts another teleport meanwhile.
				canTeleport = false;
				// The effect is switched off again two seconds later by StopParticle.
				teleportWormhole.gameObject.SetActive (true);				
				StartCoroutine(StopParticle());
				Messenger.Broadcast("sfx teleport");
				teleportOut.SendMessage ("OnElementSpitOut");
				
				// The half-second delay lets the effects play before the object appears at the
				// exit.
				yield return new WaitForSeconds(.5f);
				
				canTeleport = true;
				collider.transform.position = teleportOut.transform.position;			
			}
		}
	}
	

	
	IEnumerator StopParticle(){
		yield return new WaitForSeconds(2f);
		teleportWormhole.gameObject.SetActive (false);		
	}	
	
	
	
	/// <summary>
	/// Runs every physics step while the object stays inside, so an object that waited while the
	/// exit was occupied goes once the exit is free.
	/// </summary>
	IEnumerator OnTriggerStay(Collider collider) {
		
		if(!tileLevelEditorMode)
		{	
			if(canTeleport && collider.gameObject.tag == "dynamic"){
				
				canTeleport = false;
				teleportWormhole.Play ();
				Messenger.Broadcast("sfx teleport");
				teleportOut.SendMessage ("OnElementSpitOut");
				
				yield return new WaitForSeconds(.5f);
				
				canTeleport = true;
				collider.transform.position = teleportOut.transform.position;			
			}
		}
	}

	
	/// <summary>
	/// Sent by the exit while something is on it, so objects are not moved onto an occupied exit.
	/// </summary>
	void OnBlockedEntrance(){
		canTeleport = false;
	}
	
	void OnFreeEntrance(){
		canTeleport = true;
	}
	
}
