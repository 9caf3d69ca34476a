/*
 * xUnit tests that drive the game through the statically imported Game helpers, advancing frames
 * with Step and checking what the player sees and hears: the win screen, score labels, camera
 * framing, guy animations, sound cues and short-lived effects. Every test calls Start before
 * anything else, and most then pick a mode or a flat map before stepping. The private helpers read
 * a guy's Animation component under its Model/Guy child, and Heard captures console output for the
 * sound checks.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Statics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class ShowTests
{
	static int[] Scores { get { return GameModeManager.Instance.Scores; } }

	static Animation Animations(int owner) { return Guy(owner).transform.Find("Model").Find("Guy").GetComponent<Animation>(); }

	/// <summary>
	/// Single throws when no state, or more than one, has the given name, so a renamed clip fails
	/// the test here.
	/// </summary>
	static AnimationState State(int owner, string name) { return Animations(owner).Cast<AnimationState>().Single(s => s.name == name); }

	static bool Playing(int owner, string name) { return Animations(owner).IsPlaying(name); }

	/// <summary>
	/// Console.Out is restored in finally, so an assertion that fails inside play cannot leave
	/// later tests writing into this StringWriter.
	/// </summary>
	static string Heard(Action play)
	{
		TextWriter console = Console.Out;
		StringWriter heard = new StringWriter();
		Console.SetOut(heard);
		try { play(); } finally { Console.SetOut(console); }
		return heard.ToString();
	}

	[Fact]
	public void FirstToTwentyFiveWinsAndSpaceStartsANewGame()
	{
		Start();
		Mode("Deathmatch");
		// With both players at 24, player 2's kill is reported first and the test expects 2 as
		// winner, so reaching 25 first wins even though player 1 also reaches 25 right after.
		Scores[2] = 24;
		Scores[1] = 24;
		GameModeManager.Instance.OnPlayerKilled(2, 0);
		GameModeManager.Instance.OnPlayerKilled(1, 0);
		Assert.Equal(2, WinnerData.Winner);
		// The scene stays "main" for 119 frames and switches to "winning" on the 120th.
		Step(119);
		Assert.Equal("main", Engine.SceneName);
		Step(1);
		Assert.Equal("winning", Engine.SceneName);
		Assert.Equal("blue", Get<Image>("Winner").sprite.name);
		// After a 600-frame wait, Space returns to "main" with no winner, all four scores at zero
		// and "-" as the shown level.
		Step(600);
		Step(1, KeyCode.Space);
		Assert.Equal("main", Engine.SceneName);
		Assert.Equal(-1, WinnerData.Winner);
		Assert.Equal(new[] { 0, 0, 0, 0 }, Scores);
		Assert.Equal("-", Program.ShownLevel());
	}

	[Fact]
	public void ScoreLabelsCountUpAndPop()
	{
		Start();
		Mode("Deathmatch");
		GameModeManager.Instance.OnPlayerKilled(0, 1);
		GameModeManager.Instance.OnPlayerKilled(0, 1);
		Text red = GameObject.Find("RED").GetComponentInChildren<Text>();
		// The label counts up by one per frame rather than jumping to the final score: 00, 01,
		// then 02.
		Step(1);
		Assert.Equal("00", red.text);
		Step(1);
		Assert.Equal("01", red.text);
		Step(1);
		Assert.Equal("02", red.text);
		// Once the count lands, the scale starts at 1.35 and shrinks by 1.5/60 per frame; after 11
		// frames it is 1.35 - 0.275 = 1.075, and 21 frames would give 0.825, so the final check
		// expects it clamped at 1.
		Assert.Equal(1.35f - 1.5f / 60, GameObject.Find("RED").transform.localScale.x, 3);
		Step(10);
		Assert.Equal(1.35f - 11 * 1.5f / 60, GameObject.Find("RED").transform.localScale.x, 3);
		Step(10);
		Assert.Equal(1f, GameObject.Find("RED").transform.localScale.x);
		Assert.Equal("00", GameObject.Find("GREEN").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void CameraOrbitsAimsAtTheGuysAndZoomsToKeepThemInFrame()
	{
		Start();
		Flat();
		Step(200);
		Transform camera = Camera.main.transform;
		// The camera settles at height 15 on a circle of radius 16 around (5, 5) in the x-z plane.
		Assert.Equal(15, camera.position.y);
		Assert.Equal(16, new Vector2(camera.position.x - 5, camera.position.z - 5).magnitude, 3);
		Vector3 mean = Enumerable.Range(0, 4).Select(i => Guy(i).transform.position).Aggregate((a, b) => a + b) / 4;
		mean.y = 0;
		Assert.True(Vector3.Angle(camera.forward, mean - camera.position) < 1);

		CameraScript script = Get<CameraScript>("Main Camera");
		// targetFoV is private, so it is read through Field; every change is checked to be a
		// multiple of 0.5.
		float narrowed = (float)Field(script, "targetFoV");
		Step(120);
		float zoomedIn = (float)Field(script, "targetFoV");
		Assert.InRange(narrowed - zoomedIn, 1, 1.5f);
		Assert.Equal(0, (narrowed - zoomedIn) % 0.5f);
		for (int i = 0; i < 100; i++) {
			// Keeping guy 3 five units behind the camera for 100 frames forces a wider target
			// field of view.
			Place(3, camera.position.x - camera.forward.x * 5, camera.position.y, camera.position.z - camera.forward.z * 5);
			Step(1);
		}
		float zoomedOut = (float)Field(script, "targetFoV");
		Assert.InRange(zoomedOut - zoomedIn, 1, 2);
		Assert.Equal(0, (zoomedOut - zoomedIn) % 0.5f);
		Assert.True(Camera.main.fieldOfView > zoomedIn + 4);

		GuyScript[] guys = Enumerable.Range(0, 4).Select(Guy).ToArray();
		// Disabling all four guys for one frame gives the camera no guys to aim at; lookAt must
		// still not become NaN.
		foreach (GuyScript g in guys) g.gameObject.SetActive(false);
		Step(1);
		foreach (GuyScript g in guys) g.gameObject.SetActive(true);
		Step(1);
		Assert.False(float.IsNaN(((Vector3)Field(script, "lookAt")).x));
	}

	[Fact]
	public void GuysAnimateAndShowTheirColours()
	{
		Start();
		Flat();
		Mode("Deathmatch");
		Assert.True(Playing(0, "Idle"));
		Assert.Equal(0.5f, State(0, "Idle").speed);
		Assert.Equal(PlayerColors.colors[2], Guy(2).GetComponentInChildren<Light>().color);
		Step(30, KeyCode.DownArrow);
		Assert.True(Playing(0, "Run"));
		// Thirty frames of Down arrow should leave the Run clip between 0.25 and 0.5 seconds in,
		// with the guy turned toward the camera.
		Assert.InRange(State(0, "Run").time, 0.25f, 0.5f);
		Assert.True(Vector3.Angle(Guy(0).transform.forward, -Camera.main.transform.forward) < 45);
		Step(60);
		Step(5, KeyCode.Space);
		Assert.True(Playing(0, "Jump"));
		Step(60);
		Assert.True(Playing(0, "Fall"));
		Step(60);

		string[] punches = { "Punch1", "Punch2", "Punch3" };
		for (int hit = 0; hit < 3; hit++) {
			// Guy 1 is set 0.4 units along x from guy 0 each round so that every Z press lands a
			// hit.
			Place(1, 5.4f, 0.51f, 5);
			Place(0, 5, 0.51f, 5);
			Step(1, KeyCode.Z);
			Assert.True(Playing(0, punches[hit]));
			Assert.True(Playing(1, "GetHit"));
			Assert.Equal(PlayerColors.colors[0], GameObject.Find("ButsParticle(Clone)").GetComponent<ParticleSystem>().startColor);
			// The fire emission is off after the first hit and on from the second.
			Assert.Equal(hit >= 1, Guy(0).onFire.enableEmission);
			Step(20);
			Assert.True(Playing(0, punches[hit]));
		}
		// Each punch clip is still playing 20 frames after its hit, and Idle is back 8 frames
		// after the last.
		Step(8);
		Assert.True(Playing(0, "Idle"));

		GameModeManager.Instance.OnPlayerKilled(3, 0);
		Step(1);
		Assert.Equal("ding(Clone)", Guy(3).transform.Cast<Transform>().Last().name);
	}

	[Fact]
	public void EventsPlayTheirSounds()
	{
		string heard = Heard(() => {
			Start();
			Mode("Fussball");
			Step(120);
			GameObject.FindGameObjectsWithTag("ball").Single().transform.position = new Vector3(4.75f, 0, 0);
			Step(10);
			Flat();
			Mode("Stomp");
			Step(1, KeyCode.Space);
			Step(200);
			Place(1, 5.4f, 0.51f, 5);
			Place(0, 5, 0.51f, 5);
			Step(1, KeyCode.Z);
			Step(60);
			Place(3, 2, 0.51f, 2);
			// Guy 2 is dropped from above guy 3 at the same x and z.
			Place(2, 2, 1.2f, 2);
			Step(60);
		});
		string[] sounds = { "jump", "punch", "hit", "stomp", "point", "ScoreAPoint", "NewGameMode" };
		// Where keeps the list order, so the assertion passes only when every listed sound appears
		// after "audio: " somewhere in the output.
		Assert.Equal(sounds, sounds.Where(sound => heard.Contains("audio: " + sound)));
	}

	[Fact]
	public void EffectsRemoveThemselvesHoldTheirRotationAndScrollTheLava()
	{
		Start();
		Assert.False(GameObject.Find("CameraPicker").transform.Find("OculusCamera").gameObject.activeSelf);
		Assert.All(GameObject.Find("CameraPicker").transform.Find("OculusCamera").Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));

		Mode("Deathmatch");
		GameModeManager.Instance.OnPlayerKilled(1, 0);
		Step(1);
		GameObject ding = GameObject.Find("ding(Clone)");
		Assert.All(ding.GetComponent<Animation>().Cast<AnimationState>(), s => Assert.Equal(3, s.speed));
		// The ding object still exists 56 frames after the kill and is gone by frame 66.
		Step(55);
		Assert.NotNull(GameObject.Find("ding(Clone)"));
		Step(10);
		Assert.Null(GameObject.Find("ding(Clone)"));

		Transform light = Guy(1).transform.Find("Light");
		Vector3 held = light.forward;
		Program.Pad(1, 0, 1, "");
		Step(30);
		// The guy turns more than 10 degrees while its Light keeps its world direction within 0.01
		// degrees.
		Assert.True(Vector3.Angle(Guy(1).transform.forward, held) > 10);
		Assert.True(Vector3.Angle(light.forward, held) < 0.01f);

		// The lava shader's _Movement x component tracks Time.time.
		Assert.Equal(Time.time, GameObject.Find("Lava").GetComponent<Renderer>().material.GetVector("_Movement").x, 3);
	}
}
