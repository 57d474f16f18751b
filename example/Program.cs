/*
 * Runs the game from commands on standard input. It echoes output, keeps a prefs file in the
 * current directory, registers the levels and loads Preloader. It then turns each line into host
 * calls, and key, button and click also advance one frame. The screen text is printed again when
 * input ends.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: registers the levels, loads Preloader and plays commands from standard input, one a line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Echo = true;
		Host.UsePrefsFile(Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"));
		Levels.Register();
		Host.LoadLevel("Preloader");
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ');
			// rest is the text after the first word and one space; "click Start Game" gives "Start
			// Game". A command missing its argument throws, ending the run.
			string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length + 1) : string.Empty;
			switch (words[0]) {
			case "wait":
				Host.Run(Number(words[1]));
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Host.Frame();
				break;
			case "axis":
				Host.SetAxis(words[1], Number(words[2]));
				break;
			case "mouse":
				Host.SetMouse(Number(words[1]), Number(words[2]));
				break;
			case "button":
				Host.SetMouseButton(int.Parse(words[1]), words[2] == "down");
				Host.Frame();
				break;
			case "click":
				Host.QueueClick(rest);
				Host.Frame();
				break;
			case "focus":
				Host.Focus(bool.Parse(words[1]));
				break;
			case "screen":
				Console.WriteLine(Host.ScreenText());
				break;
			case "":
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
			}
		}
		Console.WriteLine(Host.ScreenText());
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
