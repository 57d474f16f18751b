/*
 * Rotates a statue, then reads the word spelled by eight statues to trigger story events. Use
 * clears the GUI selection, runs the statue's own Rotate coroutine with the first character of the
 * usage parameters, and then restores the earlier selection. The word is built from the current
 * letters of RotatingStatue1 to RotatingStatue8. One word starts a one-time phone call scene on
 * the hero; another sets a quest flag while that quest is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_RotateStatue : Usage {
	public Usage_RotateStatue(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use() {
		// Saved so the selection can be restored after the rotation, which runs with no target
		// selected.
		Selectable orgSelected = MyGUI.instance.curSelected;
		MyGUI.instance.SelectTarget(null);
		
		RotatingStatue statue = usee.GetComponent <RotatingStatue>();
		// Waiting for the rotation to finish means the word is read only after the letters have
		// changed.
		yield return statue.StartCoroutine (statue.Rotate(usageConfig.usageParams[0]));

		
		MyGUI.instance.SelectTarget(orgSelected);
		Debug.Log ("All done rotatin'. We're at "+getCurrentStatueWord());
		
		string curWord = getCurrentStatueWord();
		// The HadStatuePhoneCall state keeps the call from repeating when the word is spelled
		// again.
		if(curWord == "CHRISTOP" && !GameState.instance.IsState ("HadStatuePhoneCall")) {
			// Started on the hero, so this Use returns without waiting for the call to end.
			Hero.instance.StartCoroutine(DoEventPhonecall ());
		}
		// spell vanquish quest
		else if(curWord == "VANQUISH" && GameState.instance.IsState ("GetQuest_Defiance")) {
			GameState.instance.SetStateFlag ("SpelledDefiance", 1);
			MyGUI.instance.SetMessageText ("\"VANQUISH\". Hopefully that will make the old caretaker happy.");
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Appends one letter per statue, in order 1 to 8, giving the eight-character word that Use
	/// compares.
	/// </summary>
	public static string getCurrentStatueWord() {
		string curWord = string.Empty;
		for(int i = 1; i <= 8; ++i) {
			GameObject statue = GameObject.Find ("RotatingStatue"+i);
			curWord += statue.GetComponent <RotatingStatue>().curDirectionLetter;
		}
		return curWord;
	}
	
	IEnumerator DoEventPhonecall() {
		// The || short-circuits, so phone5 is tried only if no phone4 was replaced. If neither
		// phone is held, the scene is skipped and the flag stays unset, so a later spelling can
		// try again.
		if(Inventory.instance.ReplaceItem ("phone4", "phone6")
		   || Inventory.instance.ReplaceItem ("phone5", "phone6") ) {
			
			GameState.instance.SetStateFlag("HadStatuePhoneCall", 1);
			AudioSource audio = Hero.instance.GetComponent<AudioSource>();
			GameObject evt = GameObject.Find ("EventRegion_Phonecall");
			AudioClip sfx = evt.GetComponent<Event_Phonecall>().phoneSfx;
			audio.clip = sfx;
			audio.Play ();
			
			yield return new WaitForSeconds(1);
			MyGUI.instance.SetMessageText ("The phone's ringing again...");
			
			float timeWaited = 0;
			float totalTimeWaited = 0;
			// Uses the same ring loop as the grave gift call: it re-rings after 2.5 seconds of
			// fixed steps, shows the hint after 10 seconds, and exits once AnswerPhone6 is set.
			do {
				yield return new WaitForFixedUpdate();
				timeWaited += Time.fixedDeltaTime;
				totalTimeWaited += Time.fixedDeltaTime;
				if(timeWaited > 2.5f) {
					audio.clip = sfx;
					audio.Play();
					timeWaited = 0;
				}
				if(totalTimeWaited > 10) {
					MyGUI.instance.SetHintText("Find your phone in your inventory and answer it!");
				}
			} while(GameState.instance.GetStateFlag("AnswerPhone6") == 0);
			
			Inventory.instance.DeselectItem();
			Inventory.instance.ReplaceItem ("phone6", "phone7");
			
			if(totalTimeWaited > 10) {
				MyGUI.instance.SetHintText(null);
			}
			
			audio.Stop();
			// A short pause between stopping the ring and the first line of the call.
			yield return new WaitForSeconds(.3f);
			MyGUI.instance.SetMessageText ("Nice, you weakened Destriel's hold on the graveyard! I have a second or two to talk before he figures out what's happened.", -1, "boyfriend");
			
			// Each do/while waits at least one fixed step, then until the shown message is gone,
			// before setting the next line.
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("So are you dead?");

			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("Yeah babe, I'm dead and gone, but it's not quite that simple, see, there's a curse, and you and I and Mr. Stevens are part of it.", -1, "boyfriend");

			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("Wait, Mr. Stevens, your boss from work? What's he have to do with you being dead?");

			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("Well, I was fated to kill him, and I didn't want to do it, so I tried to find a way out.\n\n" +
			                               "I know you think I lost my mind near the end there, but I had tapped into the truth!"
			                               , -1, "boyfriend");
			
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("So the 'truth' is you had to commit suicide so you didn't murder your boss? That is the...");

			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("Wait, commit suicide? No no, don't be crazy. Susan, i loved you. I always will! That's part of the curse too. You see, I...", -1, "boyfriend");

			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("<color=ff0000>No, you listen to me!</color> You should have come to me with this. Even when I knew you were crazy I was always on your side, wasn't I?\n\n" +
			                               "I could have helped you. But you shut me out. That's not what 'love' means, Christopher.\n\n" +
			                               "All this time I thought you had gone crazy, and it turns out you had just gone stupid instead! ...\n\n" +
			                               "Hello?");
			
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			MyGUI.instance.SetMessageText ("The line went dead.");
			
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			// Resets the answer flag and turns phone7 back into phone5, ready for the next call.
			GameState.instance.SetStateFlag("AnswerPhone6", 0);
			Inventory.instance.ReplaceItem ("phone7", "phone5");
		}
	}
}
