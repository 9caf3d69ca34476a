/*
 * Plays the scene frame by frame and checks movement, jumping, punching, stomping, respawning and
 * each mode's scoring. Each test rebuilds the scene with Start, often lays a flat floor with Flat
 * and reaches its mode with Mode, then moves guys with Place and Step. Private state is read by
 * reflection. The tests share static state such as GameModeManager.Instance and
 * Time.fixedDeltaTime, so they must not run in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class PhysicsTests
{
	static int Score(int owner) { return GameModeManager.Instance.Scores[owner]; }

	/// <summary>
	/// Drops y so that checks look only at movement over the ground.
	/// </summary>
	static Vector3 Level(Vector3 v) { return new Vector3(v.x, 0, v.z); }

	static List<List<int>> Teams() { return (List<List<int>>)Field(GameModeManager.Instance, "fussballTeams"); }

	[Fact]
	public void MovingFollowsTheCameraStandsOnTilesAndSlidesAlongRaisedOnes()
	{
		Start();
		Flat();
		Vector3 from = Guy(0).transform.position;
		Step(60, KeyCode.UpArrow);
		Vector3 moved = Guy(0).transform.position - from;
		Assert.True(Vector3.Angle(Level(moved), Level(Camera.main.transform.forward)) < 15);
		// A precision argument rounds both values to that many decimals, so the height must round
		// to 0.510.
		Assert.Equal(0.51f, Guy(0).transform.position.y, 3);
		Assert.InRange(Velocity(0).magnitude, 0.9f, 1.0001f);

		Step(120);
		Place(0, 5, 0.6f, 5);
		// Raising the tiles at exactly x 4 builds a wall. Pushing diagonally into it must then
		// hold x at 4.51 while z moves more than 0.1, so the guy slides along the wall.
		foreach (Tile wall in UnityEngine.Object.FindObjectsOfType<Tile>().Where(t => t.transform.position.x == 4)) wall.targetHeight = 1;
		Step(100);
		Program.Pad(0, 0, 0, "");
		Step(90, KeyCode.UpArrow, KeyCode.RightArrow);
		Vector3 sliding = Guy(0).transform.position;
		Assert.Equal(4.51f, sliding.x, 2);
		Step(30, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.Equal(4.51f, Guy(0).transform.position.x, 2);
		Assert.True(Mathf.Abs(Guy(0).transform.position.z - sliding.z) > 0.1f);

		Step(300);
		Step(9, KeyCode.DownArrow);
		float onFloor = Level(Velocity(0)).magnitude;
		Step(300);
		Step(1, KeyCode.Space);
		Step(9, KeyCode.DownArrow);
		// Speed gained in 9 frames of DownArrow after Space must be at least 0.1, but at most 70%
		// of what the same input gives on the floor.
		Assert.InRange(Level(Velocity(0)).magnitude, 0.1f, 0.7f * onFloor);
	}

	[Fact]
	public void JumpsOnlyFromTheFloorOncePerPress()
	{
		Start();
		Flat();
		Program.Pad(1, 0, 0, "A");
		Step(20);
		// The pad keeps its last state, so A stays held from here on. The guy must still rise
		// above 1 within 20 frames.
		Assert.True(Guy(1).transform.position.y > 1);
		Step(280);
		// Back at rest height after 300 frames with A still held, so holding A gave no second
		// jump.
		Assert.Equal(0.51f, Guy(1).transform.position.y, 3);
		Step(1, KeyCode.Space);
		Step(20);
		Step(1, KeyCode.Space);
		// The second Space comes 21 frames after the first, and the vertical velocity must stay
		// between 2 and 4.
		Assert.InRange(Velocity(0).y, 2, 4);
	}

	[Fact]
	public void PunchesThrowGuysWithTheComboAndKnockTheBall()
	{
		Start();
		Flat();
		Mode("Deathmatch");
		// The horizontal speed added to guy 1, 0.4 away along x, by the first, second and third
		// punch of a combo.
		float[] strengths = { 3, 5, 10 };
		for (int hit = 0; hit < 3; hit++) {
			Place(1, 5.4f, 0.51f, 5);
			Place(0, 5, 0.51f, 5);
			Vector3 before = Velocity(1);
			Step(1, KeyCode.Z);
			Assert.Equal(strengths[hit], Level(Velocity(1) - before).magnitude, 2);
			Step(1);
			Place(1, 5.4f, 0.51f, 5);
			before = Velocity(1);
			Step(1, KeyCode.Z);
			Assert.Equal(before.x, Velocity(1).x, 3);
			Step(16);
		}
		Step(60);
		// After the combo has lapsed, a punch at 1/30 s per step must still add 3. The static
		// frame time is then set back to 1/60 for the steps that follow.
		Time.fixedDeltaTime = 1 / 30f;
		Step(2);
		Place(1, 5.4f, 0.51f, 5);
		Place(0, 5, 0.51f, 5);
		Vector3 still = Velocity(1);
		Step(1, KeyCode.Z);
		Step(1);
		Assert.Equal(3, Level(Velocity(1) - still).magnitude, 2);
		Time.fixedDeltaTime = 1 / 60f;
		Step(20);
		Step(1, KeyCode.Z);
		Step(5, KeyCode.UpArrow);
		// For 5 frames after a punch, UpArrow must not move guy 0, and 2 more frames must move
		// him.
		Assert.Equal(0, Level(Velocity(0)).magnitude, 3);
		Step(2, KeyCode.UpArrow);
		Assert.True(Level(Velocity(0)).magnitude > 0.01f);

		Mode("Fussball");
		Step(30);
		Rigidbody ball = GameObject.FindGameObjectsWithTag("ball").Single().GetComponent<Rigidbody>();
		Place(0, 5, 0.51f, 5);
		ball.transform.position = new Vector3(5, 0.76f, 5.9f);
		ball.velocity = Vector3.zero;
		Step(1, KeyCode.Z, KeyCode.RightArrow);
		Assert.InRange(ball.velocity.y, 2.5f, 3);
		Assert.Equal(5, Level(ball.velocity).magnitude, 1);
	}

	[Fact]
	public void StompBouncesAndFlattensTheGuyBelowAndScoresOnlyOnce()
	{
		Start();
		Flat();
		Mode("Stomp");
		Place(1, 5, 0.51f, 5);
		Place(0, 4.7f, 1.0f, 5);
		Place(2, 5.3f, 1.05f, 5);
		Step(25);
		// Guy 0 must bounce up faster than 3 and flatten guy 1's Model to 0.2 in y. Only guy 0
		// scores, and only one point, although guy 2 also starts above guy 1.
		Assert.True(Velocity(0).y > 3);
		Assert.Equal(0.2f, Guy(1).transform.Find("Model").localScale.y);
		Assert.Equal(new[] { 1, 0, 0, 0 }, GameModeManager.Instance.Scores);
		Step(30);
		Assert.Equal(1f, Guy(1).transform.Find("Model").localScale.y);
	}

	[Fact]
	public void FallingOffRespawnsAndGivesTheKillOnlyWithinSixSeconds()
	{
		Start();
		Flat();
		Mode("Deathmatch");
		Place(1, 5.4f, 0.51f, 5);
		Place(0, 5, 0.51f, 5);
		Step(1, KeyCode.Z);
		int waited = 0;
		// Waits at most 300 frames for guy 0's kill. waited counts those frames so that the next
		// Step ends 370 frames after the punch.
		for (; waited < 300 && Score(0) == 0; waited++) Step(1);
		Assert.Equal(1, Score(0));
		Assert.Equal(2.25f, Guy(1).transform.position.y, 1);
		Step(370 - waited);
		// 370 frames is just over six seconds at 60 frames per second. This second fall must
		// therefore give no point and end with guy 1 back at rest height.
		Place(1, -3, 2, 2);
		Step(200);
		Assert.Equal(1, Score(0));
		Assert.Equal(0.51f, Guy(1).transform.position.y, 2);
	}

	[Fact]
	public void TouchingACollectibleTakesItAndScores()
	{
		Start();
		Flat();
		Mode("Collect");
		UnityEngine.Object.Instantiate(GameModeManager.Instance.CollectiblePrefab, Guy(2).transform.position, Quaternion.identity);
		Step(80);
		Assert.True(Score(2) >= 1);
		// Only collectibles within 0.5 of guy 2 are ruled out, so others in the scene do not fail
		// the test.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<CollectibleScript>(), c => (c.transform.position - Guy(2).transform.position).magnitude < 0.5f);
	}

	[Fact]
	public void BigGuyScoresForHisKillsHisDeathScoresForTheOthersAndHeShrinks()
	{
		Start();
		Flat();
		Mode("ThreeVOne");
		int big = (int)Field(GameModeManager.Instance, "bigDude");
		int other = (big + 1) % 4;
		Assert.Equal(0.75f, Guy(big).transform.localScale.x);
		GameModeManager.Instance.OnPlayerKilled(big, other);
		Assert.Equal(1, Score(big));
		GameModeManager.Instance.OnPlayerKilled(other, big);
		Assert.Equal(new[] { 1, 1, 1, 1 }, GameModeManager.Instance.Scores);
		Mode("Stomp");
		Assert.Equal(0.5f, Guy(big).transform.localScale.x);
	}

	[Fact]
	public void HillScoresForAGuyAloneOnItAndNothingWhenContested()
	{
		Start();
		Mode("KotH");
		Step(120);
		Assert.Equal("KOH_Hill", Program.ShownLevel());
		Place(3, 4.75f, 2, 4.75f);
		Step(200);
		Assert.InRange(Score(3), 1, 3);
		Place(1, 4.5f, 2, 4.5f);
		Step(30);
		int contested = Score(3);
		Step(200);
		Assert.Equal(contested, Score(3));
		Assert.Equal(0, Score(1));
	}

	[Fact]
	public void BallInAGoalScoresForTheOtherTeamAndDropsANewBall()
	{
		Start();
		Mode("Fussball");
		Step(120);
		Assert.Equal("FB_Pitch", Program.ShownLevel());
		var teams = Teams();
		GameObject ball = GameObject.FindGameObjectsWithTag("ball").Single();
		Assert.True((ball.transform.position - new Vector3(5, 0.75f, 5)).magnitude < 0.02f);
		ball.transform.position = new Vector3(4.75f, 1, 0);
		Step(60);
		Assert.All(teams[1], p => Assert.Equal(1, Score(p)));
		Assert.All(teams[0], p => Assert.Equal(0, Score(p)));
		GameObject next = GameObject.FindGameObjectsWithTag("ball").Single();
		Assert.NotSame(ball, next);
		Assert.Equal(5, next.transform.position.x, 2);

		next.transform.position = new Vector3(-5, 0, 5);
		Step(60);
		Assert.True(next.transform.position.y > 0);

		Step(120);
		next.GetComponent<Rigidbody>().velocity = Vector3.zero;
		next.transform.position = Guy(0).transform.position + new Vector3(0.6f, 0.3f, 0);
		Step(30);
		Assert.True(next.transform.position.x - Guy(0).transform.position.x > 0.75f);
	}

	[Fact]
	public void OddFussballTeamsGiveTeamZeroTheExtraPlayer()
	{
		Start();
		GameModeManager.Instance.Guys.RemoveAt(0);
		Mode("Fussball");
		var teams = Teams();
		Assert.Equal(new[] { 2, 1 }, teams.Select(t => t.Count));
	}

	[Fact]
	public void RoundsEndAfterSixPointsOrEightInFussballWithANewModeAndLevel()
	{
		Start();
		string mode = Field(GameModeManager.Instance, "CurrentGameMode").ToString();
		for (int round = 0; round < 8; round++) {
			int needed = mode == "Fussball" ? 8 : 6;
			for (int p = 0; p < needed; p++) {
				Assert.Equal(mode, Field(GameModeManager.Instance, "CurrentGameMode").ToString());
				// Scores[0] is zeroed before every AddPoint, yet the mode must change after
				// exactly needed calls: 8 in Fussball, 6 otherwise.
				GameModeManager.Instance.Scores[0] = 0;
				typeof(GameModeManager).GetMethod("AddPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(GameModeManager.Instance, new object[] { 0 });
			}
			string next = Field(GameModeManager.Instance, "CurrentGameMode").ToString();
			Assert.NotEqual(mode, next);
			Step(2);
			if (next == "KotH") Assert.StartsWith("KOH_", Program.ShownLevel());
			if (next == "Fussball") Assert.StartsWith("FB_", Program.ShownLevel());
			mode = next;
		}
	}
}
