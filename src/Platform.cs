using UnityEngine;

public class Platform : MonoBehaviour {

	public GameObject targetA;
	public GameObject targetB;
	public float speed;
	public float weight;


	void Start () {
			
	}

	void FixedUpdate(){		
		// The point halfway between both targets' positions. For example, A at (1,0,0) and B at
		// (2,3,0) give (1.5,1.5,0).
		transform.position = (targetA.transform.position + targetB.transform.position) / 2;
	}	

}
