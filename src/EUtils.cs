/*
 * Scene and GUI helpers: a recursive child search by name, a solid-colour fill, a switch for the
 * particle emitters under an object, and a GUILayout wrapper that reserves space for an
 * EHtml_Renderer and draws it.
 */
using UnityEngine;

public static class EUtils {
	/// <summary>
	/// Depth first: a child's own descendants are searched before its next sibling. Null when none matches.
	/// </summary>
	public static GameObject FindChildNamed(Transform t, string name) {
		foreach (Transform child in t) {
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = FindChildNamed(child, name);
			if (found) {
				return found;
			}
		}
		return null;
	}

	public static void fillRect(Rect r, Color c) {
		// The old tint is restored so later GUI drawing keeps its colour.
		Color oldColor = GUI.color;
		GUI.color = c;
		GUI.DrawTexture(r, Texture2D.whiteTexture);
		GUI.color = oldColor;
	}

	public static void setAllEmitters(GameObject go, bool on) {
		foreach (ParticleEmitter emitter in go.GetComponentsInChildren<ParticleEmitter>()) {
			emitter.emit = on;
		}
	}

	public static void GUILayout_EHtmlRenderer(EHtml_Renderer renderer, float width) {
		float h = renderer.calculateLayout(width);
		Rect r = GUILayoutUtility.GetRect(width, h);
		renderer.render(r);
	}
}
