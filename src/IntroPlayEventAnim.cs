using UnityEngine;

/// <summary>
/// Has no behaviour of its own; every method body here is empty.
/// </summary>
public class IntroPlayEventAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void LoadMap()
    {
    }
}
