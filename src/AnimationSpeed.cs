using UnityEngine;

public class AnimationSpeed : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Animation a = GetComponent<Animation>();
		// Every clip on this Animation plays at triple speed.
		foreach (AnimationState state in a)
		{
			state.speed = 3f;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
