using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager Instance;
	public AudioClip[] clips;
	public AudioSource source;

	// Use this for initialization
	void Start () {
		// Instance is only set in Start, so it is unset before then.
		Instance = this;
		source = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
