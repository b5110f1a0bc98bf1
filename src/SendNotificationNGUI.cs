using UnityEngine;

/// <summary>
/// Holds a message name; its click handler does nothing at present.
/// </summary>
public class SendNotificationNGUI : MonoBehaviour {
	
	public string notificationName;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Called by the UI on click; sends no message.
	/// </summary>
	void OnClick() {		
	}
}
