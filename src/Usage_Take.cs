/*
 * Adds one of the item named by the usage parameters to the inventory. Taking a spoon is also
 * recorded in the statistics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Usage_Take : Usage {
	
	public Usage_Take(UsageInfo config) : base(config) {}
	
	protected override IEnumerator Use() {
		Inventory.instance.AddItem(usageConfig.usageParams, 1);
		
        if (usageConfig.usageParams == "spoon")
        {
            Statistics.instance.FoundSpoon();
        }

		yield return null;
	}
}
