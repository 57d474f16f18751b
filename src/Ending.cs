using UnityEngine;
using System.Collections;

/////////////////////////////////
// Ending Scene Script
//

public class Ending : MonoBehaviour
{
	public GameObject   deadGuy;
	public GameObject   girl;
	public GameObject   hero;
	public GameObject   lamp;								// is lit by Hero in certain points, gets enabled at the last second
	
	/// <summary>
	/// Compared against Color.clear in OnGUI, so the full-screen fill is skipped until a fade gives
	/// it alpha.
	/// </summary>
	private Color       	overlayColor = Color.clear;     //  will fade in during story events.  Clear by default (transparent)
	private string      	fullStoryText;	
	private string      	curStoryText;    
	private float       	storyTimer;                     // will control how quickly story text is revealed
	private Rect        	storyRect;						// area to draw the story text in
	private GUIStyle        loadingLabelStyle;
	
	public Font         	storyFont;						// big fancy font, for dialogue
	public Font         	smallStoryFont;					// for bigger dialogue-boxes with smaller text
	private GUIStyle    	style;                          // style to draw it in.  Defined in Start.
	private bool        	legiblizeStoryText;             // whether to write a white background behind the story text or not
	private Daltavik				daltavik;
	
	
	/// <summary>
	/// Runs as a coroutine so the Playtomic game-var load can be awaited. The cinematic is started
	/// first, so the story plays while the load is still pending.
	/// </summary>
	IEnumerator Start()
	{						
  	style 				= new GUIStyle();
		style.font 			= storyFont; 
		style.normal.textColor = new Color( 0.2f, 0.2f, 0.2f); 
		style.alignment		= TextAnchor.MiddleLeft;
			
    loadingLabelStyle       = new GUIStyle();
    loadingLabelStyle.normal.textColor = new Color(0f, 0f, 0f, 0.7f);
     
    GameObject go = GameObject.Find("Daltavik");
    if( go != null ){
		  daltavik = go.GetComponent<Daltavik>();
    }
    
    
		// Text Cinematic
    StartCoroutine( "EngageEvent" );
    
    Playtomic.Initialise( 0, "YOUR_PLAYTOMIC_GUID" );

    // The vars are loaded once and kept in a static store. If the load has not finished by the
    // final caption, the server text is simply left out.
    if( PlaytomicGameVarStorage.vars == null ){
        yield return StartCoroutine( Playtomic.GameVars.Load() );
        PlaytomicGameVarStorage.vars = Playtomic.GameVars.GetResponse("Load").Data;
    }		
	}
	
	
	
	
	
	
	private void OnGUI()
	{
		if( overlayColor != Color.clear ){
			// black out the background if a story event is happening
			EUtils.fillRect( new Rect( 0,0, Screen.width, Screen.height ), overlayColor );
		}		

		DrawStoryText();
		
		if( daltavik && daltavik.IsLogoBeingDrawn() ){
		  daltavik.DrawLogo();
		}
	}
	
	
	
	
	
	// sets text to be revealed letter by letter
	// offset (1-5) decides vertical start for the text.
	protected void SetStoryText( string text )
	{
		// Offset is in fifths of the screen height, so 1.0 puts the top of the text one fifth of
		// the way down.
		SetStoryText( text, 1.0f );
	}
	protected void SetStoryText( string text, float offset )
	{
		fullStoryText               = text;
		curStoryText                = string.Empty;
		storyTimer                  = Time.time;
		// The rect is sized to the whole string up front, so the text does not shift while letters
		// are revealed one by one.
		Vector2 size                = style.CalcSize( new GUIContent( fullStoryText ) );
		storyRect                   = new Rect( (Screen.width - size.x) / 2,
		((Screen.height) / 5f ) * offset, 
		size.x, size.y );
	}
  // Offset Y and X Position, top left position will be choosen
	protected void SetStoryText( string text, float offsetY, float offsetX)
	{
		fullStoryText               = text;
    curStoryText                = string.Empty;
		storyTimer                  = Time.time;
		Vector2 size                = style.CalcSize( new GUIContent( fullStoryText ) );
		// Both offsets are in fifths. X uses fifths of the leftover width, e.g. a 1000px screen
		// with 400px of text and offsetX 2.5 gives x = 600/5*2.5 = 300, which centres the text.
		storyRect                   = new Rect( 
		((Screen.width - size.x) / 5 ) * offsetX, 
		( (Screen.height) / 5f ) * offsetY, 
		size.x, 
		size.y );
	}	
	
	
	
	
	
	// called from within OnGUI
	private void DrawStoryText()
	{
		// Nothing is drawn until SetStoryText has run at least once.
		if( fullStoryText == null )
		{
			return;            
		}
		// At most one character is revealed per OnGUI call once 25ms have passed. This caps the
		// reveal at about 40 characters per second, and slower when the frame rate is low.
		if( (Time.time - storyTimer) > .025f && curStoryText.Length < fullStoryText.Length )
		{
			storyTimer                      = Time.time;
			curStoryText                    = fullStoryText.Substring( 0, curStoryText.Length + 1 );
		}
		
		// The backing box is sized to the revealed text, so it grows along with the letters.
		if( legiblizeStoryText ){
			// fade in a white box that gets fuller as text gets displayed
			EUtils.fillRect( 
              new Rect( 	
                  storyRect.x, 
			            storyRect.y, 
			            style.CalcSize( new GUIContent( curStoryText ) ).x, 
			            storyRect.height
			        ), 
			        new Color( 1, 1, 1, 0.4f ) );
		}
		
		GUI.Label( storyRect, curStoryText, style );
	}
	
	
	
	
	
	// Main Event Logic, called from within Start()
	//# (because this is a straight up set-piece, this event doesn't outsource to multiple functions -- apologies for length/complexity of code)
	IEnumerator EngageEvent()
	{
		legiblizeStoryText = true;
		
		SetStoryText( "251 years ago, to the day...", 1.0f, 2.5f );
		yield return new WaitForSeconds( 5f );
		// The font changes only after the first caption is measured. Every later SetStoryText call
		// measures with the small font.
		style.font = smallStoryFont;
		style.normal.textColor = Color.black;
		
		SetStoryText( " I have a confession to make, my love. ", 4, 4 );
		yield return new WaitForSeconds( 5f );
		
		SetStoryText( " Our soup was made with poisoned mushrooms. ", 4, 4 );
		deadGuy.animation.Play("die");
		yield return new WaitForSeconds( 5f );
		
		SetStoryText( " Don't worry, I'll soon follow you.\nI'm a witch, you see. So I knew. ", 4,4);
		yield return new WaitForSeconds( 5f );
		
		SetStoryText( " I knew what you did to Mr. Stevens...\nI couldn't let you live after that.\nBetter to kill you myself than to let you hang... ",4,4);    		
		yield return new WaitForSeconds( 5f );
		
		girl.animation.Play("die");
		yield return new WaitForSeconds( 5f );
			    		  
    // An empty string, not null, keeps DrawStoryText running but draws nothing.
    SetStoryText( string.Empty );
    yield return new WaitForSeconds( 2f );
     
    lamp.SetActiveRecursively(true);
    yield return new WaitForSeconds( 1.5f );
    lamp.SetActiveRecursively(false);
    yield return new WaitForSeconds( 0.3f );
    lamp.SetActiveRecursively(true); 
    yield return new WaitForSeconds( 0.7f );
    lamp.SetActiveRecursively(false);
    hero.animation.Play("walk");
    
    // Walks for about 2 seconds of real time, whatever the frame rate, because deltaTime is
    // subtracted each frame.
    float time = 2.0f;
    while( time > 0f )
    {      
      yield return new WaitForEndOfFrame();    
      time -= Time.deltaTime;
      hero.GetComponent< CharacterController>().SimpleMove( new Vector3( 1f,0f,0f ) );
    }
    
    hero.transform.Rotate( new Vector3(0f,0f,40f));
    hero.animation.Play("idle");
    
    SetStoryText( "... what the... ", 3, 3 );
    yield return new WaitForSeconds( 3f );
        
    SetStoryText( "Okay, where am I,\nand why are clones of me and Christopher\nwrithing in agony on the ground?", 3, 4 );
    yield return new WaitForSeconds( 7f );
    
    // fade to white
    float fadeOut = 0f;
    // Alpha rises by deltaTime each frame, so the fade to white takes about one second.
    while( fadeOut < 1.0f )
    {
		  yield return new WaitForEndOfFrame();
  		fadeOut += Time.deltaTime;
  		overlayColor = new Color( 1, 1, 1, fadeOut );    	
    }
    
    
    // Calculate Gameplay Points
    int gamePoints = PlayerPrefs.GetInt("PreviewHeroPointsEarned");
    int secrets     = 0;
    if( PlayerPrefs.GetInt( "PreviewSecret1" ) > 0 ){ secrets += 1; }
    if( PlayerPrefs.GetInt( "PreviewSecret2" ) > 0 ){ secrets += 1; }
    if( PlayerPrefs.GetInt( "PreviewSecret3" ) > 0 ){ secrets += 1; }
    if( PlayerPrefs.GetInt( "PreviewSecret4" ) > 0 ){ secrets += 1; }
    if( PlayerPrefs.GetInt( "PreviewSecret5" ) > 0 ){ secrets += 1; }
    int spoons = PlayerPrefs.GetInt( "PreviewSpoonsFound" );
    
    // The font goes back to the big one and is centred before the summary is measured.
    style.font = storyFont;
    style.alignment = TextAnchor.MiddleCenter;
    
		string storyText = "To Be Continued!\nThank You for Playing\nPart 1 of\nThe Curse of Plum Mountain!\n\nScore: "+gamePoints+"/13  Secrets: "+secrets+"/5  Spoons: "+spoons+"/10";
    // The extra server line is added only when the key exists and holds more than whitespace.
    if( PlaytomicGameVarStorage.vars != null && PlaytomicGameVarStorage.vars.ContainsKey("GameOverText") && ! PlaytomicGameVarStorage.vars["GameOverText"].Trim().Equals( string.Empty ) )
    {
        storyText += "\n\n" + PlaytomicGameVarStorage.vars["GameOverText"];
    }
    
		SetStoryText( storyText );
    
     
    // begin the logo splash
    if( daltavik ){
      daltavik.BeginLogo();
    }
    
  }
}
