/*
 * Shows a story message when the hero touches this wall, taken from the first rule in array order
 * whose state flag value fits that rule's range, or else the default message. The wall deactivates
 * itself at start if its disabling flag is already set, or whenever a change to that flag is
 * reported.
 */
using UnityEngine;


[System.Serializable]
public class StoryWallRule
{
	public string stateFlag;
	public string message;
	public bool highPriority;
	
	public int minStateValue = 1; // require > 0
	public int maxStateValue = 999; // require < 1000
}

public class StoryWall : StateFlagHandler
{
	public StoryWallRule[] messages;
	public string defaultMessage;
	public string stateFlagToDisableWall;
	
	public void Start()
	{
		if (stateFlagToDisableWall != string.Empty && GameState.instance.IsState(stateFlagToDisableWall))
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void OnHeroCollides()
	{
		for (int i = 0; i < messages.Length; ++i)
		{
			int val = GameState.instance.GetStateFlag(messages[i].stateFlag);
			// Both bounds are inclusive, so with the defaults a flag at 0 skips the rule and 1
			// matches it. The first match wins, and its message is the only one shown.
			if (val >= messages[i].minStateValue && val <= messages[i].maxStateValue)
			{
				if (messages[i].highPriority)
				{
					MyGUI.instance.SetMessageText(messages[i].message);
				} else
				{
					MyGUI.instance.SetLowPriMessageText(messages[i].message);
				}
				return;
			}
		}
		// if we didn't return in loop...
		if (defaultMessage != string.Empty)
		{
			MyGUI.instance.SetLowPriMessageText(defaultMessage);
		}
	}
	
	public override void OnStateFlagChanged(string stateFlag, int val)
	{
		if (stateFlag == stateFlagToDisableWall)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
