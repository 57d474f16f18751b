// Stand-in engine's host side of the immediate-mode GUI (nothing is rendered): queue clicks and read what the last OnGUI pass drew.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static partial class Host
	{
		// Named so because Host's own code uses the Screen class.
		public static List<GUIEntry> LastScreen = new List<GUIEntry>();

		public static void QueueClick(string textOrImageName) { GUI.queuedClicks.Add(textOrImageName); }

		public static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GUIEntry e in LastScreen)
				sb.AppendLine(e.ToString());
			return sb.ToString();
		}

		// Also finds text that the page's wrapping or colouring split over several entries.
		public static bool Shows(string text)
		{
			List<string> texts = new List<string>();
			foreach (GUIEntry e in LastScreen) {
				if ((e.Text != null && e.Text.Contains(text)) || (e.Image != null && e.Image.Contains(text)))
					return true;
				if (!string.IsNullOrEmpty(e.Text))
					texts.Add(e.Text);
			}
			return string.Join(" ", texts).Contains(text);
		}
	}
}
