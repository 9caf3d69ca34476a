using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float Timer = 10;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the whole GameObject once Timer seconds have passed.
		Timer -= Time.deltaTime;
		if(Timer < 0) {
			Destroy(this.transform.gameObject);
		}
	}
}
