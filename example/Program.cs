using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

/// <summary>
/// Starts the game on the Unity stand-in: each input line is a number of frames (1/60 s each)
/// and what is held during them; one status line follows each.
/// </summary>
public static class Program
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>Sets the frame rate and the seed, registers the scenes and loads "main".</summary>
	public static void Start(int? seed)
	{
		Time.fixedDeltaTime = 1 / 60f;
		if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
		Scenes.Register();
		Engine.Load("main");
	}

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0], Invariant) : (int?)null);

		HashSet<int> pads = new HashSet<int>();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (!int.TryParse(words[0], NumberStyles.None, Invariant, out int frames)) {
				Console.WriteLine("skipped: a line starts with a number of frames: " + line);
				continue;
			}
			List<KeyCode> keys = new List<KeyCode>();
			Dictionary<int, string> buttons = pads.ToDictionary(p => p, p => "");
			Dictionary<int, float[]> sticks = new Dictionary<int, float[]>();
			foreach (string word in words.Skip(1)) {
				Match pad = Regex.Match(word, @"^P([0-3]):(?:([ABXY])|(-?[0-9.]+),(-?[0-9.]+))$");
				if (Enum.GetNames(typeof(KeyCode)).Contains(word)) {
					keys.Add(Enum.Parse<KeyCode>(word));
				} else if (pad.Success) {
					int n = int.Parse(pad.Groups[1].Value, Invariant);
					pads.Add(n);
					buttons[n] = (buttons.TryGetValue(n, out string held) ? held : "") + pad.Groups[2].Value;
					if (!pad.Groups[2].Success)
						sticks[n] = new[] { float.Parse(pad.Groups[3].Value, Invariant), float.Parse(pad.Groups[4].Value, Invariant) };
				} else {
					Console.WriteLine("skipped unknown input: " + word);
				}
			}
			Engine.Hold(keys);
			foreach (int n in pads) {
				float[] s = sticks.TryGetValue(n, out float[] v) ? v : new float[2];
				Pad(n, s[0], s[1], buttons[n]);
			}
			for (int i = 0; i < frames; i++) Engine.Frame();
			Console.WriteLine(Status());
		}
	}

	/// <summary>Pad n is connected from now on, its left stick at (x, y) and the buttons named in held pressed.</summary>
	public static void Pad(int n, float x, float y, string held)
	{
		Func<char, ButtonState> state = b => held.Contains(b) ? ButtonState.Pressed : ButtonState.Released;
		GamePad.SetState((PlayerIndex)n, new GamePadState(true,
			new GamePadButtons(state('A'), state('B'), state('X'), state('Y')),
			new GamePadThumbSticks(new GamePadThumbSticks.StickValue(x, y), new GamePadThumbSticks.StickValue(0, 0))));
	}

	/// <summary>The name of the level whose flag is shown, or "-".</summary>
	public static string ShownLevel()
	{
		return GameObject.Find("FLAGS").transform.Cast<Transform>().Where(f => f.gameObject.activeSelf).Select(f => f.name).FirstOrDefault() ?? "-";
	}

	static string Status()
	{
		string time = Time.time.ToString("0.00", Invariant);
		if (Engine.SceneName == "winning")
			return time + " winning sprite=" + GameObject.Find("Winner").GetComponent<Image>().sprite.name;
		string guys = string.Join(" ", Enumerable.Range(0, 4).Select(i => GameObject.Find("Guy" + i).transform.position));
		return time + " main level=" + ShownLevel() + " scores=" + string.Join(",", GameModeManager.Instance.Scores) + " guys=" + guys;
	}
}
