/*
 * Keeps story flags plus a key-value store that the scene's singletons save into and restore from.
 * Awake parses the save only when the Continue pref is 1. AttemptLoad later has Hero, Inventory,
 * Statistics and PauseMenu read from the values. Save reverses the order: the singletons write
 * their values first, and then everything is serialized. Changing a flag notifies every
 * StateFlagHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Story flags and the saved game. Values written by the Save() of Hero, Inventory, Statistics and
/// PauseMenu, and all flags, go into one PlayerPrefs string: entries of kind, key and value, each
/// written as its length, ':' and the text, so that any character comes back whole.
/// </summary>
public class GameState : MonoBehaviour {
	public static GameState instance;

	public int saveAllowed = 1;

	const string saveKey = "SaveGame~1~1";

	Dictionary<string, int> flags = new Dictionary<string, int>();
	Dictionary<string, string> values = new Dictionary<string, string>();
	bool isContinuing;

	/// <summary>
	/// A saved game is read here, so that its flags are in place before any Start.
	/// </summary>
	void Awake() {
		instance = this;
		if (PlayerPrefs.GetInt("Continue") == 1 && PlayerPrefs.HasKey(saveKey)) {
			isContinuing = true;
			Parse(PlayerPrefs.GetString(saveKey));
		}
	}

	/// <summary>
	/// Returns at once unless Awake found a save; each singleton is loaded only if it exists.
	/// </summary>
	public void AttemptLoad() {
		if (!isContinuing) {
			return;
		}
		if (Hero.instance) {
			Hero.instance.Load();
		}
		if (Inventory.instance) {
			Inventory.instance.Load();
		}
		if (Statistics.instance) {
			Statistics.instance.Load();
		}
		if (PauseMenu.instance) {
			PauseMenu.instance.Load();
		}
	}

	public int GetStateFlag(string name) {
		return GetStateFlag(name, 0);
	}

	public int GetStateFlag(string name, int defaultValue) {
		int val;
		// A null or empty name returns the default.
		if (string.IsNullOrEmpty(name) || !flags.TryGetValue(name, out val)) {
			return defaultValue;
		}
		return val;
	}

	public bool IsState(string name) {
		// Only values above 0 count, so 0 and negative values read as false.
		return GetStateFlag(name) > 0;
	}

	public void SetStateFlag(string name, int val) {
		flags[name] = val;
		// The flag is stored before any handler runs, so handlers see the new value. Handlers are
		// looked up again on every call.
		foreach (StateFlagHandler handler in FindObjectsOfType(typeof(StateFlagHandler))) {
			handler.OnStateFlagChanged(name, val);
		}
	}

	public void SaveInt(string key, int val) {
		values[key] = val.ToString(CultureInfo.InvariantCulture);
	}

	public void SaveFloat(string key, float val) {
		// The "R" format round-trips, so LoadFloat gets back the same float.
		values[key] = val.ToString("R", CultureInfo.InvariantCulture);
	}

	public void SaveString(string key, string val) {
		values[key] = val;
	}

	public int LoadInt(string key, int defaultValue) {
		string s;
		if (!values.TryGetValue(key, out s)) {
			return defaultValue;
		}
		// This throws if the stored text is not an integer, for example a float saved under the
		// same key.
		return int.Parse(s, CultureInfo.InvariantCulture);
	}

	public float LoadFloat(string key, float defaultValue) {
		string s;
		if (!values.TryGetValue(key, out s)) {
			return defaultValue;
		}
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public string LoadString(string key, string defaultValue) {
		string s;
		if (!values.TryGetValue(key, out s)) {
			return defaultValue;
		}
		return s;
	}

	public void Save() {
		if (Hero.instance) {
			Hero.instance.Save();
		}
		if (Inventory.instance) {
			Inventory.instance.Save();
		}
		if (Statistics.instance) {
			Statistics.instance.Save();
		}
		if (PauseMenu.instance) {
			PauseMenu.instance.Save();
		}

		StringBuilder data = new StringBuilder();
		foreach (KeyValuePair<string, int> flag in flags) {
			Write(data, "f");
			Write(data, flag.Key);
			Write(data, flag.Value.ToString(CultureInfo.InvariantCulture));
		}
		foreach (KeyValuePair<string, string> val in values) {
			Write(data, "v");
			Write(data, val.Key);
			Write(data, val.Value);
		}
		PlayerPrefs.SetString(saveKey, data.ToString());
		Debug.Log("GameState.Save() saved " + flags.Count + " flags and " + values.Count + " values");
	}

	public void AutoSave() {
		if (saveAllowed > 0) {
			Save();
		}
	}

	static void Write(StringBuilder data, string s) {
		// For example, "Met" is written as "3:Met", and an empty string as "0:".
		data.Append(s.Length);
		data.Append(':');
		data.Append(s);
	}

	static string Read(string data, ref int pos) {
		// The length fixes how many characters follow, so colons inside the text are kept. pos
		// then lands on the next entry.
		int colon = data.IndexOf(':', pos);
		int len = int.Parse(data.Substring(pos, colon - pos), CultureInfo.InvariantCulture);
		string s = data.Substring(colon + 1, len);
		pos = colon + 1 + len;
		return s;
	}

	void Parse(string data) {
		int pos = 0;
		while (pos < data.Length) {
			// Entries are read three strings at a time, and any kind other than "f" becomes a
			// value. Truncated data makes Read throw.
			string kind = Read(data, ref pos);
			string key = Read(data, ref pos);
			string val = Read(data, ref pos);
			if (kind == "f") {
				flags[key] = int.Parse(val, CultureInfo.InvariantCulture);
			} else {
				values[key] = val;
			}
		}
	}
}
