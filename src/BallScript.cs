using UnityEngine;

public class BallScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A ball below height -9 has fallen off and is put back.
		if(transform.position.y < -9) {
			respawn();
		}
	}

	private void respawn() {
		rigidbody.velocity = Vector3.zero;
		transform.position = new Vector3(5, 10, 5);
	}
}
