using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's "main" scene and steps frames with keys held.</summary>
static class Game
{
	public static void Start(int seed = 1) { Program.Start(seed); }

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

	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>The name of the level whose flag is shown.</summary>
	public static string Shown()
	{
		return Enumerable.Range(0, 20).Select(GameObject.Find("FLAGS").transform.GetChild).First(f => f.gameObject.activeSelf).name;
	}

	/// <summary>A private field of a script, read as the frame loop left it.</summary>
	public static object Field(object script, string name)
	{
		return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
	}
}
