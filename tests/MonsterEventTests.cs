/*
 * Plays the scripted monster events end to end. Each case builds an event object inside World.Add
 * with a region box, spawn spots and monster templates, then walks the hero into the region with
 * Enter. It checks spawns by name, the event camera and music, the control lock and the saving
 * hold.
 */
using UnityEngine;
using Xunit;

public class MonsterEventTests
{
	static void Enter(float z)
	{
		Hero.instance.transform.position = new Vector3(0, 0, z);
		Host.Run(0.1f);
	}

	static int Count(string name)
	{
		// Count matches the instantiated name, the template name with (Clone) appended, so
		// templates themselves are never counted.
		return System.Array.FindAll(Object.FindObjectsOfType(typeof(Monster)), m => m.name == name + "(Clone)").Length;
	}

	static void Kill(string name)
	{
		foreach (Monster m in Object.FindObjectsOfType(typeof(Monster)))
			if (m.name == name + "(Clone)")
				m.OnHitByProjectile(100);
	}

	static void AssertSaving(bool held)
	{
		// Held means saveAllowed is 0 and no save key exists. Released means saveAllowed is 1 and
		// the key exists, so a released event has already saved.
		Assert.Equal(held ? 0 : 1, GameState.instance.saveAllowed);
		Assert.Equal(!held, PlayerPrefs.HasKey("SaveGame~1~1"));
	}

	static GameObject EventCamera()
	{
		GameObject go = new GameObject("EventCamera");
		go.AddComponent<Camera>().enabled = false;
		go.AddComponent<AudioListener>().enabled = false;
		return go;
	}

	static GameObject Region(GameObject parent, float z)
	{
		GameObject region = Levels.Box("EventRegion", new Vector3(0, 0, z), new Vector3(6, 4, 6), true);
		region.transform.parent = parent ? parent.transform : null;
		return region;
	}

	[Fact]
	public void GraveyardAmbushRaisesASkeletonOnceAndSaves()
	{
		World.P1();
		Event_GraveyardQuests e = null;
		World.Add(() => {
			GameObject bgm = new GameObject("Bgm");
			bgm.AddComponent<AudioSource>();
			bgm.AddComponent<Bgm>();
			e = Region(null, -20).AddComponent<Event_GraveyardQuests>();
			e.eventCamera = EventCamera();
			e.monsterSpawnSpot = Levels.Child(e.gameObject, "SpawnSpot", new Vector3(0, 0, -20)).transform;
			e.monsterTemplate = Creatures.Template("Skeleton");
			e.bgm = Levels.Clip("graveyard", 30);
			return e.gameObject;
		});
		// Entering locks the controls, enables the event camera and swaps the Bgm clip. Two units
		// later one skeleton stands and saving is held; five more units release saving, the
		// controls and the camera.
		Enter(-20);
		Assert.Equal(0, InputDrive.instance.controlsEnabled);
		Assert.True(e.eventCamera.camera.enabled);
		Assert.Same(e.bgm, GameObject.Find("Bgm").audio.clip);
		Host.Run(2);
		Assert.Equal(1, Count("Skeleton"));
		AssertSaving(true);
		Host.Run(5);
		AssertSaving(false);
		Assert.Equal(1, InputDrive.instance.controlsEnabled);
		Assert.False(e.eventCamera.camera.enabled);
		// Leaving and re-entering must not start the ambush again: three units later there is
		// still one skeleton.
		Enter(0);
		Enter(-20);
		Host.Run(3);
		Assert.Equal(1, Count("Skeleton"));
	}

	[Fact]
	public void SpiderChaseEndsWithItsMonstersGone()
	{
		World.P1();
		GameObject start = World.Add(() => {
			GameObject region = Region(null, -20);
			EventRegion_Spiderbeast e = region.AddComponent<EventRegion_Spiderbeast>();
			e.eventCamera = EventCamera();
			e.bgm = Levels.Clip("chase", 20);
			e.spawnSpots = new GameObject[] { Levels.Child(region, "Spot", new Vector3(-2, 0, -10)), Levels.Child(region, "Spot", new Vector3(2, 0, -10)) };
			e.waypoints = new GameObject[] { Levels.Child(region, "Waypoint", new Vector3(0, 0, -5)) };
			e.monsterTemplate = Creatures.Template("Spider");
			e.monsterTemplate.AddComponent<Tweak_Spiderbeast>();
			Region(null, 60).AddComponent<EventRegion_Spiderbeast_End>().eventStartObject = region;
			return region;
		});
		Enter(-20);
		// 5.5 units after entry, each of the two spawn spots has produced a spider, running at
		// speed 2 as set by Tweak_Spiderbeast. Controls stay enabled during the chase.
		Host.Run(5.5f);
		Assert.Equal(2, Count("Spider"));
		Monster spider = (Monster)Object.FindObjectOfType(typeof(Monster));
		Assert.Equal(2f, spider.animation["run"].speed);
		Assert.Equal(1, InputDrive.instance.controlsEnabled);
		AssertSaving(true);
		// A spider reaching the end region does not end the chase; only the hero entering it does.
		// After that the spiders are gone, saving is released and the main camera's audio has
		// stopped.
		spider.transform.position = new Vector3(0, 0, 60);
		Host.Run(0.1f);
		Assert.False(start.GetComponent<EventRegion_Spiderbeast>().heroGotToEnd);
		Enter(60);
		Host.Run(30);
		Assert.Equal(0, Count("Spider"));
		AssertSaving(false);
		Assert.False(GameObject.Find("Main Camera").audio.isPlaying);
	}

	[Fact]
	public void ChristophersTrapTurnsHimIntoTheBossWithLackeys()
	{
		World.P1();
		World.Add(() => {
			GameObject ruins = new GameObject("Ruins");
			Event_ChristopherTrap trap = Region(ruins, -20).AddComponent<Event_ChristopherTrap>();
			trap.christopherSpawnSpot = Levels.Child(ruins, "ChristopherSpawnSpot", new Vector3(0, 0, -30)).transform;
			Levels.Child(ruins, "LackeySpawnSpot", new Vector3(-5, 0, -60));
			Levels.Child(ruins, "LackeySpawnSpot", new Vector3(5, 0, -60));
			GameObject actor = Host.Prefab(new GameObject("Christopher"));
			actor.AddComponent<BecomeAMonster>().monsterTemplate = Creatures.Template("SkeletonMage");
			trap.christopherTemplate = actor;
			trap.lackeyTemplate = Creatures.Template("Lackey");
			return ruins;
		});
		Enter(-20);
		Host.Run(15);
		Assert.NotNull(GameObject.Find("Christopher(Clone)"));
		GameState.instance.SetStateFlag("ChristopherTrap", 1);
		AssertSaving(true);
		Host.Run(100);
		Assert.Null(GameObject.Find("Christopher(Clone)"));
		Assert.Equal(1, Count("SkeletonMage"));
		Assert.Equal(2, Count("Lackey"));
		// Killing only the lackeys leaves the event open; it completes and saves once the mage is
		// dead too.
		Kill("Lackey");
		Host.Run(30);
		Assert.False(GameState.instance.IsState("Event_ChristopherTrap_Complete"));
		Kill("SkeletonMage");
		Host.Run(30);
		Assert.True(GameState.instance.IsState("Event_ChristopherTrap_Complete"));
		AssertSaving(false);
	}

	[Fact]
	public void FinalPortalOpensTheExitWhenTheBossesAreGone()
	{
		World.P1();
		GameObject door = null;
		World.Add(() => {
			GameObject portal = new GameObject("Portal");
			Event_FinalPortal e = Levels.Child(portal, "FinalPortal", Vector3.zero).AddComponent<Event_FinalPortal>();
			Levels.Child(portal, "LackeySpawnSpot", new Vector3(-5, 0, -60));
			Levels.Child(portal, "BossSpawnSpot", new Vector3(5, 0, -60));
			Levels.Child(portal, "BossSpawnSpot", new Vector3(0, 0, -60));
			e.lackeyTemplate = Creatures.Template("Lackey");
			e.bossTemplate = Creatures.Template("Boss");
			e.exitDoor = door = Levels.Child(portal, "ExitDoor", Vector3.zero);
			door.active = false;
			return portal;
		});
		GameState.instance.SetStateFlag("Event_FinalPortal", 0);
		Assert.Equal(1, GameState.instance.saveAllowed);
		GameState.instance.SetStateFlag("Event_FinalPortal", 1);
		AssertSaving(true);
		Host.Run(11);
		// Eleven units in, each BossSpawnSpot has a boss and the single LackeySpawnSpot a lackey.
		// The exit door stays inactive after the lackey dies and turns active two units after the
		// bosses die.
		Assert.Equal(2, Count("Boss"));
		Assert.Equal(1, Count("Lackey"));
		Kill("Lackey");
		Host.Run(3);
		Assert.False(door.active);
		Kill("Boss");
		Host.Run(2);
		Assert.True(door.active);
		Host.Run(6);
		Assert.True(GameState.instance.IsState("Event_FinalPortal_Complete"));
		AssertSaving(false);
	}
}
