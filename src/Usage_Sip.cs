/*
 * Gives a scripted reply for each sip and keeps the running sip count in a game-state flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_Sip : Usage {
	public Usage_Sip(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use() {
		int sipCount = GameState.instance.GetStateFlag("sip_count");
		sipCount++;
		string message = "No.";
		// Counts 9 to 14, and counts above 18 other than 25, 50, 75 and 100, fall through to "No."
		// For example, the sixth sip plays the ducking animation, restores full health, and then
		// shows the last line.
		switch(sipCount) {
		case 1: message = "I don't think this has been cleaned in a long, long time. I'm not THAT thirsty..."; break;
		case 2: message = "The sides are all covered in mold. That isn't sanitary..."; break;
		case 3: message = "Well I guess if the pump is working, it can't be THAT old..."; break;
		case 4: message = "I touched the water... no thanks! It's strangely slimy."; break;
		case 5: message = "I had a lot of coffee before I left work. I'll be okay."; break;
		case 6:
		case 25:
		case 50:
		case 75:
		case 100:
			MyGUI.instance.SetMessageText ("Okay, FINE.");
			// Waits for the forced animation to finish before health is restored.
			yield return Hero.instance.StartCoroutine(Hero.instance.ForcePlayAnimation("duck_start,duck_stop", ForcePlayStopConditions.Dead));
		
			message = "Hey, actually that's not bad... no, actually it was disgusting.";
			Hero.instance.curHealth = Hero.instance.maxHealth;
			break;
		case 7: message = "I'm good now. Thirst quenched."; break;
		case 8: message = "It feels like I should be doing something more important than this..."; break;
		case 15: message = "This tepid water is tasteless."; break;
		case 16: message = "That's a NetHack joke..."; break;
		case 17: message = "... I play NetHack instead of working."; break;
		case 18: message = "I'm a manager of accountants. It's boring as sin. You'd play games too."; break;
		}
		// Stored so the next use continues from this count.
		GameState.instance.SetStateFlag("sip_count", sipCount);
		MyGUI.instance.SetMessageText (message);
		yield return null;
	}
}
