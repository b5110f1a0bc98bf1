/*
 * Pages a strip of buttons sideways by mouse swipe. OnMouseDown stores the press point, OnMouseUp
 * turns the horizontal drag into a step of ten in page, and MoveButtons tweens the local x to that
 * page's position.
 */
using UnityEngine;

public class MouseDragButtons : MonoBehaviour {

	public Vector2 startPos;
	public Vector2 endPos;
	public int page;
	public Vector2 touchDeltaPosition;

	void MoveButtons(){

		// Pages 0, 10, 20 and 30 map to x 0, -720, -1440 and -2160, which is -72 per page unit.
		// Other values between 0 and 30 start no tween.
		if(page == 0){
			iTween.MoveTo(gameObject, iTween.Hash("x", 0,  "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));		
		}

		if(page == 10){
			iTween.MoveTo(gameObject, iTween.Hash("x", -720, "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));		
		}

		if(page == 20){
			iTween.MoveTo(gameObject, iTween.Hash("x", -1440, "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));
		}

		if(page == 30){
			iTween.MoveTo(gameObject, iTween.Hash("x", -2160, "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));
		}

		if(page < 0){
			iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));
			page = Mathf.Clamp(page, 0, 30);
		}


		// Example: a left swipe on page 30 gives 40, which tweens to -2160 and clamps page back to
		// 30.
		if(page > 30){
			iTween.MoveTo(gameObject, iTween.Hash("x", -2160,  "time", 1.5f, "easetype", "easeOutQuart",  "isLocal", true));		
			page = Mathf.Clamp(page, 0, 30);
		}
		
		
		
	}

	void OnMouseUp(){
		endPos = Input.mousePosition;
		touchDeltaPosition = endPos - startPos;		
			// A leftward drag advances the page. A release with zero x delta keeps page and starts
			// the tween to the current position again.
			if(touchDeltaPosition.x < 0){
				page +=10;	

			}
			
			if(touchDeltaPosition.x > 0){
				page -=10;
			}
		
			MoveButtons();		

		
	}

	void OnMouseDown(){
		startPos = Input.mousePosition;
	}

}
