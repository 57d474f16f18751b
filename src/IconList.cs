/*
 * One named icon texture; Levels.Icons builds arrays of these.
 */
using UnityEngine;

[System.Serializable]
public class IconList {
	public string iconName;
	public Texture icon;
}
