/*
 * Polls up to four XInput gamepads into parallel lists of current and previous states. Each Update
 * call shifts current into previous before reading new states. A disconnected pad gets an empty
 * state. KeyPressed reports only a Released-to-Pressed change between the last two Updates, so a
 * press is visible until the next Update, while KeyDown reports the held state. Player numbers
 * index the lists directly and must be 0 to 3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public static class InputManager
{
		public enum Key
		{
				A = 0,
				B = 1,
				X = 2,
				Y = 3
		}

		private static List<GamePadState> states;
		private static List<GamePadState> prevStates;

		static InputManager()
		{
				states = new List<GamePadState>();

				prevStates = new List<GamePadState>();

				if (states.Count != 0) {
						return;
				}

				states.Add(new GamePadState());
				states.Add(new GamePadState());
				states.Add(new GamePadState());
				states.Add(new GamePadState());

				prevStates.Add(new GamePadState());
				prevStates.Add(new GamePadState());
				prevStates.Add(new GamePadState());
				prevStates.Add(new GamePadState());
		}

		public static void Update()
		{
				for (int i = 0; i < 4; i++) {
						// Previous state has to be saved before the overwrite, or KeyPressed could
						// never see a change.
						prevStates[i] = states[i];
						// A disconnected pad is cleared, so nothing it held stays held.
						if (GamePad.GetState((PlayerIndex)i).IsConnected) {
								states[i] = GamePad.GetState((PlayerIndex)i);
						} else {
								states[i] = new GamePadState();
						}
				}
		}

		public static Vector2 GetMovement(int player)
		{
				return new Vector2(states[player].ThumbSticks.Left.X, states[player].ThumbSticks.Left.Y);
		}

		public static Vector2 GetAim(int player)
		{
				return new Vector2(states[player].ThumbSticks.Right.X, states[player].ThumbSticks.Right.Y);
		}

		public static GamePadState GetState(int player)
		{
				return states[player];
		}

		// Returns true when given button is pressed down
		public static bool KeyPressed(Key key, int player)
		{
				// A disconnected pad never reports buttons.
				if (!states[player].IsConnected) {
						return false;
				}

				switch (key) {
						case Key.A:
								return prevStates[player].Buttons.A == ButtonState.Released &&
								       states[player].Buttons.A == ButtonState.Pressed;
						case Key.X:
								return prevStates[player].Buttons.X == ButtonState.Released &&
								       states[player].Buttons.X == ButtonState.Pressed;
						case Key.B:
								return prevStates[player].Buttons.B == ButtonState.Released &&
								       states[player].Buttons.B == ButtonState.Pressed;
						case Key.Y:
								return prevStates[player].Buttons.Y == ButtonState.Released &&
								       states[player].Buttons.Y == ButtonState.Pressed;
				}

				// Reached only for a value that is not one of the four named buttons.
				throw new ArgumentOutOfRangeException("key");
		}

		// Is this button currently press down
		public static bool KeyDown(Key key, int player)
		{
				if (!states[player].IsConnected) {
						return false;
				}

				switch (key) {
						case Key.A:
								return states[player].Buttons.A == ButtonState.Pressed;
						case Key.X:
								return states[player].Buttons.X == ButtonState.Pressed;
						case Key.B:
								return states[player].Buttons.B == ButtonState.Pressed;
						case Key.Y:
								return states[player].Buttons.Y == ButtonState.Pressed;
				}

				throw new ArgumentOutOfRangeException("key");
		}
}
