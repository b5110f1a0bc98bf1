/*
 * Carries objects tagged dynamic. On entry it makes them children at its own origin and sends them
 * OnPlatform. On exit it unparents any collider and sends it OnLeftPlatform.
 */
using UnityEngine;
using DG.Tweening;

public class PlatformTrigger : MonoBehaviour {

	bool toUnparent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider collision){

		if(collision.gameObject.tag == "dynamic"){	
			collision.transform.parent = transform;		
			collision.gameObject.SendMessage("OnPlatform");
			
			collision.transform.localPosition = new Vector3(0,0,0);	
		}

	


	}


	void OnTriggerExit(Collider collision){
	
		collision.transform.parent = null;
		collision.gameObject.SendMessage("OnLeftPlatform");

		
	}
	
	void OnTriggerStay(Collider collision){

	}

}
