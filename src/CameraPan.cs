/*
 * Pans the camera from a two-finger touch drag or a right-mouse drag, clamping its world x and y
 * into the minimum/maximum bounds after every move.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour
{
	public float speed;
	public int minimumX;
	public int maximumX;
	public int minimumY;
	public int maximumY;
	public Vector2 touchDeltaPosition;
	public Vector2 touchDeltaMousePosition;


	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.touchCount == 2) {
			// Only touch 0's delta is used, negated so the scene follows the finger: speed 0.01
			// and a 100-pixel drag right moves the camera 1 unit left on its own x axis.
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {             
				touchDeltaPosition = Input.GetTouch (0).deltaPosition;

				transform.Translate (
								-touchDeltaPosition.x * speed,
								-touchDeltaPosition.y * speed,
								0f
								);
				transform.position = new Vector3 (
								Mathf.Clamp (transform.position.x, minimumX, maximumX),
								Mathf.Clamp (transform.position.y, minimumY, maximumY),
								transform.position.z
								);
			}
		}

		// Unlike touch, mouse movement is not negated.
		if (Input.GetMouseButton(1))
		{
			touchDeltaMousePosition = new Vector2(Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y"));

			transform.Translate (
							touchDeltaMousePosition.x * speed,
							touchDeltaMousePosition.y * speed,
							0f
			);
			transform.position = new Vector3 (
			Mathf.Clamp (transform.position.x, minimumX, maximumX),
			Mathf.Clamp (transform.position.y, minimumY, maximumY),
			transform.position.z
			);

		}
	}
}
