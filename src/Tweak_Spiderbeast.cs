using UnityEngine;

/// <summary>
/// Doubles the speed of the child animation's run clip when it has one.
/// </summary>
public class Tweak_Spiderbeast : MonoBehaviour {
	
	void Start () {
		Animation a = GetComponentInChildren<Animation>();
		if (a["run"])
		{	
			a["run"].speed = 2;
		}
	}
}
