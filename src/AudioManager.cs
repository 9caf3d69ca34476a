using UnityEngine;

public class AudioManager : MonoBehaviour {

	// Clips 0-8 and 10-12 are played by literal index from GuyScript.
	public enum Clips {
		ScoreAPoint = 9,
		NewGameMode = 13
	}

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
