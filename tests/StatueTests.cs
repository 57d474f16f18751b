/*
 * Builds statue puzzle pieces in the P1 world and drives them through switches and state flags.
 * Blockade makes an event object with a rumble audio child and a disabled event camera and
 * listener. Statue makes a raise-lower statue that reacts to the named switches. Word lays out
 * eight rotating statues whose facings spell words. The tests follow the camera hand-over, the
 * save hold, barrier removal, and the flags and facings that persist through a save.
 */
using UnityEngine;
using Xunit;

public class StatueTests
{
	static GameState State { get { return GameState.instance; } }

	static GameObject Blockade(string name)
	{
		return World.Add(() => {
			GameObject go = new GameObject(name);
			Levels.Child(go, "Rumble", Vector3.zero).AddComponent<AudioSource>();
			GameObject cam = new GameObject(name + "Camera");
			cam.AddComponent<Camera>().enabled = false;
			cam.AddComponent<AudioListener>().enabled = false;
			// Only a name ending in 1 gets the first blockade component; any other name gets the
			// second.
			if (name.EndsWith("1"))
				go.AddComponent<Event_StatueBlockade1>().eventCamera = cam;
			else
				go.AddComponent<Event_StatueBlockade2>().eventCamera = cam;
			return go;
		});
	}

	static GameObject Statue(string name, params string[] switches)
	{
		return World.Add(() => {
			GameObject go = new GameObject(name);
			go.AddComponent<StatueRaiseLower>().reactToTheseSwitches = switches;
			return go;
		});
	}

	[Fact]
	public void FirstBlockadeSwitchLowersTheBarriersAndTheRestGoAway()
	{
		World.P1();
		Blockade("Event_StatueBlockade1");
		GameObject barrier = null;
		for (int i = 3; i <= 7; i++)
			barrier = Statue("Statue1Barrier" + i, "a");
		GameObject other = Statue("Statue1Barrier1", "b");
		// Pull names switch a, which all five barriers from 3 to 7 react to; the barrier named 1
		// listens to b.
		Selectable lever = EventTests.Thing("Switch", new Vector3(1, 0, 2), Levels.Usage("Pull", "switch", "a"));
		EventTests.Use(lever, "Pull");
		Host.Run(2);
		Assert.False(GameObject.Find("Main Camera").camera.enabled);
		Assert.True(GameObject.Find("Event_StatueBlockade1Camera").camera.enabled);
		// Saving is held at 0 while the event camera is in control, and goes back to 1 once the
		// barriers are gone.
		Assert.Equal(0, State.saveAllowed);
		Host.Run(5);
		Assert.True(Host.Shows("Ha, that did it."));
		Assert.True(barrier.transform.position.y < -22);
		Assert.True(GameObject.Find("Main Camera").camera.enabled);
		Assert.True(State.IsState("StatueRaiseLowerPuzzle1_Done"));
		Host.Run(9);
		Assert.True(barrier == null);
		// The barrier on switch b is removed too, although only switch a was pulled.
		Assert.True(other == null);
		Assert.Equal(1, State.saveAllowed);
		Assert.True(EventTests.Saved);

		// Pulling again after the puzzle is solved only raises the toggle count and leaves the
		// main camera active.
		EventTests.Use(lever, "Pull");
		Host.Run(3);
		Assert.Equal(1, State.GetStateFlag("nTimesStatuesToggled1"));
		Assert.True(GameObject.Find("Main Camera").camera.enabled);
	}

	[Fact]
	public void StatuesToggleAndComeBackAsSaved()
	{
		World.P1();
		GameObject both = Statue("Both", "a", "b");
		GameObject gone = Statue("Gone", "c");
		State.SetStateFlag("StatueRaiseLower_a", 1);
		Host.Run(2.5f);
		// A statue on both a and b is lowered by the first switch and raised again by the second,
		// so each switch it reacts to flips it.
		Assert.Equal(1, State.GetStateFlag("StatueLowered_Both"));
		State.SetStateFlag("StatueRaiseLower_b", 1);
		Host.Run(2.5f);
		Assert.Equal(0, State.GetStateFlag("StatueLowered_Both"));
		Assert.Equal(0f, both.transform.position.y);
		State.SetStateFlag("StatueRaiseLower_b", 1);
		// A switch value of -1 removes the statue that reacts to it.
		State.SetStateFlag("StatueRaiseLower_c", -1);
		Host.Run(2.5f);
		Assert.True(gone == null);
		State.SetStateFlag("StatueRaiseLower_c", -1);
		State.Save();

		World.ContinueP1();
		// Both is rebuilt on switch a alone yet comes back lowered, because b flipped it again
		// before saving and its saved state decides the position.
		both = Statue("Both", "a");
		gone = Statue("Gone", "c");
		Host.Frame();
		Assert.True(both.transform.position.y < -22);
		Assert.True(gone == null);
	}

	[Fact]
	public void SecondBlockadeBookstandsAppearAndItsSwitchSolvesIt()
	{
		World.P1();
		GameObject evt = Blockade("Event_StatueBlockade2");
		Selectable stand = EventTests.Thing("Bookstand", new Vector3(1, 0, 2), Levels.Usage("Read", "switch2", "e"));
		stand.transform.parent = evt.transform;
		// The bookstand starts inactive under the event object and is expected to appear as soon
		// as StatueBlockade2Active is set.
		stand.gameObject.SetActiveRecursively(false);
		GameObject barrier = null;
		foreach (int i in new int[] { 10, 13, 14, 15, 18 })
			barrier = Statue("StatueBarrier" + i, "e");
		State.SetStateFlag("StatueBlockade2Active", 1);
		Assert.True(stand.gameObject.active);
		EventTests.Use(stand, "Read");
		Host.Run(3);
		Assert.Equal(0, State.saveAllowed);
		Assert.True(GameObject.Find("Event_StatueBlockade2Camera").camera.enabled);
		Host.Run(3);
		Assert.True(State.IsState("StatueRaiseLowerPuzzle2_Done"));
		Host.Run(7);
		Assert.True(barrier == null);
		Assert.Equal(1, State.saveAllowed);
		Assert.True(EventTests.Saved);
	}

	static RotatingStatue[] Word(string start)
	{
		RotatingStatue[] statues = new RotatingStatue[8];
		World.Add(() => {
			for (int i = 0; i < 8; i++) {
				GameObject plinth = new GameObject("Plinth" + i);
				plinth.transform.position = new Vector3(i - 6, 0, 2);
				plinth.transform.Rotate(new Vector3(0, 90, 0));
				GameObject go = Levels.Child(plinth, "RotatingStatue" + (i + 1), Vector3.zero);
				go.AddComponent<AudioSource>();
				RotatingStatue s = statues[i] = go.AddComponent<RotatingStatue>();
				// Each statue cycles through four letters: X, its letter in each of the two target
				// words, and Y; for the last statue this gives X, P, H, Y.
				s.directionLetters = "X" + "CHRISTOP"[i] + "VANQUISH"[i] + "Y";
				// A space in the start word becomes an empty letter after Trim, and by the end of
				// the 1.2-second run it reads X.
				s.curDirectionLetter = start.Substring(i, 1).Trim();
				s.entityName = s.saveID = "-";
				s.entityDesc = "It faces %DIR%.";
				s.usageNames = new UsageInfo[0];
			}
			return null;
		});
		Host.Run(1.2f);
		return statues;
	}

	[Fact]
	public void SpellingChristopherRingsThePhoneOnce()
	{
		World.P1();
		Inventory.instance.ReplaceItem("phone1", "phone4");
		RotatingStatue[] statues = Word("CHRISTO ");
		Assert.Equal("X", statues[7].curDirectionLetter);
		// Turning the last statue to P completes the first word, which sets the call flag and
		// swaps the phone item.
		EventTests.Use(statues[7], "Set to P");
		Host.Run(2.5f);
		Assert.Equal("CHRISTOP", Usage_RotateStatue.getCurrentStatueWord());
		Assert.True(State.IsState("HadStatuePhoneCall"));
		Assert.Equal(1, Inventory.instance.GetNumItems("phone6"));
		EventTests.Answer("phone_ringing");
		Host.Run(120);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone5"));
		Assert.Equal(0, State.GetStateFlag("AnswerPhone6"));

		EventTests.Use(statues[7], "Set to X");
		Host.Run(1.5f);
		// Spelling the word a second time rings nothing and leaves the phone item unchanged.
		EventTests.Use(statues[7], "Set to P");
		Host.Run(3);
		Assert.Equal(1, Inventory.instance.GetNumItems("phone5"));

		EventTests.Use(statues[7], "Set to X");
		Host.Run(0.5f);
		statues[7].update = true;
		Host.Run(1.5f);
		Assert.Equal("P", statues[7].curDirectionLetter);
	}

	[Fact]
	public void VanquishNeedsTheQuestAndFacingsAreSaved()
	{
		World.P1();
		RotatingStatue[] statues = Word("VANQUISX");
		EventTests.Use(statues[7], "Set to H");
		Host.Run(1.5f);
		Assert.Equal("VANQUISH", Usage_RotateStatue.getCurrentStatueWord());
		// The second word does nothing until its quest flag is set, so the statue is turned away
		// and back to trigger it.
		Assert.False(State.IsState("SpelledDefiance"));
		State.SetStateFlag("GetQuest_Defiance", 1);
		EventTests.Use(statues[7], "Set to Y");
		Host.Run(1.5f);
		EventTests.Use(statues[7], "Set to H");
		Host.Run(1.5f);
		Assert.True(State.IsState("SpelledDefiance"));
		Assert.True(Host.Shows("Hopefully that will make the old caretaker happy."));
		// H is index 2 in the cycle X, P, H, Y, stored under the statue's object name.
		Assert.Equal(2, State.GetStateFlag("StatueFacing_RotatingStatue8"));
		Assert.Equal(1f, statues[7].transform.forward.z, 3);
		State.Save();

		World.ContinueP1();
		statues = Word("XXXXXXXX");
		// The rebuilt statues restore their saved facings, and the %DIR% placeholder in the
		// description is filled with the current letter.
		Assert.Equal("VANQUISH", Usage_RotateStatue.getCurrentStatueWord());
		Assert.Equal("It faces H.", statues[7].entityDesc);
	}
}
