/*
 * Shows a modal power-up shop when showWindow is set and the pause menu is closed. On the first
 * frame shown, OnGUI stops scaled time and clears the pending list; DrawPowerupWindow lists each
 * power-up whose prerequisite is owned or pending, and clicking an unowned one spends a hero point
 * and only records it as pending. When the window closes, through Done or the shrink animation
 * Update starts after the last point is spent, OnGUI sets the time scale to 1, grants the pending
 * power-ups to Hero.instance and autosaves if any were bought.
 */
using UnityEngine;

public class PowerupGUI : MonoBehaviour
{
	public GUISkin skin;

	public bool showWindow;
	
	class PowerupInfo
	{
		/// <summary>
		/// A prerequisite of Powerup.None marks a first-tier entry, which DrawPowerupWindow counts
		/// toward its listing limit.
		/// </summary>
		public PowerupInfo(Powerup _id, Powerup _req, string _name, string _desc) { id = _id; prerequisite = _req; name = _name; description = _desc; }
		public Powerup id;
		public Powerup prerequisite;
		public string name;
		public string description;
	};
	
	PowerupInfo[] powerups = new PowerupInfo[]{
		new PowerupInfo(Powerup.MaxStamina1, 	Powerup.None, 		"Breathing Mastery", 			"Your stamina bar grows larger"),
		new PowerupInfo(Powerup.MaxStamina2, 	Powerup.MaxStamina1,"Breathing Mastery 2", 			"Your stamina bar grows even larger"),
		new PowerupInfo(Powerup.HolyWaterLoot1, Powerup.None, 		"Holy Convenience", 			"Defeated enemies sometimes drop holy water refills"),
		new PowerupInfo(Powerup.HolyWaterLoot2, Powerup.HolyWaterLoot1, "Holy Convenience 2",	"Defeated enemies drop holy water refills more often"),
		new PowerupInfo(Powerup.Regeneration1, 	Powerup.None, 		"Regeneration", 				"You naturally regain health faster"),
		new PowerupInfo(Powerup.Regeneration2, 	Powerup.Regeneration1, 	"Regeneration 2", 			"You naturally regain health even faster"),
		new PowerupInfo(Powerup.BroodwichLoot1, Powerup.None, 		"Snack Lord", 					"Defeated enemies sometimes drop snacks from hell"),
		new PowerupInfo(Powerup.BroodwichLoot2, Powerup.BroodwichLoot1,"Snack Lord 2", 				"Defeated enemies are more likely to drop snacks"),
		new PowerupInfo(Powerup.WaterMiser1, 	Powerup.None, 		"Water Miser", 					"Hold more doses of holy water"),
		new PowerupInfo(Powerup.WaterMiser2, 	Powerup.WaterMiser1, 	"Water Miser 2", 			"Hold even more doses of holy water"),
		new PowerupInfo(Powerup.MarrowMaster, 	Powerup.None, 		"Marrow Master", 				"Picking up bones heals you"),
		new PowerupInfo(Powerup.StaminaRegen1,	Powerup.None, 		"Quick Recovery",				"Your stamina returns faster"),
		new PowerupInfo(Powerup.StaminaRegen2,	Powerup.StaminaRegen1, 		"Quick Recovery 2",		"Your stamina returns even faster"),
		new PowerupInfo(Powerup.BoneSaver,		Powerup.None,		"Bone Saver",					"Consume fewer bones when shooting fireballs"),
		new PowerupInfo(Powerup.BoneSaver2,		Powerup.BoneSaver,		"Bone Saver 2",				"Consume even fewer bones when shooting fireballs"),
		new PowerupInfo(Powerup.MagneticBone,	Powerup.None,		"Magnetic Bones",				"Pick up bones just by walking near them"),
		new PowerupInfo(Powerup.SixthSense1,	Powerup.None,		"Sixth Sense",					"Hidden items occasionally make their presence known"),
		new PowerupInfo(Powerup.SixthSense2,	Powerup.SixthSense1,		"Sixth Sense 2",			"Hidden items sparkle more often"),
		new PowerupInfo(Powerup.MaxHealth1, 	Powerup.None, 		"Longevity", 					"Your health bar grows larger"),
		new PowerupInfo(Powerup.MaxHealth2, 	Powerup.MaxHealth1, "Longevity 2", 					"Your health bar grows even larger"),
		new PowerupInfo(Powerup.Sprinter1,		Powerup.None,		"Preternatural Swiftness",		"You run faster"),
		new PowerupInfo(Powerup.Sprinter2,		Powerup.Sprinter1,	"Preternatural Swiftness 2",	"You run even faster, and walk a bit faster, too"),
	};

	EHtml_Renderer heading;
	
	void Start()
	{
		// Builds the header renderer from components on the object named "Main Camera", which must
		// exist when Start runs.
		heading = new EHtml_Renderer(GameObject.Find("Main Camera").GetComponent <EHtml_Config>());
		heading.defaultFontName = "itemdesc";
		heading.defaultBackgroundColor = Color.clear;
		heading.imageLookup = GameObject.Find("Main Camera").GetComponent <MyGUI>();
	}
	
	/// <summary>
	/// -1 means no closing animation. Otherwise it holds the real time at which the last point was
	/// spent, since the window stops scaled time.
	/// </summary>
	float closingAnim = -1;
	
	Rect windowRect;
	
	/// <summary>
	/// After the last point is spent, waits 0.5 s of real time, then shrinks the window 20 px per
	/// frame about the screen centre. From 400x350 the height falls to 30 on the 16th frame, which
	/// is under 50 and hides the window.
	/// </summary>
	void Update()
	{
		if (closingAnim != -1)
		{
			if (Time.realtimeSinceStartup - closingAnim > 0.5f)
			{
				float ww = windowRect.width - 20;
				float wh = windowRect.height - 20;

				if (ww < 50 || wh < 50)
				{
					closingAnim = -1;
					showWindow = false;
				}

				windowRect = new Rect((Screen.width - ww) / 2, (Screen.height - wh) / 2, ww, wh);
			}
		}
		else
		{
			// Without the animation the 400x350 window is re-centred every frame, so it follows
			// screen size changes.
			windowRect = new Rect((Screen.width - 400) / 2, (Screen.height - 350) / 2, 400, 350);
		}
	}
	Vector2 scrollPos = new Vector2(0, 0);
	
	bool wasShowing = false;
	
	/// <summary>
	/// Purchases made in this window session, granted to the hero only when the window closes.
	/// </summary>
	Powerup[] newlyBoughtPowerups = new Powerup[100];
	int nNewlyBoughtPowerups = 0;
	
	/// <summary>
	/// Counts pending purchases as owned, so a second tier appears as soon as its first tier is
	/// clicked.
	/// </summary>
	bool hasPowerup(Powerup p)
	{
		for (int i = 0; i < nNewlyBoughtPowerups; i++)
		{
			if (newlyBoughtPowerups[i] == p)
				return true;
		}
		return Hero.instance.HasPowerup(p);
	}
	
	void ConfigHeader()
	{
		// Zero is shown in grey, and one gets the singular "Point".
		int available = Hero.instance.unspentHeroPoints;
		if (available == 0)
			heading.processHtml("You have <color=aaaaaa>0</color> unspent Power Points.\nCurrently Available Power Ups:");
		else if (available == 1)
			heading.processHtml("You have <color=00cc00>1</color> unspent Power Point.\nCurrently Available Power Ups:");
		else
			heading.processHtml("You have <color=00cc00>" + available + "</color> unspent Power Points.\nCurrently Available Power Ups:");
	}
	
	void OnGUI()
	{
		// Returns while paused, leaving wasShowing unchanged, so the shop resumes as it was after
		// unpausing.
		if (PauseMenu.instance.IsGamePaused)
			return;
		if (skin)
			GUI.skin = skin;
		GUI.depth = 0;
		if (showWindow)
		{
			// First frame of a session: refreshes the header, stops scaled time and clears any
			// pending list.
			if (!wasShowing)
			{
				ConfigHeader();
				Time.timeScale = 0;
				nNewlyBoughtPowerups = 0;
			}
			wasShowing = true;
			MyGUI.CheckForMouseOverGUI(windowRect);
			// Window id 2 with FocusWindow keeps the shop in front and focused.
			GUI.Window(2, windowRect, DrawPowerupWindow, "Power Ups");
			GUI.FocusWindow(2);
			// Re-rendered after the window so the count reflects points spent in this pass.
			ConfigHeader();
		}
		else
		{
			// First frame after closing: resumes time, grants every pending power-up and saves
			// only if something was bought.
			if (wasShowing)
			{
				Time.timeScale = 1;
				for (int i = 0; i < nNewlyBoughtPowerups; i++)
				{
					Hero.instance.AddPowerup(newlyBoughtPowerups[i]);
				}
				if (nNewlyBoughtPowerups > 0)
					GameState.instance.AutoSave();
				nNewlyBoughtPowerups = 0;
			}
			wasShowing = false;
			// Cleared so Update returns to the full-size window next time.
			closingAnim = -1;
		}
	}
	
	void DrawPowerupWindow(int id)
	{
		EUtils.GUILayout_EHtmlRenderer(heading, 350);

        scrollPos = GUILayout.BeginScrollView(scrollPos);
		GUILayout.BeginVertical();
		int level = 0;
		foreach (PowerupInfo p in powerups)
		{
			if (p.prerequisite != Powerup.None && !hasPowerup(p.prerequisite))
				continue;
			bool powerActive = hasPowerup(p.id);
			if (GUILayout.Toggle(powerActive, p.name))
			{
				// A toggle returns true while owned or when clicked; only an unowned entry bought
				// with a spare point changes anything.
				if (!powerActive && Hero.instance.unspentHeroPoints > 0)
				{
					newlyBoughtPowerups[nNewlyBoughtPowerups++] = p.id;
					Hero.instance.unspentHeroPoints--;
					// Spending the last point starts the closing animation.
					if (Hero.instance.unspentHeroPoints == 0)
						closingAnim = Time.realtimeSinceStartup;
				}
			}
			GUILayout.BeginHorizontal();
			GUILayout.Space(40);
			GUILayout.Label(p.description);		
			GUILayout.EndHorizontal();
			// Listing stops once first-tier entries reach totalHeroPoints + 5. With 0 points it
			// breaks after the fifth first-tier entry, so the second-tier entry listed after it is
			// not shown.
			if (p.prerequisite == Powerup.None)
				level++;
			if (level >= Hero.instance.totalHeroPoints + 5)
				break;
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		if (GUILayout.Button ("Done"))
		{
			showWindow = false;
		}
	}
}
