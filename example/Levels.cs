/*
 * Builds each level's scene in code. Register gives the host one builder per level name, and that
 * builder creates the camera, the scripts and the named objects the level needs. Art and sound
 * fields get blank textures and named clips of set lengths. Engine.Build runs a builder before it
 * wakes any object, so fields assigned after AddComponent are already set when each script gets
 * Awake. P1 is the playable level, and its fireball and loot templates pass through Host.Prefab
 * before the hero stores them.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part of the game's levels: the objects each level's scripts find by name or need, with blank
/// placeholders for art. The engine's scene files are not rebuilt.
/// </summary>
public static class Levels
{
	public const string SponsorUrl = "http://www.sponsor-one.example/?network=%INTERNAL%&game=%GAMENAME%&site=%DOMAIN%";

	public static void Register()
	{
		// These names are the keys Host.LoadLevel is called with; Program loads Preloader first.
		Host.RegisterLevel("Preloader", Preloader);
		Host.RegisterLevel("Introduction", Introduction);
		Host.RegisterLevel("MainMenu", MainMenu);
		Host.RegisterLevel("P1", P1);
		Host.RegisterLevel("Ending", Ending);
	}

	public static Texture2D Tex(string name, int width, int height)
	{
		// Only the size and name are set and no pixels are written, so every texture made here is
		// blank.
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	/// <summary>
	/// The stub AudioSource uses this length in seconds to decide how long isPlaying stays true.
	/// </summary>
	public static AudioClip Clip(string name, float length) { return new AudioClip(name, length); }

	public static GUISkin Skin(params string[] styles)
	{
		GUISkin skin = new GUISkin();
		// Each name becomes one otherwise default GUIStyle, in argument order. For example,
		// Skin("niceButton3", "niceButton3Disabled") holds two custom styles.
		skin.customStyles = styles.Select(s => new GUIStyle { name = s }).ToArray();
		return skin;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string spec in clips) {
			string[] parts = spec.Split(':');
			// A spec has the form name:seconds with an optional third part. Any third part,
			// whatever its text, makes the clip loop, because only the part count is checked. For
			// example, "run:0.8:loop" adds a looping 0.8 s clip, and "die:2" adds a 2 s clip that
			// stops at its end. Lengths parse with the invariant culture. A spec with no colon
			// throws IndexOutOfRangeException. The first spec also becomes the default clip.
			anim.AddClip(new AnimationClip(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), parts.Length > 2), parts[0]);
		}
		return anim;
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size, bool isTrigger)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The center is raised by half the height, so the box rests on position instead of
		// straddling it. For example, a size of (8, 4, 8) at y 0 spans y 0 to 4.
		box.center = new Vector3(0, size.y / 2, 0);
		box.size = size;
		box.isTrigger = isTrigger;
		// Trigger boxes go to layer 2; LootTemplate and the placed bone in P1 set theirs back to 0
		// afterwards.
		if (isTrigger)
			go.layer = 2;
		return go;
	}

	public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// The parent is set first, so the offset is measured from the parent.
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	public static UsageInfo Usage(string verb, string usageName, string usageParams)
	{
		UsageInfo u = new UsageInfo();
		u.displayVerb = verb;
		u.usageName = usageName;
		u.usageParams = usageParams;
		// These fields start as empty strings rather than null. Callers set setFlag or
		// destroyObjectAfterUse on the result.
		u.requireFlag = string.Empty;
		u.requireItemID = string.Empty;
		u.setFlag = string.Empty;
		u.messageAfterUsage = string.Empty;
		return u;
	}

	static GameObject MainCamera(Vector3 position, Vector3 lookAt)
	{
		// Every builder gets its camera here, tagged MainCamera and carrying an AudioListener and
		// an AudioSource.
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = position;
		// LookAt runs after the position is set, so the camera turns toward the target from its
		// new place.
		go.transform.LookAt(lookAt);
		go.AddComponent<Camera>();
		go.AddComponent<AudioListener>();
		go.AddComponent<AudioSource>();
		return go;
	}

	static void Preloader()
	{
		MainCamera(new Vector3(0, 1, -10), Vector3.zero).AddComponent<Preloader>();
		GameObject sponsor = new GameObject("Daltavik");
		sponsor.AddComponent<MouseCursor>().cursor = Tex("cursor", 32, 32);
		Daltavik daltavik = sponsor.AddComponent<Daltavik>();
		daltavik.logo = Tex("sponsor_logo", 200, 100);
		daltavik.url_base = SponsorUrl;
		new GameObject("PlaytomicInit").AddComponent<PlaytomicInit>();
	}

	static void Introduction()
	{
		GameObject camera = MainCamera(new Vector3(0, 2, -6), new Vector3(0, 1, 0));
		// The grayscale effect starts disabled. DeadHusband gets its own AudioSource, a looping
		// run clip and a 2 s die clip.
		camera.AddComponent<GrayscaleEffect>().enabled = false;
		GameObject deadGuy = new GameObject("DeadHusband");
		deadGuy.AddComponent<AudioSource>();
		Anim(deadGuy, "run:1:loop", "die:2");
		Introduction intro = new GameObject("Introduction").AddComponent<Introduction>();
		intro.deadGuy = deadGuy;
		intro.storyFont = new Font("StoryFont", 28);
		intro.smallStoryFont = new Font("SmallStoryFont", 18);
		intro.breathing = Clip("breathing", 2);
		intro.dying = Clip("dying", 2);
	}

	static void MainMenu()
	{
		GameObject camera = MainCamera(new Vector3(0, 12, -10), new Vector3(0, 12, 0));
		GameObject menuObject = new GameObject("MainMenu");
		menuObject.AddComponent<AudioSource>();
		MainMenu menu = menuObject.AddComponent<MainMenu>();
		menu.titleFont = new Font("TitleFont", 40);
		menu.mylogo = Tex("studio_logo", 256, 128);
		menu.skin = Skin("niceButton3", "niceButton3Disabled");
		menu.mainCamera = camera;
		menu.tree1 = new GameObject("Tree1");
		menu.tree2 = new GameObject("Tree2");
		menu.introSfx = Clip("intro", 3);
		menu.clickSfx = Clip("click", 0.3f);
	}

	static void Ending()
	{
		MainCamera(new Vector3(0, 2, -8), new Vector3(0, 1, 0));
		GameObject hero = new GameObject("Hero");
		hero.AddComponent<CharacterController>();
		Anim(hero, "walk:1:loop", "idle:1:loop");
		GameObject deadGuy = new GameObject("DeadHusband");
		Anim(deadGuy, "die:2");
		GameObject girl = new GameObject("Girl");
		Anim(girl, "die:2");
		GameObject lamp = new GameObject("Lamp");
		lamp.AddComponent<Light>();
		// The lamp is created with a Light but inactive; the Ending script keeps a reference to
		// it.
		lamp.active = false;
		Ending ending = new GameObject("Ending").AddComponent<Ending>();
		ending.deadGuy = deadGuy;
		ending.girl = girl;
		ending.hero = hero;
		ending.lamp = lamp;
		ending.storyFont = new Font("StoryFont", 28);
		ending.smallStoryFont = new Font("SmallStoryFont", 18);
	}

	static ItemTemplate Item(string id, string name, string desc, string iconName, int maxStack, UsageInfo usage)
	{
		ItemTemplate item = new ItemTemplate();
		item.id = id;
		item.name = name;
		item.desc = desc;
		item.iconName = iconName;
		item.maxStackSize = maxStack;
		// A null usage becomes an empty one, so every template has a non-null usageInfo.
		item.usageInfo = usage ?? Usage(string.Empty, string.Empty, string.Empty);
		return item;
	}

	static UsageInfo Answer(string flag)
	{
		UsageInfo u = Usage("Answer", string.Empty, string.Empty);
		u.setFlag = flag;
		return u;
	}

	static ItemTemplate[] ItemTemplates()
	{
		// The flower's take usage in P1 passes "flower_red", the same text as an id here. Every
		// iconName is also one of the names P1 passes to Icons. Holy water calls setweapon with
		// "1", and the magic staff calls it with "2".
		return new ItemTemplate[] {
			Item("phone1", "Phone", "My phone. No reception out here.", "phone", 1, null),
			Item("phone2", "Ringing Phone", "My phone is ringing!", "phone_ringing", 1, Answer("AnsweredPhone")),
			Item("phone3", "Phone", "Someone's on the line.", "phone", 1, null),
			Item("phone4", "Phone", "The line went dead.", "phone", 1, null),
			Item("phone5", "Phone", "My phone. Still no reception.", "phone", 1, null),
			Item("phone6", "Ringing Phone", "It's ringing again!", "phone_ringing", 1, Answer("AnswerPhone6")),
			Item("phone7", "Phone", "Someone's on the line.", "phone", 1, null),
			Item("flower_red", "Red Flower", "A red flower.", "flower_red", 10, null),
			Item("flower_pink", "Pink Flower", "A pink flower.", "flower_pink", 10, null),
			Item("flower_purple", "Purple Flower", "A purple flower.", "flower_purple", 10, null),
			Item("bone", "Bone", "A bone. Fuel for fireballs.", "bone", 20, null),
			Item("spoon", "Spoon", "A silver spoon.", "spoon", 10, null),
			Item("bottle_empty", "Empty Jug", "An empty jug.", "bottle_empty", 1, null),
			Item("bottle_full", "Holy Water", "Holy water: %CUR_POTIONS%/%MAX_POTIONS% doses.", "bottle_full", 1, Usage("Ready", "setweapon", "1")),
			Item("magicstaff0", "Old Staff", "A dusty old staff.", "magicstaff", 1, null),
			Item("magicstaff", "Magic Staff", "It shoots fireballs.", "magicstaff", 1, Usage("Ready", "setweapon", "2")),
		};
	}

	static IconList[] Icons(params string[] names)
	{
		return names.Select(n => new IconList { iconName = n, icon = Tex(n, 32, 32) }).ToArray();
	}

	public static GameObject LootTemplate(string name, string usageName, string usageParams)
	{
		GameObject go = Box(name, Vector3.zero, Vector3.one, true);
		// Box placed the trigger on layer 2; loot goes back to layer 0.
		go.layer = 0;
		go.AddComponent<Renderer>();
		Loot loot = go.AddComponent<Loot>();
		loot.entityName = name;
		loot.entityDesc = "Something dropped by a monster.";
		loot.saveID = "-";
		// Only the template named "bone" gets MagneticBone; all other loot gets Always.
		loot.autoPickupReq = name == "bone" ? LootAutoPickupReq.MagneticBone : LootAutoPickupReq.Always;
		UsageInfo use = Usage("Pick Up", usageName, usageParams);
		use.destroyObjectAfterUse = true;
		loot.usageNames = new UsageInfo[] { use };
		// The hero's loot profiles hold what Host.Prefab returns, not the object built here.
		return Host.Prefab(go);
	}

	static GameObject Fireball()
	{
		GameObject go = new GameObject("Fireball");
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		go.AddComponent<Rigidbody>().useGravity = false;
		Projectile p = go.AddComponent<Projectile>();
		p.ProjectileSpeed = 20;
		p.damage = 5;
		// The Flame child holds a particle emitter, and it has a light one level below it.
		GameObject flame = Child(go, "Flame", Vector3.zero);
		flame.AddComponent<ParticleEmitter>();
		Child(flame, "Lightsource", Vector3.zero).AddComponent<Light>();
		return Host.Prefab(go);
	}

	static void P1()
	{
		// This one skin, with seven custom styles, is shared by MyGUI, PauseMenu, PowerupGUI and
		// Inventory.
		GUISkin skin = Skin("selected_distant_title", "selected_distant_body", "niceBox", "niceButton", "downbtn", "upbtn", "PauseTitle");

		GameObject camera = MainCamera(new Vector3(0, 8, -12), new Vector3(0, 0, 4));
		camera.AddComponent<GrayscaleEffect>().enabled = false;
		camera.AddComponent<EHtml_Config>().fonts = new Font[] { new Font("message", 16), new Font("itemdesc", 12) };
		camera.AddComponent<CameraEffect>();
		MyGUI gui = camera.AddComponent<MyGUI>();
		gui.skin = skin;
		gui.healthMeter = Tex("healthMeter", 8, 8);
		gui.staminaMeter = Tex("staminaMeter", 8, 8);
		gui.icons = Icons("hero", "hero_animated", "boyfriend", "skeletonmage", "corpse", "Weapon_Holywater", "Weapon_Fireball", "GUI_Powerup",
			"phone", "phone_ringing", "flower_red", "flower_pink", "flower_purple", "bone", "spoon", "bottle_empty", "bottle_full", "magicstaff");

		// The FaceCam camera, the FPS GUIText and the sparkler's emission all start off, and the
		// sparkler's chance of sparkles is 0.
		GameObject faceCam = new GameObject("FaceCam");
		faceCam.AddComponent<Camera>().enabled = false;
		faceCam.AddComponent<FaceCam>();

		new GameObject("GameState").AddComponent<GameState>();
		new GameObject("KongAPI").AddComponent<Statistics>();

		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>().enabled = false;
		fps.AddComponent<HUDFPS>();
		PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
		pause.skin = skin;
		pause.FPS = fps;

		GameObject sparkler = new GameObject("ItemSparkler");
		sparkler.AddComponent<ParticleEmitter>().emit = false;
		sparkler.AddComponent<ItemSparkler>().chanceOfSparkles = 0;

		GameObject respawn = new GameObject("RespawnSpot");

		GameObject heroObject = new GameObject("Hero");
		heroObject.AddComponent<CharacterController>();
		heroObject.AddComponent<AudioSource>();
		// Only the first six clips, idle through swim, loop; the rest stop at their length.
		Anim(heroObject, "idle:2:loop", "walk:1:loop", "walkback:1:loop", "run:0.8:loop", "sidestep:1:loop", "swim:1.5:loop",
			"jump:0.8", "jump2:0.8", "ouch:0.5", "ouch2:0.5", "attack:0.6", "attack2:0.6", "die:1.5", "die2:1.5",
			"duck_start:0.4", "duck_loop:0.6", "duck_stop:0.4");
		heroObject.AddComponent<InputDrive>();
		SoundPlayer sounds = heroObject.AddComponent<SoundPlayer>();
		sounds.sfxAttack1 = Clip("attack", 0.5f);
		sounds.sfxWounded = Clip("wounded", 0.5f);
		sounds.sfxDie = Clip("die", 1);
		sounds.sfxLevelUp = Clip("levelup", 1);
		sounds.sfxImpact = Clip("impact", 0.3f);
		sounds.sfxWaterMove = Clip("watermove", 0.5f);
		sounds.sfxSplashGrenade = Clip("splash", 0.5f);
		sounds.sfxOutOfAmmo = Clip("outofammo", 0.3f);
		Hero hero = heroObject.AddComponent<Hero>();
		hero.fireballType = Fireball();
		GameObject splash = new GameObject("Splash");
		splash.AddComponent<ParticleEmitter>();
		hero.splashParticleType = Host.Prefab(splash);
		// Each usage comes from LootTemplate: holy water fills with "3" and holywater2 with "6",
		// broodwich heals with "h=25", and bone uses lootbone.
		hero.lootProfiles = new LootProfile[] {
			new LootProfile { name = "bone", template = LootTemplate("bone", "lootbone", string.Empty) },
			new LootProfile { name = "holywater", template = LootTemplate("holywater", "fillholywater", "3") },
			new LootProfile { name = "holywater2", template = LootTemplate("holywater2", "fillholywater", "6") },
			new LootProfile { name = "broodwich", template = LootTemplate("broodwich", "heal", "h=25") },
		};
		hero.respawnSpot = respawn.transform;
		hero.sfxUgh = Clip("ugh", 0.5f);
		hero.sfxPickupLoot = Clip("pickup", 0.3f);
		hero.sfxOminousBoom = Clip("boom", 2);
		heroObject.AddComponent<PowerupGUI>().skin = skin;
		heroObject.AddComponent<PreferencesConfigurator>();
		// In the hero's local space, the spawn spot sits 1 ahead and 1 up, and the shadow
		// projector sits 3 up.
		Child(heroObject, "ProjectileSpawnSpot", new Vector3(0, 1, 1));
		Child(heroObject, "blob shadow projector", new Vector3(0, 3, 0));

		Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
		inventory.skin = skin;
		inventory.downArrow = Tex("down", 16, 16);
		inventory.upArrow = Tex("up", 16, 16);
		inventory.itemTemplates = ItemTemplates();

		// Placed at (0, 0, 30) with size (8, 4, 8), the phone trigger spans x −4 to 4, y 0 to 4
		// and z 26 to 34.
		Box("EventRegion_Phonecall", new Vector3(0, 0, 30), new Vector3(8, 4, 8), true).AddComponent<Event_Phonecall>().phoneSfx = Clip("ring", 1.5f);

		// This box is not a trigger, so the flower keeps the default layer. Its single Take usage
		// passes flower_red, asks for UsageEnum.Pickup and destroys the flower after use.
		GameObject flower = Box("Flower", new Vector3(2, 0, 4), Vector3.one, false);
		flower.AddComponent<Renderer>();
		Selectable flowerSel = flower.AddComponent<Selectable>();
		flowerSel.entityName = "Red Flower";
		flowerSel.entityDesc = "A red flower, growing by the path.";
		flowerSel.saveID = "Flower_Red_1";
		flowerSel.yOffset = 1;
		UsageInfo take = Usage("Take", "take", "flower_red");
		take.doAnimation = UsageEnum.Pickup;
		take.destroyObjectAfterUse = true;
		flowerSel.usageNames = new UsageInfo[] { take };

		// This bone is placed by hand. It returns to layer 0 like LootTemplate's loot, but it uses
		// Always and its own saveID instead of "-".
		GameObject bone = Box("Bone", new Vector3(-3, 0, 6), Vector3.one, true);
		bone.layer = 0;
		bone.AddComponent<Renderer>();
		Loot boneLoot = bone.AddComponent<Loot>();
		boneLoot.entityName = "Bone";
		boneLoot.entityDesc = "An old bone.";
		boneLoot.saveID = "Bone_1";
		boneLoot.autoPickupReq = LootAutoPickupReq.Always;
		UsageInfo pick = Usage("Pick Up", "lootbone", string.Empty);
		pick.destroyObjectAfterUse = true;
		boneLoot.usageNames = new UsageInfo[] { pick };
	}
}
