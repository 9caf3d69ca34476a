// Plain stand-in for the XInput gamepad wrapper (the device): GetState returns the state the host
// last set for a pad, and a pad never set is not connected.
using System.Collections.Generic;

namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }

	public enum ButtonState { Released, Pressed }

	public struct GamePadButtons
	{
		public ButtonState A { get; }
		public ButtonState B { get; }
		public ButtonState X { get; }
		public ButtonState Y { get; }
		public GamePadButtons(ButtonState a, ButtonState b, ButtonState x, ButtonState y) { A = a; B = b; X = x; Y = y; }
	}

	public struct GamePadThumbSticks
	{
		public struct StickValue
		{
			public float X { get; }
			public float Y { get; }
			public StickValue(float x, float y) { X = x; Y = y; }
		}

		public StickValue Left { get; }
		public StickValue Right { get; }
		public GamePadThumbSticks(StickValue left, StickValue right) { Left = left; Right = right; }
	}

	public struct GamePadState
	{
		public bool IsConnected { get; }
		public GamePadButtons Buttons { get; }
		public GamePadThumbSticks ThumbSticks { get; }

		public GamePadState(bool isConnected, GamePadButtons buttons, GamePadThumbSticks thumbSticks)
		{
			IsConnected = isConnected;
			Buttons = buttons;
			ThumbSticks = thumbSticks;
		}
	}

	public static class GamePad
	{
		static readonly Dictionary<PlayerIndex, GamePadState> states = new Dictionary<PlayerIndex, GamePadState>();

		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			return states.TryGetValue(playerIndex, out GamePadState state) ? state : new GamePadState();
		}

		/// <summary>The host's side: what the pad reports from now on.</summary>
		public static void SetState(PlayerIndex playerIndex, GamePadState state) { states[playerIndex] = state; }
	}
}
