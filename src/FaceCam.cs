using UnityEngine;

/// <summary>
/// The camera that films the hero's face for the "hero_animated" icon. It stays on only while
/// Show is called each frame: a frame without a call turns it off at the next LateUpdate.
/// </summary>
public class FaceCam : MonoBehaviour {
	public static FaceCam instance;

	bool shown;

	void Awake() {
		instance = this;
	}

	public void Show(Rect r) {
		shown = true;
		camera.enabled = true;
		camera.pixelRect = r;
	}

	void LateUpdate() {
		camera.enabled = shown;
		shown = false;
	}
}
