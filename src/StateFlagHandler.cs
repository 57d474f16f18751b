using UnityEngine;

// maybe this is stupid, but whatever
public class StateFlagHandler : MonoBehaviour {
	/// <summary>
	/// Receives a flag name and its new value. The default does nothing.
	/// </summary>
	public virtual void OnStateFlagChanged(string stateFlag, int val) {}
}
