/*
 * Draws hudTexture with IMGUI in a fixed 1024 by 128 rect, laid out in an X by Y virtual space.
 */
using UnityEngine;

public class HUD : MonoBehaviour {

	public float offsetX = 0;
	public float offsetY = 0;
	public Texture hudTexture;
	public float X = 1280;
	public float Y = 800;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI() {
		if(!hudTexture) {
			return;
		}
		// This scales the virtual space to the screen: at 1920x1200 with the defaults 1280 and
		// 800, both factors are 1.5, so the rect draws at 1536 by 192.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width/X, Screen.height/Y, 1));
		GUI.DrawTexture(new Rect(offsetX, offsetY, 1024, 128), hudTexture, ScaleMode.ScaleToFit, true);
	}
}
