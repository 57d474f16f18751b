/*
 * Runs a two-stage trap. When the hero enters the trigger, two lines play and
 * "Event_ChristopherTrap_Activated" is set; notification of that flag instantiates the
 * christopherTemplate actor at the spawn spot. A "ChristopherTrap" notification starts DoEvent1.
 * DoEvent1 plays a dialogue, transforms that actor through BecomeAMonster, spawns lackeys at
 * sibling spots, starts music, and waits out the fight before setting the complete flag and
 * autosaving. DoEvent1 reads christopherTrap, so the actor must already be instantiated when it
 * reaches the transformation. bossMonster comes from outside through SetBossMonster.
 */
using UnityEngine;
using System.Collections;

public class Event_ChristopherTrap : StateFlagHandler
{
  // Config
  public Transform	christopherSpawnSpot;
  public GameObject	christopherTemplate;
  public GameObject	lackeyTemplate;  
  
  public AudioClip  bgm;
  
  /// <summary>
  /// Assigned when the activation flag is handled; DoEvent1 reads its BecomeAMonster component.
  /// </summary>
  private GameObject	christopherTrap;		// instantiation of the actor that will encounter the hero
  /// <summary>
  /// Stays null until SetBossMonster is called. The fight loop treats a null boss as not alive.
  /// </summary>
  private GameObject	bossMonster;
  /// <summary>
  /// Blocks a second entry while the intro is still waiting, because the activation flag is only
  /// set after both lines have played.
  /// </summary>
  private bool        isTriggered;






	// Event 2: Christopher's Trap    
	private IEnumerator OnTriggerEnter(Collider byWho)
	{
		// Unity runs an IEnumerator OnTriggerEnter as a coroutine. The event starts only for the
		// hero, only once per instance, and only before it has been activated or completed.
		if( !isTriggered && !GameState.instance.IsState( "Event_ChristopherTrap_Activated" ) && byWho.gameObject == Hero.instance.gameObject
		    && !GameState.instance.IsState("Event_ChristopherTrap_Complete"))
		{
		  isTriggered = true;
  	  
  		MyGUI.instance.SetMessageText( "What in the world? Where'd the graveyard go?" );
      // The fixed 4 second wait plus the IsMessaging poll keep each line on screen for at least 4
      // seconds.
      yield return new WaitForSeconds(4f);
  		
  		do {
      	yield return new WaitForFixedUpdate();
      }while( MyGUI.instance.IsMessaging() );
  		
  		MyGUI.instance.SetMessageText( "It's like a statue factory had a serious malfunction..." );
  		yield return new WaitForSeconds(4f);
  		
  		do {
      	yield return new WaitForFixedUpdate();
      }while( MyGUI.instance.IsMessaging() );

      GameState.instance.SetStateFlag( "Event_ChristopherTrap_Activated", 1 );
    }
	  
  }
  
  
  

  public void CreateChristopher(){
  }
  

  // reference to the boss monster				
  public void SetBossMonster( GameObject boss )
  {
    bossMonster = boss;
  }


  // Handlers

	public override void OnStateFlagChanged( string stateFlag, int val )
	{
		// These are two separate ifs, so each flag name is matched independently.
		if( stateFlag == "ChristopherTrap" ){
			StartCoroutine( DoEvent1() );
		}
		
		if( stateFlag == "Event_ChristopherTrap_Activated" ){
		  // The actor takes both its position and its rotation from the spawn spot transform.
		  christopherTrap 	                = (GameObject) Instantiate( christopherTemplate, christopherSpawnSpot.position, christopherSpawnSpot.rotation ); 
		}
	}

    				

  
	private IEnumerator DoEvent1()
	{		    
		// Looked up at the start; its AudioSource plays the fight music later on.
		GameObject mainCamera = GameObject.Find( "Main Camera" );
    
    
    GameState.instance.saveAllowed--;
		
		MyGUI.instance.SetMessageText( "Hi Susan. You look good!",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Is that really you, Chris?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Kind of. I'm projected into your consciousness. You know how I always joked that you were psychic?",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Yeah?", 1.5f );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Turns out I wasn't joking. Which means there's a way you can help me come back!",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "... You've lost me. I'm psychic?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Yeah! You have tons of latent power. I can open up your mind to all your possibilities.\n\nYou just need to find a knife and shed a drop of blood onto my grave.",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Uh huh. Sounds like... what, a magic spell, right?" );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Yes. To augment your powers.\n\nSo you can bring me back!",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Mmmhmm. I see." );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "You seem hesitant. I don't understand.",
			-1, "boyfriend", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Well, it's just that you're not my husband.\n\nHe would have called me by my pet name. And the real Christopher hates being called 'Chris', and he would make a face whenever I called him that.\n\nYou're a fake." );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Well, you can't blame me for trying.",
			-1, "skeletonmage", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Sure I can." );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
    // Yielding on Transition lets the lackeys spawn only after the transformation has finished.
    BecomeAMonster becomeAMonster = christopherTrap.GetComponent<BecomeAMonster>();
    yield return becomeAMonster.StartCoroutine( becomeAMonster.Transition() );
		
		
		
		
		// Calculate how many lackeys we are spawning
		int nLackeys                            = 0;
    // Two passes over the parent's direct children: the first counts those named "LackeySpawnSpot"
    // and the second fills an array of exactly that size. With 3 such spots, the array holds 3
    // lackeys.
    foreach (Transform child in transform.parent)
		{
      if(child.gameObject.name == "LackeySpawnSpot"){
        nLackeys++;
      }
    }
		GameObject[]  lackeys                   = new GameObject[ nLackeys ];		
		int         idx                         = 0;
		foreach (Transform child in transform.parent)
		{
      if(child.gameObject.name == "LackeySpawnSpot"){
		    lackeys[idx++]                      = (GameObject) Instantiate( lackeyTemplate, child.transform.position, child.transform.rotation ); 
		  }
    }   
    
    
    AudioSource music = mainCamera.GetComponent<AudioSource>();
		music.clip        = bgm; 
		music.loop        = true; 
		music.volume      = 1.0f; 
		music.Play(); 
    
    
    MyGUI.instance.SetMessageText( "I'll just shed your blood on the grave myself!",
			-1, "skeletonmage", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		MyGUI.instance.SetMessageText( "Let's see if you like holy water." );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		
		
		
		// Wait for player to destroy the lackeys
		bool            bossAlive       = true;
		// timeSpent is advanced only by the 0.25 second steps in the polling loop below.
		float           timeSpent       = 0f;
		bool            diedEarly       = false;
		
		do { 
		  bool            anyAlive        = true;  
		    
		  // anyAlive and bossAlive are reset on each pass and recomputed. The inner loop ends only
		  // when no lackey is still living and the boss is null or dead.
		  while( anyAlive ) {
		  
        anyAlive                        = false;
        bossAlive                       = false;
		  
		    yield return new WaitForSeconds( 0.25f );
		    timeSpent                   += 0.25f;
		  
		    // wait for lackeys to die
		    foreach( GameObject lackey in lackeys ) {
		      // A destroyed lackey compares equal to null and counts as gone, just like a dead
		      // one.
		      if( lackey != null && ! lackey.GetComponent<Monster>().IsDead() ) {
		        anyAlive                    = true;
		        break;
		      }
		    }
		      
		    if( bossMonster != null && ! bossMonster.GetComponent<Monster>().IsDead() ) {
		      anyAlive                    = true;
		      bossAlive                   = true;
		    }
		    
		    // Hero death does not exit the loop. It stops the music at once and sets diedEarly, so
		    // the fade below is skipped.
		    if( Hero.instance.IsDead() ) {
		    	diedEarly									= true;
		    	    
	    	  music.Stop();
					music.volume = 1f;
		    }
		  }        
		}while( timeSpent < 30 && bossAlive );
		
		
		

    // fade out music
    if( !diedEarly ){
			// Same one-second fade as the chase event: volume drops by fixedDeltaTime on each
			// physics step, starting from 1.
			float sec = 1;
			while( sec > 0 ){
			  yield return new WaitForFixedUpdate();
			  sec -= Time.fixedDeltaTime;
			
			  music.volume -= Time.fixedDeltaTime;
			}
    
			// Volume is restored to 1 after stopping, so the next user of the camera's AudioSource
			// starts at full volume.
			music.Stop();
			music.volume = 1f;		
    }
    
		
		
		MyGUI.instance.SetMessageText( "Fool! We aren't the enemy here! Can't you tell that Destriel is coming? And you are to blame!",
			-1, "skeletonmage", false );
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );
		
		 
		MyGUI.instance.SetMessageText( "Okay. First, you melt in holy water, so you can give up the holier-than-thou act, because you are LITERALLY unholy. Second, I...\n\nDamn, he melted before I finished. Rude!");
		do {
		  yield return new WaitForFixedUpdate();
		}while( MyGUI.instance.IsMessaging() );		
		
		
		
		
		// Wrap everything up
		GameState.instance.SetStateFlag( "Event_ChristopherTrap_Complete", 1 );		
		
		// The complete flag set just above also stops OnTriggerEnter from replaying the intro.
		// This increment then undoes the decrement made at the start of DoEvent1.
		GameState.instance.saveAllowed++;
	  GameState.instance.AutoSave();
	}
	
	
}
