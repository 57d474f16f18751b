/*
 * Forwards the switch name, taken from the usage parameters at construction, to the first statue
 * blockade's event object, which is found by name.
 */
using UnityEngine;
using System.Collections;

public class Usage_Switch : Usage {
	private string switchName;
	
	public Usage_Switch(UsageInfo config) : base(config) {
		switchName = config.usageParams;
	}
	
	protected override IEnumerator Use() {
		GameObject.Find ("Event_StatueBlockade1").GetComponent <Event_StatueBlockade1>().DoEvent (switchName);
		yield return null;
	}
}
