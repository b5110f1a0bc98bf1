using UnityEngine;

public class Platform : MonoBehaviour {

	public GameObject targetA;
	public GameObject targetB;
	public float speed;
	public float weight;


	void Start () {
			
	}

	void FixedUpdate(){		
		// The result is the sum of both targets' positions, not a point between them. For example,
		// A at (1,0,0) and B at (2,3,0) give (3,3,0).
		transform.position = targetA.transform.position + targetB.transform.position;
	}	

}
