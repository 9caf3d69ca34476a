using UnityEngine;

public class GoalScript : MonoBehaviour {

	public int Team;
	public string Level;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Only the ball scores, and the goal's own Team is the one penalised.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		if(other.tag == "ball") {
			GameModeManager.Instance.OnGoalScoredAgainst(Team);
		}
	}
}
