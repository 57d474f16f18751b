/*
 * A one-time chase sequence, started when the hero first enters this trigger. EngageEvent blocks
 * saving and input, cuts to an event camera with looping music, and spawns one monster per spawn
 * spot. It then gives control back and polls until the hero reaches the end, the failsafe runs
 * out, or the hero's health drops to 20 or less. Surviving monsters are then sent off, and one of
 * them is shown on the event camera. The closing lines play before saving is re-allowed and an
 * autosave runs. Every decrement of saveAllowed and controlsEnabled is matched by an increment
 * later in the same coroutine.
 */
using UnityEngine;
using System.Collections;

public class EventRegion_Spiderbeast : MonoBehaviour
{
	/// <summary>
	/// Set from outside by EventRegion_Spiderbeast_End when the hero enters its trigger; it is one
	/// of the three exits from the wait loop in EngageEvent.
	/// </summary>
	public bool					heroGotToEnd;
	
	public GameObject[]     spawnSpots;
	public GameObject       monsterTemplate;
	public GameObject[]     waypoints;
	public GameObject		  eventCamera;
	
	public AudioClip		bgm;
	
	
	
	
	
	
	/// <summary>
	/// The Camera and the AudioListener are switched together, so the active listener always
	/// follows the active view.
	/// </summary>
	private void switchCameras( GameObject mainCamera, GameObject eventCamera, bool useMainCamera )
	{
		mainCamera.GetComponent<Camera>().enabled                   = useMainCamera;
		mainCamera.GetComponent<AudioListener>().enabled            = useMainCamera;
		eventCamera.GetComponent<Camera>().enabled                  = ! useMainCamera;
		eventCamera.GetComponent<AudioListener>().enabled           = ! useMainCamera;
	}
	
	
	
	
	
	// Main Event
	protected IEnumerator EngageEvent()
	{
		// Lock game for experience
		GameState.instance.saveAllowed--;
	  // controlsEnabled is a counter rather than a bool, so this decrement must be paired with
	  // exactly one increment; here that increment is the one before the chase starts.
	  InputDrive.instance.controlsEnabled--;
		
		MyGUI.instance.SetMessageText( "Wait... what the heck was that noise behind me?" );
		// Waiting on the StandStill coroutine holds the hero for one second before the camera cut.
		yield return StartCoroutine( Hero.instance.StandStill( 1f ) );
     
		GameObject mainCamera = GameObject.Find( "Main Camera" );
		switchCameras( mainCamera, eventCamera, false );  
		
		// The music plays from the main camera's AudioSource. The end of this coroutine stops that
		// source and resets its volume on every path.
		AudioSource music = mainCamera.GetComponent<AudioSource>();
		music.clip = bgm; 
		music.loop = true; 
		music.volume = 1f; 
		music.Play();              		
		
		
		// Create Monsters
		GameObject [] createdMonsters = new GameObject[ spawnSpots.Length ];   
		// createdMonsters has the same indices as spawnSpots. createdMonsters[0] is read below, so
		// at least one spawn spot must be assigned.
		for( int loop = 0; loop < spawnSpots.Length; loop++ )
		{
		  GameObject newMonster = (GameObject) Instantiate( monsterTemplate, spawnSpots[loop].transform.position, spawnSpots[loop].transform.rotation );
		  Monster monster       = newMonster.GetComponent<Monster>();		   
		  monster.waypoints     = waypoints;
		  monster.timeBetweenAttacks	    = 1.50f;
		  monster.initialRunDuration        = 15f;
			monster.runSpeed                  = 20f;
			monster.moveSpeed                 = 10f;
			monster.attackRange               = 2.2f;
			
      // The first monster gets its own comma-separated startup animation list; every other monster
      // shares the second list.
      if( loop == 0 ){
		    monster.startupAnimations     = "crawl_standup,jump_static,attack2";
		  }
		  else{
        monster.startupAnimations     = "crawl_standup,attack,jump_static,jump_static";
		  }
      createdMonsters[loop]             = newMonster;		     
		}
		
    // wait a little
    yield return new WaitForSeconds(1.0f);
    
    
    // Monster Snarls / Hero Reacts	
    createdMonsters[0].GetComponent<SoundPlayer>().playAttack1(createdMonsters[0].audio);
    
    // Three seconds of snarl on the event camera before control returns to the player.
    yield return new WaitForSeconds(3.0f);
     
     
    switchCameras( mainCamera, eventCamera, true ); 
	  InputDrive.instance.controlsEnabled++;
    MyGUI.instance.SetMessageText( "Oh crap! They're behind me. I've got to run to the cemetery!" ); 
    // The do-while yields at least one physics step before polling, so the chase hints only start
    // after this message has finished.
    do {
      yield return new WaitForFixedUpdate();
    }while( MyGUI.instance.IsMessaging() );
    
    
    
       
    // wait for Hero to reach end
    float failsafe  = 30f;
    // The failsafe counts down 0.25 per step, so the loop runs at most 30 / 0.25 = 120 checks,
    // which is about 30 seconds.
    while( ! heroGotToEnd && failsafe > 0 && Hero.instance.curHealth > 20  )
    {
      yield return new WaitForSeconds(0.25f);
      failsafe -= 0.25f;
      
      
      // At full stamina the hint is a run prompt, and at zero stamina it is a release prompt.
      // Otherwise the hint is cleared. The key names differ on the OSX web player.
      if( Hero.instance.curStamina == Hero.instance.maxStamina ){
        if( Application.platform == RuntimePlatform.OSXWebPlayer ){
          MyGUI.instance.SetHintText( "Press Z or '/' To Run!" );
        }
        else{
          MyGUI.instance.SetHintText( "Press SHIFT To Run!" );
        }
      }
      else if( Hero.instance.curStamina == 0 ){
        if( Application.platform == RuntimePlatform.OSXWebPlayer ){
          MyGUI.instance.SetHintText( "Let go of Z and '/' To Recharge Stamina!" );
        }
        else{
          MyGUI.instance.SetHintText( "Let go of SHIFT to Recharge Stamina!" );
        }
      }
      else{
        MyGUI.instance.SetHintText( null );
      }
    }
    // Clears any hint the last loop pass may have left on screen.
    MyGUI.instance.SetHintText( null );
    
    
    
    // retreat all monsters (if Hero couldn't exit the room)
    GameObject oneOfTheRemainingLivingMonsters = null;
    // Monsters destroyed during the chase compare equal to null under Unity's object equality, so
    // they are skipped. The first living monster is kept for the closing camera shot.
    for( int loop = 0; loop < createdMonsters.Length; loop++ )
    {
      if( createdMonsters[loop] != null ){
        
        if( oneOfTheRemainingLivingMonsters == null ){
          oneOfTheRemainingLivingMonsters = createdMonsters[loop];
          CharacterController cc = oneOfTheRemainingLivingMonsters.GetComponent<CharacterController>();
          cc.Move( new Vector3(0,-50,0) );
        }
        else{      
          Monster monster = createdMonsters[loop].GetComponent<Monster>();
          CharacterController cc = monster.GetComponent<CharacterController>();
          cc.Move( new Vector3(0,-50,0) );
          // Started on the monster's own MonoBehaviour and not awaited, so these monsters leave in
          // parallel while this coroutine continues.
          monster.StartCoroutine( monster.DoHackParticlesWithDeathSequence("jump_static,jump_static,idle,!crawl") );
        }
      }
    }
          
    // aftermath
    if( oneOfTheRemainingLivingMonsters != null ){	    
	    // Input is locked again only when a monster remains to be shown; the matching increment is
	    // the one at the end of this branch.
	    InputDrive.instance.controlsEnabled--;
	    
	    // Not awaited, so the camera moves to the monster immediately while the hero stands still
	    // for 3 seconds.
	    Hero.instance.StartCoroutine( Hero.instance.StandStill( 3f ) );  
	    
	    MyGUI.instance.SetMessageText( "Wait..." );
	    
	    // The camera is placed 2 units above the monster and 5 units along +z from it, then turned
	    // to look at it.
	    eventCamera.transform.position                    = oneOfTheRemainingLivingMonsters.transform.position + new Vector3( 0f, 2f, 5f );
      eventCamera.transform.LookAt( oneOfTheRemainingLivingMonsters.transform );
      switchCameras( mainCamera, eventCamera, false ); 
      
      Monster monster  = oneOfTheRemainingLivingMonsters.GetComponent<Monster>();  
      
      monster.DoHackParticlesStart();
      // Yielding on the monster's coroutine waits for the whole death sequence. The particle start
      // and end calls bracket it.
      yield return monster.StartCoroutine( monster.PerformDeathSequence("jump_static,attack2,!crawl") );
      monster.DoHackParticlesEnd();      
            
      MyGUI.instance.SetMessageText( "They're leaving!" );
      
      // fade out sound
      float sec = 1;
      // Volume drops by fixedDeltaTime on each physics step, so it falls from 1 to about 0 in one
      // second; at a 0.02 step that takes 50 steps.
      while( sec > 0 ){
        yield return new WaitForFixedUpdate();
        sec -= Time.fixedDeltaTime;
        
        music.volume -= Time.fixedDeltaTime;
      }
      
      yield return new WaitForSeconds( 2.0f );

      switchCameras( mainCamera, eventCamera, true );      
      InputDrive.instance.controlsEnabled++;
    } 
     
    // Stopping the source and restoring volume 1 also covers the path where no monster survived,
    // so the camera's AudioSource is left at full volume.
    music.Stop();
    music.volume = 1f;
    
    yield return new WaitForSeconds( 1.2f );
    MyGUI.instance.SetMessageText( "... well, that was... " );
    
    // Each line waits until the previous message has finished before the next one is set.
    do {
      yield return new WaitForFixedUpdate();
    }while( MyGUI.instance.IsMessaging() );
    MyGUI.instance.SetMessageText( "What the HELL WAS THAT!?" );
    
     
    do {
      yield return new WaitForFixedUpdate();
    }while( MyGUI.instance.IsMessaging() );
    
    MyGUI.instance.ClearMessageText();
    
    // This undoes the decrement from the start of the event before the autosave is requested.
    GameState.instance.saveAllowed++;
	  GameState.instance.AutoSave();
	        
	}

	
	
	
	
	// Handle collider triggers
	private void OnTriggerEnter(Collider byWho)
	{
		// The state flag makes the event run at most once, and it is set before the coroutine
		// starts. Only the hero starts it.
		if( ! GameState.instance.IsState( "Event_Spiderbeast" ) && byWho.gameObject == Hero.instance.gameObject )
		{
			GameState.instance.SetStateFlag( "Event_Spiderbeast", 1 );          
			StartCoroutine( EngageEvent() );
		}
	}
}
