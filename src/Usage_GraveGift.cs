/*
 * Shows a grave's gift message, can grant a jump powerup and an item, and then hands off to a
 * hero-point routine that plays scripted scenes. Use reads its settings through the inherited
 * processParameters. It then waits either the message's display time or one frame, shows a hint if
 * the powerup is new, and starts BestowHeroPoint on the hero. BestowHeroPoint blocks saving while
 * it runs and picks a scene from the hero's point total before the award. On every branch it adds
 * one unspent and one total point, then restores saving and autosaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_GraveGift : Usage_CorpseTalk {
	public Usage_GraveGift(UsageInfo config) : base(config) {}

	protected override IEnumerator Use() {

		processParameters();
		// A duration of -1 asks the GUI for a duration suited to the message.
		if(displayDuration == -1) {
			displayDuration = MyGUI.instance.GetOptimalDuration (message);
		}
		
		// Checked before AddPowerup, because afterwards HasPowerup would report the powerup as
		// owned and the "lighter feet" hint could never show.
		bool justGotJumpmaster = false;
		if(bestowJumpmaster) {
			if(!Hero.instance.HasPowerup(Powerup.JumpMasterSecret)) {
				justGotJumpmaster = true;
			}
			Hero.instance.AddPowerup(Powerup.JumpMasterSecret);
			Statistics.instance.FoundSecret3 ();
		}
		
		MyGUI.instance.SelectTarget (null);
		MyGUI.instance.SetMessageText (message, displayDuration, icon);
		if(giveItem != null ) {
			Inventory.instance.AddItem (giveItem, giveCount);
		}
		// With pauseForDuration false, only one frame passes before the hint and the hero-point
		// steps.
		if(pauseForDuration) {
			yield return new WaitForSeconds(displayDuration);
		} else {
			yield return null;
		}
		
		if(justGotJumpmaster) {
			MyGUI.instance.SetHintText("Your feet suddenly feel lighter!");
			yield return new WaitForSeconds(3);
			MyGUI.instance.SetHintText(null);
		}

		// Started on the hero rather than awaited, so Use ends at once while the point scene
		// carries on by itself.
		Hero.instance.StartCoroutine(BestowHeroPoint ());
		yield break;
	}
	
	public static IEnumerator BestowHeroPoint() {
		// Paired with the increment at the end, so saving stays blocked for the whole scene,
		// including the waits for player input.
		GameState.instance.saveAllowed--;
        Statistics.instance.DidTask();
		Debug.Log("BestowHeroPoint");
		
		// Branches on the total before this award: 0 is the first point, 2 and 4 play phone calls,
		// and any other total is a plain award.
		if(Hero.instance.totalHeroPoints == 0) {
			yield return new WaitForSeconds(1);
			// The do/while waits at least one fixed step, then keeps waiting while a message is
			// showing, so the next line is set only once the screen is free.
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
			
			MyGUI.instance.SetMessageText("I feel odd... my brain is on fire!");
			do { yield return new WaitForEndOfFrame(); } while(MyGUI.instance.IsMessaging());
			
			Hero.instance.unspentHeroPoints += 1;
			Hero.instance.totalHeroPoints += 1;
			MyGUI.instance.SetHintText("Your good deed has made you more powerful!\nClick the button on the bottom right to choose a powerup.");
			// Keeps the hint up until the player opens the powerup window, then clears it.
			do { yield return new WaitForEndOfFrame(); } while(!Hero.instance.GetComponent<PowerupGUI>().showWindow);
			MyGUI.instance.SetHintText(null);
		} else if(Hero.instance.totalHeroPoints == 2 || Hero.instance.totalHeroPoints == 4) {

			yield return new WaitForSeconds(10);
			do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());

			// Whichever of phone4 or phone5 is held becomes phone6 while the call rings.
			Inventory.instance.ReplaceItem ("phone4", "phone6");
			Inventory.instance.ReplaceItem ("phone5", "phone6");
			AudioSource audio = Hero.instance.GetComponent<AudioSource>();
			GameObject evt = GameObject.Find ("EventRegion_Phonecall");
			AudioClip sfx = evt.GetComponent<Event_Phonecall>().phoneSfx;
			audio.clip = sfx;
			audio.Play ();
	
			MyGUI.instance.SetMessageText("There goes my phone again...");
			
			float timeWaited = 0;
			float totalTimeWaited = 0;
			// Replays the ring whenever more than 2.5 seconds of fixed steps have built up, which
			// is about 125 steps at a 0.02 step. After 10 seconds in total it sets the answer hint
			// on every step, and it exits once AnswerPhone6 is set.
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

			// The hint is cleared only if the 10-second mark passed, which is the only case in
			// which it was set.
			if(totalTimeWaited > 10) {
				MyGUI.instance.SetHintText(null);
			}

			audio.Stop();
			
			// Points are added only after the call, so the total is still 2 or 4 here and selects
			// the first or the second call script.
			if(Hero.instance.totalHeroPoints == 2) {
				MyGUI.instance.SetMessageText("Hello?");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("Can you reach my grave?", -1, "boyfriend");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("I think it's blocked.");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("Okay, I'll see what I can do from here.\n\n" +
				                              "In the mean time, keep helping the distressed spirits... I can tell you're becoming more powerful.\n\n" +
				                              "Oh crap, gotta go. <color=ff0000>&lt;Click&gt;</color>"
				                              , -1, "boyfriend");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("Wait!\n\n" +
				                              "...\nDamn!");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
			} else {
				MyGUI.instance.SetMessageText("Christopher?");
			
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("Okay, SueBun, go find the statues now. I found where Destriel was hiding the binding books, and brought them to your plane.", -1, "boyfriend");
	
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
					
				MyGUI.instance.SetMessageText("... I hate that nickname, but I miss you calling me that.\n\nNobody's called me SueBun since you died. ... Or pretended to die?");
				
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("I'm so sorry for how this turned out. I miss you every second.\n\n" +
				                              "I have to run, but don't be too afraid of Destriel -- there's a rebellion forming among his own legions. " +
				                              "He's just a petty tyrant. In the big picture, he's just a pawn.\n\n" +
				                              "What? Oh crap, I think he heard me!<color=ff0000>&lt;Click&gt;</color>"
				                             , -1, "boyfriend");
				

				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				
				MyGUI.instance.SetMessageText("Christopher? ...\n\n" +
				                              "Well, I guess I should work my way to the statues blocking the way to his grave.");
				GameState.instance.SetStateFlag("StatueBlockade2Active", 1);
			}
			// Clearing the answer flag and turning phone7 back into phone5 makes a later call wait
			// for a fresh answer.
			GameState.instance.SetStateFlag("AnswerPhone6", 0);
			Inventory.instance.ReplaceItem ("phone7", "phone5");

			
			Hero.instance.unspentHeroPoints += 1;
			Hero.instance.totalHeroPoints += 1;
		} else {
			// At 7 points, with the flowers event complete, a remark is shown before the point is
			// given.
			if(Hero.instance.totalHeroPoints == 7 && GameState.instance.IsState ("Event_ChristopherFlowers_Complete")) {
				yield return new WaitForSeconds(1.5f);
				do { yield return new WaitForFixedUpdate(); } while(MyGUI.instance.IsMessaging());
				MyGUI.instance.SetMessageText("I think I might be able to use the portal doodad now.");
			}
			
			Hero.instance.unspentHeroPoints += 1;
			Hero.instance.totalHeroPoints += 1;
		}
		GameState.instance.saveAllowed++;
		GameState.instance.AutoSave();
	}
}
