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

	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>A private field of a script, read as the frame loop left it.</summary>
	public static object Field(object script, string name)
	{
		return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
	}
}
