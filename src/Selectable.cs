using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for objects the player can examine or use. It records the original material colors so
/// a glow can be undone.
/// </summary>
public class Selectable : MonoBehaviour {
	public string entityName;
	public string entityDesc;
	public UsageInfo[] usageNames; // note, these are all initialized at start
	protected Usage[] usages;
	
	public string saveID; // unique string. if "-", then this is unsavable (typically dynamically-created object).
		
	public float yOffset = 3.0f; // shouldn't need for non-infighter items
	public float detectionDistance = 25.0f;
	public float examineDistance = 5.0f;
	public float useDistance = 5.0f;
	public float glowMultiplier = 2.5f;
	
	private Hashtable orgColors = new Hashtable(); // maps renderers to original colors!
	
	private void Awake() {
		// One usage for each entry in usageNames. A subclass such as RotatingStatue may replace
		// the array later.
		usages = new Usage[usageNames.Length];
		for (int loop = 0; loop < usageNames.Length; ++loop) {
			usages[loop] = Usage.factoryInstantiate(usageNames[loop]);
		}

		if (saveID == string.Empty) {
			Debug.LogError("Selectable " + name + " has no saveID!");
		}
	}
	
	/// <summary>
	/// Records colors and removes objects saved as deleted. RotatingStatue calls this first in its
	/// own Start.
	/// </summary>
	protected void ReallyStart() {
		// subclasses are required to override Start() instead of this function!
		if (renderer && renderer.material.HasProperty("_Color")) {
			orgColors[renderer] = renderer.material.color;
		}
		// GetComponentsInChildren includes this object's own renderer, so the root is stored again
		// under the same key with the same color.
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			if (r.material.HasProperty("_Color")) {
				orgColors[r] = r.material.color;
			}
		}
		
		// "-" marks objects that are never saved, so their deletion flag is not read.
		if (saveID != string.Empty && saveID != "-" && GameState.instance.GetStateFlag("Deleted_" + saveID) == 1) {
			// it was deleted at some point
			gameObject.active = false;
			DestroyObject(gameObject);
		}
	}
	
	private void Start () {
		ReallyStart();
	}
	
	public Usage[] GetUsages() {
		return usages;
	}

	public void StartGlowing() {
		foreach (DictionaryEntry d in orgColors) {
			Renderer r = (Renderer)d.Key;
			Color c = (Color)d.Value;
			// Each channel is multiplied: with 2.5, a channel of 0.4 becomes 1.0. This constructor
			// sets alpha to 1.
			r.material.color = new Color(c.r*glowMultiplier, c.g*glowMultiplier, c.b*glowMultiplier);
		}
	}
	
	public void StopGlowing() {
		foreach (DictionaryEntry d in orgColors) {
			Renderer r = (Renderer)d.Key;
			Color c = (Color)d.Value;
			r.material.color = c;
		}
	}
}
