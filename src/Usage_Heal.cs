/*
 * Restores health and stamina by amounts read from backtick-separated key=value parameters, which
 * are parsed again on each use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_Heal : Usage {
	private int healHealth;
	private int healStamina;

	public Usage_Heal(UsageInfo config) : base(config) {}

	/// <summary>
	/// Keys arrive lowercased, and an empty key (a bare value) means health. Unknown keys return
	/// false so the caller logs them, and int.Parse throws on a non-numeric value.
	/// </summary>
	protected virtual bool processParameter(string key, string val) {
		if(key == "heal" || key == "health" || key == "h" || key == string.Empty) {
			healHealth = int.Parse(val);
		} else if(key == "stamina" || key == "sta" || key == "s") {
			healStamina = int.Parse(val);
		} else {
			return false;
		}
		return true;
	}
	
	protected void processParameters() {
		string[] data = usageConfig.usageParams.Split('`');
		foreach(string p in data) {
			// For example, "h=5`s=3" gives health 5 and stamina 3, while "10" alone gives health
			// 10. Text after a second '=' is ignored.
			string[] prm = p.Split('=');
			bool success;
			string lhs, rhs;
			if(prm.Length == 1) {
				lhs = string.Empty;
				rhs = prm[0].Trim();
			} else {
				lhs = prm[0].Trim().ToLower();
				rhs = prm[1].Trim();
			}
			
			success = processParameter(lhs, rhs);
			
			if(!success) {
				Debug.LogError("Error processing Heal parameters: unhandled param: \""+lhs+"\" = \""+rhs+"\".\nFull parameters are "+ usageConfig.usageParams);
			}
		}
	}
	
	protected override IEnumerator Use() {
		
		processParameters ();
		
		Hero.instance.BoostHealth(healHealth);
		Hero.instance.BoostStamina(healStamina);
		
		yield return null;
	}
}
