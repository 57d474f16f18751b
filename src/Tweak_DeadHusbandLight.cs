using UnityEngine;

/// <summary>
/// Pulses the light's red channel from 0 up to 1 and back, taking one second each way.
/// </summary>
public class Tweak_DeadHusbandLight : MonoBehaviour {

	private float elapsed = 0;
	
	void Update() {
		Light l = (Light)GetComponent(typeof(Light));
		elapsed += Time.deltaTime;
		float red = Mathf.PingPong(elapsed, 1.0f);
		l.color = new Color(red, 0, 0, 1);
	}
}
