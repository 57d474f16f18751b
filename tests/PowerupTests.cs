/*
 * Tests the power-up shop and the stat change of each power-up on the P1 hero. The shop test
 * grants one unspent point, opens the shop from its GUI button and buys an entry. The purchase
 * stays pending until Done, which applies it, resumes time and writes the save. A second pass buys
 * the follow-up entry, which only appears once its prerequisite is owned. The other tests add
 * power-ups directly and then either call the apply step or run frames until the sparkler reacts.
 */
using UnityEngine;
using Xunit;

public class PowerupTests
{
	[Fact]
	public void ShopListsByLevelAndPrerequisiteAndAppliesOnDone()
	{
		World.P1();
		Hero hero = Hero.instance;
		hero.unspentHeroPoints = 1;
		hero.totalHeroPoints = 1;
		Host.Frame();
		Host.QueueClick("GUI_Powerup");
		Host.Frame();
		Assert.True(Host.Shows("Power Ups"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Shows("Marrow Master"));
		Assert.False(Host.Shows("Quick Recovery"));
		Assert.False(Host.Shows("Breathing Mastery 2"));

		Host.QueueClick("Breathing Mastery");
		Host.Frame();
		// A second frame lets the redrawn shop list include the tier that the purchase just
		// unlocked.
		Host.Frame();
		Assert.Equal(0, hero.unspentHeroPoints);
		Assert.True(Host.Shows("Breathing Mastery 2"));
		Assert.False(hero.HasPowerup(Powerup.MaxStamina1));
		// The point is spent, but the power-up and the save key only appear after Done.
		Assert.False(PlayerPrefs.HasKey("SaveGame~1~1"));

		Host.QueueClick("Done");
		Host.Frame();
		Host.Frame();
		Assert.False(Host.Shows("Power Ups"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(hero.HasPowerup(Powerup.MaxStamina1));
		Assert.Equal(7.5f, hero.maxStamina, 3);
		Assert.True(PlayerPrefs.HasKey("SaveGame~1~1"));

		hero.unspentHeroPoints = 1;
		Host.Frame();
		Host.QueueClick("GUI_Powerup");
		Host.Frame();
		Host.QueueClick("Breathing Mastery 2");
		Host.Run(1);
		Assert.False(Host.Shows("Power Ups"));
		Assert.True(hero.HasPowerup(Powerup.MaxStamina2));
	}

	[Fact]
	public void EachPowerupChangesItsStatOnce()
	{
		World.P1();
		Hero hero = Hero.instance;
		InputDrive drive = hero.GetComponent<InputDrive>();
		float speed = drive.speed, turbo = drive.turboSpeed;
		ItemSparkler sparkler = GameObject.Find("ItemSparkler").GetComponent<ItemSparkler>();
		Assert.Equal(0f, sparkler.chanceOfSparkles);
		foreach (Powerup p in new Powerup[] { Powerup.MaxHealth1, Powerup.MaxHealth2, Powerup.Sprinter1, Powerup.Sprinter2,
			Powerup.WaterMiser1, Powerup.Regeneration1, Powerup.Regeneration2, Powerup.BoneSaver, Powerup.SixthSense1 })
			hero.AddPowerup(p);
		// Power-ups added directly take effect only through this explicit apply call; each
		// expected value below is the stat after one application.
		hero.ApplyPowerups();
		Assert.Equal(200, hero.maxHealth);
		Assert.Equal(200, hero.curHealth);
		Assert.Equal(turbo + 4.5f, drive.turboSpeed, 3);
		Assert.Equal(speed + 1.5f, drive.speed, 3);
		Assert.Equal(30, hero.maxPotions);
		Assert.Equal(1.5f, hero.rechargeHealthDelay, 3);
		Assert.Equal(0.5f, hero.chanceToConsumeBone, 3);
		Assert.Equal(0.1f, sparkler.chanceOfSparkles, 3);
	}

	[Fact]
	public void SixthSenseSparklesOnANearHiddenItemOnceQuestsAreActive()
	{
		World.P1();
		GameObject near = null;
		World.Add(() => {
			near = new GameObject("Hidden");
			near.tag = "HiddenObject";
			near.transform.position = new Vector3(5, 0, 5);
			GameObject far = new GameObject("FarHidden");
			far.tag = "HiddenObject";
			far.transform.position = new Vector3(0, 0, 80);
			return near;
		});
		ItemSparkler sparkler = GameObject.Find("ItemSparkler").GetComponent<ItemSparkler>();
		// A check interval of 0.02 seconds lets each one-second run below cover about fifty
		// sparkler checks.
		sparkler.timeBetweenChecks = 0.02f;
		Hero.instance.AddPowerup(Powerup.SixthSense2);
		Host.Run(1);
		// While quests are inactive the sparkler stays off the near hidden object; once quests are
		// active it moves to the near object, and the far one at z 80 is not picked.
		Assert.NotEqual(near.transform.position, sparkler.transform.position);
		GameState.instance.SetStateFlag("QuestsActive", 1);
		Host.Run(1);
		Assert.Equal(near.transform.position, sparkler.transform.position);
	}
}
