/*
 * Reads what the GUI drew on the last frame, through Host.LastScreen and Host.Shows. It checks
 * message timing and priority, the speaker portrait, the red hit flash and the death screen.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
	/// <summary>
	/// RedScreen finds a drawn texture that covers the whole screen, or gives null when none is
	/// drawn; both the hit flash and the death screen are found this way.
	/// </summary>
	static GUIEntry RedScreen()
	{
		return Host.LastScreen.Find(e => e.Kind == "Texture" && e.Rect.width == Screen.width && e.Rect.height == Screen.height);
	}

	[Fact]
	public void MessageShowsWithItsSpeakerAndGoesWhileTheIntroHintClearsOnceTheHeroMoves()
	{
		World.P1();
		Assert.True(Host.Shows("Use the arrow keys or WASD keys to move."));
		MyGUI.instance.SetMessageText("Hey babe. You came to my after-party!", 2, "boyfriend");
		Host.Frame();
		Assert.True(Host.Shows("Hey babe. You came to my after-party!"));
		Assert.Contains(Host.LastScreen, e => e.Kind == "Box" && e.Image == "boyfriend");
		// A message given a duration of 2 is still shown at 1.9 and gone, with its portrait, at
		// 2.1.
		Host.Run(1.9f);
		Assert.True(Host.Shows("after-party"));
		Host.Run(0.2f);
		Assert.False(Host.Shows("after-party"));
		Assert.DoesNotContain(Host.LastScreen, e => e.Image == "boyfriend");

		Host.SetAxis("Vertical", 1);
		Host.Run(3.5f);
		Assert.Single(Host.LastScreen, e => e.Kind == "Box" && e.Text == string.Empty);
		Assert.True(Host.Shows("I should have left work earlier."));
		Assert.Contains(Host.LastScreen, e => e.Kind == "Box" && e.Image == "hero_animated");
	}

	[Fact]
	public void LowPriorityMessagesWaitForNormalOnesAndLengthSetsTheDuration()
	{
		World.P1();
		MyGUI.instance.SetMessageText("Who's there?", 2, "boyfriend");
		MyGUI.instance.SetLowPriMessageText("Just the wind.");
		Host.Frame();
		Assert.True(Host.Shows("Who's there?"));
		Assert.False(Host.Shows("Just the wind."));

		Host.Run(2);
		Hero.instance.curPotions = 0;
		Hero.instance.DoAttack(1);
		Host.Frame();
		Assert.True(Host.Shows("I need more holy water!"));
		MyGUI.instance.SetLowPriMessageText("Just the wind.");
		Host.Frame();
		Assert.True(Host.Shows("Just the wind."));
		// The string has exactly 50 characters and is given no duration. It stays between 4.9 and
		// 5.1, so its length sets the time.
		string fifty = "This message is exactly fifty characters long, ok.";
		MyGUI.instance.SetMessageText(fifty);
		Host.Run(4.9f);
		Assert.True(Host.Shows(fifty));
		Host.Run(0.2f);
		Assert.False(Host.Shows(fifty));
	}

	[Fact]
	public void HitFlashesRedThatFadesAndShowsTheHealthMeter()
	{
		World.P1();
		Assert.False(Host.Shows("Health"));
		Hero.instance.onDamaged(10);
		Host.Frame();
		GUIEntry flash = RedScreen();
		Assert.Equal(1f, flash.Color.r);
		Assert.Equal(0f, flash.Color.g);
		// A quarter unit later the flash is fainter by at least 0.1 but not gone. By 0.55 it has
		// vanished while the health meter stays.
		Host.Run(0.25f);
		Assert.InRange(RedScreen().Color.a, 0.01f, flash.Color.a - 0.1f);
		Assert.True(Host.Shows("Health"));
		Host.Run(0.3f);
		Assert.Null(RedScreen());
		Assert.True(Host.Shows("Health"));
	}

	[Fact]
	public void DeathShowsTheDeathScreenAndTryAgainRespawnsWithFullHealth()
	{
		World.P1();
		// MaxHealth1 raises the health the respawn restores to 150. The death screen shows the red
		// overlay at half alpha and hides the meter.
		Hero.instance.AddPowerup(Powerup.MaxHealth1);
		Hero.instance.transform.position = new Vector3(5, 0, 9);
		Hero.instance.onDamaged(200);
		Host.Run(2);
		Assert.True(Host.Shows("You Have Died"));
		Assert.Contains(Host.LastScreen, e => e.Kind == "Texture" && e.Image == "hero_animated");
		Assert.Equal(0.5f, RedScreen().Color.a);
		Assert.False(Host.Shows("Health"));

		Host.QueueClick("Try Again");
		Host.Run(0.1f);
		Assert.Equal(150, Hero.instance.curHealth);
		Assert.Equal(Vector3.zero, Hero.instance.transform.position);
		Assert.False(Host.Shows("You Have Died"));
		Host.Run(1);
		Assert.Null(RedScreen());
	}
}
