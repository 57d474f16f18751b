/*
 * Switches the hero's weapon to the numeric id given in the usage parameters and deselects the
 * inventory item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_SetWeapon : Usage {
	public Usage_SetWeapon(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use() {
		Hero.instance.curWeaponID = int.Parse (usageConfig.usageParams);
		Inventory.instance.DeselectItem();
		yield return null;
	}
}
