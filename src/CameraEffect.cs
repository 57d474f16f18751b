using UnityEngine;

/// <summary>
/// A red flash over the screen when the hero is hit, and a steady red while redScreenOverride is set.
/// </summary>
public class CameraEffect : MonoBehaviour {
	public bool redScreenOverride;

	const float flashDuration = 0.5f;
	const float maxAlpha = 0.5f;
	float flashEndTime = -1f;

	public void onGotHit() {
		flashEndTime = Time.time + flashDuration;
	}

	void OnGUI() {
		float alpha = maxAlpha;
		if (!redScreenOverride) {
			alpha = maxAlpha * (flashEndTime - Time.time) / flashDuration;
		}
		if (alpha > 0) {
			EUtils.fillRect(new Rect(0, 0, Screen.width, Screen.height), new Color(1f, 0f, 0f, alpha));
		}
	}
}
