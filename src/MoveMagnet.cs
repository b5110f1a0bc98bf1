/*
 * Moves an object one unit sideways per mouse swipe, unless a short raycast finds something on
 * that side. Update recomputes canLeft and canRight every frame through LeftRightCheck, and the
 * mouse handlers measure the swipe. MoveElement then applies the step as a DOTween relative move.
 * When a LevelEditor object reports editor mode, Awake sets tileLevelEditorMode, and Update and
 * the mouse handlers then do nothing.
 */
using UnityEngine;
using DG.Tweening;


public class MoveMagnet : MonoBehaviour {

	private Vector2 startPos;
	private Vector2 endPos;
	private int swipeDirection;
	private Vector2 touchDeltaPosition;

	private Vector3 fwd = new Vector3(0,0,0);
	private bool fall = false;

	public RaycastHit hit;
	public GameObject explosion;
	public float hitOffset;
	public Vector3 myDistance;

	public bool canLeft;
	public bool canRight;
	public bool onMagnet;
	public bool onMud;
	public bool inFall;
	public Vector3 roundPosition;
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

	// Update is called once per frame
	void Update () {
		if(!tileLevelEditorMode){
			LeftRightCheck();
		}
	}

	/// <summary>
	/// swipeDirection is 1 for left and 2 for right. A move happens only if the matching
	/// check cleared it, and it is one unit over 0.2s.
	/// </summary>
	void MoveElement(){

		if(swipeDirection == 1 && canLeft){
			// Blendable moves add to any blendable move already running, so a second swipe within
			// 0.2s stacks another unit.
			transform.DOBlendableMoveBy(new Vector3(-1,0,0), 0.2f);			
		}
		
		if(swipeDirection == 2 && canRight){ 
			transform.DOBlendableMoveBy(new Vector3(1,0,0), 0.2f);			
		}

	}
	
	void OnMouseUp(){
		if(!tileLevelEditorMode){
			endPos = Input.mousePosition;
			touchDeltaPosition = endPos - startPos;
			
			// swipeDirection is never reset, so a release with zero delta repeats the previous
			// direction.
			if(touchDeltaPosition.x < 0){ 				
				swipeDirection = 1;			
			}
			
			if(touchDeltaPosition.x > 0){ 				
				swipeDirection = 2;
			}
			
			MoveElement();
		}
		
		
	}
	
	void OnMouseDown(){
		if(!tileLevelEditorMode){
			startPos = Input.mousePosition;
		}
		
	}

	/// <summary>
	/// The child count of the object named triggerHelper picks the probe. With one child, a side is
	/// blocked if a 1-unit ray hits from the centre or from one unit below it. With no child, only
	/// the centre ray counts. Any other count leaves both flags as they were.
	/// </summary>
	void LeftRightCheck()
	{
		if(GameObject.Find("triggerHelper").transform.childCount == 1)	{
			
			
			if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y-1, transform.position.z), new Vector3(-1,0,0), 1) || Physics.Raycast(transform.position, new Vector3(-1,0,0), 1)){
				
				canLeft = false;		
			}else{
				canLeft = true;
			}
			
			if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y-1, transform.position.z), new Vector3(1,0,0), 1) || Physics.Raycast(transform.position, new Vector3(1,0,0), 1)){
				
				canRight = false;	
			}else{
				canRight = true;
			}			
		}

		else if(GameObject.Find("triggerHelper").transform.childCount == 0) {
			
			if(Physics.Raycast(transform.position, new Vector3(-1,0,0), 1)){
				canLeft = false;	
			}else{
				canLeft = true;
			}
			
			if(Physics.Raycast(transform.position, new Vector3(1,0,0), 1)){
				canRight = false;	
			}else{
				canRight = true;					
			}	
		}
		

	}
	
	
	void OnMagnetOff(){
		onMagnet = false;
	}
	
	
	/// <summary>
	/// Both flags are cleared here, but the next Update's LeftRightCheck assigns them again
	/// whenever triggerHelper has zero or one child.
	/// </summary>
	void OnMagnet(){
		onMagnet = true;
		canLeft = false;
		canRight = false;
	}

}
