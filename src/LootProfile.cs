using UnityEngine;

/// <summary>
/// A loot item name, as Hero.CreateLoot picks it, and the object spawned for it.
/// </summary>
[System.Serializable]
public class LootProfile {
	public string name;
	public GameObject template;
}
