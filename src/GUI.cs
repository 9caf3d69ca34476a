/*
 * Shows the four team scores and counts each label toward GameModeManager.Instance.Scores by one
 * per fixed step. Every increment pops that label to 1.35 times its start scale, and it shrinks
 * back to 1 at animSpeed per second. Index 0 is red, 1 green, 2 blue, 3 yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI : MonoBehaviour {
	private UnityEngine.UI.Text RedScoreLabel, BlueScoreLabel, GreenScoreLabel, YellowScoreLabel;

	private int[] TargetPoints = new int[4];
	private int[] CurrentPoints = new int[4];
	private float[] ScaleModifier = new float[4];
	private Vector3[] StartScale = new Vector3[4];

	private float animSpeed = 1.5f;
	// Use this for initialization
	void Start () {
		RedScoreLabel = transform.FindChild("RED").GetComponentInChildren<UnityEngine.UI.Text>();
		BlueScoreLabel = transform.FindChild("BLUE").GetComponentInChildren<UnityEngine.UI.Text>();
		GreenScoreLabel = transform.FindChild("GREEN").GetComponentInChildren<UnityEngine.UI.Text>();
		YellowScoreLabel = transform.FindChild("YELLOW").GetComponentInChildren<UnityEngine.UI.Text>();
		// The first fixed step replaces these with CurrentPoints written as two digits.
		RedScoreLabel.text = "12";
		BlueScoreLabel.text = "17";
		GreenScoreLabel.text = "08";
		YellowScoreLabel.text = "54";
		// Red scales its parent while the others scale the label itself, matching the writes in
		// FixedUpdate.
		StartScale[0] = RedScoreLabel.transform.parent.localScale;
		StartScale[1] = GreenScoreLabel.transform.localScale;
		StartScale[2] = BlueScoreLabel.transform.localScale;
		StartScale[3] = YellowScoreLabel.transform.localScale;
	}

	void FixedUpdate() {
		for(int i = 0; i < 4; i++) {
			int target = GameModeManager.Instance.Scores[i];
			TargetPoints[i] = target;
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so a 0.35 pop fades in about
			// 0.23 s; the starting 0 is clamped to 1 on the first step.
			ScaleModifier[i] -= Time.deltaTime * animSpeed;
			if(ScaleModifier[i] < 1) ScaleModifier[i] = 1;
			
			switch(i) {
			case 0:
				RedScoreLabel.text = CurrentPoints[i].ToString("D2");
				RedScoreLabel.transform.parent.localScale = StartScale[i] * ScaleModifier[i];
				break;
			case 1:
				GreenScoreLabel.text = CurrentPoints[i].ToString("D2");
				GreenScoreLabel.transform.localScale = StartScale[i] * ScaleModifier[i];
				break;
			case 2:
				BlueScoreLabel.text = CurrentPoints[i].ToString("D2");
				BlueScoreLabel.transform.localScale = StartScale[i] * ScaleModifier[i];
				break;
			case 3:
				YellowScoreLabel.text = CurrentPoints[i].ToString("D2");
				YellowScoreLabel.transform.localScale = StartScale[i] * ScaleModifier[i];
				break;
			}
			
			// Going from 0 to 5 takes five fixed steps, each resetting the pop.
			if(CurrentPoints[i] < target) {
				CurrentPoints[i]++;
				ScaleModifier[i] = 1.35f;
			}
		}
	}
}
