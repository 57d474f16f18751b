/*
 * Plays a scripted dialogue when notified of the "FinishQuest_ChristopherGrave" flag. DoEvent1
 * blocks saving, then alternates the hero's lines with lines passed "boyfriend", waiting for each
 * message to finish before setting the next. Partway through it sets
 * "Event_ChristopherFlowers_Complete". It then awards a hero point through Usage_GraveGift,
 * restores saving and autosaves.
 */
using UnityEngine;
using System.Collections;

public class Event_ChristopherFlowers : StateFlagHandler
{
	// Handlers

	public override void OnStateFlagChanged( string stateFlag, int val )
	{
		// val is not checked, so any notification for this flag name starts a new run of the
		// dialogue.
		if( stateFlag == "FinishQuest_ChristopherGrave" ){
			StartCoroutine( DoEvent1() );
		}
	}





	// Event 1: Meet Christopher's Ghost

	private IEnumerator DoEvent1()
	{
	  // Saving stays blocked for the whole conversation; the matching increment comes after the
	  // reward.
	  GameState.instance.saveAllowed--;
		
		// The other speaker's lines use the four-argument overload with "boyfriend"; the hero's
		// lines use the shorter overloads.
		MyGUI.instance.SetMessageText( "... What... wow, communicating from this plane is harder than I thought...",
			-1, "boyfriend", false );
		// The do-while always yields one physics step before the first IsMessaging check, and then
		// keeps polling until the message ends.
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Is that really you, Chris?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "No, it's me \"Christopher\".",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Well... that'll have to do." );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "I'm kind of in trouble.",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "... Hon, you're kind of dead. Can't you... just let go now? Can you really cheat death?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "I'm not trying to cheat death! My life -- even your life! -- isn't important here. We're in a cycle... <color=ff0000>Aaarrrrrrgh</color>",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "What's wrong? Are you in pain?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "I thought... well, nevermind what I thought, because I was wrong. Come to where I am. Or where I was, anyway.",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "How?", 2.0f );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "You're a psychic, and you're standing in a psychic amplifier field.\n\nI think you can use this place to open the portal. First, get some more power from helping trapped souls. Then look for the pedestal... and hurry because...",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		// The completion flag is set before the hero's last two lines and before the reward, not
		// at the very end.
		GameState.instance.SetStateFlag( "Event_ChristopherFlowers_Complete", 1 );
		
		MyGUI.instance.SetMessageText( "Hello? Are you going to be okay?\n\n...\n\nChristopher? Hm. He's gone.");
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "So I'm a psychic? You'd think I would have noticed before tonight.");
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		// Yielding on BestowHeroPoint makes the autosave below happen only after the point has
		// been awarded.
		yield return StartCoroutine( Usage_GraveGift.BestowHeroPoint() );
		
		GameState.instance.saveAllowed++;
	  GameState.instance.AutoSave();
	}
}
