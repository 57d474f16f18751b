/*
 * Forwards the switch name, taken from the usage parameters at construction, to the second statue
 * blockade's event object, which is found by name.
 */
using UnityEngine;
using System.Collections;

public class Usage_Switch2 : Usage {
	private string switchName;

	public Usage_Switch2(UsageInfo config) : base(config) {
		switchName = config.usageParams;
	}
	
	protected override IEnumerator Use() {
		GameObject.Find ("Event_StatueBlockade2").GetComponent <Event_StatueBlockade2>().DoEvent (switchName);
		yield return null;
	}
}
