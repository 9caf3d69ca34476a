/*
 * Eases a tile's height to targetHeight with an in-out cubic curve after a short random delay.
 * Once settled, a changed targetHeight starts a new ease from the current height with a fresh
 * delay and speed.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

		public float targetHeight;

		private float startHeight;

		private float lerpTime = 0.0f;
		private float randomSpeed = 0.0f;

		void Start() {
			startHeight = transform.position.y;
	  	targetHeight = startHeight;
			randomSpeed = 1.1f;

      // A negative lerpTime is a delay, here 0.1 to 0.5 s, counted up to zero before easing
      // starts.
      lerpTime = Random.Range(0.1f, 0.5f) * -1;
		}

		void Update() {
	  	if (lerpTime < 0)
	  	{
	    	lerpTime += Time.deltaTime;
	    	return;
	  	}
	  
      if (lerpTime < 1) {

        lerpTime += Time.deltaTime * randomSpeed;
        if (lerpTime > 1) {
          // Clamped so the last eased step lands exactly on targetHeight.
          lerpTime = 1;
        }

		float newY = EaseFunctions.ease(EaseFunctions.EaseFunction.EASEINOUTCUBIC, startHeight, targetHeight, lerpTime);
		
		Vector3 pos = transform.position;
		pos.y = newY;
		
		transform.position = pos;
      }
      else {
		// Restarts only when the target differs from where the tile now sits, waiting 0 to 0.3 s
		// and easing at 0.6 to 1.1 units of progress per second.
		if (transform.position.y != targetHeight)
		{
		  startHeight = transform.position.y;
		  lerpTime = Random.Range(0.0f, 0.3f) * -1;
		  randomSpeed = Random.RandomRange(0.6f, 1.1f);
		}
      }
  }
}
