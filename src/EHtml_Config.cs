using UnityEngine;

/// <summary>
/// Sits on the camera that holds MyGUI and names the fonts that EHtml_Renderer may use. The first
/// font is the default.
/// </summary>
public class EHtml_Config : MonoBehaviour {

	public Font[] fonts;

	/// <summary>
	/// A plain style in the font with that name, or in the first font for null or an unknown name.
	/// Without fonts the style keeps the engine's default font.
	/// </summary>
	public GUIStyle GetFontStyle(string fontName) {
		GUIStyle style = new GUIStyle();
		if (fonts != null && fonts.Length > 0) {
			style.font = fonts[0];
			for (int i = 0; i < fonts.Length; i++) {
				if (fonts[i] && fonts[i].name == fontName) {
					style.font = fonts[i];
					break;
				}
			}
		}
		return style;
	}
}
