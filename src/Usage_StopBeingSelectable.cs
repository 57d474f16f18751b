/*
 * Clears the GUI's current target, then disables the Selectable component on the used object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_StopBeingSelectable : Usage {
	public Usage_StopBeingSelectable(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use() {
		MyGUI.instance.SelectTarget (null);
		usee.GetComponent <Selectable>().enabled = false;
		yield return null;
	}
}
