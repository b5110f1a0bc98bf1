/*
 * Moves a bomb piece on a whole-number grid and sets it off. Gesture events are subscribed while
 * the component is enabled. A drag that begins on the holder collider moves the bomb and snaps it
 * to whole units, and a double tap on its own cell starts a countdown. Each frame a short ray
 * checks whether the cell is blocked, swaps the two renderers and sets fuseClear for the tap
 * handler. When the countdown ends, nearby "dynamic" objects are reported over Messenger and the
 * bomb object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour {
	public bool toFollow;
	public RaycastHit hit;
	public GameObject bombSparks, bomb, xbomb;
	public TextMesh counter;
	public bool hasBomb, dragging;
	public float dragZ;
	public bool fuseClear;

	/// <summary>
	/// Each += here has a matching -= in OnDisable, so a disabled or destroyed bomb stops receiving
	/// gestures.
	/// </summary>
	void OnEnable() {
		// register delegates
		IT_Gesture.onMultiTapE += OnMultiTap;
		IT_Gesture.onSwipeE += OnSwipe;
		IT_Gesture.onDraggingStartE += OnDraggingStart;
		IT_Gesture.onDraggingE += OnDragging;
	}
	
	void OnDisable() {
		// remove delegates
		IT_Gesture.onMultiTapE -= OnMultiTap;
		IT_Gesture.onSwipeE -= OnSwipe;
		IT_Gesture.onDraggingStartE -= OnDraggingStart;
		IT_Gesture.onDraggingE -= OnDragging;
	}

	// use this for initialization
	void Start () {
		toFollow = true;
	}
	
	// update is called once per frame
	void Update () {
		// The ray starts at z = -1 and reaches only 0.56 units along +z, so only a "static" or
		// "dynamic" collider in that slice counts as blocking.
		if(Physics.Raycast (new Vector3(transform.position.x, transform.position.y, -1), new Vector3(0, 0, 1), out hit, .56f) && (hit.collider.tag == "static" || hit.collider.tag == "dynamic")) {
			xbomb.GetComponent<Renderer>().enabled = true;
			bomb.GetComponent<Renderer>().enabled = false;
			fuseClear = false;
		}
		else {
			bomb.GetComponent<Renderer>().enabled = true;
			xbomb.GetComponent<Renderer>().enabled = false;
			fuseClear = true;
		}
	}

	void OnSwipe(SwipeInfo sw) {
		if( sw.angle>=60 && sw.angle<=120 ) { //UP
		}
	}

	void OnDraggingStart(DragInfo dragInfo) {
		// Only a drag that starts on the holder moves the bomb.
		dragging = false;
		// If the first collider hit is not "bombHolder", dragging stays false and OnDragging
		// ignores the rest of this drag.
		Ray ray = Camera.main.ScreenPointToRay( dragInfo.pos );
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
			Debug.Log(hit.collider.name);
			if(hit.collider.name == "bombHolder") { 
				dragging = true;
				ObjToCursor(dragInfo);
			}
		}
	}

	void OnDragging(DragInfo dragInfo) {
		if(dragging) {
			ObjToCursor(dragInfo);
		}
	}

	void OnDraggingEnd(DragInfo dragInfo) {

	}

	void ObjToCursor(DragInfo dragInfo) {
		// dragZ is used as the distance from the camera, so the bomb lands on the plane that far
		// in front of it.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(dragInfo.pos.x, dragInfo.pos.y, dragZ));
		gameObject.transform.position = worldPos; 
		RoundPosition();
	}

	void OnMultiTap(Tap tap) {
		// A double tap on the bomb's own cell arms it only when the last Update found that cell clear.
		Vector3 tapped = Camera.main.ScreenToWorldPoint(new Vector3(tap.pos.x, tap.pos.y, dragZ));
		// The rounded tap point is compared exactly with the position, which works because drags
		// snap the bomb to integers; for example, a tap at world x 3.4 matches a bomb at x 3.
		if((tap.count==2) && (fuseClear) && Mathf.Round(tapped.x) == transform.position.x && Mathf.Round(tapped.y) == transform.position.y) {
			RoundPosition();
			StartCoroutine("Countdown");
			GetComponent<Animation>().Play("bomb");
		}
	}

	void RoundPosition() {
		// Mathf.Round rounds halves to the even value, so (2.5, -1.4, 0.6) becomes (2, -1, 1).
		transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z)); 
	}

	/// <summary>
	/// The shown waits add up to 2.3 seconds before the counter text is cleared and the bomb goes off.
	/// </summary>
	IEnumerator Countdown() {
		// Listeners must subscribe to this exact string key to hear the event.
		Messenger.Broadcast("sfx bomb");
		bombSparks.SetActive(true);
		counter.text = "3";
		yield return new WaitForSeconds(1);
		counter.text = "2";
		yield return new WaitForSeconds(1);
		counter.text = "1";
		yield return new WaitForSeconds(.3f);
		counter.text = string.Empty;
		AfterShock();
	}

	void AfterShock() {
		// CrossCheck runs first so its rays start from the bomb's final position before the object
		// is removed.
		CrossCheck();
		Destroy(gameObject);
	}

	void CrossCheck() {
		RaycastHit hit;
		// The reach of 0.51 from the cell centre just crosses the half-unit cell edge into the
		// neighbouring cell. Only down, left and right are checked.
		if(Physics.Raycast (transform.position, new Vector3(0,-1,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic") {
				Messenger<GameObject>.Broadcast("bomb destroy", hit.collider.gameObject);
			}
		}
		if(Physics.Raycast (transform.position, new Vector3(-1,0,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic") {
				Messenger<GameObject>.Broadcast("bomb destroy", hit.collider.gameObject);
			}
		}
		if(Physics.Raycast (transform.position, new Vector3(1,0,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic") {
				Messenger<GameObject>.Broadcast("bomb destroy", hit.collider.gameObject);
			}
		}

	}

	void DragCheck() {
		RaycastHit hit;
		// Sets toFollow to false when any of the four neighbours is "static" or "dynamic"; nothing
		// here sets it back to true.
		if(Physics.Raycast (transform.position, new Vector3(0,1,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic" || hit.collider.gameObject.tag == "static") {
				toFollow = false;
			}
		}
		if(Physics.Raycast (transform.position, new Vector3(0,-1,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic" || hit.collider.gameObject.tag == "static") {
				toFollow = false;
			}
		}
		if(Physics.Raycast (transform.position, new Vector3(-1,0,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic" || hit.collider.gameObject.tag == "static") {
				toFollow = false;
			}
		}
		if(Physics.Raycast (transform.position, new Vector3(1,0,0), out hit, .51f)) {
			if(hit.collider.gameObject.tag == "dynamic" || hit.collider.gameObject.tag == "static") {
				toFollow = false;
			}	
		}
	}
}
