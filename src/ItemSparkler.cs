using UnityEngine;

/// <summary>
/// Every timeBetweenChecks seconds, moves its emitters onto one random hidden object in range of
/// the hero, or turns them off.
/// </summary>
public class ItemSparkler : StateFlagHandler 
{
	private float lastCheck;
	public string activationState = "QuestsActive";
	public float timeBetweenChecks = 5.0f;
	public float chanceOfSparkles = 1.0f;
	public float closeProximityRange = 30.0f;
	void FixedUpdate()
	{
		this.lastCheck += Time.fixedDeltaTime;
		if (this.lastCheck >= this.timeBetweenChecks)
		{
			// The emitters go off first, so they stay off unless this check finds an item.
			EUtils.setAllEmitters(this.gameObject, false);
			//
			// Although we might end up with the hero standing next to the item,
			// you can't see it because it's behind him. So we need to get all the
			// hidden items and do a distance check on it. Not the most
			// efficient way of doing this, but since the ItemSparkler is only
			// instantiated once in the whole game, you can afford to be a
			// little wasteful.
			//
			if (GameState.instance.IsState(this.activationState) == true && Random.Range(0.0f, 1.0f) <= this.chanceOfSparkles)
			{
				GameObject[] foundHiddenItems = GameObject.FindGameObjectsWithTag("HiddenObject");
				
				// Sized for the worst case; only the first arrayIndex entries are filled.
				GameObject[] hiddenItemsWithinRange = new GameObject[foundHiddenItems.Length];
				int arrayIndex = 0;
				foreach(GameObject hiddenItem in foundHiddenItems)
				{
					if (Vector3.Distance(Hero.instance.gameObject.transform.position, hiddenItem.gameObject.transform.position) <= this.closeProximityRange)
					{
						hiddenItemsWithinRange[arrayIndex++] = hiddenItem;
					}
				}
				
				if (arrayIndex > 0)
				{
					// The integer Range excludes its maximum, so only filled entries are picked.
					GameObject hiddenItemToSparkle = hiddenItemsWithinRange[Random.Range(0, arrayIndex)];
					this.transform.position = hiddenItemToSparkle.transform.position;
					EUtils.setAllEmitters(this.gameObject, true);
				}
			}
			
			this.lastCheck = 0.0f;
		}
	}
}
