using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	// timing for animation---intro logos till the button appears, 
	//  from baout time 3 to 5 we rotate the camera and stuff, then
	//  geerally by 5 onwards we're on the plum mountain title screen
	private const float INTROSFX_TIME = 0.0f; // wait this long, then play Intro sfx
	/// <summary>
	/// Buttons appear before the camera finishes rising, so the menu is clickable during the last
	/// part of the move.
	/// </summary>
	private const float BUTTONAPPEAR_TIME = 3.5f; // how long til the buttons appear
	private const float MOVE_TIME = 5.0f; // by this time camera is at final position
	/// <summary>
	/// Start lowers the camera by this much and Update eases it back up by the same amount, ending
	/// where it was placed in the scene.
	/// </summary>
	private const float MOVE_HEIGHT = 10f;

	public Font titleFont;
	public Texture2D mylogo;
	public GUISkin skin;
	private GUIStyle style;
	
	private bool hasSavedGame = false;
	private float timeStartedLoading = 0f;
	private float timeElapsed = 0.0f;
	private Vector3 cameraStart;
	
	public GameObject mainCamera;
	public GameObject tree1;
	public GameObject tree2;
	public AudioClip introSfx;
	public AudioClip clickSfx;
	private Daltavik daltavik;

	// Use this for initialization
	void Start () {

		// set styles
		style = new GUIStyle();
		style.font = titleFont;
		style.normal.textColor = new Color(0.8f, 0.8f, 0.8f);
		style.alignment = TextAnchor.MiddleLeft;
		
		// put camera and trees and stuff back where they 
		//  belong, for the animation
		mainCamera.transform.Translate(0, -MOVE_HEIGHT, 0); // note this is local which is fine
		// Captured after the drop, so the ease runs from this height to this height plus
		// MOVE_HEIGHT.
		cameraStart = mainCamera.transform.position;

		// do we have the 'continue' option?
		hasSavedGame = PlayerPrefs.HasKey("SaveGame~1~1");
		
		// get daltavik thing
		GameObject obj = GameObject.Find("Daltavik");
		if (obj != null)
		{
			daltavik = obj.GetComponent<Daltavik>();
			daltavik.BeginLogo();
		}
	}
	
	void Update() {

		// Clearing introSfx afterwards makes this fire once; with a zero delay it plays on the
		// second frame, once timeElapsed has grown.
		if (timeElapsed > INTROSFX_TIME && introSfx != null)
		{ 
			audio.clip = introSfx;
			audio.Play();
			introSfx = null;
		}
	
		// Once timeElapsed reaches MOVE_TIME it stops growing, which also keeps the buttons shown
		// for good.
		if (timeElapsed < MOVE_TIME)
		{
			timeElapsed += Time.deltaTime;
			// timeElapsed can pass MOVE_TIME by up to one frame, so the last position may slightly
			// overshoot the top.
			double y = ease(timeElapsed, cameraStart.y, MOVE_HEIGHT, MOVE_TIME);
			mainCamera.transform.position = new Vector3(cameraStart.x, (float)y, cameraStart.z);
	
		}
	}
	
	void OnGUI() {
		GUI.skin = skin;
		// Logo drawn at a quarter of its texture size, 20 pixels in from the bottom right corner.
		GUI.DrawTexture(new Rect(Screen.width - 20 - mylogo.width/4, Screen.height - 20 - mylogo.height/4, mylogo.width/4, mylogo.height/4), mylogo);
		if (daltavik != null) { daltavik.DrawLogo(); }
		
		// title
		float w = Screen.width, h = Screen.height;
		string title = "The Curse of Plum Mountain";
		Vector2 titleSize = style.CalcSize(new GUIContent(title));
		// Title sits one fifth of the way down the screen, centred across.
		Rect titlePos = new Rect((w - titleSize.x)/2, (h) / 5 * (1), titleSize.x, titleSize.y); 
		GUI.Label(titlePos, title, style);
		
		Rect startButtonPos = new Rect(titlePos.x, titlePos.yMax + 20, titlePos.width, 40f);
		GUILayout.BeginArea(startButtonPos);
		GUILayout.BeginHorizontal();
		// Zero means no load has begun; once set, the buttons are replaced by the loading label so
		// a second click cannot start another load.
		if (timeStartedLoading == 0 && timeElapsed > BUTTONAPPEAR_TIME)
		{
			if (GUILayout.Button("New Game", skin.GetStyle("niceButton3"))) {
				if (daltavik) { daltavik.EndLogo(); } 
				
				Playtomic.Log.Play();
				
				// Both buttons load the same level; this value is what tells it whether to restore
				// the save.
				PlayerPrefs.SetInt("Continue", 0);
				timeStartedLoading = Time.timeSinceLevelLoad;
				StartCoroutine(AnimateAndLoad("P1"));
			}
			// check if file exists
			if (hasSavedGame)
			{
				if (GUILayout.Button("Continue", skin.GetStyle("niceButton3")))
				{
					if (daltavik) { daltavik.EndLogo(); } 
					
					Playtomic.Log.Play();
					
					PlayerPrefs.SetInt("Continue", 1);
					timeStartedLoading = Time.timeSinceLevelLoad;
					StartCoroutine(AnimateAndLoad("P1"));
				}
			} else
			{
				GUILayout.Box("Continue", skin.GetStyle("niceButton3Disabled"));
			}
			// 'more games' button
			// check if there's a daltavik object, because this level might be loaded when not loading from preloader
			if (GUILayout.Button("More Games", skin.GetStyle("niceButton3")))
			{
				if (daltavik) { daltavik.OpenURL(); } 
			}
		} else if (timeStartedLoading > 0)
		{
			GUILayout.FlexibleSpace();
			GUILayout.Label("Loading...");
			GUILayout.FlexibleSpace();
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	IEnumerator AnimateAndLoad(string levelToLoad) {
	
		if (clickSfx != null) {
			audio.clip = clickSfx;
			audio.Play();
		}
	
		// Re-read because the intro rise may have been cut short by an early click, which also
		// ends that rise.
		cameraStart = mainCamera.transform.position;
		timeElapsed = MOVE_TIME;
		float elapsedTime = 0;
		float animationTime = 1f;
		while (elapsedTime < animationTime) {
			yield return new WaitForFixedUpdate();
			elapsedTime += Time.fixedDeltaTime;
			
			float delta = (float)ease(elapsedTime, 0, MOVE_HEIGHT/2, animationTime);
			// Resetting to the start each step and translating by the eased total avoids adding up
			// per-step movement.
			mainCamera.transform.position = cameraStart; // hopefully preserves xyz
			// Moves along the camera's own forward axis, up to half of MOVE_HEIGHT over one
			// second.
			mainCamera.transform.Translate(new Vector3(0, 0, delta), mainCamera.transform);
		}

		if (daltavik) { daltavik.EndLogo(); } 
		// Polls every 0.2 seconds until the streamed level is available, so loading never starts
		// on a missing level.
		while (!Application.CanStreamedLevelBeLoaded(levelToLoad)) { yield return new WaitForSeconds(0.2f); }
		Application.LoadLevel(levelToLoad);
	}
	
	/// <summary>
	/// t is elapsed time, b the start, c the total change, d the duration. With b=0, c=10, d=5 and
	/// t=2.5, it returns 7.5, three quarters of the way at half the time.
	/// </summary>
	static double ease(double t, double b, double c, double d) {
	    // quadratic ease out
	    t /= d;
	    return -c * t * (t - 2) + b;
	}
}
