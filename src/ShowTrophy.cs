/*
 * Lights up earned trophies on a UI screen at start. For each of six trophy keys set to 1 in
 * PHreferences, it finds the scene object by name and sets its Image color to opaque white, which
 * shows the sprite's own colors. Trophies not earned keep the color given in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShowTrophy : MonoBehaviour {
	
	
	private PHreferences pHreferences;
	
	// Use this for initialization
	void Awake(){

		//initiate PHreferences
		if (FindObjectOfType(typeof(PHreferences))!=null)
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		else
			pHreferences = (PHreferences) ScriptableObject.CreateInstance("PHreferences");
			
		pHreferences.LoadPHreferences();
	}
	
	void Start () {
	
		
		
		if(pHreferences.GetInt("trophyChildOfTime", false) == 1)
		{
			// Each key and object name are paired by hand, so adding a trophy needs both a new key
			// check and a scene object with that exact name.
			GameObject.Find ("child_of_time").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		if(pHreferences.GetInt("trophyCupOfSorrow", false) == 1)
		{
			GameObject.Find ("cup_of_sorrow").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		if(pHreferences.GetInt("trophyBlackSun", false) == 1)
		{
			GameObject.Find ("black_sun").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		if(pHreferences.GetInt("trophyFireRing", false) == 1)
		{
			GameObject.Find ("fire_ring").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		if(pHreferences.GetInt("trophyStarDog", false) == 1)
		{
			GameObject.Find ("star_dog").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		if(pHreferences.GetInt("trophyThemBones", false) == 1)
		{
			GameObject.Find ("them_bones").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
