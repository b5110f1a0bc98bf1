/*
 * Drives a platform that moves one unit along y per second and reverses when a short vertical
 * raycast meets a blocker. UpDownCheck picks the direction and starts a one-unit tween whose
 * completion calls UpDownCheck again, so Start launches a chain that keeps renewing itself.
 * Messenger events registered in OnEnable parent or release elements by platformId and pause or
 * resume the tweens. Update keeps childOrigin at the top of the stack for the upward probe.
 */
using UnityEngine;
using DG.Tweening;

public class PlatformMover : MonoBehaviour {
	
	public bool isHorizontal;
	public bool isVertical;
	public Vector3 childOrigin;
	public bool hasChild;
	
	RaycastHit hit;
	public int platformId;
	public int dirUpDown = 1;
	public int dirLeftRight = 1;
	public int tempDir;	
	
	public GameObject explosion;
	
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
		
		if(!tileLevelEditorMode){
			UpDownCheck();
		}
	}
	
	void OnEnable(){
		Messenger<GameObject>.AddListener("platform parent element", OnParentElement);
		Messenger<GameObject>.AddListener("platform unparent element", OnUnparentElement);
		
		Messenger.AddListener("platform stop", OnPlatformStop);
		Messenger.AddListener("platform start", OnPlatformStart);
		
	}	
	
	/// <summary>
	/// RemoveListener throws for an event with no entry, so these calls must mirror the ones in
	/// OnEnable.
	/// </summary>
	void OnDisable(){	
		Messenger<GameObject>.RemoveListener("platform parent element", OnParentElement);
		Messenger<GameObject>.RemoveListener("platform unparent element", OnUnparentElement);
		
		Messenger.RemoveListener("platform stop", OnPlatformStop);
		Messenger.RemoveListener("platform start", OnPlatformStart);
	}	
	
	
	// Update is called once per frame
	void Update () {
		if(!tileLevelEditorMode){
			
			tempDir = dirUpDown;
			
			if(hasChild){
				// childOrigin sits childCount units above the platform. With two stacked children,
				// the upward ray starts two units up.
				childOrigin = transform.position + new Vector3(0,transform.childCount,0);
			} else {
				childOrigin = transform.position;
			}
		}
		
		
	}
	
	void LeftRightCheck()
	{
		// If the left ray hits, || skips the right ray, so hit holds the left collider. The rays
		// have lengths 0.55 and 0.51.
		if(Physics.Raycast(transform.position, new Vector3(-1,0,0), out hit, 0.55f) || Physics.Raycast(transform.position, new Vector3(1,0,0), out hit, 0.51f)){
			
			
			
			if(hit.collider.tag == "static" || hit.collider.name == "platform" || hit.collider.tag == "dynamic"){
				
				dirLeftRight = -dirLeftRight;		
				
			}		
			
		}
	}
	
	void UpDownCheck(){
		
		
		
		if(!hasChild){
			if(Physics.Raycast(transform.position, new Vector3(0,-1,0), out hit, 0.7f)){				
				
				if(hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper"  || hit.collider.tag == "Untagged"){				
					
					dirUpDown = 1;   //down		
				}			
			}
			
			// The upward probe runs after the downward one, so when both find a blocker, dirUpDown
			// ends at -1. A hit with another tag, or no hit, keeps the previous direction.
			if(Physics.Raycast(transform.position, new Vector3(0,1,0), out hit, 0.7f)){				
				
				if(hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper" || hit.collider.tag == "Untagged"){
					
					dirUpDown = -1;	//up		
				}
				
			}
			
			
		}else{
			
			if(Physics.Raycast(transform.position, new Vector3(0,-1,0), out hit, 0.7f)){				
				
				if(hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper"  || hit.collider.tag == "Untagged"){
					
					dirUpDown = 1;   //down
				}				
				
			}
			
			
			
			if(Physics.Raycast(childOrigin, new Vector3(0,1,0) , out hit, 0.7f)){				
				
				if(hit.collider.tag == "static" || hit.collider.tag == "dynamic" || hit.collider.tag == "helper" || hit.collider.tag == "Untagged" ){
					
					dirUpDown = -1;	//up				
				}	
				
			}	
			
		}
		
		
		// The tween moves dirUpDown units along y over one second, then OnComplete calls this
		// method for the next step.
		transform.DOBlendableMoveBy(new Vector3(0,dirUpDown,0), 1).OnComplete(UpDownCheck);
		
	}
	
	void OnPlatformStop(){
		transform.DOPause();
	}
	
	void OnPlatformStart(){
		transform.DOPlay();
	}
	
	void RoundPosition()
	{
		transform.position = new Vector3(Mathf.Round(transform.position.x),
		                                 Mathf.Round(transform.position.y),
		                                 Mathf.Round(transform.position.z));
	}
	
	void OnParentElement(GameObject element){
		if(platformId == element.GetComponent<CheckElement>().platformId){			
			element.transform.parent = transform;
			// childCount already includes element, so the first element lands one unit above the
			// platform.
			element.transform.localPosition = new Vector3(0, transform.childCount, 0);
			hasChild = true;
		}
		
		// This runs on every broadcast, even when platformId did not match. A platform with more
		// than one child destroys the arriving element and spawns the explosion. It then kills its
		// tweens without completing them, which ends the UpDownCheck chain, and broadcasts the
		// retry dialog event.
		if(transform.childCount>1){
			Destroy(element);			
			Instantiate(explosion, element.transform.position, element.transform.rotation);
			transform.DOKill(false);
			
			//SFX
			Messenger.Broadcast("sfx connect");
			Messenger.Broadcast("retry level dialog");
		}
		
	}
	
	void OnUnparentElement(GameObject element){
		element.transform.parent = null;
		if(transform.childCount == 0){
			hasChild = false;
		}
	}
	
}
