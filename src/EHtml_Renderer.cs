/*
 * Turns the markup into a flat list of pieces (words with their colour and alignment, line breaks,
 * images), then wraps them into positioned text runs and floating images that render draws offset
 * by its rect. calculateLayout rebuilds runs and images from scratch and shares the cursor fields
 * below with AddWord and EndLine, which work only inside a layout pass.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out and draws the small markup the game writes: '\n' line breaks, &lt;color=rrggbb&gt; and
/// &lt;/color&gt;, &lt;center&gt;, &lt;img=NAME align=left&gt; or &lt;img src='NAME' align=left padding=2&gt;
/// floating left with the text wrapping beside it, and the entities &amp;lt; &amp;gt; &amp;amp;.
/// Any other tag is skipped. Call processHtml, then calculateLayout and render each frame.
/// </summary>
public class EHtml_Renderer {

	public enum ParagraphAlign { AlignLeft, AlignCenter, AlignRight }

	public string defaultFontName;
	// Clear by default: MyGUI draws its own box behind messages and hints.
	public Color defaultBackgroundColor = Color.clear;
	public ParagraphAlign defaultParagraphAlign = ParagraphAlign.AlignLeft;
	public EHtml_ImageLookup_Base imageLookup;

	class Piece {
		public string text;
		public string imageName;
		public float padding;
		public bool lineBreak;
		/// <summary>
		/// True when no whitespace came before the word, as with b in "a&lt;color=ff0000&gt;b": no
		/// space is drawn between them and wrapping keeps them together.
		/// </summary>
		public bool joined;
		public Color color;
		public ParagraphAlign align;
	}

	class Drawn {
		public Rect rect;
		public string text;
		public Texture texture;
		public Color color;
	}

	EHtml_Config config;
	GUIStyle style;
	string styleFontName;

	List<Piece> pieces = new List<Piece>();
	List<Drawn> runs = new List<Drawn>();
	List<Drawn> images = new List<Drawn>();
	/// <summary>
	/// -1 means the current pieces have no layout yet, so the next render lays them out first.
	/// </summary>
	float layoutWidth = -1;

	float y;
	float lineX;
	float lineHeight;
	/// <summary>
	/// Index in runs of the current line's first run; runs from here on are not yet aligned.
	/// </summary>
	int lineStart;
	ParagraphAlign lineAlign;
	/// <summary>
	/// floatRight and floatBottom are the right edge and bottom of the latest floating image; lines
	/// starting above floatBottom begin at floatRight.
	/// </summary>
	float floatRight;
	float floatBottom;

	public EHtml_Renderer(EHtml_Config config) {
		this.config = config;
	}

	public void processHtml(string text) {
		pieces.Clear();
		layoutWidth = -1;
		if (text == null) {
			return;
		}
		Color color = Color.white;
		ParagraphAlign align = defaultParagraphAlign;
		bool spaceBefore = true;
		int i = 0;
		while (i < text.Length) {
			char c = text[i];
			// An unmatched '<' gives -1 and falls to the word branch, so it shows as text.
			int end = (c == '<') ? text.IndexOf('>', i) : -1;
			if (end > i) {
				string[] parts = text.Substring(i + 1, end - i - 1).Split(new char[] {' ', '\t'}, System.StringSplitOptions.RemoveEmptyEntries);
				// The tag name is the first part up to any '=', so "color=ff0000" yields "color";
				// "<>" gives an empty name and is skipped.
				string tag = parts.Length > 0 ? parts[0].Split('=')[0].ToLower() : string.Empty;
				if (tag == "color") {
					color = ParseColor(GetAttribute(parts, "color"), color);
				} else if (tag == "/color") {
					// Closing resets to white, not to the colour before, so nested colours are not
					// restored.
					color = Color.white;
				} else if (tag == "center") {
					align = ParagraphAlign.AlignCenter;
				} else if (tag == "/center") {
					align = defaultParagraphAlign;
				} else if (tag == "img") {
					Piece img = new Piece();
					img.imageName = GetAttribute(parts, "img") ?? GetAttribute(parts, "src");
					// A missing or unparsable padding leaves 0.
					float.TryParse(GetAttribute(parts, "padding"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out img.padding);
					pieces.Add(img);
					spaceBefore = true;
				}
				i = end + 1;
			} else if (c == '\n') {
				Piece br = new Piece();
				br.lineBreak = true;
				pieces.Add(br);
				spaceBefore = true;
				i++;
			} else if (char.IsWhiteSpace(c)) {
				spaceBefore = true;
				i++;
			} else {
				int start = i;
				i++;
				while (i < text.Length && text[i] != '<' && !char.IsWhiteSpace(text[i])) {
					i++;
				}
				Piece word = new Piece();
				// Entities are decoded only after the word is cut, so an escaped "&lt;" never
				// opens a tag.
				word.text = text.Substring(start, i - start).Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
				word.joined = !spaceBefore;
				word.color = color;
				word.align = align;
				pieces.Add(word);
				spaceBefore = false;
			}
		}
	}

	/// <summary>
	/// Wraps the words into lines no wider than width and returns the height, which covers the
	/// floating images too. Images are looked up here, every time, because the animated hero face
	/// only stays on while its icon is asked for.
	/// </summary>
	public float calculateLayout(float width) {
		GUIStyle s = GetStyle();
		Vector2 spaceSize = s.CalcSize(new GUIContent(" "));
		lineHeight = spaceSize.y;
		runs.Clear();
		images.Clear();
		y = 0;
		lineX = 0;
		lineStart = 0;
		floatRight = 0;
		floatBottom = 0;
		layoutWidth = width;

		for (int i = 0; i < pieces.Count; i++) {
			Piece p = pieces[i];
			if (p.lineBreak) {
				EndLine(width);
			} else if (p.text == null) {
				Texture tex = (imageLookup != null && p.imageName != null) ? imageLookup.GetImage(p.imageName) : null;
				if (tex) {
					// An image begins on a fresh line, so words already on this line are finished
					// first.
					if (runs.Count > lineStart) {
						EndLine(width);
					}
					Drawn img = new Drawn();
					img.texture = tex;
					img.rect = new Rect(LineLeft() + p.padding, y + p.padding, tex.width, tex.height);
					images.Add(img);
					// Example: a 32x32 image with padding 2 at y 0 gives floatRight 36 and
					// floatBottom 36; with 16-pixel lines, lines at y 0, 16 and 32 start at 36 and
					// the one at 48 at 0.
					floatRight = LineLeft() + tex.width + 2 * p.padding;
					floatBottom = Mathf.Max(floatBottom, y + tex.height + 2 * p.padding);
				}
			} else {
				// Only an unjoined word that isn't first on its line can wrap; its width adds
				// every joined piece after it. A first word wider than width stays put.
				if (!p.joined && runs.Count > lineStart) {
					float wordWidth = s.CalcSize(new GUIContent(p.text)).x;
					for (int j = i + 1; j < pieces.Count && pieces[j].joined; j++) {
						wordWidth += s.CalcSize(new GUIContent(pieces[j].text)).x;
					}
					if (LineLeft() + lineX + spaceSize.x + wordWidth > width) {
						EndLine(width);
					}
				}
				AddWord(p, s, spaceSize.x);
			}
		}
		if (runs.Count > lineStart) {
			EndLine(width);
		}
		// The larger of the text and image bottoms, so a tall image isn't cut off.
		return Mathf.Max(y, floatBottom);
	}

	public void render(Rect r) {
		if (layoutWidth != r.width) {
			calculateLayout(r.width);
		}
		if (defaultBackgroundColor.a > 0) {
			EUtils.fillRect(r, defaultBackgroundColor);
		}
		foreach (Drawn img in images) {
			GUI.DrawTexture(new Rect(r.x + img.rect.x, r.y + img.rect.y, img.rect.width, img.rect.height), img.texture);
		}
		// style is set by now, since layoutWidth only matches after calculateLayout filled it; the
		// copy keeps textColor changes off the shared style.
		GUIStyle s = new GUIStyle(style);
		foreach (Drawn run in runs) {
			s.normal.textColor = run.color;
			GUI.Label(new Rect(r.x + run.rect.x, r.y + run.rect.y, run.rect.width, run.rect.height), run.text, s);
		}
	}

	GUIStyle GetStyle() {
		if (style == null || styleFontName != defaultFontName) {
			style = config ? config.GetFontStyle(defaultFontName) : new GUIStyle();
			styleFontName = defaultFontName;
		}
		return style;
	}

	float LineLeft() {
		return y < floatBottom ? floatRight : 0;
	}

	/// <summary>
	/// Places a word after the last one on the line, in the same run when the colour is the same.
	/// x is kept relative to the line's start until EndLine aligns it.
	/// </summary>
	void AddWord(Piece p, GUIStyle s, float spaceWidth) {
		bool firstOnLine = runs.Count == lineStart;
		bool spaced = !firstOnLine && !p.joined;
		if (firstOnLine) {
			lineAlign = p.align;
		}
		if (spaced) {
			lineX += spaceWidth;
		}
		float w = s.CalcSize(new GUIContent(p.text)).x;
		Drawn last = firstOnLine ? null : runs[runs.Count - 1];
		if (last != null && last.color == p.color) {
			last.text += (spaced ? " " : string.Empty) + p.text;
			// Width spans from the run's start to the new word's end, spaces included.
			last.rect.width = lineX + w - last.rect.x;
		} else {
			Drawn run = new Drawn();
			run.text = p.text;
			run.color = p.color;
			run.rect = new Rect(lineX, y, w, lineHeight);
			runs.Add(run);
		}
		lineX += w;
	}

	void EndLine(float width) {
		float left = LineLeft();
		float offset = left;
		if (lineAlign == ParagraphAlign.AlignCenter) {
			// Example: width 200, no float, lineX 120 gives offset 40.
			offset += (width - left - lineX) / 2;
		} else if (lineAlign == ParagraphAlign.AlignRight) {
			offset += width - left - lineX;
		}
		for (int i = lineStart; i < runs.Count; i++) {
			runs[i].rect.x += offset;
		}
		y += lineHeight;
		lineX = 0;
		lineStart = runs.Count;
		lineAlign = defaultParagraphAlign;
	}

	static string GetAttribute(string[] parts, string key) {
		foreach (string part in parts) {
			int eq = part.IndexOf('=');
			// eq > 0 skips parts with nothing before '='; quotes around the value are stripped.
			if (eq > 0 && part.Substring(0, eq).ToLower() == key) {
				return part.Substring(eq + 1).Trim('\'', '"');
			}
		}
		return null;
	}

	static Color ParseColor(string hex, Color fallback) {
		int v;
		// Fewer than six hex digits or non-hex input keeps the fallback; digits past the sixth are
		// ignored. "ff8000" gives red 1, green 128/255, blue 0.
		if (hex == null || hex.TrimStart('#').Length < 6 || !int.TryParse(hex.TrimStart('#').Substring(0, 6), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out v)) {
			return fallback;
		}
		return new Color(((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
	}
}
