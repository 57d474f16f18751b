using UnityEngine;

[System.Serializable] 
public class UsageInfo
{
	public string displayVerb;				// Sent to Usage.factoryInstantiate
	public string usageName;				// Sent to Usage.factoryInstantiate
	public string usageParams;				// Sent to Usage.factoryInstantiate
	
	public string messageAfterUsage;		// Sent from UsageRoutine when finished
	
	public string setFlag;					// Sent from UsageRoutine when finished
	
	public string requireFlag;				// Require a certain game state to use the item
	public string requireItemID;			// Require another item to use this item
	public int requireItemMinCount = 1;		// The minimum number of that item we need to use this item
	/// <summary>
	/// Together with the minimum this sets the allowed count range of the required item.
	/// </summary>
	public int requireItemMaxCount = 99999;	// The maximum number of that item we need to use this item
	public int destroyItemCount;			// How many of this item should be destroyed when using it on something (30 buns to buy stuff always happens in the store)
	
	/// <summary>
	/// Lower and upper flower count a player needs to use the item.
	/// </summary>
	public int requiredMinNumberOfFlowers;	// Flower number requirement to use this item (violin)
	public int requiredMaxNumberOfFlowers;	// Flower number requirement to use this item (violin)
	
	public int requiredMinHeroPoints;		// Number of HP the player needs to use the item
	/// <summary>
	/// Zero turns off the hero point upper limit.
	/// </summary>
	public int requiredMaxHeroPoints;		// Set this to zero to not use this requirement
	
	public UsageEnum doAnimation;			// Animation to play when the item is used
	public UsageSfx doSfx;					// Sfx to play when the item is used
	public bool destroyObjectAfterUse;		// Destroy the item after it has been used
	
	public UsageInfo Clone()
	{
		// Shallow copy; strings are immutable, so the copy does not share changeable state.
		return (UsageInfo)this.MemberwiseClone();
	}
}
