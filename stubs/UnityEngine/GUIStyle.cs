// Stand-in for the engine's immediate-mode GUI styles, skins, contents and fonts; nothing is rendered, sizes use plain metrics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
	}

	public class Font : Object
	{
		public int fontSize;

		public Font(string name, int size)
		{
			this.name = name;
			fontSize = size;
		}
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;

		public GUIContent() {}
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		const int DefaultFontSize = 14;

		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public RectOffset border = new RectOffset();
		public float fixedHeight;

		public GUIStyle() {}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal.textColor = other.normal.textColor;
			normal.background = other.normal.background;
			font = other.font;
			alignment = other.alignment;
			padding = other.padding.Copy();
			border = other.border.Copy();
			fixedHeight = other.fixedHeight;
		}

		float FontSize { get { return font && font.fontSize > 0 ? font.fontSize : DefaultFontSize; } }
		float CharWidth { get { return 0.6f * FontSize; } }
		float LineHeight { get { return 1.2f * FontSize; } }

		public Vector2 CalcSize(GUIContent content)
		{
			string text = content.text ?? string.Empty;
			Texture image = content.image;
			float w = 0, h = 0;
			if (text.Length > 0 || !image) {
				string[] lines = text.Split('\n');
				foreach (string line in lines)
					w = Mathf.Max(w, line.Length * CharWidth);
				h = lines.Length * LineHeight;
			}
			if (image) {
				w += image.width;
				h = Mathf.Max(h, image.height);
			}
			return new Vector2(w + padding.horizontal, fixedHeight > 0 ? fixedHeight : h + padding.vertical);
		}

		/// <summary>
		/// Text is always wrapped at the given width. Each character counts as 0.6 of the font size
		/// and each line as 1.2 of it. Unity measures real glyphs and wraps only for a style with
		/// word wrap turned on.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0)
				return fixedHeight;
			string text = content.text ?? string.Empty;
			Texture image = content.image;
			float h = 0;
			if (text.Length > 0 || !image)
				h = WrappedLines(text, width - padding.horizontal - (image ? image.width : 0)) * LineHeight;
			if (image)
				h = Mathf.Max(h, image.height);
			return h + padding.vertical;
		}

		int WrappedLines(string text, float width)
		{
			int lines = 0;
			foreach (string paragraph in text.Split('\n')) {
				lines++;
				float x = 0;
				foreach (string word in paragraph.Split(' ')) {
					float w = word.Length * CharWidth;
					if (x > 0 && x + CharWidth + w > width) {
						lines++;
						x = w;
					} else {
						x += (x > 0 ? CharWidth : 0) + w;
					}
				}
			}
			return lines;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle box = DefaultStyle("box", 4, 6);
		public GUIStyle button = DefaultStyle("button", 4, 6);
		public GUIStyle toggle = DefaultStyle("toggle", 4, 4);
		public GUIStyle label = DefaultStyle("label", 2, 0);
		public GUIStyle window = DefaultStyle("window", 8, 8);
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUISkin()
		{
			window.padding.top = 20;
		}

		static GUIStyle DefaultStyle(string name, int padding, int border)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			s.normal.textColor = Color.white;
			s.padding = new RectOffset(padding, padding, padding, padding);
			s.border = new RectOffset(border, border, border, border);
			return s;
		}

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { box, button, toggle, label, window })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
						return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null)
				return s;
			Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}
}
