/*
 * Statue that sinks or rises by a fixed height when any of its listed switch flags change. It
 * reacts through OnStateFlagChanged, overridden from StateFlagHandler. It records whether it is
 * down in the "StatueLowered_"-plus-name flag, so Start can put it back in place after a load. A
 * switch set to -1 removes the statue, at once if it is already down, or after one more move
 * otherwise.
 */
using UnityEngine;
using System.Collections;

public class StatueRaiseLower : StateFlagHandler {
	Vector3 orgPosition;
	public GameObject particle;
	public string[] reactToTheseSwitches;
	
	bool dieAtEndOfAnimation = false;
	
	float loweredHeight = 23.0f;
	float numSecs = 2.0f;
	
	public void Awake() {
		orgPosition = gameObject.transform.position;
	}
	
	public void Start() {
		bool destroyMe = false;
		foreach (string s in reactToTheseSwitches) {
			// Any listed switch already at -1 means the statue is gone for good.
			if (GameState.instance.GetStateFlag("StatueRaiseLower_"+s) == -1) {
				destroyMe = true;
				break;
			}
		}

		if (destroyMe) {
			DestroyObject(gameObject);
		} else {
			// lower if necessary
			bool lower = GameState.instance.GetStateFlag("StatueLowered_" + gameObject.name) == 1;
			if (lower) {
				// Moves down from the scene position recorded in Awake, by the same 23 units the
				// animation covers.
				gameObject.transform.Translate(new Vector3(0.0f, -loweredHeight, 0.0f)); // base lowered height
			}
		}
	}
	
	public override void OnStateFlagChanged (string stateFlag, int val) {
		if (stateFlag.StartsWith("StatueRaiseLower_")) {
			string s = stateFlag.Substring("StatueRaiseLower_".Length);
			foreach (string s2 in reactToTheseSwitches) {
				if (s == s2) {
					// Any value other than -1 toggles the statue, whichever way it currently
					// stands.
					if (val != -1) {
						StartCoroutine(DoAnimationSequence());
					} else {
						// do a check here; if we're lowered it already, then
						// just kill ourself (helps when the switches are flipped
						// after player quits game, say)
						bool lower = GameState.instance.GetStateFlag("StatueLowered_" + gameObject.name) == 1;
						if (lower) {
							DestroyObject(gameObject);
						} else {
							dieAtEndOfAnimation = true;
							StartCoroutine(DoAnimationSequence());
						}
					}
				}
			}
		}
	}
	
	protected IEnumerator DoAnimationSequence() {
		// True when the stored flag is not 1, that is, the statue is up and this run will move it
		// down.
		bool isLowered = !(GameState.instance.GetStateFlag("StatueLowered_" + this.gameObject.name) == 1);
		GameObject tempParticle = null;
		if (particle != null) {
			Vector3 pos = transform.position;
			if (!isLowered) {
				pos += new Vector3(0, 5, 0); // shooting up, so middle of statue
		 	}
			tempParticle = (GameObject) Instantiate(particle, pos, transform.rotation);
			tempParticle.transform.parent = transform;
			tempParticle.particleEmitter.Emit();
		}
		
		float remaining = numSecs; // starting to raise or lower statue?
		// Each fixed step moves loweredHeight*dt/numSecs: with dt 0.02 that is 0.23 units per step
		// over about 100 steps, or 23 units in 2 seconds.
		while (remaining > 0.0f) {
			yield return new WaitForFixedUpdate();
			remaining -= Time.fixedDeltaTime;
			if (isLowered) {
				gameObject.transform.Translate(new Vector3(0.0f, -loweredHeight*Time.fixedDeltaTime/numSecs, 0.0f)); // lower statue
			} else { 
				gameObject.transform.Translate(new Vector3(0.0f, loweredHeight*Time.fixedDeltaTime/numSecs, 0.0f)); // raise statue
			}
			
		}
		
		// After the swap, true means the statue just rose, and it is snapped to orgPosition to
		// drop accumulated step error.
		isLowered = !isLowered; // swap the lowered-ness
		if (isLowered) {
			gameObject.transform.position = orgPosition; // just make sure it's exact
		}
		
		// Stored 1 means down and 0 means up.
		GameState.instance.SetStateFlag("StatueLowered_" + this.gameObject.name, isLowered ? 0 : 1);
		
		// kill particle
		if (tempParticle != null) {
			// Stopping emission first lets live particles fade for 3 seconds before the particle
			// object is destroyed.
			tempParticle.particleEmitter.emit = false;
			yield return new WaitForSeconds(3);
			DestroyObject(tempParticle);
		}
		
		if (dieAtEndOfAnimation) {
			DestroyObject(gameObject);
		}
	}
}
