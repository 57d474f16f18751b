/*
 * Makes a resurrect clip by playing the die clip backwards at double speed from its last frame,
 * then switches to idle when that clip has finished.
 */
using UnityEngine;
using System.Collections;

public class Tweak_DeadHusbandAnims : MonoBehaviour {
	
	IEnumerator Start() {
		animation.AddClip(animation.GetClip("die"), "resurrect");
		animation["resurrect"].speed = -2;
		animation["resurrect"].time = animation["resurrect"].length;
		animation["resurrect"].wrapMode = WrapMode.Once;
		// At speed -2 the clip finishes in half its length, so a 3-second die clip waits 1.5
		// seconds.
		float waitTime = animation["resurrect"].length / 2;
		animation.Play("resurrect"); // wait until it's done before going to idle
		while (waitTime > 0) {
			yield return new WaitForFixedUpdate();
			waitTime -= Time.fixedDeltaTime;
		}
		animation.Play("idle");
	}
}
