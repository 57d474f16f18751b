/*
 * Creatures builds a monster as a GameObject with a character controller, a sound player, walk,
 * run, die and two startup clips, and a Monster component. Spawn adds it to the world and Template
 * turns it into a prefab. MonsterTests uses these to check chasing, biting, waypoints, death, loot
 * drops and pickup, and forced animations. Drop fixes the random roll so each loot band can be hit
 * exactly.
 */
using UnityEngine;
using Xunit;

public static class Creatures
{
	public static GameObject Monster(string name, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		go.AddComponent<CharacterController>();
		go.AddComponent<SoundPlayer>();
		Levels.Anim(go, "walk:1:loop", "run:1:loop", "die:1", "crawl_standup:1", "jump_static:0.5");
		go.AddComponent<Monster>();
		return go;
	}

	public static Monster Spawn(string name, Vector3 at)
	{
		return World.Add(() => Monster(name, at)).GetComponent<Monster>();
	}

	public static GameObject Template(string name) { return Host.Prefab(Monster(name, Vector3.zero)); }
}

public class MonsterTests
{
	/// <summary>
	/// Drop searches seeds from 1 upward for the first whose opening Random.Range(0, 100) equals
	/// roll. It then reseeds with that seed, so the next such draw gives roll again. It returns the
	/// loot name without (Clone), or null when nothing drops.
	/// </summary>
	static string Drop(int roll, params LootOverride[] overrides)
	{
		int seed = 0;
		do
			Random.seed = ++seed;
		while (Random.Range(0, 100) != roll);
		Random.seed = seed;
		GameObject loot = Hero.instance.CreateLoot(Hero.instance.transform, overrides);
		return loot ? loot.name.Replace("(Clone)", "") : null;
	}

	static LootOverride Override(int profile, float weight)
	{
		return new LootOverride { template = Hero.instance.lootProfiles[profile].template, weight = weight };
	}

	[Fact]
	public void MonsterChasesBitesDiesAndDropsLootTheHeroPicksUp()
	{
		World.P1();
		Hero hero = Hero.instance;
		hero.hasWeapon2 = true;
		hero.curWeaponID = 2;
		hero.curPotions = 10;
		Monster m = Creatures.Spawn("Skeleton", new Vector3(0, 0, 12));
		m.lootOverrides = new LootOverride[] { Override(1, 100) };
		Host.Run(5);
		Assert.True(hero.curHealth < 100);
		Host.SetAxis("Fire1", 1);
		Host.Run(1);
		Assert.True(m.IsDead());
		GameObject loot = GameObject.Find("holywater(Clone)");
		Host.Run(2);
		Assert.False(m);
		hero.transform.position = loot.transform.position;
		Host.Run(0.5f);
		Assert.Equal(13, hero.curPotions);
		Assert.False(loot);
	}

	[Fact]
	public void MonsterInRangeBitesOncePerPeriodAndNotTheDead()
	{
		World.P1();
		Hero hero = Hero.instance;
		// A skeleton 1.5 away bites for 10 on the first frame and again between 1.4 and 1.6 later.
		// It does not bite once the hero's health is 0.
		Creatures.Spawn("Skeleton", new Vector3(0, 0, 1.5f));
		Host.Frame();
		Assert.Equal(90, hero.curHealth);
		Host.Run(1.4f);
		Assert.Equal(90, hero.curHealth);
		Host.Run(0.2f);
		Assert.Equal(80, hero.curHealth);
		hero.curHealth = 0;
		Host.Run(2);
		Assert.Equal(0, hero.curHealth);
	}

	[Fact]
	public void MonsterRunsThroughItsWaypointsThenWalksAtTheHero()
	{
		World.P1();
		GameObject waypoint = World.Add(() => new GameObject("Waypoint"));
		waypoint.transform.position = new Vector3(20, 0, 20);
		Monster m = Creatures.Spawn("Spider", new Vector3(0, 0, 20));
		m.waypoints = new GameObject[] { waypoint };
		m.initialRunDuration = 1;
		Host.Run(2);
		Assert.Equal(9f, m.transform.position.x, 0);
		Assert.Equal(20f, m.transform.position.z, 1);
	}

	[Fact]
	public void KilledMonsterCountsAndDropsByWeightsOrTheDefaultBands()
	{
		World.P1();
		Hero hero = Hero.instance;
		Statistics.instance.OnKongregateAPILoaded("1|susan|token");
		Monster m = Creatures.Spawn("Skeleton", new Vector3(0, 0, 8));
		m.lootOverrides = new LootOverride[] { Override(3, 30), Override(2, 20) };
		m.OnHitByProjectile(10);
		Assert.True(m.IsDead());
		Assert.True(m.animation.IsPlaying("die"));
		Assert.Contains("ExternalCall: kongregate.stats.submit(monsters_killed, 1)", Host.External);

		// With overrides weighted 30 and 20, rolls 30, 50 and 75 give broodwich, holywater2 and
		// bone. Without them, 76 and 79 drop nothing, and each powerup added then changes the
		// bands: 78, 81 and 88 give broodwich, 82 gives holywater, 87 gives holywater2, and 94
		// stays empty.
		Assert.Equal("broodwich", Drop(30, m.lootOverrides));
		Assert.Equal("holywater2", Drop(50, m.lootOverrides));
		Assert.Equal("bone", Drop(75, m.lootOverrides));
		Assert.Null(Drop(76));
		hero.AddPowerup(Powerup.BroodwichLoot1);
		Assert.Equal("broodwich", Drop(78));
		Assert.Null(Drop(79));
		hero.AddPowerup(Powerup.BroodwichLoot2);
		Assert.Equal("broodwich", Drop(81));
		hero.AddPowerup(Powerup.HolyWaterLoot1);
		Assert.Equal("holywater", Drop(82));
		Assert.Equal("broodwich", Drop(88));
		hero.AddPowerup(Powerup.HolyWaterLoot2);
		Assert.Equal("holywater2", Drop(87));
		Assert.Null(Drop(94));
	}

	[Fact]
	public void LootIsTakenOnTouchWhenAlwaysOrMagneticWithThePowerup()
	{
		World.P1();
		Hero hero = Hero.instance;
		GameObject bone = hero.lootProfiles[0].template;
		GameObject first = (GameObject)Object.Instantiate(bone, Vector3.zero, Quaternion.identity);
		// A bone at the origin is not taken within 1.5 without MagneticBone. With it, a second
		// bone is taken and counts as one fireball, while the first stays.
		Host.Run(1.5f);
		Assert.True(first);
		hero.AddPowerup(Powerup.MagneticBone);
		Object.Instantiate(bone, Vector3.zero, Quaternion.identity);
		Host.Run(1.5f);
		Assert.Equal(1, hero.GetNumFireballs());
		first.AddComponent<Tweak_LootOscillate>();
		Host.Run(1);
		Assert.NotEqual(Quaternion.identity, first.transform.rotation);
	}

	[Fact]
	public void ForcedClipsPlayInOrderAndStopWhenHurtOrDead()
	{
		World.P1();
		Hero hero = Hero.instance;
		GameObject go = World.Add(() => Creatures.Monster("Spider", new Vector3(0, 0, 20)));
		Monster m = go.GetComponent<Monster>();
		m.startupAnimations = "crawl_standup,jump_static";
		// The startup clips play in the listed order, the spider stays at z 20 while they play,
		// and then it walks.
		Host.Frame();
		Assert.True(go.animation.IsPlaying("crawl_standup"));
		Host.Run(1.2f);
		Assert.True(go.animation.IsPlaying("jump_static"));
		Assert.Equal(20f, go.transform.position.z, 2);
		Host.Run(0.4f);
		Assert.True(m.DidLastForcePlaySucceed);
		Assert.True(go.animation.IsPlaying("walk"));

		// A clip forced with the Dead stop condition survives a 10-point hit and succeeds. With
		// Hurt, the same hit stops the clip and marks it failed; a 100-point hit stops even the
		// Dead one.
		hero.StartCoroutine(hero.ForcePlayAnimation("duck_start", ForcePlayStopConditions.Dead));
		hero.onDamaged(10);
		Host.Run(0.5f);
		Assert.True(hero.DidLastForcePlaySucceed);
		hero.StartCoroutine(hero.ForcePlayAnimation("duck_start", ForcePlayStopConditions.Hurt));
		hero.onDamaged(10);
		Host.Run(0.1f);
		Assert.False(hero.IsForcePlayingAnimation);
		Assert.False(hero.DidLastForcePlaySucceed);
		hero.StartCoroutine(hero.ForcePlayAnimation("duck_start", ForcePlayStopConditions.Dead));
		hero.onDamaged(100);
		Host.Run(0.1f);
		Assert.False(hero.DidLastForcePlaySucceed);
	}
}
