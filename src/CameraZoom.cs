/*
 * Moves the camera between two fixed z positions with one-second DOTween tweens: -15 on scroll up
 * or the zoom-in message, -25 on scroll down or zoom-out.
 */
using UnityEngine;
using DG.Tweening;

public class CameraZoom : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
		Messenger.AddListener ("camera zoom in", OnZoomIn);
		Messenger.AddListener ("camera zoom out", OnZoomOut);
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener ("camera zoom in", OnZoomIn);
		Messenger.RemoveListener ("camera zoom out", OnZoomOut);
	}

	void Update ()
	{
		if(Input.GetAxis("Mouse ScrollWheel") > 0)
			transform.DOMoveZ(-15,1.0F);
		if(Input.GetAxis("Mouse ScrollWheel") < 0)
			transform.DOMoveZ(-25,1.0F);
	}
	void OnZoomIn ()
	{
		transform.DOMoveZ(-15,1.0F);
	}
	void OnZoomOut ()
	{
		transform.DOMoveZ(-25,1.0F);
	} 
}
