/*
 * Draws the in-game HUD with Unity's immediate-mode GUI and turns mouse clicks on world objects
 * into selections. While OnGUI draws, each clickable rectangle is passed to CheckForMouseOverGUI,
 * which raises a static flag. LateUpdate reads that flag to tell whether a click went to the world
 * or to the HUD, copies it to wasMouseOverGUI and clears it. OnGUI draws the stat bars, the weapon
 * and powerup toggles, the death box, info panels with usage buttons, a timed message and a hint,
 * each with its own HTML renderer. Two coroutines started in Start smooth the shown stat values
 * and step through a first-run tutorial.
 */
using UnityEngine;
using System.Collections;

public class MyGUI : MonoBehaviour, EHtml_ImageLookup_Base {
	/// <summary>
	/// Raised by CheckForMouseOverGUI while OnGUI draws, then read and cleared at the end of
	/// LateUpdate. Unity runs LateUpdate before OnGUI, so the value LateUpdate sees comes from the
	/// previous frame's drawing.
	/// </summary>
	protected static bool isMouseOverGUI;
	/// <summary>
	/// Copy of isMouseOverGUI taken just before it is cleared, so the last drawn frame's result can
	/// still be queried after the reset.
	/// </summary>
	protected static bool wasMouseOverGUI;

	public Selectable curSelected;
	public GUISkin skin;
	public GUISkin extraStyles;

	/// <summary>
	/// Clone of the skin's button style with a fixed 40-pixel height, used for the weapon and
	/// powerup toggles, so the shared button style is left unchanged.
	/// </summary>
	GUIStyle buttonCopy;

	public Texture2D healthMeter;
	public Texture2D staminaMeter;

	public IconList[] icons;

	GameObject hero;
	Camera mainCamera;
    Collider mouseDownCollision;
	Selectable lastHighlitObject;

	EHtml_Renderer htmlHint;
	EHtml_Renderer htmlMessage;
	EHtml_Renderer htmlSelectedItem;
	EHtml_Renderer htmlGenericMsg;
	EHtml_Renderer htmlDeadMsg;

	bool isHinting;

	/// <summary>
	/// Seconds left for the current message; a positive value means a message is showing, and
	/// Update counts it down.
	/// </summary>
	float messageDuration;
	string messageIcon;
	bool messageHigh;
	/// <summary>
	/// Display time is the larger of this minimum and messageDurationMod seconds per character; see
	/// GetOptimalDuration.
	/// </summary>
	public float messageMinDuration = 3;
	public float messageDurationMod = 0.1f;
	/// <summary>
	/// True while the shown message came from SetLowPriMessageText, which lets another low-priority
	/// message replace it.
	/// </summary>
	bool messageLowPri;

	/// <summary>
	/// True after the death box has been drawn, so a random death message is picked only once per
	/// death.
	/// </summary>
	bool wasJustDead;

	/// <summary>
	/// Displayed stat values that MonitorStatBars moves step by step toward the hero's real values,
	/// so the meters animate instead of jumping.
	/// </summary>
	float maxHealthShown;
	float maxStaminaShown;
	float curHealthShown;
	float curStaminaShown;
	/// <summary>
	/// Set by MonitorStatBars: a bar shows while its value changed within the last three seconds,
	/// and health also shows while below its maximum.
	/// </summary>
	bool showHealthBar;
	bool showStaminaBar;

	public static MyGUI instance = null;

	/// <summary>
	/// Set on the first non-null SelectTarget; the intro sequence waits on it to learn the player
	/// has clicked something.
	/// </summary>
	bool hasSelectedSomething;

    /// <summary>
    /// Flips y to turn Unity's bottom-up mouse position into top-down GUI coordinates; on a
    /// 600-pixel screen, mouse y 100 becomes 500. It only ever raises the flag, so many rectangles
    /// can be checked per frame and any hit counts.
    /// </summary>
    public static void CheckForMouseOverGUI(Rect r){
    	Vector2 mousePoint = new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
        
        if (!Screen.lockCursor && r.Contains(mousePoint)) {
            isMouseOverGUI = true;
        } else {

        }
    }

    public static bool IsMouseOverGUI {
        get {
            return isMouseOverGUI;
        }
    }

    public static bool WasMouseOverGUI {
        get {
            return wasMouseOverGUI;
        }
    }

	/// <summary>
	/// Sets the static instance in Awake, so it is ready by the time Start methods run.
	/// </summary>
	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		hero = GameObject.Find("Hero");
		mainCamera = GameObject.Find("Main Camera").camera;
		// Each text area gets its own renderer from the same config, because each renderer holds
		// its own processed HTML and layout.
		htmlHint = new EHtml_Renderer(GetComponent<EHtml_Config>());
		htmlMessage = new EHtml_Renderer(GetComponent<EHtml_Config>());
		htmlDeadMsg = new EHtml_Renderer(GetComponent<EHtml_Config>());
		htmlSelectedItem = new EHtml_Renderer(GetComponent<EHtml_Config>());
		htmlSelectedItem.defaultFontName = "itemdesc";
		htmlSelectedItem.defaultBackgroundColor = Color.clear;
		htmlGenericMsg = new EHtml_Renderer(GetComponent<EHtml_Config>());
		htmlGenericMsg.defaultFontName = "itemdesc";
		htmlGenericMsg.defaultBackgroundColor = Color.clear;
		htmlGenericMsg.defaultParagraphAlign = EHtml_Renderer.ParagraphAlign.AlignCenter;
		// The distant-object text never changes, so it is processed once here.
		htmlGenericMsg.processHtml("(Get closer to view.)");
		// Every renderer resolves <img> tags through GetImage on this class.
		htmlHint.imageLookup = this;
		htmlMessage.imageLookup = this;
		htmlSelectedItem.imageLookup = this;
		htmlGenericMsg.imageLookup = this;
		htmlDeadMsg.imageLookup = this;
		buttonCopy = new GUIStyle(GetStyle("button"));
		buttonCopy.fixedHeight = 40;

		// Game state is loaded before the intro check below, which reads the DoneIntroHelp flag
		// from it.
		GameState.instance.AttemptLoad();

		StartCoroutine(MonitorStatBars());

		if (shouldDoIntro && !GameState.instance.IsState("DoneIntroHelp")) {
			StartCoroutine(DoIntroSequence());
		}
	}
	
	// Update is called once per frame
	void Update () {
		// When the countdown reaches zero or less, ClearMessageText sets it to exactly 0, which
		// stops further counting.
		if (messageDuration > 0) {
			messageDuration -= Time.deltaTime;
			if (messageDuration <= 0) {
				ClearMessageText();
			}
		}
		if (powerupAnimRemaining>0){
			powerupAnimRemaining-=Time.deltaTime;
		}
		// Test-mode keys: 0 sets a story state flag, and 7 saves the game and sets the Continue
		// preference to 1.
		if (PauseMenu.instance.IsTestMode) {
			if (Input.GetKeyDown(KeyCode.Alpha0)) {
				GameState.instance.SetStateFlag("Event_ChristopherFlowers_Complete",1);
			}
			if (Input.GetKeyDown(KeyCode.Alpha7)) {
				GameState.instance.Save();
            	PlayerPrefs.SetInt("Continue",1);
			}
		}
	}

	void LateUpdate() {
		if (Screen.showCursor && !Screen.lockCursor) {
			Ray r = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Builds a mask of layers 8, 1 and 2 and then inverts it, so the 100-unit raycast
			// below tests every layer except those three.
			int layerMask = 1<<8; // Nothing in LayerMask 8

			layerMask |= 1<<1;

			layerMask |= 1<<2; //prevents raycasts entering layer 2 (the ignore raycast layer)

			layerMask = ~(layerMask); // reverses layerMask to raycast against all other layers.
			
			bool hitSomething = Physics.Raycast(r,out hit,100,layerMask);
			
			Selectable s = null;
			
			// The highlight changes only when the hovered Selectable changes, and the old glow
			// stops before the new one starts. A hit on a non-Selectable, or while over the GUI,
			// clears it; a miss leaves it as it was.
			if (hitSomething) {
				s = hit.collider.gameObject.GetComponent<Selectable>();
				if (s != null && !IsMouseOverGUI) {
					if (lastHighlitObject != s) {
						if (lastHighlitObject != null) {
							lastHighlitObject.StopGlowing();
						}
						s.StartGlowing();
						lastHighlitObject = s;
					}
				} else {
					if (lastHighlitObject != null) {
						lastHighlitObject.StopGlowing();
						lastHighlitObject = null;
					}
				}
			}

			// A click selects an object only when press and release land on the same collider: the
			// press stores the collider and the release compares it. A release anywhere else
			// clears both the world selection and the inventory selection.
			if (!IsMouseOverGUI) {
				bool mouseJustDown = Input.GetMouseButtonDown(0);
				bool mouseJustUp = Input.GetMouseButtonUp(0);
				if (mouseJustDown && s && s.enabled) {
	                mouseDownCollision = hit.collider;
				}
				else if (mouseJustUp) {
					if (s && s.enabled && mouseDownCollision == hit.collider) {
						SelectTarget(hit.collider.GetComponent<Selectable>());
					}
					else if(!IsMouseOverGUI){
						SelectTarget(null);
                    	Inventory.instance.DeselectItem();
					}
	                mouseDownCollision = null;
				}
			}

		}
		// Must come after the click handling above, which reads the flag set by the last OnGUI.
		wasMouseOverGUI = isMouseOverGUI;
		isMouseOverGUI = false;
	}
	
	/// <summary>
	/// Searches the main skin first and then extraStyles; a missing style is logged and replaced
	/// with a blank style so drawing still goes on.
	/// </summary>
	GUIStyle GetStyle(string stylename) {
		GUIStyle gs = null;
		if (gs == null && skin) {
			gs = skin.FindStyle(stylename);
		}
		if (gs == null && extraStyles) {
			gs = extraStyles.FindStyle(stylename);
		}
		if (gs == null) {
			Debug.LogError("MyGUI: No style " + stylename);
			gs = new GUIStyle();
		}
		return gs;
	}
	
	/// <summary>
	/// Draws a 200-pixel-wide panel with a title, an HTML body and then either usage buttons (in
	/// range, no usage running) or a "Get Closer" label. Returns the index of the clicked usage, or
	/// -1 if none. The height is worked out first so the panel can be centred vertically on pos.
	/// </summary>
	int DrawSelectedInfo(Vector2 pos, bool rightAlign, string title, EHtml_Renderer body, Usage[] usages, bool closeEnoughToUse) {		
		GUIStyle topsection = GetStyle("selected_distant_title");
		GUIStyle bottomsection = GetStyle("selected_distant_body");
		GUIStyle botbutton = GetStyle("button");
		float width = 200;
		float heightOfUsagesAfterBody = 0;
		float eachButtonHeight = 0;
		if (closeEnoughToUse && !Usage.isUsing && usages!=null) {
			// One button height, measured from sample text, serves every button, and only usable
			// usages add height, matching the loop that draws them.
			eachButtonHeight = botbutton.CalcHeight(new GUIContent("Blah blah blah blah"),width);
			foreach(Usage u in usages){
				if (u.IsUsable()){
					heightOfUsagesAfterBody+=eachButtonHeight;
				}
			}
		}
		else if (!closeEnoughToUse && usages!=null && usages.Length>0){
			heightOfUsagesAfterBody = bottomsection.CalcHeight(new GUIContent("(Get Closer To Use.)"),width);
		}

		float titleh = topsection.CalcHeight(new GUIContent(title), width);
		// The body is laid out within the title style's inner width, then padded vertically.
		float bodyh = body.calculateLayout(width - (topsection.padding.left+topsection.padding.right)) + topsection.padding.vertical;
		float h = titleh + bodyh + heightOfUsagesAfterBody;
		h += topsection.padding.bottom;
		// pos is in bottom-up screen coordinates, hence the subtraction from pixelHeight. Example:
		// pos (400, 300), h 150 and camera height 600 give x 300 and y 600-(300+75)=225.
		// rightAlign instead puts the right edge at pos.x.
		Rect r = new Rect(pos.x - width/2, (mainCamera.pixelHeight - (pos.y + h/2)), width,h);
		if (rightAlign) {
			r = new Rect(pos.x - width, (mainCamera.pixelHeight - (pos.y + h/2)), width,h);
		}
		GUI.Box(r,title,topsection);
		body.render(new Rect(r.x+topsection.padding.left,r.y+titleh+topsection.padding.top,width-topsection.padding.horizontal,bodyh));
		
		int usageButtonPressed = -1;
		float usagesY = r.y+titleh+topsection.padding.top+bodyh;
		if (closeEnoughToUse && !Usage.isUsing && usages!=null) {
			// Loops over the whole array, so the returned index matches usages even when unusable
			// entries are skipped on screen.
			for(int i = 0;i<usages.Length;i++){
				if (usages[i].IsUsable()){
					if (GUI.Button(new Rect(r.x,usagesY,r.width,eachButtonHeight),usages[i].GetVerb(), botbutton)){
						usageButtonPressed = i;
					}
					usagesY+=eachButtonHeight;
				}
			}
		}
		else if (!closeEnoughToUse && usages!=null && usages.Length>0){
			GUI.Label(new Rect(r.x,usagesY,r.width,heightOfUsagesAfterBody),"(Get Closer To Use.)",bottomsection);
		}
		
		// Registering the outer panel covers its buttons too, so clicks on it do not reach the
		// world.
		CheckForMouseOverGUI(r);
		return usageButtonPressed;
	}


	/// <summary>
	/// Draws a labelled box, then a bar right of the label: a colour fill two pixels wider than the
	/// bar, with the texture scaled by curValue/maxValue. Example: barWidth 200 at 50 of 100 draws
	/// a 100-pixel texture.
	/// </summary>
	void DrawMeter(Rect r, string label, float curValue, float maxValue, Color outer, Texture2D inner) {
		GUIStyle niceBox = GetStyle("niceBox");

		GUI.Box(r,label, niceBox);
		Vector2 lengthOfLabel = niceBox.CalcSize(new GUIContent(label));
		// The label width is widened by 20% and cut to whole pixels, leaving a gap before the bar.
		lengthOfLabel = new Vector2((int)(lengthOfLabel.x*1.2f),lengthOfLabel.y);
		float barWidth = r.width - (lengthOfLabel.x+niceBox.padding.horizontal);
		float innerWidthForThisValue = barWidth * (curValue/maxValue);

		EUtils.fillRect(new Rect(r.x+lengthOfLabel.x+niceBox.border.left, r.y+niceBox.border.top+niceBox.padding.top-1, barWidth+2, 10), outer);
		Rect barSection = new Rect(r.x+lengthOfLabel.x+niceBox.border.left+1, r.y+niceBox.border.top+niceBox.padding.top, innerWidthForThisValue, 8);
		GUI.DrawTexture(barSection, inner);

	}


	/// <summary>
	/// Hero point count from the previous OnGUI call; an increase triggers the level-up sound and
	/// the flash.
	/// </summary>
	int unspentHeroPointsLastTime;
	/// <summary>
	/// Seconds left of the powerup button's flash, counted down in Update.
	/// </summary>
	float powerupAnimRemaining;

	/// <summary>
	/// Draws nothing while paused. Each clickable widget passes its rectangle to
	/// CheckForMouseOverGUI, so LateUpdate ignores world clicks under it.
	/// </summary>
	void OnGUI() {
		if (PauseMenu.instance.IsGamePaused) {
			return;
		}
		if (skin) {
			GUI.skin = skin;
		}
		Hero herodata = hero.GetComponent<Hero>();
		// Bars and buttons are drawn only while controls are enabled and the hero is alive.
		if (InputDrive.instance.controlsEnabled>0 && !Hero.instance.IsDead()) {

			// stat bars
			int healthbarwidth = 300;
	        if (showHealthBar) {
				// The meter grows 1 pixel per max-health point, with the offset capped at 260+40.
				// Example: max health 100 gives min(260,100)+40=140 and a width of 150.
				int healthoffset = (int)Mathf.Min(healthbarwidth-(40),maxHealthShown*1)+40;
				DrawMeter(new Rect(10,10,10+healthoffset,32), "Health", curHealthShown, maxHealthShown, new Color(0.654902f, 0.10704225f, 0.15294118f), healthMeter);
			}

			int staminabarwidth = 300;
			if (showStaminaBar) {
				// Stamina scales at 15 pixels per point under the same cap; max stamina 10 gives
				// min(260,150)+40=190 and a width of 200.
				int staminaoffset = (int)Mathf.Min(staminabarwidth-(40),maxStaminaShown*15)+40;
				DrawMeter(new Rect(healthbarwidth+30,10,10+staminaoffset,32), "Stamina", curStaminaShown, maxStaminaShown, new Color(1.0f ,0.5830986f,0.3372549f, 0.7f), staminaMeter);
			}

	        // weapon selector
			if (herodata.hasWeapon1) {
				Rect r = new Rect(10,Screen.height-(64),54,54);
				CheckForMouseOverGUI(r);
				// GUI.Toggle returns a changed value on the frame it is clicked, so comparing it
				// with the current state detects a click in either state. A right-button release
				// only selects the weapon; any other click selects it and attacks.
				if (GUI.Toggle(r,herodata.curWeaponID==1,new GUIContent("x "+herodata.curPotions, GetIcon("Weapon_Holywater")), buttonCopy) != (herodata.curWeaponID==1))
		        {
		        	if (Input.GetMouseButtonUp(1)) {
		        		herodata.curWeaponID=1;
		        	} else {
						herodata.curWeaponID=1;
						herodata.DoAttack(1);
					}
		        }
		    }
			if (herodata.hasWeapon2) {
				Rect r = new Rect(10,Screen.height-(128),54,54);
				CheckForMouseOverGUI(r);
				if (GUI.Toggle(r,herodata.curWeaponID==2,new GUIContent("x "+herodata.GetNumFireballs(), GetIcon("Weapon_Fireball")), buttonCopy) != (herodata.curWeaponID==2))
		        {
		        	if (Input.GetMouseButtonUp(1)) {
		        		herodata.curWeaponID=2;
		        	} else {
						herodata.curWeaponID=2;
						herodata.DoAttack(2);
					}
		        }
		    }
			if (herodata.unspentHeroPoints>0){
				if (unspentHeroPointsLastTime<herodata.unspentHeroPoints){
					Hero.instance.GetComponent<SoundPlayer>().playLevelUp(Hero.instance.audio);
					powerupAnimRemaining = 2.8f;
				}
				PowerupGUI p = Hero.instance.GetComponent<PowerupGUI>();
				Rect r = new Rect(Screen.width-(64),Screen.height-(64),54,54);
				Color backup = GUI.color;
				if (powerupAnimRemaining>0){
					// PingPong on the remaining time moves the red channel between 0.3 and 1.0 on
					// a 1.4-second cycle, giving a pulsing tint; GUI.color is restored after the
					// toggle.
					float sp = Mathf.PingPong(powerupAnimRemaining,0.7f)+0.3f;
					GUI.color = new Color(sp,0.3f,0.3f,1);
				}
				CheckForMouseOverGUI(r);
				p.showWindow = GUI.Toggle(r,p.showWindow,new GUIContent(GetIcon("GUI_Powerup")), buttonCopy);
				GUI.color = backup;
			}
			// Recorded on every frame the controls are drawn, so the next increase can be
			// detected.
			unspentHeroPointsLastTime = herodata.unspentHeroPoints;
		}

		// The death box is the message's laid-out height plus 80 pixels for the title and button,
		// centred on screen.
		if (Hero.instance.IsDead()) {
			if (!wasJustDead) {
				PickRandomDeadMessage();
			}
			int w = 420;
			int h = 80;
			h+=(int)htmlDeadMsg.calculateLayout(400);
			float x = (Screen.width - w)/2;
			float y = (Screen.height - h)/2;
			GUI.Box(new Rect(x,y,w,h),"You Have Died");
			htmlDeadMsg.render(new Rect(10+x,20+y,400,h-80));
			if (GUI.Button(new Rect(x+((w-80)/2),y+h-35,80,40),"Try Again")) {
				Hero.instance.Respawn();
			}
			wasJustDead = true;
		} else if (InputDrive.instance.controlsEnabled > 0) {
			// don't let the player interact while animations are playing.
			wasJustDead = false;
			
			// selectible thingy stuff
			// Draw the box with the name of the thing
			double distance = 999999999;
			// A panel appears only within detectionDistance and when the object projects onto the
			// screen in front of the camera (z >= 0). Beyond examineDistance only the generic text
			// shows; closer, the description and usages show, with buttons only within
			// useDistance.
			if (curSelected) {
				distance = Vector3.Distance(curSelected.gameObject.transform.position, hero.transform.position);
				if (distance < curSelected.detectionDistance) {
					Vector3 screenPos = mainCamera.WorldToScreenPoint(curSelected.transform.position + new Vector3(0f,curSelected.yOffset,0f));
					if (screenPos.x >= 0 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height && screenPos.z>=0) {
						if (distance > curSelected.examineDistance) {
							DrawSelectedInfo((Vector2)screenPos,false,curSelected.entityName, htmlGenericMsg, null, false);
						} else {
							int k = DrawSelectedInfo((Vector2)screenPos,false,curSelected.entityName, htmlSelectedItem, curSelected.GetUsages(), distance <= curSelected.useDistance);
							if (k != -1) {
								Usage.doUsageRoutine(curSelected.GetUsages()[k],curSelected.gameObject,null);
							}
						}
					}
				} else if (curSelected && distance > curSelected.detectionDistance + 20) {
					SelectTarget(null);
				}
			} else {
				// With no world selection, the selected inventory item's panel is drawn
				// right-aligned at the inventory's position and always counts as in range. A stack
				// larger than one adds " x N" to the name.
				ItemTemplate itb = Inventory.instance.GetSelectedItem();
				if (itb!=null) {
					int k = DrawSelectedInfo(Inventory.instance.GetSelectedItemXY(),true,(itb.curStackSize == 1 ? itb.name : itb.name + " x " + itb.curStackSize), Inventory.instance.GetSelectedItemHtml(), Inventory.instance.GetSelectedItemUsages(), true);
					if (k>-1){
						// The item is deselected once its usage starts, which closes its panel.
						Usage.doUsageRoutine(Inventory.instance.GetSelectedItemUsages()[k],null,itb.id);
						Inventory.instance.DeselectItem();
					}
				}
			}
		}

		// Messaging
		if (messageDuration > 0) {
			// The text box spans the screen width less 300 pixels and sits beside an icon box
			// sized to the icon plus the border; a null icon gives a zero-size icon box.
			float width = Screen.width - 300;
			float t = htmlMessage.calculateLayout(width);
			
			GUIStyle s = GetStyle("box");
			RectOffset b = s.border;
			float xtop = 40;
			float ytop = 50;
			Texture icon = GetIcon(messageIcon);
			float iconWidth = 0;
			float iconHeight = 0;
			if (icon) {
				iconWidth = icon.width + b.left + b.right;
				iconHeight = icon.height + b.top + b.bottom;
			}
			
			Rect r, r2;
			// High messages put the icon on the left at y 50; others move down 40 pixels and put
			// the icon right of the text.
			if (messageHigh) {
				r = new Rect(xtop,ytop,iconWidth,iconHeight);
				r2 = new Rect(xtop+iconWidth,ytop,width+b.left+b.right,t+b.vertical);
				GUI.Box(r,icon, s);
				GUI.Box(r2,string.Empty, s);
				htmlMessage.render(new Rect(xtop+iconWidth+b.left,ytop+b.top,width,t));
			} else {
				ytop+=40;
				r = new Rect(xtop+width+b.left+b.right,ytop,iconWidth,iconHeight);
				r2 = new Rect(xtop,ytop,width+b.horizontal,t+b.vertical);
				GUI.Box(r,icon, s);
				GUI.Box(r2,string.Empty, s);
				htmlMessage.render(new Rect(xtop+b.left,ytop+b.top,width,t));
			}
			
			// A click inside either box dismisses the message and marks the GUI as under the
			// mouse, so the same click does not also select a world object.
			if (Input.GetMouseButtonDown(0)) {
				Vector2 mousePoint = new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
				if (r.Contains(mousePoint) || r2.Contains(mousePoint)) {
					CheckForMouseOverGUI(r);
					CheckForMouseOverGUI(r2);
					ClearMessageText();
				}
			}
		}
		
		// Hinting text
		if (isHinting) {
			float width = Screen.width - 150;
			float t = htmlHint.calculateLayout(width);
			GUIStyle s = GetStyle("box");
			RectOffset b = s.border;
			float xtop = 75;
			// The hint is anchored 30 pixels above the screen bottom and grows upward with its
			// text height.
			float ytop = Screen.height - (30 + t + b.vertical);
			GUI.Box(new Rect(xtop,ytop,width+b.horizontal,t+b.vertical),string.Empty,s);
			htmlHint.render(new Rect(xtop+b.left,ytop+b.top,width,t));
		}
		
		
		
	}

	/// <summary>
	/// Null hides the hint; any other text is parsed once here and then rendered on each OnGUI
	/// call.
	/// </summary>
	public void SetHintText(string text) {
		isHinting = (text != null);
		if (isHinting) {
			htmlHint.processHtml(text);
		}
	}
	
	/// <summary>
	/// Example: with the defaults, a 50-character message gets max(3, 5.0) = 5 seconds, and short
	/// messages get the 3-second minimum.
	/// </summary>
	public float GetOptimalDuration(string msg) {
		return Mathf.Max(messageMinDuration,messageDurationMod * msg.Length);
	}
	
	
	public void ClearMessageText() {
		messageDuration = 0;
	}
	/// <summary>
	/// Duration -1 asks for the length-based duration. The one- and two-argument forms show the
	/// "hero" icon in the high position; the three-argument form uses the low position.
	/// </summary>
	public void SetMessageText(string msg) {
		SetMessageText(msg, -1);
	}
	
	public void SetMessageText(string msg, float duration) {
		SetMessageText(msg,duration,"hero",true);
	}
	
	public void SetMessageText(string msg, float duration, string iconName) {
		SetMessageText(msg, duration, iconName, false);
	}
	
	/// <summary>
	/// Any current message is cleared first, so a zero or negative duration or a null or empty text
	/// leaves nothing shown. Every message set here counts as normal priority.
	/// </summary>
	public void SetMessageText(string msg, float duration, string iconName, bool positionHigh) {
		ClearMessageText();
		
		if (duration==-1) {
			duration = GetOptimalDuration(msg);
		}
		if (duration > 0 && msg != null && msg != string.Empty) {
			htmlMessage.processHtml(msg);
			messageDuration = duration;
			messageIcon = iconName;
			messageHigh = positionHigh;
			messageLowPri = false;
		}
	}
	
	
	public bool IsMessaging() {
		return messageDuration > 0;
	}
	
	public void SetLowPriMessageText(string msg) {
		SetLowPriMessageText(msg, -1);
	}
	
	/// <summary>
	/// Shows only when no message is up or the current one is also low priority, so it never
	/// replaces a normal message. The flag is set after SetMessageText, which resets it.
	/// </summary>
	public void SetLowPriMessageText(string msg, float duration) {
		if (messageLowPri || messageDuration <= 0) {
			SetMessageText(msg,duration,"hero",true);
			messageLowPri = true;
		}
	}
	

	/// <summary>
	/// A world selection deselects any inventory item and loads its description into the panel
	/// renderer; null only clears the selection.
	/// </summary>
	public void SelectTarget(Selectable thing) {
		curSelected = thing;
		if (thing!=null){
			hasSelectedSomething = true;
			htmlSelectedItem.processHtml("<center>"+thing.entityDesc);
			Inventory.instance.DeselectItem();
		}
	}
	
	/// <summary>
	/// "hero" becomes the animated face when quality is at least Simple and render textures are
	/// supported, and asking for it tells FaceCam to show. A linear scan by name follows; an
	/// unknown name logs an error and returns null.
	/// </summary>
	public Texture GetIcon(string name) {
		if (name=="hero" && QualitySettings.currentLevel>=QualityLevel.Simple && SystemInfo.supportsRenderTextures) {
			name = "hero_animated";
		}
		if (name=="hero_animated"){
			FaceCam.instance.Show(new Rect(0,0,128,128));
		}
		for (int i =0;i<icons.Length;i++) {
			if (icons[i].iconName == name) {
				return icons[i].icon;
			}
		}
		Debug.LogError("No icon named '"+name+"'");
		return null;
	}

	/// <summary>
	/// Meets the image lookup interface, so renderer &lt;img&gt; tags resolve through the icon
	/// list.
	/// </summary>
	public Texture GetImage(string imageName) {
		return GetIcon(imageName);
	}
	void PickRandomDeadMessage() {
		// Integer Random.Range excludes the upper bound, so values 0 to 4 occur, and 0 falls to
		// the default case.
		int val = Random.Range(0,5);
		switch(val) {
		default:
			htmlDeadMsg.processHtml("<img=hero align=left>Too much pain!\n\n\n... Well, at least I don't have to pay off my credit cards now...");
			break;
		case 1:
			htmlDeadMsg.processHtml("<img=hero align=left>No! ...\n\n\nI knew I should have just gone home and had a martini...");
			break;
		case 2:
			htmlDeadMsg.processHtml("<img=hero align=left>I can't die!\n\n\nI have so much television to catch up on!");
			break;
		case 3:
			htmlDeadMsg.processHtml("<img=hero align=left>No! ...\n\nI didn't think it would end this way...\n\nSo many regrets... \n\nMostly, I regret not wearing comfortable shoes...");
			break;
		case 4:
			htmlDeadMsg.processHtml("<img=hero align=left>Aw crap! ...\n\n Does this mean I turn into a skeleton now? I hope not.\n\nSo tacky...");
			break;
		}
	}
	
	/// <summary>
	/// Moves org toward goal by at most stepAmount without overshooting. Example: org 10, goal 4
	/// and step 3 give 7, then 4, then 4 again.
	/// </summary>
	float deltaStatTowardGoal(float org, float goal, float stepAmount) {
		if (org != goal) {
			if (org > goal) {
				org -= Mathf.Min(stepAmount, org - goal);
			}
			if (org < goal) {
				org += Mathf.Min(stepAmount, goal - org);
			}
		}
		return org;
	}
	
	/// <summary>
	/// Runs once per frame after rendering for the component's lifetime. The timers start at 999 so
	/// the bars begin hidden, and any change to a shown value resets its timer to 0, keeping that
	/// bar visible for three more seconds.
	/// </summary>
	public IEnumerator MonitorStatBars() {
		// Waits one physics step before reading the hero's stats.
		yield return new WaitForFixedUpdate();
		
		float timeThatHealthHasBeenMax = 999f;
		float timeThatStaminaHasBeenMax = 999f;
		
		maxHealthShown = Hero.instance.maxHealth;
		curHealthShown = Hero.instance.curHealth;
		maxStaminaShown = Hero.instance.maxStamina;
		curStaminaShown = Hero.instance.curStamina;
		
		while(true) {
			timeThatStaminaHasBeenMax+=Time.deltaTime;
			showStaminaBar = (timeThatStaminaHasBeenMax < 3);
			
			timeThatHealthHasBeenMax+=Time.deltaTime;
			showHealthBar = (timeThatHealthHasBeenMax < 3 || curHealthShown < Hero.instance.maxHealth);
			
			
			// Current health moves 12 points per second, current stamina 1 point per frame, max
			// health 1 point per frame and max stamina 2 points per second.
			float temp = deltaStatTowardGoal(curHealthShown, Hero.instance.curHealth, Time.deltaTime * 12);
			if (temp != curHealthShown) {
				curHealthShown = temp;
				showHealthBar = true;
				timeThatHealthHasBeenMax = 0;
			}
			
			temp = deltaStatTowardGoal(curStaminaShown, Hero.instance.curStamina, 1.0f);
			if (temp != curStaminaShown) {
				curStaminaShown = temp;
				showStaminaBar = true;
				timeThatStaminaHasBeenMax = 0;
			}
			
			// While max health animates, current health snaps to the real value, clamped to the
			// shown maximum so the fill never overruns the bar.
			temp = deltaStatTowardGoal(maxHealthShown, Hero.instance.maxHealth, 1.0f);
			if (temp != maxHealthShown) {
				maxHealthShown = temp;
				showHealthBar = true;
				timeThatHealthHasBeenMax = 0;
				curHealthShown = Hero.instance.curHealth;
				if (curHealthShown > maxHealthShown) {
					curHealthShown = maxHealthShown;
				}
			}
			
			// While the maximum animates, the shown stamina is reset and clamped to the shown
			// maximum.
			temp = deltaStatTowardGoal(maxStaminaShown, Hero.instance.maxStamina, Time.deltaTime * 2);
			if (temp != maxStaminaShown) {
				maxStaminaShown = temp;
				showStaminaBar = true;
				timeThatStaminaHasBeenMax = 0;
				
				curStaminaShown = Hero.instance.maxStamina;
				if (curStaminaShown > maxStaminaShown) {
					curStaminaShown = maxStaminaShown;
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	public bool shouldDoIntro = true;
	/// <summary>
	/// Shows a movement hint, waits five seconds and then until the hero moves, then shows an
	/// opening message and waits for it to end. If nothing has been selected, a click hint stays up
	/// for at most 10 seconds. Once no selection or message remains, DoneIntroHelp is set so Start
	/// skips the intro afterwards.
	/// </summary>
	public IEnumerator DoIntroSequence(){
		yield return new WaitForFixedUpdate();
		SetHintText("Use the arrow keys or WASD keys to move.\nYou can steer by holding the right-mouse-button, too.");
		yield return new WaitForSeconds(5);
		
		Vector3 pos; Vector3 newPos;
		// Samples the position a quarter second apart until the two samples differ.
		do {
			pos = Hero.instance.transform.position;
			yield return new WaitForSeconds(0.25f);
			newPos = Hero.instance.transform.position;
		} while (pos == newPos);
		
		SetHintText(null);		
		SetMessageText("I should have left work earlier. Now it's pitch dark.\nSigh... what am I doing here, Christopher?");
		do {
			yield return new WaitForFixedUpdate();
		} while(IsMessaging());
	
		yield return new WaitForSeconds(2);
		float totalTime = 0;
		if (!hasSelectedSomething) {
			SetHintText("Click on things to interact with them. Try clicking on a flower.");
			do {
				yield return new WaitForFixedUpdate();
				totalTime+= Time.fixedDeltaTime;
			} while(!hasSelectedSomething && totalTime < 10);
		}
		SetHintText(null);
		
		do {
			yield return new WaitForSeconds(0.5f);
		} while(curSelected != null || IsMessaging());
		
		
		GameState.instance.SetStateFlag("DoneIntroHelp",1);
	}
	
	/// <summary>
	/// Quadratic ease-out: gives b at t=0 and b+c at t=d. Example: t 0.5 with d 1 gives b+0.75c.
	/// </summary>
	static double ease (double t,double b , double c, double d) {
		t /= d;
		return -c * t*(t-2) + b;
	}
	
}
