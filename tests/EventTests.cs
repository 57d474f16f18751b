/*
 * Drives story events by calling game methods and advancing the simulated game with Host.Run and
 * Host.Frame, starting each case from World.P1. It then checks inventory items, state flags,
 * on-screen text and saving. Saving is read two ways: through GameState.saveAllowed and through
 * whether the save key exists in PlayerPrefs. That lets a case show that an autosave requested
 * during an event writes nothing until the event ends. Use and Answer replay the clicks and key
 * presses a player would make.
 */
using UnityEngine;
using Xunit;

public class EventTests
{
	internal static GameState State { get { return GameState.instance; } }

	/// <summary>
	/// Saved only checks whether the save key exists, so it cannot tell one save from the next.
	/// </summary>
	internal static bool Saved { get { return PlayerPrefs.HasKey("SaveGame~1~1"); } }

	internal static Selectable Thing(string name, Vector3 position, UsageInfo use)
	{
		return World.Add(() => {
			GameObject go = Levels.Box(name, position, Vector3.one, false);
			go.AddComponent<Renderer>();
			Selectable s = go.AddComponent<Selectable>();
			s.entityName = s.entityDesc = s.saveID = name;
			s.usageNames = new UsageInfo[] { use };
			return go;
		}).GetComponent<Selectable>();
	}

	/// <summary>
	/// One frame passes between selecting the target and queuing the click, so the GUI has drawn a
	/// frame with the target selected before the verb is clicked.
	/// </summary>
	internal static void Use(Selectable thing, string verb)
	{
		MyGUI.instance.SelectTarget(thing);
		Host.Frame();
		Host.QueueClick(verb);
		Host.Run(0.1f);
	}

	internal static void Answer(string icon)
	{
		Host.PressKey(KeyCode.I);
		Host.Run(0.5f);
		Host.QueueClick(icon);
		Host.Run(0.1f);
		Host.QueueClick("Answer");
		Host.PressKey(KeyCode.I);
		Host.Run(0.1f);
	}

	[Fact]
	public void EnteringTheRegionRingsThePhoneAndTheCallEndsWithAnAutosave()
	{
		World.P1();
		Hero.instance.transform.position = new Vector3(0, 0, 30);
		Host.Run(1);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone2"));
		Assert.True(Hero.instance.audio.isPlaying);
		Answer("phone_ringing");
		Assert.True(State.IsState("AnsweredPhone"));
		// Twenty units into the call, an autosave writes nothing. Thirty more units end the call
		// with phone4 held, the end flag set, saving allowed and a save written.
		Host.Run(20);
		State.AutoSave();
		Assert.False(Saved);
		Host.Run(30);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone4"));
		Assert.True(State.IsState("Event_Phonecall_End"));
		Assert.Equal(1, State.saveAllowed);
		Assert.True(Saved);
	}

	[Fact]
	public void UnansweredPhoneRingsAgainAndHints()
	{
		World.P1();
		Hero.instance.transform.position = new Vector3(0, 0, 30);
		// The ring starts between two and three units after entry, and the find-your-phone hint is
		// absent at three units and shown by eleven.
		Host.Run(2);
		Assert.False(Hero.instance.audio.isPlaying);
		Host.Run(1);
		Assert.True(Hero.instance.audio.isPlaying);
		Assert.False(Host.Shows("Find your phone"));
		Host.Run(8);
		Assert.True(Host.Shows("Find your phone"));
		Answer("phone_ringing");
		Host.Run(1);
		Assert.False(Host.Shows("Find your phone"));
		Assert.False(Hero.instance.audio.isPlaying);
	}

	[Fact]
	public void ChristophersFlowersTalkEndsInAHeroPoint()
	{
		World.P1();
		World.Add(() => new GameObject("Flowers")).AddComponent<Event_ChristopherFlowers>();
		Hero.instance.totalHeroPoints = 7;
		State.SetStateFlag("FinishQuest_ChristopherGrave", 1);
		Host.Run(40);
		State.AutoSave();
		Assert.False(Saved);
		Host.Run(80);
		Assert.True(State.IsState("Event_ChristopherFlowers_Complete"));
		Assert.Equal(8, Hero.instance.totalHeroPoints);
		Assert.Equal(1, State.saveAllowed);
		Assert.True(Saved);
	}

	[Fact]
	public void FirstHeroPointFromAGraveIntroducesThePowerupWindow()
	{
		World.P1();
		UsageInfo gift = Levels.Usage("Pay Respects", "gravegift", "message=Thank you, stranger.`give=spoon");
		Use(Thing("Grave", new Vector3(1, 0, 2), gift), "Pay Respects");
		Assert.True(Host.Shows("Thank you, stranger."));
		Host.Run(8);
		Assert.Equal(1, Hero.instance.totalHeroPoints);
		Assert.True(Host.Shows("Your good deed"));
		Assert.Equal(0, State.saveAllowed);
		Host.QueueClick("GUI_Powerup");
		Host.Run(0.2f);
		Assert.True(Hero.instance.GetComponent<PowerupGUI>().showWindow);
		Assert.False(Host.Shows("Your good deed"));
		Assert.Equal(1, State.saveAllowed);
		Assert.True(Saved);
		Assert.Equal(1, Inventory.instance.GetNumItems("spoon"));
	}

	[Fact]
	public void ThirdAndFifthHeroPointsRingThePhone()
	{
		World.P1();
		Inventory.instance.ReplaceItem("phone1", "phone4");
		Hero.instance.totalHeroPoints = 2;
		Hero.instance.StartCoroutine(Usage_GraveGift.BestowHeroPoint());
		Host.Run(11);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone6"));
		Assert.True(Host.Shows("There goes my phone again..."));
		Answer("phone_ringing");
		Host.Run(40);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone5"));
		Assert.Equal(3, Hero.instance.totalHeroPoints);
		Assert.False(State.IsState("StatueBlockade2Active"));
		Assert.True(Saved);

		// The fifth point rings again. Saving is still held thirty units after answering, and by
		// seventy-five the blockade flag is set, one phone5 is held and saving is allowed.
		Hero.instance.totalHeroPoints = 4;
		Hero.instance.StartCoroutine(Usage_GraveGift.BestowHeroPoint());
		Host.Run(11);
		Answer("phone_ringing");
		Host.Run(30);
		Assert.Equal(0, State.saveAllowed);
		Host.Run(45);
		Assert.True(State.IsState("StatueBlockade2Active"));
		Assert.Equal(5, Hero.instance.totalHeroPoints);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone5"));
		Assert.Equal(0, State.GetStateFlag("AnswerPhone6"));
		Assert.Equal(1, State.saveAllowed);
	}
}
