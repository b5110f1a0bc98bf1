/*
 * A tile that crumbles once a "dynamic"-tagged object has stood on it twice. An upward raycast
 * counts each stay only once, and the tile does nothing in level editor mode.
 */
using UnityEngine;

public class Fragile : MonoBehaviour {

	public int crumbleCounter;
	private RaycastHit hit;
	public bool toCount;

//	level editor related
	public GameObject LevelEditorTile;
	public bool tileLevelEditorMode;

	void Awake () {
		if(GameObject.Find("LevelEditor") != null){
			LevelEditorTile = GameObject.Find ("LevelEditor");
			tileLevelEditorMode = LevelEditorTile.GetComponent<LevelEditor>().LevelEditorMode;
		}
		else{
			tileLevelEditorMode = false;
		}
	}

	void Start () {
		crumbleCounter = 0;
		toCount = false;

	}

	void Update () {

		if(!tileLevelEditorMode){
			if(Physics.Raycast(this.transform.position, new Vector3 (0, 1, 0), out hit, 0.55f)) {
				if(!toCount && hit.collider.tag == "dynamic") {
					crumbleCounter++;
					toCount = true;
					// Only the second stay triggers the crumble; later stays push the count past
					// 2, so it never replays.
					if(crumbleCounter == 2){
						Messenger.Broadcast("sfx crumble");
						GetComponent<Animation>().Play ("fragileDestroy");
						GetComponent<Collider>().enabled = false;
					}
				}
			}
			
			// The latch clears only when nothing is within 1 unit above, so an object that stays
			// counts once.
			if(!Physics.Raycast(this.transform.position, new Vector3 (0, 1, 0), out hit, 1f)) {
				toCount = false;
			}
		}
	}

}
