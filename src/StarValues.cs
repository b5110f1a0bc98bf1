using UnityEngine;

/// <summary>
/// Holds per-level time thresholds set in the inspector.
/// </summary>
public class StarValues : MonoBehaviour {
	
	
	public int maxLevelTime1;
	public int maxLevelTime2;
	


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
}
