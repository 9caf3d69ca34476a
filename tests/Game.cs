using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's "main" scene and steps frames with keys held.</summary>
static class Game
{
	public static void Start(int seed = 1)
	{
		for (int n = 0; n < 4; n++) Program.Pad(n, 0, 0, "");
		WinnerData.Winner = -1;
		Program.Start(seed);
		Step(1);
	}

	public static void Step(int frames, params KeyCode[] keys)
	{
		Engine.Hold(keys);
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	/// <summary>Starts new modes, as a finished round does, until the named one runs.</summary>
	public static void Mode(string mode)
	{
		MethodInfo next = typeof(GameModeManager).GetMethod("newGameMode", BindingFlags.Instance | BindingFlags.NonPublic);
		while (Field(GameModeManager.Instance, "CurrentGameMode").ToString() != mode) next.Invoke(GameModeManager.Instance, null);
	}

	public static GuyScript Guy(int owner) { return Get<GuyScript>("Guy" + owner); }

	public static void Place(int owner, float x, float y, float z) { Guy(owner).transform.position = new Vector3(x, y, z); }

	public static Vector3 Velocity(int owner) { return (Vector3)Field(Guy(owner), "velocity"); }

	/// <summary>Loads a flat map of floor tiles in place of the levels, and lets it settle.</summary>
	public static void Flat()
	{
		WorldLoader loader = Get<WorldLoader>("WorldLoader");
		loader.levelToLoads = new[] { new TextAsset(string.Join("\n", Enumerable.Repeat(new string('x', 20), 20))) { name = "Flat" } };
		NextLevel();
		Step(100);
	}

	/// <summary>Asks the WorldLoader for a new level, as a new mode does: any level, or one whose name holds the one argument.</summary>
	public static void NextLevel(params object[] map)
	{
		MethodInfo next = typeof(WorldLoader).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Single(m => m.Name == "NextLevel" && m.GetParameters().Length == map.Length);
		next.Invoke(Get<WorldLoader>("WorldLoader"), map);
	}

	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>A private field of a script, read as the frame loop left it.</summary>
	public static object Field(object script, string name)
	{
		return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
	}
}
