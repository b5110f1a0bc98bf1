/*
 * Each frame outside level-editor mode, which is read once in Awake, it casts a ray 0.55 units
 * straight up from the spike. If the first object hit is tagged dynamic, it sends that object
 * OnSpikes, and keeps sending it every frame while the object stays above.
 */
using UnityEngine;

public class Spike : MonoBehaviour {
	
	private RaycastHit hit;
	
	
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
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!tileLevelEditorMode && Physics.Raycast(transform.position, new Vector3(0,1,0), out hit, .55f))
		{
			if(hit.collider.tag == "dynamic")
			{
				hit.collider.gameObject.SendMessage ("OnSpikes");
			}
		}
		
		
		
	}


}
