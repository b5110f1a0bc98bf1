/*
 * A mud tile that captures objects tagged dynamic. On entry it sends them OnMud, makes them its
 * child one unit above its origin, shows the particle effect for two seconds and broadcasts the
 * mud sound event. While they stay, it keeps sending OnMud. Editor mode turns off both triggers.
 */
using UnityEngine;
using System.Collections;

public class Mud : MonoBehaviour {

	RaycastHit hit;
	public ParticleSystem mudParticle;

	public GameObject LevelEditorTile;
	public bool tileLevelEditorMode;

	void Awake(){
		
		//Level Editor
		if(GameObject.Find("LevelEditor") != null){
			LevelEditorTile = GameObject.Find("LevelEditor");	
			tileLevelEditorMode = LevelEditorTile.GetComponent<LevelEditor>().LevelEditorMode;		
		}else{
			tileLevelEditorMode = false;
		}
		
	}

	// Use this for initialization
	void Start () {
		mudParticle.gameObject.SetActive(false);		
	}
	
	// Update is called once per frame
	void Update () {
	
	}	

	void OnTriggerEnter(Collider collider){
		if(!tileLevelEditorMode){
			if(collider.tag == "dynamic"){
				collider.SendMessage("OnMud");
				
				mudParticle.gameObject.SetActive(true);	
				StartCoroutine(StopParticle());
				
				//SFX
				Messenger.Broadcast("sfx mud");
				
				//Parent to mud
				collider.transform.parent = transform;		
				// Set after reparenting, so (0,1,0) is measured from the mud's own transform.
				collider.transform.localPosition = new Vector3(0,1,0);			
				
			}
		}
		
	}
	
	IEnumerator StopParticle(){		
		yield return new WaitForSeconds(2);
		mudParticle.gameObject.SetActive(false);
	}

	void OnTriggerStay(Collider collider){
		if(!tileLevelEditorMode){
			if(collider.tag == "dynamic"){
				collider.SendMessage("OnMud");				
			}
		}
		
	}

}
