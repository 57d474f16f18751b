/*
 * Tests for usage verbs. Each test builds a UsageInfo from a verb and its parameter string, runs
 * it through Usage.doUsageRoutine, and advances the game clock long enough for the routine to
 * finish. It then checks the inventory, hero stats, state flags, shown messages and saved prefs.
 * The Used helper sets a flag on an info, so requirement checks can tell a refusal from a
 * completed use.
 */
using UnityEngine;
using Xunit;

public class UsageTests
{
	static UsageInfo Info(string name, string param)
	{
		return Levels.Usage("Use", name, param);
	}

	static int Count(string id)
	{
		return Inventory.instance.GetNumItems(id);
	}

	static void Use(UsageInfo info, GameObject obj = null, float seconds = 0.1f)
	{
		// Clearing the message first means any message checked afterwards comes from this usage.
		MyGUI.instance.ClearMessageText();
		Usage.doUsageRoutine(Usage.factoryInstantiate(info), obj, null);
		// Animated verbs need a longer run than the 0.1 s default before their results show, so
		// those callers pass 1 to 7 seconds.
		Host.Run(seconds);
	}

	[Fact]
	public void TakeButtonPutsTheFlowerInTheInventoryForGood()
	{
		World.P1();
		Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find("Flower").transform.position);
		// The click lands 5 pixels above the flower's screen point, which selects it and brings up
		// the "Take" button.
		Host.SetMouse(p.x, p.y + 5);
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouseButton(0, false);
		Host.Run(0.1f);
		Host.QueueClick("Take");
		Host.Run(2);
		Assert.Equal(1, Count("flower_red"));
		Assert.Null(GameObject.Find("Flower"));

		// Continuing reloads the level with the saved state, so the taken flower stays gone while
		// the untaken bone is still there.
		World.ContinueP1();
		Assert.Null(GameObject.Find("Flower"));
		Assert.NotNull(GameObject.Find("Bone"));
	}

	[Fact]
	public void ItemHealthAndSipVerbs()
	{
		World.P1();
		Hero hero = Hero.instance;
		Use(Info("take", "spoon"), null, 1.2f);
		Use(Info("take", "flower_red"), null, 1.2f);
		Assert.Equal(1, Count("flower_red"));
		Assert.Equal(1, Statistics.instance.nSpoons);

		hero.AddPowerup(Powerup.MarrowMaster);
		hero.rechargeHealthDelay = 1000;
		hero.curHealth = 50;
		hero.curStamina = 1;
		// Parameters are backquote-separated key=value pairs: health goes 50 to 80 and stamina
		// from 1 to about 3.
		Use(Info("heal", "h=30`S=2"));
		Assert.Equal(80, hero.curHealth);
		Assert.InRange(hero.curStamina, 3, 3.2f);
		Use(Info("lootbone", string.Empty), null, 1.2f);
		// With MarrowMaster, looting a bone heals 8 (80 to 88) and adds one bone.
		Assert.Equal(88, hero.curHealth);
		Assert.Equal(1, Count("bone"));
		Use(Info("heal", "40"));
		// A bare number heals that much, but the total is capped: 88 + 40 stops at 100.
		Assert.Equal(100, hero.curHealth);

		GameState.instance.SetStateFlag("sip_count", 4);
		hero.curHealth = 10;
		Use(Info("sip", string.Empty));
		Assert.True(Host.Shows("I had a lot of coffee"));
		Use(Info("sip", string.Empty), null, 1);
		Assert.Equal(100, hero.curHealth);
		Assert.True(Host.Shows("Hey, actually that's not bad"));
		// Each sip adds one to sip_count, so 4 becomes 6 after the two sips. Only the second sip
		// restores full health.
		Assert.Equal(6, GameState.instance.GetStateFlag("sip_count"));
	}

	[Fact]
	public void WeaponVerbsGrantEachWeaponOnce()
	{
		World.P1();
		Hero hero = Hero.instance;
		hero.curPotions = 0;
		Inventory.instance.AddItem("bottle_empty", 1, false);
		Inventory.instance.AddItem("magicstaff0", 1, false);
		Use(Info("fillholywater", string.Empty));
		Assert.Equal(5, hero.curPotions);
		Assert.Equal(1, hero.curWeaponID);
		Assert.True(GameState.instance.IsState("Recv_HolyWater"));
		Assert.True(Host.Shows("Well, a jug of holy water."));

		hero.curWeaponID = 2;
		Use(Info("fillholywater", "30"));
		Assert.Equal(20, hero.curPotions);
		Assert.Equal(2, hero.curWeaponID);
		// A second fill does not reset the current weapon and does not repeat the first-fill
		// message.
		Assert.False(Host.Shows("Well, a jug"));

		hero.curWeaponID = 0;
		Use(Info("grantweapon2", string.Empty));
		Assert.True(hero.hasWeapon2);
		Assert.Equal(2, hero.curWeaponID);
		// magicstaff0 was added earlier under a different id, so this count sees only the one
		// staff the grant gives.
		Assert.Equal(1, Count("magicstaff"));
		Use(Info("setweapon", "1"));
		Assert.Equal(1, hero.curWeaponID);
	}

	[Fact]
	public void VerbsOnObjectsAndEvents()
	{
		World.P1();
		// A test-only crypt with an inactive Spider child and two statue-blockade events, each
		// pointed at the main camera.
		GameObject crypt = World.Add(() => {
			GameObject go = new GameObject("Crypt");
			Levels.Child(go, "Spider", Vector3.zero).active = false;
			GameObject cam = GameObject.Find("Main Camera");
			GameObject e1 = Levels.Child(go, "Event_StatueBlockade1", Vector3.zero), e2 = Levels.Child(go, "Event_StatueBlockade2", Vector3.zero);
			e1.AddComponent<AudioSource>();
			e2.AddComponent<AudioSource>();
			e1.AddComponent<Event_StatueBlockade1>().eventCamera = cam;
			e2.AddComponent<Event_StatueBlockade2>().eventCamera = cam;
			return go;
		});
		Use(Info("activatechild", "Spider"), crypt);
		Assert.True(EUtils.FindChildNamed(crypt.transform, "Spider").active);

		GameObject flower = GameObject.Find("Flower");
		MyGUI.instance.SelectTarget(flower.GetComponent<Selectable>());
		Use(Info("stopbeingselectable", string.Empty), flower);
		Assert.False(flower.GetComponent<Selectable>().enabled);
		Assert.Null(MyGUI.instance.curSelected);

		Use(Info("switch", "a"));
		Use(Info("switch2", "e"), null, 7);
		Assert.Equal(1, GameState.instance.GetStateFlag("StatueRaiseLower_a"));
		Assert.Equal(1, GameState.instance.GetStateFlag("StatueRaiseLower_e"));
		// After the statue switches run for 7 seconds, both flags are set and controls are enabled
		// again.
		Assert.Equal(1, InputDrive.instance.controlsEnabled);
	}

	[Fact]
	public void CorpsesTalkAndGiveAndGravesBestowAHeroPoint()
	{
		World.P1();
		// Spaces around "=" are trimmed. An unknown key is logged, not treated as an error.
		Use(Info("corpsetalk", "msg = Rest now.`give=spoon`count=2`icon=skeletonmage`colour=red"), null, 1.2f);
		Assert.True(Host.Shows("Rest now."));
		Assert.Contains(Host.LastScreen, e => e.Image == "skeletonmage");
		Assert.Equal(2, Count("spoon"));
		Assert.True(Host.Logged("unhandled param: \"colour\" = \"red\""));

		Hero.instance.totalHeroPoints = 5;
		Use(Info("gravegift", "Thank you.`jumpmaster=1`give=bone"), null, 1.2f);
		Assert.True(Host.Shows("Thank you."));
		Assert.True(Host.Shows("Your feet suddenly feel lighter!"));
		Assert.True(Hero.instance.HasPowerup(Powerup.JumpMasterSecret));
		Assert.True(Statistics.instance.secret3);
		Assert.Equal(1, Count("bone"));
		// The hero point is not added at once but some time later in the routine, together with a
		// save.
		Assert.Equal(5, Hero.instance.totalHeroPoints);
		Host.Run(2.5f);
		Assert.Equal(6, Hero.instance.totalHeroPoints);
		Assert.Equal(1, Hero.instance.unspentHeroPoints);
		Assert.True(PlayerPrefs.HasKey("SaveGame~1~1"));

		World.P1();
		// A segment with no key is the message. jumpmaster=1 grants the powerup through corpsetalk
		// as well.
		Use(Info("corpsetalk", "Rest.`jumpmaster=1"));
		Assert.True(Hero.instance.HasPowerup(Powerup.JumpMasterSecret));
	}

	[Fact]
	public void EndGameStoresThePreviewAndLoadsTheEnding()
	{
		World.P1();
		Hero.instance.totalHeroPoints = 4;
		Statistics.instance.nSpoons = 3;
		Statistics.instance.secret2 = true;
		Use(Info("endgame", string.Empty));
		Assert.Equal(4, PlayerPrefs.GetInt("PreviewHeroPointsEarned"));
		Assert.Equal(3, PlayerPrefs.GetInt("PreviewSpoonsFound"));
		Assert.Equal(1, PlayerPrefs.GetInt("PreviewSecret2"));
		Assert.Equal("Ending", Application.loadedLevelName);
	}

	static bool Used(UsageInfo info)
	{
		GameState.instance.SetStateFlag("Used", 0);
		info.setFlag = "Used";
		Use(info);
		bool used = GameState.instance.IsState("Used");
		// A refusal message must show exactly when the usage did not complete.
		Assert.NotEqual(used, Host.Shows("I can't use that right now."));
		return used;
	}

	[Fact]
	public void RequirementsRefuseUntilMetAndItemsAreUsedUp()
	{
		World.P1();
		UsageInfo info = Info(string.Empty, string.Empty);
		info.requireFlag = "GateOpen";
		// The usage is refused until the required flag is set.
		Assert.False(Used(info));
		GameState.instance.SetStateFlag("GateOpen", 1);
		Assert.True(Used(info));

		info = Info(string.Empty, string.Empty);
		info.requireItemID = "bone";
		info.requireItemMinCount = 2;
		info.destroyItemCount = 2;
		Inventory.instance.AddItem("bone", 1, false);
		Assert.False(Used(info));
		Inventory.instance.AddItem("bone", 1, false);
		Assert.True(Used(info));
		// Two bones are needed and both are used up, leaving none.
		Assert.Equal(0, Count("bone"));

		info = Info(string.Empty, string.Empty);
		info.requiredMinNumberOfFlowers = 3;
		info.requiredMaxNumberOfFlowers = 4;
		info.destroyItemCount = 3;
		Inventory.instance.AddItem("flower_red", 2, false);
		Assert.False(Used(info));
		Inventory.instance.AddItem("flower_purple", 1, false);
		Inventory.instance.AddItem("flower_pink", 1, false);
		Assert.True(Used(info));
		// Flowers of any colour count toward the 3 to 4 required. Using 3 takes the 2 red and the
		// purple, leaving the pink.
		Assert.Equal(0, Count("flower_red"));
		Assert.Equal(1, Count("flower_pink"));

		info = Info(string.Empty, string.Empty);
		info.requiredMinHeroPoints = 2;
		info.requiredMaxHeroPoints = 3;
		Assert.False(Used(info));
		Hero.instance.totalHeroPoints = 4;
		// The hero point range is inclusive at both ends: the starting total fails, 4 fails and 3
		// passes.
		Assert.False(Used(info));
		Hero.instance.totalHeroPoints = 3;
		Assert.True(Used(info));
	}

	[Fact]
	public void HurtWhilePayingRespectsStopsTheUsageBeforeItsFlag()
	{
		World.P1();
		UsageInfo info = Info("take", "spoon");
		info.doAnimation = UsageEnum.PayRespects;
		info.doSfx = UsageSfx.Ugh;
		info.setFlag = "Respected";
		info.messageAfterUsage = "Rest in peace.";
		Use(info, null, 0.5f);
		// Damage half a second into the PayRespects animation cancels the routine before it sets
		// its flag or gives the spoon.
		Hero.instance.onDamaged(5);
		Host.Run(2);
		Assert.False(Usage.isUsing);
		Assert.False(GameState.instance.IsState("Respected"));
		Assert.Equal(0, Count("spoon"));

		Use(info, null, 1.5f);
		Assert.True(GameState.instance.IsState("Respected"));
		Assert.Equal("ugh", Hero.instance.audio.clip.name);
		Assert.True(Host.Shows("Rest in peace."));
	}
}
