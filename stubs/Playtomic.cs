using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// Stand-in for the online analytics service's client, which can't be had here: each event is kept
// in Log.Events and logged, and the game vars are read from a local file named by the environment
// variable PLAYTOMIC_GAMEVARS (name=value lines).
public class Playtomic
{
	public static void Initialise(int id, string key)
	{
		Debug.Log("Playtomic: initialised for game " + id);
	}

	public static class Log
	{
		public static List<string> Events = new List<string>();

		// The log runs once a view has been logged, so clearing Events stops it again.
		public static bool Enabled
		{
			get { return Events.Contains("View"); }
		}

		public static void View()
		{
			Send("View");
		}

		public static void Play()
		{
			Send("Play");
		}

		public static void CustomMetric(string name, string group, bool unique = false)
		{
			string prefix = "CustomMetric " + name + " ";
			if (unique && Events.Exists(e => e.StartsWith(prefix, System.StringComparison.Ordinal)))
				return;
			Send(prefix + group);
		}

		public static void LevelRangedMetric(string name, string level, int value)
		{
			Send("LevelRangedMetric " + name + " " + level + " " + value);
		}

		static void Send(string text)
		{
			Events.Add(text);
			Debug.Log("Playtomic: " + text);
		}
	}

	public static class GameVars
	{
		public class Response
		{
			public Dictionary<string, string> Data;
		}

		static Response loaded;

		public static IEnumerator Load()
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			string path = System.Environment.GetEnvironmentVariable("PLAYTOMIC_GAMEVARS");
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int eq = line.IndexOf('=');
					if (eq > 0)
						data[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
			loaded = new Response { Data = data };
			yield break;
		}

		// Null until the action has run.
		public static Response GetResponse(string action)
		{
			return action == "Load" ? loaded : null;
		}
	}
}
