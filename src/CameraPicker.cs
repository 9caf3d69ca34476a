using UnityEngine;

public class CameraPicker : MonoBehaviour {

	private bool didAction = false;
	public GameObject oculusCamera;
	public GameObject normalCamera;

	// Use this for initialization
	void Start () {
		DeactivateChildren(oculusCamera, false);
	}

	/// <summary>
	/// Sets the active state on g and, recursively, on all its descendants.
	/// </summary>
	void DeactivateChildren(GameObject g, bool active) {
		g.SetActive(active);
		foreach(Transform h in g.transform) {
			DeactivateChildren(h.gameObject, active);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(didAction) return;
	}
}
