using UnityEngine;

/// <summary>
/// The background music, on the object named "Bgm".
/// </summary>
public class Bgm : MonoBehaviour {
	public void SetBgm(AudioClip clip) {
		if (audio.clip == clip && audio.isPlaying) {
			return;
		}
		audio.clip = clip;
		audio.loop = true;
		audio.Play();
	}
}
