using UnityEngine;

/// <summary>
/// Holds a Level name on a flag object and has no behaviour of its own.
/// </summary>
public class FlagScript : MonoBehaviour {

	public string Level;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
