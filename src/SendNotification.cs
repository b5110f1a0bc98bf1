using UnityEngine;

/// <summary>
/// Broadcasts the configured message when this object's collider is clicked.
/// </summary>
public class SendNotification : MonoBehaviour {
	
	public string notificationName;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnMouseDown() {
		// The name must match a registered listener exactly.
		Messenger.Broadcast(notificationName);
	}
}
