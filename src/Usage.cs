/*
 * Carries out a hero action on a world object or an inventory item, as set up by a UsageInfo.
 * factoryInstantiate picks a subclass by the configured name. doUsageRoutine starts doUsage on
 * MyGUI, which checks the requirements, may play a hero animation, plays a sound, sets a flag and
 * consumes items. It then waits for the subclass's Use, shows a message and may destroy what was
 * used. The static isUsing is set once the requirements pass, and cleared when the sequence ends
 * or the animation is interrupted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Usage {

	/// <summary>
	/// Read by every check and step; subclasses also read usageParams from it.
	/// </summary>
	protected UsageInfo usageConfig;
	
	/// <summary>
	/// The object and item id of the usage in progress, set by doUsage and read by DestroyAfterUse
	/// and by subclass Use methods.
	/// </summary>
	protected GameObject usee;
	protected string usee_item;
	
	/// <summary>
	/// Static, so one flag covers every Usage instance.
	/// </summary>
	public static bool isUsing = false; // cant use more than one thing at once

	public Usage(UsageInfo config)
	{
		usageConfig = config;
	}

	public virtual string GetVerb()
	{
		return usageConfig.displayVerb;
	}
	
	/// <summary>
	/// A failed check only clears ret, so the later checks still run, and the result is true only
	/// if every enabled check passes. A null or empty flag or item id turns that check off.
	/// </summary>
	public bool IsUsable()
	{
		bool ret = true;
		if (usageConfig.requireFlag != null && 
			usageConfig.requireFlag != string.Empty)
		{
			if (!GameState.instance.IsState(usageConfig.requireFlag))
			{
				ret = false;
			}
		}
		if (usageConfig.requireItemID != null &&
			usageConfig.requireItemID != string.Empty)
		{
			int numItems = Inventory.instance.GetNumItems(usageConfig.requireItemID);
			// Both bounds are inclusive: with min 1 and max 3, holding 1 to 3 passes, while
			// holding 0 or 4 fails.
			if (numItems < usageConfig.requireItemMinCount || numItems > usageConfig.requireItemMaxCount)
			{
				ret = false;
			}
		}
		// Either bound being positive turns this on, and it applies to red, pink and purple
		// flowers counted together. For example, min 2 and max 5 passes with one red and one pink.
		if (usageConfig.requiredMinNumberOfFlowers > 0 || usageConfig.requiredMaxNumberOfFlowers > 0)
		{
			int numFlowers = 0;
			numFlowers += Inventory.instance.GetNumItems("flower_red");
			numFlowers += Inventory.instance.GetNumItems("flower_pink");
			numFlowers += Inventory.instance.GetNumItems("flower_purple");
			if (numFlowers < usageConfig.requiredMinNumberOfFlowers || numFlowers > usageConfig.requiredMaxNumberOfFlowers)
			{	// too many or not enough
				ret = false;
			}
				
		}
		// Hero points are checked only when the max is nonzero, so a min set on its own has no
		// effect.
		if (usageConfig.requiredMaxHeroPoints != 0)
		{
			if (Hero.instance.totalHeroPoints < usageConfig.requiredMinHeroPoints ||
				Hero.instance.totalHeroPoints > usageConfig.requiredMaxHeroPoints)
			{
				ret = false;
			}
		}
		
		return ret;
	}
	
	public bool ShouldDestroyObjectAfterUse()
	{
		return usageConfig.destroyObjectAfterUse;
	}
	
	protected virtual void DisplayMessageAfterUsage()
	{
		MyGUI.instance.SetMessageText(usageConfig.messageAfterUsage);
	}
	/// <summary>
	/// A Selectable with a saveID other than empty or "-", such as "chest3", gets flag
	/// Deleted_chest3 set to 1. The autosave runs for any Selectable, even one without a saveID.
	/// </summary>
	protected virtual void DestroyAfterUse()
	{
		// user can set an objects stateflag to prevent it loading the next time
		if (usee != null)
		{
			Selectable sel = (Selectable)usee.GetComponent(typeof(Selectable));
			if (sel != null)
			{
				string s = sel.saveID;
				if (s != string.Empty && s != "-")
				{
					GameState.instance.SetStateFlag("Deleted_" + s, 1);
				}
				GameState.instance.AutoSave();
			}
			Object.Destroy(usee);
		}
		if (usee_item != null && usee_item != string.Empty)
		{
			Inventory.instance.DeleteItem(usee_item);
		}
	}
	
	
	/// <summary>
	/// The base effect only yields one frame; subclasses override it, and doUsage waits for it to
	/// end before the message and destruction steps.
	/// </summary>
	protected virtual IEnumerator Use()
	{
		yield return null;
	}
	
	/// <summary>
	/// The requirements are checked before any state changes. Items are consumed before Use runs,
	/// so Use sees the smaller inventory.
	/// </summary>
	protected IEnumerator doUsage(GameObject obj, string itemId, bool ignoreAnimation)
	{
		if (!IsUsable())
		{
			MyGUI.instance.SetMessageText("I can't use that right now.");
			yield break;
		}
		
		isUsing = true;
		usee = obj;
		usee_item = itemId;
		
		// With ignoreAnimation set, both the animation and the interruption check are skipped.
		if (usageConfig.doAnimation != UsageEnum.None && !ignoreAnimation) {
			switch (usageConfig.doAnimation)
			{
				case UsageEnum.PayRespects:
		        	// Waits for the hero's forced animation; PayRespects stops on Dead or Hurt,
		        	// and Pickup only on Dead.
		        	yield return Hero.instance.StartCoroutine(Hero.instance.ForcePlayAnimation("duck_start,duck_loop,duck_stop", 
		        		ForcePlayStopConditions.Dead | ForcePlayStopConditions.Hurt));
					break;
				case UsageEnum.Pickup:
					yield return Hero.instance.StartCoroutine(Hero.instance.ForcePlayAnimation("duck_start,duck_stop", 
						ForcePlayStopConditions.Dead));
					break;
			}
        	// isUsing has to be reset here, because returning early skips the reset at the end.
        	if (!Hero.instance.DidLastForcePlaySucceed)
        	{	// interrupted by e.g. plum mountain child scare
        		isUsing = false;
				yield break;
			}
		}
		
		if (usageConfig.doSfx != UsageSfx.None)
		{
			Hero.instance.DoUsageSfx(usageConfig.doSfx);
		}
		
		if (usageConfig.setFlag != null && usageConfig.setFlag != string.Empty)
		{
			GameState.instance.SetStateFlag(usageConfig.setFlag, 1);
		}
		// destroy items we're using
		if (usageConfig.destroyItemCount > 0)
		{
			// A specific item id takes precedence; flowers are consumed only when the id is empty
			// and a flower bound is set.
			if (usageConfig.requireItemID != string.Empty)
			{	// specific item
				Inventory.instance.DeleteItem(usageConfig.requireItemID, usageConfig.destroyItemCount);
			} else if (usageConfig.requiredMinNumberOfFlowers > 0 || usageConfig.requiredMaxNumberOfFlowers > 0)
			{	// any flower
				// Takes purple first, then red, then pink, each time asking only for what is still
				// owed, and treats each return value as the number removed. Owing 3 with 1 purple
				// and 5 red: purple gives 1, red is asked for 2, and pink for 0.
				int total = Inventory.instance.DeleteItem("flower_purple", usageConfig.destroyItemCount);
				total += Inventory.instance.DeleteItem("flower_red", usageConfig.destroyItemCount - total);
				total += Inventory.instance.DeleteItem("flower_pink", usageConfig.destroyItemCount - total);
			}
		}
		
		// Use runs on the hero as its coroutine host, and the steps after it wait until it
		// finishes.
		yield return Hero.instance.StartCoroutine(Use());

		if (usageConfig.messageAfterUsage != null && usageConfig.messageAfterUsage != string.Empty)
		{
			DisplayMessageAfterUsage();
		}
		if (ShouldDestroyObjectAfterUse())
		{
			DestroyAfterUse();
		}
		
		isUsing = false;
	}
	
	/// <summary>
	/// Overload that keeps the usage animation.
	/// </summary>
	public static void doUsageRoutine(Usage usage, GameObject obj, string itemId)
	{
		doUsageRoutine(usage, obj, itemId, false);
	}
	
	public static void doUsageRoutine(Usage usage, GameObject obj, string itemId, bool ignoreAnimation)
	{
		// Hosting on MyGUI rather than on the used object keeps the sequence running after
		// DestroyAfterUse destroys that object.
		MyGUI.instance.StartCoroutine(usage.doUsage(obj, itemId, ignoreAnimation));
	}
	
	/// <summary>
	/// The name is matched case-insensitively. An empty name gives the plain Usage; an unknown name
	/// logs an error and also returns a plain Usage, so a caller always gets an instance.
	/// </summary>
	public static Usage factoryInstantiate(UsageInfo config)
	{
		switch(config.usageName.ToLower())
		{
			case "sip": return new Usage_Sip(config);
			case "switch": return new Usage_Switch(config);
			case "switch2": return new Usage_Switch2(config);
			case "take": return new Usage_Take(config);
			case "heal": return new Usage_Heal(config);
			case "activatechild": return new Usage_ActivateChild(config);
			case "fillholywater": return new Usage_FillHolyWater(config);
			case "corpsetalk": return new Usage_CorpseTalk(config);
			case "gravegift": return new Usage_GraveGift(config);
			case "lootbone": return new Usage_LootBone(config);
			case "stopbeingselectable": return new Usage_StopBeingSelectable(config);
			case "grantweapon2": return new Usage_GrantWeapon2(config);
			case "setweapon": return new Usage_SetWeapon(config);
			case "endgame": return new Usage_EndGame(config);
			case "": return new Usage(config);
		}
		Debug.LogError("Trying to instantiate a verb \"" + config.usageName + "\" that doesn't exist");
		return new Usage(config);
	}
}


public class Usage_LootBone : Usage
{
	/// <summary>
	/// Heals 8 with the MarrowMaster powerup, otherwise 1, and adds one bone to the inventory.
	/// </summary>
	public Usage_LootBone(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use()
	{
		if (Hero.instance.HasPowerup(Powerup.MarrowMaster))
		{
			Hero.instance.BoostHealth(8);
		} else
		{
			Hero.instance.BoostHealth(1);
		}
		Inventory.instance.AddItem("bone", 1, true);
		yield return null;
	}
}

public class Usage_ActivateChild : Usage
{	// used to turn on spiders and lights when things are used or whatever
	public Usage_ActivateChild(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use()
	{
		if (usee != null)
		{
			// usageParams names the child to turn on, together with its children. Nothing happens
			// when there is no used object or no child is found.
			GameObject thing = EUtils.FindChildNamed(usee.transform, usageConfig.usageParams);
			if (thing != null)
			{
				thing.SetActiveRecursively(true);
			}
		}
		yield return null;
	}

}

public class Usage_CorpseTalk : Usage
{	// pops up a message, can be in-dialog, from a corpse
	// 	usage: "Corpse" message = %s
	// parameters:
	// 	message = %s, the displayed message. you can also don't use a param name 
	// 		and it will always have a key of "message"
	//	jumpmaster = true/false. does the hero gain the 'jumpmaster' flag. 
	//		akin to "Recv_JumpMaster=1" but keeps usage manager more organized
	//  give = %s, an itemID to give the hero. spoons are usually given here
	//  count = %d, how many of that itemID to give
	// multiple params should be seperated by the ` char, like "a=b`c=d`e=f"
	//	(there isn't one of those on my keyboard, it's 'grave' located under esc on 
	//		qwerty-style keyboards)
	
	protected float displayDuration = -1;
	/// <summary>
	/// Parsing only overwrites the fields for keys that are present, so keys left out keep their
	/// current values.
	/// </summary>
	protected string message = string.Empty;
	protected string icon = "corpse";

	/// <summary>
	/// Decides both whether Use waits out displayDuration and how the after-usage message appears.
	/// </summary>
	protected bool pauseForDuration = false;
	protected string giveItem = null;
	protected bool bestowJumpmaster = false;
	protected int giveCount = 1;
	
	public Usage_CorpseTalk(UsageInfo config) : base(config) {}
	
	protected override void DisplayMessageAfterUsage()
	{
		// sometimes (when used from dialog) we can't display the message till after
		// destroyafterusage occurs
		if (pauseForDuration)
		{
			base.DisplayMessageAfterUsage();
		} else
		{
			// Without the pause, the after-usage text waits until the current message ends rather
			// than replacing the corpse text straight away.
			Hero.instance.StartCoroutine(DoDelayedPostText());
		}
	}
	
	IEnumerator DoDelayedPostText()
	{
		// The do-while always waits at least one fixed step, then keeps polling until no message
		// is active.
		do {
			yield return new WaitForFixedUpdate();
		} while (MyGUI.instance.IsMessaging());
		MyGUI.instance.SetMessageText(usageConfig.messageAfterUsage);
		yield return null;
	}
	
	/// <summary>
	/// Keys arrive trimmed and lowercased, and a bare value has an empty key. The pause and count
	/// values go through bool.Parse and int.Parse, which throw on text like count=two.
	/// </summary>
	protected virtual bool processParameter(string key, string val)
	{
		// returns true if parameter was handled. false otherwise
		if (key == "message" || key == "msg" || key == string.Empty)
		{
			message = val;
		} else if (key == "jumpmaster")
		{
			bestowJumpmaster = true;
		} else if (key == "pause" || key == "pauseforduration")
		{
			pauseForDuration = bool.Parse(val);
		} else if (key == "give")
		{
			giveItem = val;
		} else if (key == "count")
		{
			giveCount = int.Parse(val);
		} else if (key == "icon")
		{
			icon = val;
		} else
		{
			return false;
		}
		return true;
	}
	
	protected void processParameters()
	{
		// "Hello`give=spoon`count=2" gives a bare value, which sets the message to Hello, then
		// give=spoon and count=2.
		string[] parameters = usageConfig.usageParams.Split('`');
		foreach (string p in parameters)
		{
			string[] kvpair = p.Split('=');
			string key, val;
			bool processed;
			if (kvpair.Length == 1)
			{
				key = string.Empty;
				val = kvpair[0].Trim();
			} else
			{
				// Keys are matched case-insensitively, but values keep their case.
				key = kvpair[0].Trim().ToLower();
				val = kvpair[1].Trim();
			}
			processed = processParameter(key, val);
			if (! processed)
			{
				Debug.LogError("Error processing CorpseTalk/GraveGift parameters: unhandled param: \"" + key + "\" = \"" + val + "\".\n" +
						"Full parameters are " + usageConfig.usageParams);
			}
		}
	}
	
	/// <summary>
	/// Parameters are parsed again on every use before the message is shown. With pauseForDuration
	/// set, doUsage waits displayDuration seconds here before its message and destruction steps.
	/// </summary>
	protected override IEnumerator Use()
	{
		processParameters();
		MyGUI.instance.SelectTarget(null);
		MyGUI.instance.SetMessageText(message, displayDuration, icon, false);
		if (bestowJumpmaster)
		{
			Hero.instance.AddPowerup(Powerup.JumpMasterSecret);
		}
		// giveItem stays null unless a give parameter was present.
		if (giveItem != null)
		{
			Inventory.instance.AddItem(giveItem, giveCount, true);
		}
		if (pauseForDuration)
		{
			yield return new WaitForSeconds(displayDuration);
		} else
		{
			yield return null;
		}
	}

}

/// <summary>
/// Records the win, then stores hero points, the five secrets as 1 or 0, and the spoons found under
/// Preview keys in PlayerPrefs before loading the Ending level.
/// </summary>
public class Usage_EndGame : Usage
{
	public Usage_EndGame(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use()
	{
		Statistics.instance.WonGame();
		PlayerPrefs.SetInt("PreviewHeroPointsEarned", Hero.instance.totalHeroPoints);
		PlayerPrefs.SetInt("PreviewSecret1", Statistics.instance.secret1 ? 1 : 0);
		PlayerPrefs.SetInt("PreviewSecret2", Statistics.instance.secret2 ? 1 : 0);
		PlayerPrefs.SetInt("PreviewSecret3", Statistics.instance.secret3 ? 1 : 0);
		PlayerPrefs.SetInt("PreviewSecret4", Statistics.instance.secret4 ? 1 : 0);
		PlayerPrefs.SetInt("PreviewSecret5", Statistics.instance.secret5 ? 1 : 0);
		PlayerPrefs.SetInt("PreviewSpoonsFound", Statistics.instance.nSpoons);
		
		Application.LoadLevel("Ending");
		yield return null;
	}
}

public class Usage_FillHolyWater : Usage
{
	public Usage_FillHolyWater(UsageInfo config) : base(config) { }
	
	protected override IEnumerator Use()
	{
		// An empty usageParams adds 5 potions; otherwise its number is added. The total is capped,
		// so 3 potions with a max of 6 plus 5 becomes 6.
		Hero.instance.curPotions += (usageConfig.usageParams == string.Empty)
						? 5
						: int.Parse(usageConfig.usageParams);
		if (Hero.instance.curPotions > Hero.instance.maxPotions)
		{
			Hero.instance.curPotions = Hero.instance.maxPotions;
		}
		Inventory.instance.ReplaceItem("bottle_empty", "bottle_full");
		if (Inventory.instance.IsItemSelected("bottle_full"))
		{
			Inventory.instance.RefreshSelectedItemDesc();
		}
		GameState.instance.SetStateFlag("Recv_HolyWater", 1);
		
		// 'give' hero a weapon if he doesn't have it now. 
		if (!Hero.instance.hasWeapon1)
		{
			// The first fill grants weapon 1, selects it and starts the tutorial. If the hero
			// already owns it but has no weapon selected (0), it is only selected.
			Hero.instance.hasWeapon1 = true;
			Hero.instance.curWeaponID = 1;
			Hero.instance.StartCoroutine(DoStorySequenceFirstGotWeapon());
		} else if (Hero.instance.curWeaponID == 0) 
		{
			Hero.instance.curWeaponID = 1; // has weapon 1 but has no weapon target selected?
		}
		
		yield return null;
	}
	
	protected IEnumerator DoStorySequenceFirstGotWeapon()
	{
		MyGUI.instance.SetMessageText("Well, a jug of holy water. Guess this is a weapon...");
		float timeWaited = 0;
		// The count is captured after the fill, so the loop ends at the first throw or other
		// change to the potion count.
		int curNumPotions = Hero.instance.curPotions;
		do {
			yield return new WaitForFixedUpdate();
			timeWaited += Time.fixedDeltaTime;
			// After 2 seconds the control hint is set again on every fixed step until the loop
			// ends. The Mac web player is told TAB or ENTER instead of ALT or CTRL.
			if (timeWaited > 2.0f)
			{
				// check if mac web player
				if (Application.platform == RuntimePlatform.OSXWebPlayer)
				{
					MyGUI.instance.SetHintText("Press TAB or ENTER to fling holy water. Try it now!");
				} else
				{
					MyGUI.instance.SetHintText("Press ALT or CTRL to fling holy water. Try it now!");
				}
			}
		} while (Hero.instance.curPotions == curNumPotions);
		MyGUI.instance.SetHintText(null);
	}
	
}

public class Usage_GrantWeapon2 : Usage
{
	public Usage_GrantWeapon2(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use()
	{
		// Works like the holy water fill, but for weapon 2: it swaps the staff item and sets
		// Recv_MagicStaff before granting or selecting the weapon.
		Inventory.instance.ReplaceItem("magicstaff0", "magicstaff");
		GameState.instance.SetStateFlag("Recv_MagicStaff", 1);
		
		if (!Hero.instance.hasWeapon2)
		{
			Hero.instance.hasWeapon2 = true;
			Hero.instance.curWeaponID = 2;
			Hero.instance.StartCoroutine(DoStorySequenceFirstGotWeapon());
		} else if (Hero.instance.curWeaponID == 0)
		{
			Hero.instance.curWeaponID = 2;
		}
		yield return null;
	}
	
	/// <summary>
	/// Waits until at least one fireball has been fired, hinting after 2 seconds, then shows two
	/// more hints for 10 seconds each, with 1-second gaps between them.
	/// </summary>
	protected IEnumerator DoStorySequenceFirstGotWeapon()
	{
		MyGUI.instance.SetMessageText("I guess I ... just think fiery thoughts... and ... ");
		// hint about firing it.. eventually, automatically
		float timeWaited = 0;
		do {
			yield return new WaitForFixedUpdate();
			timeWaited += Time.fixedDeltaTime;
			if (timeWaited > 2.0f)
			{
				// check if mac web player
				if (Application.platform == RuntimePlatform.OSXWebPlayer)
				{
					MyGUI.instance.SetHintText("Press TAB or ENTER to shoot a fireball. Try it now!");
				} else
				{
					MyGUI.instance.SetHintText("Press ALT or CTRL to shoot a fireball. Try it now!");
				}
			}
		} while (Hero.instance.GetNumFireballsFired() == 0);
		MyGUI.instance.SetHintText(null);
		
		// some hints
		yield return new WaitForSeconds(1);
		MyGUI.instance.SetHintText("Shooting fireballs will occasionally consume bones from your inventory.\n" + 
			"If you don't have any bones, it will drain your health instead!");
		yield return new WaitForSeconds(10);
		MyGUI.instance.SetHintText(null);
		yield return new WaitForSeconds(1);
		MyGUI.instance.SetHintText(
			"Switch between your weapons by pressing '1' or '2' on the keyboard, or by clicking the buttons on the screen.");
		yield return new WaitForSeconds(10);
		MyGUI.instance.SetHintText(null);
	}
}
