using UnityEngine;

/// <summary>
/// Averages the frame rate over updateInterval seconds and shows it in the attached GUIText.
/// </summary>
public class HUDFPS : MonoBehaviour {
	public float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	void  Start ()
	{
		// Without a GUIText the component disables itself, so Update never runs.
		if( !GetComponent(typeof(GUIText)) ) {
			enabled = false;
			return;
		}
		timeleft = updateInterval;  
	}
	
	void  Update ()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale. For example, deltaTime 0.02 at timeScale 1
		// adds 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 ) {
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			GetComponent<GUIText>().text = format;
			
			// Below 10 shows red, 10 up to 30 shows yellow, and 30 or more shows green.
			if(fps < 10) {
				GetComponent<GUIText>().material.color = Color.red;
			} else if(fps < 30) {			
				GetComponent<GUIText>().material.color = Color.yellow;
			} else {
				GetComponent<GUIText>().material.color = Color.green;
			}
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
