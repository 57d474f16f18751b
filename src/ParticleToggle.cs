using UnityEngine;

// toggles particle effects based on a state flag.
public class ParticleToggle : StateFlagHandler {
	public string stateFlagToActivate;
	public string stateFlagToDeactivate;
	
	void Start() {
		Set();
	}
	
	/// <summary>
	/// Every flag change re-evaluates, whichever flag it was.
	/// </summary>
	public override void OnStateFlagChanged(string stateFlag, int val) {
		Set();
	}

	protected void Set() {
		bool b = GameState.instance.IsState(stateFlagToActivate);
		bool b2 = GameState.instance.IsState(stateFlagToDeactivate);
		// The deactivate flag wins when both are set. When neither is set, the emitters are left
		// as they are.
		if (b && !b2) {
			EUtils.setAllEmitters(gameObject,true);
		}
		if (b2) {
			EUtils.setAllEmitters(gameObject,false);
		}
	}
}
