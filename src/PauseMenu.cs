/*
 * Runs the pause screen and the player options. Escape in LateUpdate, a loss of application focus
 * or the IsGamePaused setter calls PauseGame, which saves and zeroes the time scale, pauses audio,
 * enables the camera's grayscale filter and opens the Main page. Paused state is read only from
 * currentPage, so UnPauseGame restores the saved time scale and sets the page back to None. While
 * paused, OnGUI draws a centred 400x400 area whose toolbar and Help buttons switch between the
 * options, credits, help, hardware and un-stuck pages. The options write to audio volume, the FPS
 * display, message timing on MyGUI.instance and the quality level, and Save and Load store them
 * through GameState.instance.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the latest instance; PowerupGUI reads it to check IsGamePaused.
	/// </summary>
	public static PauseMenu instance;

	public GUISkin skin;
	/// <summary>
	/// Found on the main camera in Start and may be null, so every use is guarded.
	/// </summary>
	GrayscaleEffect pauseFilter;

	public GameObject FPS;

	/// <summary>
	/// Either of these two flags makes IsLegal return true, and ShowDevice shows both in its
	/// version label.
	/// </summary>
	public bool IsTestMode = false;
	public bool IsViralMode = true;

	public string version = "1.0";
	public string url = "unity.html";
	public string[] credits = new string[]
	{ 
	 "Bluefin Studio is:",
	 "Alex Sample and",
	 "Jordan Example",
	 "http://www.bluefinstudio.example",
	 "",
	 "All models, textures, and audio were licensed or created in-house.",
	 "Special thanks to Tessellator of http://www.tessellator3d.example/ for his awesome free spider-thing model!"
	};
	
	/// <summary>
	/// Toolbar indices 0, 1 and 2 map to the Main, Credits and Help pages in OnGUI.
	/// </summary>
	string[] toolbarstrings = new string[] { "Options", "Credits", "Help" };

	Daltavik daltavik;

	bool hasInited = false;
	
	void Awake()
	{
		instance = this;
		// Time.timeScale is global, so a zero left by an earlier pause is reset when this object
		// wakes.
		Time.timeScale = 1.0f;
		// Keeps the player running without focus; OnApplicationFocus then pauses the game itself.
		Application.runInBackground = true;
	}
	
	void Start()
	{
		pauseFilter = Camera.main.GetComponent<GrayscaleEffect>();

		GameObject daltavikGO = GameObject.Find ("Daltavik");
		if (daltavikGO != null)
		{
			daltavik = daltavikGO.GetComponent <Daltavik>();
		}

		// Lets OnApplicationFocus tell an early focus event apart from a real loss of focus. An
		// early event must not pause before Start has looked up the filter and Daltavik.
		hasInited = true;
	}

	static bool IsBrowser()
	{
		return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer;
	}

	void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (IsGamePaused)
				UnPauseGame();
			else
				PauseGame();
		}
	}
	
	/// <summary>
	/// Restored by UnPauseGame, so a pause taken while PowerupGUI holds the scale at 0 resumes at
	/// 0.
	/// </summary>
	float savedTimeScale;
	
	/// <summary>
	/// None means not paused. Diagnostics and Suicide are reached only through buttons on the Help
	/// page, not through the toolbar.
	/// </summary>
	enum Page
	{
		None,
		Main,
		Credits,
		Help,
		Diagnostics,
		Suicide
	}
	Page currentPage = Page.None;
	
	/// <summary>
	/// The page changes only when this index changes, so after Help opens Diagnostics, clicking
	/// Help again leaves the index at 2 and the Diagnostics page stays shown.
	/// </summary>
	int toolbarInt = 0;

	/// <summary>
	/// Each speed preset is a pair of values for MyGUI.instance (messageMinDuration,
	/// messageDurationMod); GetTextSpeed compares against the pairs to find the current preset.
	/// </summary>
	float slowTextMessageMinDuration = 5.0f;
	float slowTextMessageDurationMod = 0.2f;
	
	float mediumTextMessageMinDuration = 3.0f;
	float mediumTextMessageDurationMod = 0.1f;
	
	float fastTextMessageMinDuration = 2.5f;
	float fastTextMessageDurationMod = 0.07f;
	
	/// <summary>
	/// Wtf is 0 and means the MyGUI values match no preset; Save can store it and SetTextSpeed
	/// ignores it.
	/// </summary>
	enum TextSpeed
	{
		Wtf,
		Slow,
		Medium,
		Fast
	}
	
	void OnGUI()
	{
		ShowLegal();

		if (IsGamePaused)
		{
			// While paused the whole screen is reported to MyGUI as covered by GUI.
			MyGUI.CheckForMouseOverGUI(new Rect(0, 0, Screen.width, Screen.height));

			if (GUI.Button(new Rect(20, 20, 150, 30), "<< Back To Game"))
				UnPauseGame();
			
			// Every control between BeginPage and EndPage is laid out inside the centred area, so
			// the two calls must stay paired.
			BeginPage(400, 400);

			GUILayout.Label("The Curse of Plum Mountain", skin.GetStyle("PauseTitle"));
			
			int nuToolbarInt = GUILayout.Toolbar(toolbarInt, toolbarstrings);
			if (nuToolbarInt != toolbarInt)
			{
				toolbarInt = nuToolbarInt;
				switch (toolbarInt)
				{
				case 0:
					currentPage = Page.Main;
					break;
				case 1:
					currentPage = Page.Credits;
					break;
				case 2:
					currentPage = Page.Help;
					break;
				}
			}

			switch (currentPage)
			{
			case Page.Main:
				ShowMainPauseMenu();
				break;
			case Page.Credits:
				ShowCredits();
				break;
			case Page.Help:
				ShowHelp();
				break;
			case Page.Diagnostics:
				ShowDevice();
				break;
			case Page.Suicide:
				ShowSuicide();
				break;
			}
			
			EndPage();
			
			// Drawn after EndPage, so the logo is placed in screen coordinates and not inside the
			// page area.
			if (daltavik != null)
				daltavik.DrawLogo();
		}
	}
	
	/// <summary>
	/// Called every OnGUI pass, paused or not, so the message covers the game whenever IsLegal is
	/// false.
	/// </summary>
	void ShowLegal()
	{
		
		if (!IsLegal())
		{
			EUtils.fillRect(new Rect(0, 0, Screen.width, Screen.height), new Color(0,0,0));
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "ONLY PLAYABLE ON FLASHGAMELICENSE.COM. email licensing@bluefinstudio.example for licensing information!");
		}
	}

	/// <summary>
	/// Either mode flag returns true at once. Otherwise it is false only inside the browser player
	/// when the page URL contains neither of the two strings; a standalone build is always true.
	/// </summary>
	public bool IsLegal ()
	{
		if (IsTestMode || IsViralMode)
			return true;
		return !IsBrowser() || Application.absoluteURL.Contains("flashgamelicense.com") || Application.absoluteURL.Contains("bluefinstudio.example");
	}
	
	void ShowMainPauseMenu()
	{
		GUILayout.Space(10);
		GUILayout.Label ("Note: This game saves automatically!");

		GUILayout.Space(10);
		// The mute toggle sets the volume to 0 or 1 through IsGameMuted.
		IsGameMuted = GUILayout.Toggle(IsGameMuted, "Mute Audio");
		IsShowFPS = GUILayout.Toggle(IsShowFPS, "Show FPS Counter");
		// Reads and writes AutoDegrade on the FPS object's HUDFPS each frame, so FPS must be
		// assigned.
		FPS.GetComponent<HUDFPS>().AutoDegrade = GUILayout.Toggle(FPS.GetComponent<HUDFPS>().AutoDegrade, "Auto-Lower Graphics When Necessary");
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Text Speed:");
		TextSpeed ts = GetTextSpeed();
		TextSpeed nuTs = ts;
		// Radio pattern: each toggle returns true while its option is current, so nuTs changes
		// only when a different option is clicked. With Medium current, clicking Fast makes nuTs
		// Fast; clicking Medium again returns false and changes nothing.
		if (GUILayout.Toggle(ts == TextSpeed.Slow, "Slow"))
		{
			if (ts != TextSpeed.Slow)
				nuTs = TextSpeed.Slow;
		}
		if (GUILayout.Toggle(ts == TextSpeed.Medium, "Medium"))
		{
			if (ts != TextSpeed.Medium)
				nuTs = TextSpeed.Medium;
		}
		if (GUILayout.Toggle(ts == TextSpeed.Fast, "Fast"))
		{
			if (ts != TextSpeed.Fast)
				nuTs = TextSpeed.Fast;
		}
		GUILayout.EndHorizontal();
		
		if (nuTs != ts)
			SetTextSpeed(nuTs);
		
		GUILayout.Space(10);
		GUILayout.Label ("Graphics Quality:");
		// The scroll position passed in is a constant and the returned one is dropped, so this
		// view never scrolls.
		GUILayout.BeginScrollView(new Vector2(0,0));
		GUILayout.BeginHorizontal ();
		GUILayout.Space(32);
		GUILayout.BeginVertical ();

		// The same radio pattern as the text speed, over six quality levels.
		QualityLevel cur = QualitySettings.currentLevel;
		QualityLevel nu = QualitySettings.currentLevel;

		if (GUILayout.Toggle (cur == QualityLevel.Fastest, "Fastest"))
		{
			if (cur != QualityLevel.Fastest)
				nu = QualityLevel.Fastest;
		}
		if (GUILayout.Toggle (cur == QualityLevel.Fast, "Fast"))
		{
			if (cur != QualityLevel.Fast)
				nu = QualityLevel.Fast;
		}
		if (GUILayout.Toggle (cur == QualityLevel.Simple, "Simple"))
		{
			if (cur != QualityLevel.Simple)
				nu = QualityLevel.Simple;
		}
		if (GUILayout.Toggle (cur == QualityLevel.Good, "Good"))
		{
			if (cur != QualityLevel.Good)
				nu = QualityLevel.Good;
		}
		if (GUILayout.Toggle (cur == QualityLevel.Great, "Great"))
		{
			if (cur != QualityLevel.Great)
				nu = QualityLevel.Great;
		}
		if (GUILayout.Toggle (cur == QualityLevel.Best, "Best"))
		{
			if (cur != QualityLevel.Best)
				nu = QualityLevel.Best;
		}

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		GUILayout.EndScrollView();

		if (nu != cur)
		{
			QualitySettings.currentLevel = nu;
			// After a real change, notifies the hero's PreferencesConfigurator so it can toggle
			// the blob shadow projector for the new level.
			Hero.instance.GetComponent <PreferencesConfigurator>().OnPreferencesChanged();
		}
	}
	
	void ShowCredits()
	{
		GUILayout.Space(10);
		foreach (string s in credits)
		{
			GUILayout.Label (s);
		}
	}
	
	void ShowHelp()
	{
		GUILayout.Space(10);
		GUILayout.Label ("Use WASD or arrow keys to move. Click on things to interact with them.");
		GUILayout.Label ("To run, hold the SHIFT key. 'Z' or '/' also work, and are recommended for Mac users.");
		GUILayout.Label ("To fire a weapon (when you get one), press ALT or CTRL. (TAB and ENTER also work, and are recommended for Mac users.)");
		GUILayout.Label ("Right-mouse-button lets you steer with the mouse. Press both mouse buttons to walk forward. If your mouse has a scroll wheel, you can use it to zoom the camera in and out.");
		GUILayout.Space(10);
		
		// These two buttons are the only way to open the Diagnostics and Suicide pages.
		if(GUILayout.Button("Show Hardware Information"))
			currentPage = Page.Diagnostics;
		if (GUILayout.Button ("Get Un-Stuck"))
			currentPage = Page.Suicide;
	}
	
	void ShowDevice()
	{
		// "L" is appended when IsViralMode is false.
		GUILayout.Label ("Game version:" + version + (IsTestMode?" TEST MODE":"") + (IsViralMode ? "" : "L"));
		GUILayout.Label ("Unity player version " + Application.unityVersion);
		GUILayout.Label ("Graphics: " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsMemorySize + "MB\n" + SystemInfo.graphicsDeviceVersion + "\n" + SystemInfo.graphicsDeviceVendor);
		GUILayout.Label ("Shadows: " + SystemInfo.supportsShadows);
		GUILayout.Label ("Image Effects: " + SystemInfo.supportsImageEffects);
		GUILayout.Label ("Render Textures: " + SystemInfo.supportsRenderTextures);
		GUILayout.Label ("URL: " + Application.absoluteURL);
		GUILayout.Label ("SrcValue: " + Application.srcValue);
		// The Statistics line is shown only when the instance exists and its flag is set; the
		// username is added in parentheses only when it is not empty.
		if (Statistics.instance && Statistics.instance.isKongregate)
			GUILayout.Label ("Kongregate: YES " + (Statistics.instance.username == "" ? "" : "(as " + Statistics.instance.username + ")"));
	}
	
	void ShowSuicide()
	{
		GUILayout.Space(10);
		GUILayout.Label ("Is your character stuck in the geometry of the world?");
		GUILayout.Label ("If you jumped into a spot where you can't move, just press the space bar and arrow keys to jump some more, and you'll get un-stuck. As an emergency solution, you can also use the Sudden Death Fix. You'll die and respawn back at the starting point.");
		GUILayout.Space (10);
		if (GUILayout.Button ("Sudden Death Fix"))
		{
			// Sets the hero's health to zero and unpauses so that scaled time runs again.
			Hero.instance.curHealth = 0;
			UnPauseGame();
		}
	}

	void BeginPage(int width, int height)
	{
		// Integer division centres the area: width 400 on a 1024 screen gives x = 312.
		GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height));
	}
	
	void EndPage()
	{
		GUILayout.EndArea();
	}
	
	void PauseGame()
	{
		// The time scale must be captured before it is zeroed, or UnPauseGame would restore 0.
		savedTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		// Unlocks the cursor so the menu can be clicked.
		Screen.lockCursor = false;
		AudioListener.pause = true;
		if (pauseFilter)
			pauseFilter.enabled = true;
		// Setting the page is what makes IsGamePaused true; the toolbar goes back to Options.
		currentPage = Page.Main;
		toolbarInt = 0;
		if (daltavik != null)
			daltavik.BeginLogo();
	}
	
	void UnPauseGame()
	{
		Time.timeScale = savedTimeScale;
		AudioListener.pause = false;
		if (pauseFilter)
			pauseFilter.enabled = false;
		currentPage = Page.None;
		if (daltavik != null)
			daltavik.EndLogo();
	}
	
	/// <summary>
	/// Derived only from currentPage; the setter passes straight to PauseGame or UnPauseGame.
	/// </summary>
	public bool IsGamePaused
	{
		get
		{
			return currentPage != Page.None;
		}
		
		set
		{
			if (value)
				PauseGame();
			else
				UnPauseGame();
		}
	}

	void OnApplicationFocus(bool focused)
	{
		// Pauses on focus loss only after Start has run and only if not already paused, so
		// savedTimeScale is not replaced with 0.
		if (!focused && !IsGamePaused && hasInited)
		{
			PauseGame();
		}
	}

	/// <summary>
	/// Muted means the volume is exactly 0. Unmuting always sets 1, so any other volume reads as
	/// unmuted and becomes 1 after an unmute.
	/// </summary>
	public bool IsGameMuted
	{
		get
		{
			return AudioListener.volume == 0.0f;
		}
		
		set
		{
			if (value)
				AudioListener.volume = 0.0f;
			else
				AudioListener.volume = 1.0f;
		}
	}
	
	/// <summary>
	/// Backed by the enabled flag of the GUIText on the FPS object.
	/// </summary>
	public bool IsShowFPS
	{
		get
		{
			return FPS.GetComponent <GUIText>().enabled;
		}
		
		set
		{
			FPS.GetComponent <GUIText>().enabled = value;
		}
	}

	TextSpeed GetTextSpeed()
	{
		// Each check allows a 0.001 tolerance on both values: min 3.0 with mod 0.1 returns Medium,
		// and min 3.0 with mod 0.2 matches nothing and returns Wtf.
		if (MyGUI.instance.messageMinDuration > slowTextMessageMinDuration - 0.001 &&
		    MyGUI.instance.messageMinDuration < slowTextMessageMinDuration + 0.001 &&
		    MyGUI.instance.messageDurationMod > slowTextMessageDurationMod - 0.001 &&
		    MyGUI.instance.messageDurationMod < slowTextMessageDurationMod + 0.001)
			return TextSpeed.Slow;

		if (MyGUI.instance.messageMinDuration > mediumTextMessageMinDuration - 0.001 &&
		    MyGUI.instance.messageMinDuration < mediumTextMessageMinDuration + 0.001 &&
		    MyGUI.instance.messageDurationMod > mediumTextMessageDurationMod - 0.001 &&
		    MyGUI.instance.messageDurationMod < mediumTextMessageDurationMod + 0.001)
			return TextSpeed.Medium;

		if (MyGUI.instance.messageMinDuration > fastTextMessageMinDuration - 0.001 &&
		    MyGUI.instance.messageMinDuration < fastTextMessageMinDuration + 0.001 &&
		    MyGUI.instance.messageDurationMod > fastTextMessageDurationMod - 0.001 &&
		    MyGUI.instance.messageDurationMod < fastTextMessageDurationMod + 0.001)
			return TextSpeed.Fast;

		return TextSpeed.Wtf;
	}
	
	/// <summary>
	/// Wtf has no case, so MyGUI keeps its current values.
	/// </summary>
	void SetTextSpeed(TextSpeed spd)
	{
		switch (spd)
		{
		case TextSpeed.Slow:
			MyGUI.instance.messageMinDuration = slowTextMessageMinDuration;
			MyGUI.instance.messageDurationMod = slowTextMessageDurationMod;
			break;
		case TextSpeed.Medium:
			MyGUI.instance.messageMinDuration = mediumTextMessageMinDuration;
			MyGUI.instance.messageDurationMod = mediumTextMessageDurationMod;
			break;
		case TextSpeed.Fast:
			MyGUI.instance.messageMinDuration = fastTextMessageMinDuration;
			MyGUI.instance.messageDurationMod = fastTextMessageDurationMod;
			break;
		}
	}
	
	public void Save()
	{
		// Enums are stored as ints under fixed keys; mute and FPS are stored as 1 or 0.
		GameState.instance.SaveInt("GraphicsLevel", (int)QualitySettings.currentLevel);
		GameState.instance.SaveInt("TextSpeed", (int)GetTextSpeed());
		GameState.instance.SaveInt("Mute", IsGameMuted ? 1 : 0);
		GameState.instance.SaveInt("ShowFPS", IsShowFPS ? 1 : 0);
	}
	
	public void Load()
	{
		// Each default is the current setting, so a missing key leaves it unchanged; mute and FPS
		// default to off.
		QualitySettings.currentLevel = (QualityLevel)GameState.instance.LoadInt("GraphicsLevel", (int)QualitySettings.currentLevel);
		SetTextSpeed((TextSpeed)GameState.instance.LoadInt("TextSpeed", (int)GetTextSpeed()));
		IsGameMuted = GameState.instance.LoadInt("Mute", 0) == 1;
		IsShowFPS = GameState.instance.LoadInt("ShowFPS", 0) == 1;
	}
}
