/*
 * Drops the object onto its placed position from 10 units above over IntroTime, easing with
 * easeInOutQuint in fixed-step time, and stops moving it once moveTimer runs out.
 */
using UnityEngine;

public class CollectibleScript : MonoBehaviour {

	private const float IntroTime = 1.2f;

	private Vector3 startPosition;
	private Vector3 targetPosition;
	private float moveTimer;

	// Use this for initialization
	void Start () {

		targetPosition = transform.position;
		transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
		startPosition = transform.position;

		moveTimer = IntroTime;
	}

	void FixedUpdate() {
		moveTimer -= Time.fixedDeltaTime;
		if(moveTimer > 0) {
			// t runs from 0 to 1 as the timer counts down, e.g. 0.6 s left gives 0.5.
			float t = 1 - moveTimer / IntroTime;
			float s = EaseFunctions.easeInOutQuint(0, 1, t);
			this.transform.position = Vector3.Lerp(startPosition, targetPosition, s); 
		}
	}
}
