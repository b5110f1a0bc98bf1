using UnityEngine;

public class ResetProgress : MonoBehaviour {
	
	private PHreferences pHreferences;

	// Use this for initialization
	void Awake ()
	{
	
		//initiate PHreferences
		if (FindObjectOfType(typeof(PHreferences))!=null)
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		else
			pHreferences = (PHreferences) ScriptableObject.CreateInstance("PHreferences");
			
		pHreferences.LoadPHreferences();
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnYes()
	{
		// Clears levels 1 through 100; keys for any higher level number stay.
		for(int i = 1; i<101; i++)
		{
			//reset progress
			pHreferences.DeleteKey("level"+i+"Status");
			pHreferences.DeleteKey("level"+i+"Stars");
		}
	}
	
	void OnNo()
	{
		
	}
	
	void OnReset()
	{
	}
}
