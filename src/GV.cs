using UnityEngine;

public class GV {

//	xml data saving
	public static string levelIndexXML;

	void Start () {

	}

	void Update () {
		
	}
}
