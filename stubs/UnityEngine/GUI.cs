// Stand-in for the engine's immediate-mode GUI: nothing is rendered; each OnGUI pass records what is drawn, and queued clicks answer its controls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIEntry
	{
		public string Kind;
		public string Text;
		public string Image;
		public Rect Rect;
		public Color Color;
		public bool On;

		public override string ToString()
		{
			string s = Kind + " '" + Text + "'";
			if (!string.IsNullOrEmpty(Image) && Image != Text)
				s += " [" + Image + "]";
			s += " " + Rect;
			if (Kind == "Toggle" || Kind == "Toolbar" || Kind == "SelectionGrid")
				s += On ? " on" : " off";
			if (Color != Color.white)
				s += " " + Color;
			return s;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static bool changed;
		/// <summary>
		/// Setting depth has no effect in this stub, since nothing is drawn or ordered; in Unity it
		/// sets the drawing order of each script's GUI.
		/// </summary>
		public static int depth;

		static GUISkin skinSet;
		static GUISkin defaultSkin;

		internal static List<string> queuedClicks = new List<string>();
		static List<string> activeClicks = new List<string>();
		static List<GUIEntry> entries = new List<GUIEntry>();

		public static GUISkin skin {
			get {
				if (skinSet)
					return skinSet;
				if (!defaultSkin) {
					defaultSkin = new GUISkin();
					defaultSkin.name = "GameSkin";
				}
				return defaultSkin;
			}
			set { skinSet = value; }
		}

		internal static void BeginOnGUIPass()
		{
			entries = new List<GUIEntry>();
			activeClicks.AddRange(queuedClicks);
			queuedClicks.Clear();
			skinSet = null;
			color = Color.white;
			changed = false;
			depth = 0;
			GUILayout.groups.Clear();
		}

		internal static void EndOnGUIPass()
		{
			foreach (string click in activeClicks)
				Debug.Log("GUI: nothing named '" + click + "' was there to click");
			activeClicks.Clear();
			GUILayout.groups.Clear();
			Host.LastScreen = entries;
		}

		internal static void ResetAll()
		{
			queuedClicks.Clear();
			activeClicks.Clear();
			entries = new List<GUIEntry>();
			Host.LastScreen = new List<GUIEntry>();
			GUILayout.groups.Clear();
			skinSet = null;
			defaultSkin = null;
			color = Color.white;
			changed = false;
			depth = 0;
			RenderTexture.active = null;
		}

		internal static GUIEntry Record(string kind, Rect r, GUIContent content, Color c)
		{
			Vector2 o = GUILayout.Offset;
			GUIEntry e = new GUIEntry();
			e.Kind = kind;
			e.Image = content.image ? content.image.name : null;
			e.Text = string.IsNullOrEmpty(content.text) && e.Image != null ? e.Image : content.text ?? string.Empty;
			e.Rect = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
			e.Color = c;
			entries.Add(e);
			return e;
		}

		/// <summary>
		/// Controls here answer only to clicks queued by name, matched against their text or image
		/// name and used up by the first match in a pass. The mouse position and buttons are never
		/// read, unlike Unity, where a control reacts to mouse events inside its rect.
		/// </summary>
		internal static bool Clicked(GUIContent content)
		{
			for (int i = 0; i < activeClicks.Count; i++) {
				string q = activeClicks[i];
				if (q == content.text || (content.image && content.image.name == q)) {
					activeClicks.RemoveAt(i);
					changed = true;
					return true;
				}
			}
			return false;
		}

		internal static Color Tint(Color a)
		{
			return new Color(a.r * color.r, a.g * color.g, a.b * color.b, a.a * color.a);
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Label", position, content, string.IsNullOrEmpty(content.text) ? color : Tint(style.normal.textColor));
		}

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, new GUIContent(image), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, content, color); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Button", position, content, color);
			return Clicked(content);
		}

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			if (Clicked(content))
				value = !value;
			Record("Toggle", position, content, color).On = value;
			return value;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image)
				Record("Texture", position, new GUIContent(image), color);
		}

		// The function runs at once, inside the window's rect.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", clientRect, new GUIContent(text), color);
			int level = GUILayout.groups.Count;
			Vector2 o = GUILayout.Offset;
			RectOffset pad = skin.window.padding;
			GUILayout.groups.Add(new GUILayout.Group(true, false, o.x + clientRect.x, o.y + clientRect.y, pad.left, pad.top, clientRect.width - pad.horizontal));
			bool changedBefore = changed;
			changed = false;
			try {
				func(id);
			} finally {
				changed |= changedBefore;
				GUILayout.groups.RemoveRange(level, GUILayout.groups.Count - level);
			}
			return clientRect;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity it brings the window to the front and gives it
		/// focus.
		/// </summary>
		public static void FocusWindow(int windowID) {}
	}

	public static class GUILayout
	{
		internal class Group
		{
			public bool area, horizontal;
			public float ox, oy, x, y, width, used, cross;

			public Group(bool area, bool horizontal, float ox, float oy, float x, float y, float width)
			{
				this.area = area;
				this.horizontal = horizontal;
				this.ox = ox;
				this.oy = oy;
				this.x = x;
				this.y = y;
				this.width = width;
			}

			public float Available { get { return Mathf.Max(0, horizontal ? width - used : width); } }

			public Rect Place(float w, float h)
			{
				Rect r = horizontal ? new Rect(x + used, y, w, h) : new Rect(x, y + used, w, h);
				used += horizontal ? w : h;
				cross = Mathf.Max(cross, horizontal ? h : w);
				return r;
			}
		}

		internal static List<Group> groups = new List<Group>();

		internal static Vector2 Offset {
			get {
				if (groups.Count == 0)
					return new Vector2(0, 0);
				Group g = groups[groups.Count - 1];
				return new Vector2(g.ox, g.oy);
			}
		}

		internal static Group Current {
			get {
				if (groups.Count == 0)
					groups.Add(new Group(true, false, 0, 0, 0, 0, Screen.width));
				return groups[groups.Count - 1];
			}
		}

		static Rect ControlRect(GUIContent content, GUIStyle style)
		{
			Group g = Current;
			float w = g.horizontal ? Mathf.Min(style.CalcSize(content).x, g.Available) : g.Available;
			return g.Place(w, style.CalcHeight(content, w));
		}

		public static void BeginArea(Rect screenRect)
		{
			Vector2 o = Offset;
			groups.Add(new Group(true, false, o.x + screenRect.x, o.y + screenRect.y, 0, 0, screenRect.width));
		}

		public static void EndArea()
		{
			while (groups.Count > 0) {
				Group g = groups[groups.Count - 1];
				groups.RemoveAt(groups.Count - 1);
				if (g.area)
					break;
			}
		}

		static void BeginGroup(bool horizontal)
		{
			Group p = Current;
			float x = p.horizontal ? p.x + p.used : p.x;
			float y = p.horizontal ? p.y : p.y + p.used;
			groups.Add(new Group(false, horizontal, p.ox, p.oy, x, y, p.Available));
		}

		static void EndGroup()
		{
			if (groups.Count < 2 || groups[groups.Count - 1].area)
				return;
			Group g = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			if (g.horizontal)
				Current.Place(g.used, g.cross);
			else
				Current.Place(g.cross, g.used);
		}

		public static void BeginHorizontal() { BeginGroup(true); }
		public static void EndHorizontal() { EndGroup(); }
		public static void BeginVertical() { BeginGroup(false); }
		public static void EndVertical() { EndGroup(); }

		// Nothing scrolls: the view shows all of its content, which takes its full size.
		public static Vector2 BeginScrollView(Vector2 scrollPosition)
		{
			BeginGroup(false);
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }

		public static void Space(float pixels)
		{
			Group g = Current;
			g.used += pixels;
		}

		/// <summary>
		/// Takes no space in this stub, unlike Unity, where it grows to fill what is left of the
		/// enclosing group.
		/// </summary>
		public static void FlexibleSpace() {}

		public static void Label(string text) { Label(new GUIContent(text), GUI.skin.label); }
		public static void Label(string text, GUIStyle style) { Label(new GUIContent(text), style); }
		public static void Label(GUIContent content, GUIStyle style) { GUI.Label(ControlRect(content, style), content, style); }

		public static void Box(string text, GUIStyle style) { Box(new GUIContent(text), style); }
		public static void Box(GUIContent content, GUIStyle style) { GUI.Box(ControlRect(content, style), content, style); }

		public static bool Button(string text) { return Button(new GUIContent(text), GUI.skin.button); }
		public static bool Button(string text, GUIStyle style) { return Button(new GUIContent(text), style); }
		public static bool Button(Texture image, GUIStyle style) { return Button(new GUIContent(image), style); }
		public static bool Button(GUIContent content, GUIStyle style) { return GUI.Button(ControlRect(content, style), content, style); }

		public static bool Toggle(bool value, string text) { return Toggle(value, new GUIContent(text), GUI.skin.toggle); }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style) { return GUI.Toggle(ControlRect(content, style), value, content, style); }

		public static int Toolbar(int selected, string[] texts)
		{
			GUIContent[] contents = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++)
				contents[i] = new GUIContent(texts[i]);
			return Grid("Toolbar", selected, contents, Math.Max(1, texts.Length), GUI.skin.button);
		}

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			return Grid("SelectionGrid", selected, contents, Math.Max(1, xCount), style);
		}

		static int Grid(string kind, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			if (contents.Length == 0)
				return selected;
			Group g = Current;
			float cellW = g.Available / xCount;
			float cellH = 0;
			foreach (GUIContent c in contents)
				cellH = Mathf.Max(cellH, style.CalcHeight(c, cellW));
			int rows = (contents.Length + xCount - 1) / xCount;
			Rect area = g.Place(g.Available, rows * cellH);
			int result = selected;
			for (int i = 0; i < contents.Length; i++)
				if (GUI.Clicked(contents[i])) {
					result = i;
					break;
				}
			for (int i = 0; i < contents.Length; i++) {
				Rect cell = new Rect(area.x + (i % xCount) * cellW, area.y + (i / xCount) * cellH, cellW, cellH);
				GUI.Record(kind, cell, contents[i], GUI.color).On = i == result;
			}
			return result;
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(float width, float height)
		{
			return GUILayout.Current.Place(width, height);
		}
	}
}
