using UnityEngine;

/// <summary>
/// Opens links in a new browser window when running in a web player.
/// </summary>
public static class SuperOpenURL {
	public static bool IsJavaScriptAvailable {
		get {
			return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer;
		}
	}

	public static void OpenURL(string url) {
		if (IsJavaScriptAvailable) {
			Application.ExternalEval("window.open('" + url + "','_blank')");
		} else {
			Application.OpenURL(url);
		}
	}
}
