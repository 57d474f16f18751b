using UnityEngine;

[System.Serializable] 
public class LootOverride
{
	public GameObject template;	// Bun, Donut, etc.
	/// <summary>
	/// Relative chance against the other entries in the same list.
	/// </summary>
	public float weight;		// Likelyhood that this item in the list is found
}
