/*
 * Sets the blob shadow for the current quality level: at Start, and whenever PauseMenu changes the
 * quality, it searches this object's descendants for the first one named "blob shadow projector"
 * and makes it active only at Fast or lower.
 */
using UnityEngine;

public class PreferencesConfigurator : MonoBehaviour
{
	void Start()
	{
		OnPreferencesChanged();
	}
	
	public void OnPreferencesChanged()
	{
		GameObject projector = FindShadowProjector();
		if (projector)
			projector.active = QualitySettings.currentLevel <= QualityLevel.Fast;
	}
	
	GameObject FindShadowProjector()
	{
		return LookIn (this.gameObject.transform);
	}
	
	/// <summary>
	/// Depth-first: a child is checked before its own subtree; returns null when no descendant has
	/// the name.
	/// </summary>
	GameObject LookIn(Transform parent)
	{
		foreach (Transform child in parent)
		{
			if (child.gameObject.name == "blob shadow projector")
			{
				return child.gameObject;
			}
			
			GameObject ret = LookIn(child);
			if (ret != null)
				return ret;
		}
		return null;
	}
}
