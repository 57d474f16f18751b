/*
 * Tests for hero movement and input. Each test sets axes, keys and mouse state on Host, then runs
 * the game for fixed times. It checks position, stamina, cursor lock, weapon and animation against
 * expected ranges.
 */
using UnityEngine;
using Xunit;

public class WalkingTests
{
	[Fact]
	public void ForwardWalksRunGoesFasterOnStaminaAndSpaceJumps()
	{
		World.P1();
		Hero hero = Hero.instance;
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		float walked = hero.transform.position.z;
		Assert.InRange(walked, 4, 6);
		Assert.True(hero.animation.IsPlaying("walk"));

		Host.SetAxis("Run", 1);
		Host.Run(0.5f);
		// Running covers about twice the walk distance in the same 0.5 s and drains stamina.
		Assert.InRange(hero.transform.position.z - walked, 9, 11);
		Assert.InRange(hero.curStamina, 4.4f, 4.6f);
		Assert.True(hero.animation.IsPlaying("run"));

		hero.curStamina = 0;
		walked = hero.transform.position.z;
		Host.Run(0.5f);
		// With no stamina left, holding Run only gives walking speed.
		Assert.InRange(hero.transform.position.z - walked, 4, 6);

		Host.SetAxis("Vertical", 0);
		Host.SetAxis("Run", 0);
		Host.PressKey(KeyCode.Space);
		Host.Run(0.5f);
		Assert.True(hero.transform.position.y > 1);
		// Stamina has risen from 0 to between 0.3 and 0.5 over the last second, jump included.
		Assert.InRange(hero.curStamina, 0.3f, 0.5f);
		Assert.True(hero.animation.IsPlaying("jump2"));
	}

	[Fact]
	public void TurningSteersTheWalkAndWaterHalvesIt()
	{
		World.P1();
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.45f);
		Host.SetAxis("Horizontal", 0);
		Host.SetAxis("Vertical", -1);
		Host.Run(0.5f);
		// The 0.45 s turn faces the hero about a quarter turn, so walking backwards moves it along
		// -x.
		Assert.InRange(Hero.instance.transform.position.x, -6, -4);
		Assert.InRange(Hero.instance.transform.position.z, -1, 1);
		Assert.True(Hero.instance.animation.IsPlaying("walkback"));

		InputDrive.instance.OnEnterWater();
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		// Forward movement in water covers about half the dry walk distance, 2 to 3 units in 0.5
		// s.
		Assert.InRange(Hero.instance.transform.position.x, -3, -2);
		Assert.True(Hero.instance.animation.IsPlaying("swim"));
	}

	[Fact]
	public void RightMouseButtonPressedBetweenFixedStepsTurnsWithTheMouse()
	{
		World.P1();
		// Starting on a frame count that is a multiple of 6, one frame passes with no fixed step,
		// as the fixedTime check confirms. The button press therefore lands between fixed steps
		// and must still be seen.
		while (Time.frameCount % 6 != 0)
			Host.Frame();
		float fixedTime = Time.fixedTime;
		Host.SetMouseButton(1, true);
		Host.Frame();
		Assert.Equal(fixedTime, Time.fixedTime);
		Host.SetAxis("Mouse X", 0.5f);
		Host.Run(0.5f);
		Assert.True(Screen.lockCursor);
		Assert.True(Hero.instance.transform.forward.x > 0.9f);
		Host.SetMouseButton(1, false);
		Host.Run(0.1f);
		Assert.False(Screen.lockCursor);
	}

	[Fact]
	public void WeaponKeysPickOwnedWeaponsAndPausedGameIgnoresInput()
	{
		World.P1();
		Hero hero = Hero.instance;
		hero.hasWeapon2 = true;
		Host.SetAxis("Weapon1", 1);
		Host.Frame();
		Assert.Equal(0, hero.curWeaponID);
		Host.SetAxis("Weapon1", 0);
		Host.SetAxis("Weapon2", 1);
		Host.Frame();
		Assert.Equal(2, hero.curWeaponID);
		Host.SetAxis("Weapon2", 0);
		Host.SetAxis("Weapon3", 1);
		Host.Frame();
		// Weapon3 is ignored while the hero does not own it.
		Assert.Equal(2, hero.curWeaponID);

		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		hero.hasWeapon3 = true;
		Host.SetAxis("Vertical", 1);
		Host.PressKey(KeyCode.Space);
		Host.Run(0.5f);
		Assert.Equal(2, hero.curWeaponID);
		// While paused, the held axes, the key press and the newly owned weapon all have no
		// effect.
		Assert.Equal(Vector3.zero, hero.transform.position);
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		// After unpausing, the still-held Weapon3 axis and Vertical axis act at once.
		Assert.Equal(3, hero.curWeaponID);
		Assert.True(hero.transform.position.z > 3);
	}
}
