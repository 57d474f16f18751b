/*
 * Checks the hero's weapons and death cycle: firing, per-weapon cooldowns, the cost of attacks in
 * holy water, bones or health, and regeneration, death and the Try Again respawn.
 */
using UnityEngine;
using Xunit;

public class FightingTests
{
	[Fact]
	public void FireballFromTheStaffHitsAMonster()
	{
		World.P1();
		Hero.instance.hasWeapon2 = true;
		Inventory.instance.AddItem("bone", 3, false);
		Monster m = Creatures.Spawn("Skeleton", new Vector3(0, 0, 12));
		Host.Run(1.6f);
		Host.SetAxis("Weapon2", 1);
		Host.Frame();
		Host.SetAxis("Fire1", 1);
		Host.Frame();
		Host.SetAxis("Fire1", 0);
		Assert.NotNull(GameObject.Find("Fireball(Clone)"));
		Host.Run(1);
		Assert.Equal(5, m.health);
		Assert.Null(GameObject.Find("Fireball(Clone)"));
	}

	[Fact]
	public void EachWeaponHasItsCooldown()
	{
		World.P1();
		Hero hero = Hero.instance;
		Host.Run(1.6f);
		// Weapon 0 is refused. Weapon 2 is refused 0.85 after firing and accepted 0.95 after, so
		// its cooldown lies between those values. Weapon 1 becomes ready between 1.55 and 1.65
		// after the last weapon-2 shot.
		Assert.False(hero.DoAttack(0));
		Assert.True(hero.DoAttack(2));
		Host.Run(0.85f);
		Assert.False(hero.DoAttack(2));
		Host.Run(0.1f);
		Assert.True(hero.DoAttack(2));
		Host.Run(1.55f);
		Assert.False(hero.DoAttack(1));
		Host.Run(0.1f);
		Assert.True(hero.DoAttack(1));
	}

	[Fact]
	public void WeaponsSpendPotionsBonesOrHealth()
	{
		World.P1();
		Hero hero = Hero.instance;
		hero.curPotions = 4;
		hero.doAttack(1);
		Host.Run(0.35f);
		Assert.Null(GameObject.Find("Splash(Clone)"));
		Host.Run(0.1f);
		Assert.NotNull(GameObject.Find("Splash(Clone)"));
		hero.doAttack(3);
		Assert.Equal(0, hero.curPotions);
		Assert.Equal(2f, InputDrive.instance.turboSpeedDuration);
		hero.doAttack(1);
		Host.Frame();
		Assert.True(Host.Shows("I need more holy water!"));

		Inventory.instance.AddItem("bone", 1, false);
		hero.chanceToConsumeBone = 0;
		hero.doFireballAttack();
		Assert.Equal(1, hero.GetNumFireballs());
		hero.chanceToConsumeBone = 1;
		hero.doFireballAttack();
		Assert.Equal(0, hero.GetNumFireballs());
		// With no bones left, a fireball costs 4 health (100 down to 96), and at 4 health the next
		// one kills the hero.
		hero.doFireballAttack();
		Assert.Equal(96, hero.curHealth);
		hero.curHealth = 4;
		hero.doFireballAttack();
		Assert.True(hero.IsDead());
		Assert.Equal(3, hero.GetNumFireballsFired());
	}

	[Fact]
	public void HeroRegeneratesDiesAndRespawns()
	{
		World.P1();
		Hero hero = Hero.instance;
		GameObject bat = World.Add(() => new GameObject("Bat") { tag = "MonsterInForest" });
		// Damage 30 leaves 70, and 3.1 later health is 71, so it regenerates. Damage 80 then kills
		// the hero, and at -9 (71 - 80) no regeneration happens while dead.
		hero.onDamaged(30);
		Host.Run(3.1f);
		Assert.Equal(71, hero.curHealth);
		hero.onDamaged(80);
		Assert.True(hero.animation.IsPlaying("die"));
		Host.Run(3.1f);
		Assert.Equal(-9, hero.curHealth);
		Assert.False(hero.DoAttack(2));

		hero.hasWeapon1 = true;
		hero.curPotions = 2;
		hero.transform.position = new Vector3(5, 0, 5);
		Host.QueueClick("Try Again");
		Host.Run(0.1f);
		Assert.Equal(Vector3.zero, hero.transform.position);
		Assert.Equal(100, hero.curHealth);
		Assert.Equal(10, hero.curPotions);
		Assert.False(bat);
		Assert.True(PlayerPrefs.HasKey("SaveGame~1~1"));
	}
}
