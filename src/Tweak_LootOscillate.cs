using UnityEngine;

/// <summary>
/// Turns 30 degrees per second about its local x axis and the world y axis.
/// </summary>
public class Tweak_LootOscillate : MonoBehaviour {
	
	void FixedUpdate() {
		transform.Rotate(Vector3.right * Time.fixedDeltaTime * 30f);
		transform.Rotate(Vector3.up * Time.fixedDeltaTime * 30f, Space.World);
	}
}
