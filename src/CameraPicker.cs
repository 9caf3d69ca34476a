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
	void DeactivateChildren(GameObject g, bool a) {
		g.SetActive(a);
		foreach(Transform h in g.transform) {
			DeactivateChildren(h.gameObject, a);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(didAction) return;
	}
}
