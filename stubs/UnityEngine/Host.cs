// Stand-in for the engine's host side: input, screen, application, player prefs, and the small API through which a
// program or a test builds levels, feeds input, runs frames and reads what was drawn and logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Slash,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadPlus, UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
		static bool[] mouseHeld = new bool[6], mouseDown = new bool[6], mouseUp = new bool[6];
		static bool[] pendingDown = new bool[6], pendingUp = new bool[6];
		public static Vector3 mousePosition;

		/// <summary>
		/// An axis that was never set gives 0 in this stub. Unity throws for an axis that is not
		/// set up, and it smooths axis values over frames.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

		internal static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		internal static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void SetMouseButton(int button, bool down)
		{
			if (down)
				pendingDown[button] = true;
			else
				pendingUp[button] = true;
		}

		internal static void NextFrame()
		{
			keysDown = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
			for (int i = 0; i < 6; i++) {
				mouseDown[i] = pendingDown[i];
				mouseUp[i] = pendingUp[i];
				if (pendingDown[i])
					mouseHeld[i] = true;
				if (pendingUp[i])
					mouseHeld[i] = false;
				pendingDown[i] = pendingUp[i] = false;
			}
		}

		internal static void Reset()
		{
			axes.Clear();
			keysDown.Clear();
			pendingKeys.Clear();
			for (int i = 0; i < 6; i++)
				mouseHeld[i] = mouseDown[i] = mouseUp[i] = pendingDown[i] = pendingUp[i] = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool lockCursor;
		public static bool showCursor = true;
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static string absoluteURL { get; set; }
		public static string srcValue { get; set; }
		/// <summary>
		/// Always gives a fixed string rather than the running engine's version.
		/// </summary>
		public static string unityVersion { get { return "3.5 stand-in"; } }
		public static string dataPath { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static bool runInBackground;

		static Application() { Reset(); }

		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsWebPlayer;
			absoluteURL = string.Empty;
			srcValue = string.Empty;
			dataPath = Directory.GetCurrentDirectory();
			loadedLevelName = string.Empty;
			runInBackground = false;
		}

		/// <summary>
		/// Nothing reaches a browser in this stub: each call is only recorded in Host.External and
		/// the log. In Unity these run script in the hosting web page or open the URL.
		/// </summary>
		public static void ExternalEval(string script) { Host.AddExternal("ExternalEval: " + script); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			Host.AddExternal("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}

		public static void OpenURL(string url) { Host.AddExternal("OpenURL: " + url); }

		public static void LoadLevel(string name)
		{
			if (Host.levelNames.Contains(name))
				Engine.pendingLevel = name;
			else
				Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.levelNames.Contains(levelName); }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < Host.levelNames.Count; }
		/// <summary>
		/// Progress jumps straight to 1 for a registered level and is 0 otherwise, with no partial
		/// values while streaming, as Unity reports.
		/// </summary>
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1 : 0; }
		public static float GetStreamProgressForLevel(int levelIndex) { return CanStreamedLevelBeLoaded(levelIndex) ? 1 : 0; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		internal static string file;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteAll()
		{
			prefs.Clear();
			Save();
		}

		/// <summary>
		/// Every change is written to the prefs file at once, unlike Unity, which writes on Save or
		/// on quit. With no file set, values live only in memory.
		/// </summary>
		static void Set(string key, object value)
		{
			prefs[key] = value;
			Save();
		}

		public static void Save()
		{
			if (file == null)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs) {
				string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string text = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				sb.Append(kind).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		internal static void Load(string path)
		{
			file = path;
			prefs.Clear();
			if (path == null || !File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				if (parts[0] == "i")
					prefs[key] = int.Parse(text);
				else if (parts[0] == "f")
					prefs[key] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
				else
					prefs[key] = text;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				} else {
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}

	public static partial class Host
	{
		internal static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static List<string> levelNames = new List<string>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> External = new List<string>();
		public static bool Echo;

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Load(null);
			Screen.width = 1024;
			Screen.height = 768;
			Screen.lockCursor = false;
			Screen.showCursor = true;
			levels.Clear();
			levelNames.Clear();
			Log.Clear();
			External.Clear();
			GUI.ResetAll();
			ResetEngineStatics();
		}

		public static void RegisterLevel(string name, Action builder)
		{
			if (!levelNames.Contains(name))
				levelNames.Add(name);
			levels[name] = builder;
		}

		public static void LoadLevel(string name)
		{
			Application.LoadLevel(name);
			Engine.Frame();
		}

		public static void Build(Action builder) { Engine.Build(builder); }

		public static GameObject Prefab(GameObject go)
		{
			go.inScene = false;
			foreach (Transform child in go.transform)
				Prefab(child.gameObject);
			return go;
		}

		public static void Frame() { Engine.Frame(); }

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds * 60);
			for (int i = 0; i < frames; i++)
				Engine.Frame();
		}

		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }
		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static void Focus(bool focused) { Engine.ApplicationFocus(focused); }
		public static void UsePrefsFile(string path) { PlayerPrefs.Load(path); }

		public static bool Logged(string text)
		{
			foreach (string line in Log)
				if (line.Contains(text))
					return true;
			return false;
		}

		internal static void AddLog(string line)
		{
			Log.Add(line);
			if (Echo)
				Console.WriteLine(line);
		}

		internal static void AddExternal(string call)
		{
			External.Add(call);
			AddLog(call);
		}
	}
}
