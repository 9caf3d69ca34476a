using UnityEngine;

public class ChangeImage : MonoBehaviour {
	public Sprite[] WinnerSprites;
	
	// Use this for initialization
	void Start () {
		UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
		// WinnerData.Winner indexes WinnerSprites directly, so it must be a valid index when this
		// scene starts.
		img.sprite = WinnerSprites[WinnerData.Winner];
	}
	
	private float minwait = 10;
	// Update is called once per frame
	void Update () {
		minwait -= Time.deltaTime;
		if(minwait <= 0 && Input.GetKey(KeyCode.Space)) {
			WinnerData.Winner = -1;
			Application.LoadLevel("main");
		}
	}
}
