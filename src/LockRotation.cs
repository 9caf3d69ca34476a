using UnityEngine;

/// <summary>
/// Holds the starting world rotation after the parent rotates, applied late so it overrides this
/// frame's changes.
/// </summary>
public class LockRotation : MonoBehaviour
{
    Quaternion initialRotation;

		// Use this for initialization
		void Start ()
		{
        initialRotation = transform.rotation;
    }

    // Update is called once per frame
    void LateUpdate() {
				transform.rotation = initialRotation;
    }
}
