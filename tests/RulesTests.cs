/*
 * Checks known points and argument checks of EaseFunctions, and how InputManager turns pad 3's
 * states into presses and holds.
 */
using System;
using XInputDotNetPure;
using Xunit;
using Ease = EaseFunctions.EaseFunction;

public class EaseFunctionsTests
{
	[Fact]
	public void CurvesPassTheirKnownPoints()
	{
		// Linear from 5 to 15 at 0.25 gives 5 + 0.25 × 10 = 7.5, and at 2 it stops at the end
		// value, 15.
		Assert.Equal(7.5f, EaseFunctions.ease(Ease.LINEAR, 5, 15, 0.25f), 4);
		Assert.Equal(15f, EaseFunctions.ease(Ease.LINEAR, 5, 15, 2f), 4);
		Assert.Equal(0.25f, EaseFunctions.ease(Ease.EASEINOUTCUBIC, 0, 4, 0.25f), 4);
		Assert.Equal(2f, EaseFunctions.ease(Ease.EASEINOUTCUBIC, 0, 4, 0.5f), 4);
		Assert.Equal(3.75f, EaseFunctions.ease(Ease.EASEINOUTCUBIC, 0, 4, 0.75f), 4);
		Assert.Equal(0.75f, EaseFunctions.ease(Ease.EASEOUTBOUNCE, 0, 1, 1.5f / 2.75f), 4);
		Assert.Equal(1f, EaseFunctions.ease(Ease.EASEOUTBOUNCE, 0, 1, 1f), 4);
	}

	[Fact]
	public void AssertsThrowOnBadArguments()
	{
		// Assert.Throws needs the exact type, so a plain Exception is expected, not a subclass.
		Assert.Throws<Exception>(() => EaseFunctions.clamp(0.5f, 1, 0));
		Assert.Throws<Exception>(() => EaseFunctions.ease(Ease.EASEINCIRCLE, 0, 1, -0.1f));
		Assert.Throws<Exception>(() => EaseFunctions.easeInOutCirc(0, 1, -0.1f));
	}
}

public class InputManagerTests
{
	/// <summary>Pad 3 holds A or not, and the manager polls it.</summary>
	static void Pad(bool a)
	{
		// Pad index 3 is PlayerIndex.Four, the index the disconnect test sets directly.
		Program.Pad(3, 0, 0, a ? "A" : "");
		InputManager.Update();
	}

	[Fact]
	public void PressIsSeenOnceAndHeldUntilReleased()
	{
		// Starting released makes the next call a fresh press.
		Pad(false);
		Pad(true);
		Assert.True(InputManager.KeyPressed(InputManager.Key.A, 3));
		Pad(true);
		Assert.False(InputManager.KeyPressed(InputManager.Key.A, 3));
		Assert.True(InputManager.KeyDown(InputManager.Key.A, 3));
		Pad(false);
		Assert.False(InputManager.KeyDown(InputManager.Key.A, 3));
	}

	[Fact]
	public void DisconnectedPadReleasesWhatItHeld()
	{
		Pad(true);
		// A default GamePadState has IsConnected false.
		GamePad.SetState(PlayerIndex.Four, new GamePadState());
		InputManager.Update();
		Assert.False(InputManager.KeyDown(InputManager.Key.A, 3));
		Assert.False(InputManager.GetState(3).IsConnected);
	}

	[Fact]
	public void UnknownKeyThrows()
	{
		Pad(false);
		Assert.Throws<ArgumentOutOfRangeException>(() => InputManager.KeyPressed((InputManager.Key)7, 3));
		Assert.Throws<ArgumentOutOfRangeException>(() => InputManager.KeyDown((InputManager.Key)7, 3));
	}
}
