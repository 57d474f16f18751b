using UnityEngine;

public class Tweak_DeadHusbandLight : MonoBehaviour {

	private float m = 0;
	
	void Update() {
		Light l = (Light)GetComponent(typeof(Light));
		m += Time.deltaTime;
		// Red goes 0 to 1 and back every two seconds.
		float x = Mathf.PingPong(m, 1.0f);
		l.color = new Color(x, 0, 0, 1);
	}
}
