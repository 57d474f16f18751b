/*
 * Tests for the HTML message box. ShowMessage puts markup into the message panel, draws one frame
 * and returns its background box. The tests then read the drawn labels and textures from
 * Host.LastScreen to check wrapping, tag colours, centring, entities and a left-floated image. The
 * last part lays out an EHtml_Renderer directly to compare fonts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TextTests
{
	static GUIEntry ShowMessage(string html)
	{
		MyGUI.instance.SetHintText(null);
		MyGUI.instance.SetMessageText(html, 5, "boyfriend");
		Host.Frame();
		// Find returns the first match, so the message background is assumed to be the first box
		// drawn with empty text.
		return Host.LastScreen.Find(e => e.Kind == "Box" && e.Text == string.Empty);
	}

	static GUIEntry Label(string text)
	{
		return Host.LastScreen.Find(e => e.Kind == "Label" && e.Text == text);
	}

	[Fact]
	public void NarrowerWidthWrapsIntoMoreLinesAndMoreHeightInTheNamedFont()
	{
		World.P1();
		string words = "The night was dark and the path was long, and every grave I passed seemed to whisper my name.";
		float wideHeight = ShowMessage(words).Rect.height;
		int wideLines = Host.LastScreen.Count(e => e.Kind == "Label");
		// Narrowing the screen only takes effect when the next frame is drawn, so the same message
		// is laid out again at the smaller width.
		Screen.width = 500;
		Host.Frame();
		Assert.True(Host.LastScreen.First(e => e.Kind == "Box" && e.Text == string.Empty).Rect.height > wideHeight);
		Assert.True(Host.LastScreen.Count(e => e.Kind == "Label") > wideLines);
		Assert.All(Host.LastScreen.Where(e => e.Kind == "Label"), e => Assert.True(e.Rect.width <= 200));
		Assert.True(Host.Shows(words));

		EHtml_Renderer page = new EHtml_Renderer(Camera.main.GetComponent<EHtml_Config>());
		// calculateLayout is called after processHtml and gives a smaller result at width 300 once
		// the default font is "itemdesc".
		page.processHtml(words);
		float messageFont = page.calculateLayout(300);
		page.defaultFontName = "itemdesc";
		Assert.True(page.calculateLayout(300) < messageFont);
	}

	[Fact]
	public void TagsColourAndCentreTheirWordsEntitiesReadAndUnknownTagsAreSkipped()
	{
		World.P1();
		GUIEntry box = ShowMessage("<center>plain <color=ff0000>red words</color> &lt;b&gt; &amp; <b>bold</b>");
		Assert.Equal(Color.red, Label("red words").Color);
		Assert.Equal(Color.white, Label("plain").Color);
		// The escaped entities come out as a literal "<b> &", and the real <b> tag is dropped, so
		// this text and "bold" share one white label.
		GUIEntry rest = Label("<b> & bold");
		Assert.Equal(Color.white, rest.Color);
		// The line counts as centred when its left and right margins match to within 1 unit.
		Assert.Equal(Label("plain").Rect.x - box.Rect.x, box.Rect.xMax - rest.Rect.xMax, 1f);
	}

	[Fact]
	public void ImageFloatsLeftWithTheTextBesideItThenBelow()
	{
		World.P1();
		ShowMessage("<img src='bone' align=left padding=2>Beside the bone\nalso beside\nbelow it");
		GUIEntry bone = Host.LastScreen.Find(e => e.Kind == "Texture" && e.Image == "bone");
		// The two lines beside the image start 34 units right of it, and the line below starts 2
		// units left of it, back at the text edge.
		Assert.Equal(bone.Rect.x + 34, Label("Beside the bone").Rect.x);
		Assert.Equal(bone.Rect.x + 34, Label("also beside").Rect.x);
		Assert.Equal(bone.Rect.x - 2, Label("below it").Rect.x);
		Assert.True(Label("below it").Rect.y >= bone.Rect.yMax);
		// A one-line message still makes the box at least 36 tall, so it fully holds the floated
		// image.
		Assert.True(ShowMessage("<img src='bone' align=left padding=2>One line").Rect.height >= 36);
	}
}
