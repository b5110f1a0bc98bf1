using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shakes this object's position whenever a "camera shake" message is broadcast.
/// </summary>
public class ShakeCamera : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	void OnEnable()
	{
		// Paired with the removal in OnDisable so a disabled camera stops receiving shakes.
		Messenger.AddListener("camera shake", new Callback(OnShakeCamera));
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("camera shake", new Callback(OnShakeCamera));

	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnShakeCamera()
	{
		// One second long, strength 0.3, 10 vibrations, randomness 5, without snapping, with fade
		// out.
		transform.DOShakePosition(1f, 0.3f, 10, 5f, false, true);
	}
}
