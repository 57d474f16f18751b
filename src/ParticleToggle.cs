/*
 * Turns the object's particle emitters on or off from two game state flags, checking at start and
 * on every flag change.
 */
using UnityEngine;

// toggles particle effects based on a state flag.
public class ParticleToggle : StateFlagHandler {
	public string stateFlagToActivate;
	public string stateFlagToDeactivate;
	
	void Start() {
		Set();
	}
	
	public override void OnStateFlagChanged(string stateFlag, int val) {
		Set();
	}

	/// <summary>
	/// Deactivation wins: with both flags set the emitters turn off, and with neither set they stay
	/// as they are.
	/// </summary>
	protected void Set() {
		bool activate = GameState.instance.IsState(stateFlagToActivate);
		bool deactivate = GameState.instance.IsState(stateFlagToDeactivate);
		if (activate && !deactivate) {
			EUtils.setAllEmitters(gameObject,true);
		}
		if (deactivate) {
			EUtils.setAllEmitters(gameObject,false);
		}
	}
}
