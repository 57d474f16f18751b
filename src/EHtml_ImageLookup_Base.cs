/*
 * Declares a single lookup that returns a Unity Texture for an image name.
 */
using UnityEngine;

public interface EHtml_ImageLookup_Base {
	
	Texture GetImage(string imageName);
}
