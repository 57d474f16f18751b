using UnityEngine;

/// <summary>
/// Holds the clips and plays them on an AudioSource the caller supplies. Each method does nothing
/// when the source or the clip is missing.
/// </summary>
public class SoundPlayer : MonoBehaviour {
	// default sound to play when player attacks
	public AudioClip sfxAttack1;
	
	// alt. sound to play when player attacks.
	public AudioClip sfxAttack2;
	
	// default sound to play when player gets a scratch
	public AudioClip sfxWounded;
	
	// when player dies
	public AudioClip sfxDie;
	
	// when player appears
	public AudioClip sfxAppear;
	
	// when player taps an NPC
	public AudioClip sfxGenericUse;
	
	// when player levels up
	public AudioClip sfxLevelUp;
	
	// when boomerang hits target
	public AudioClip sfxImpact;
	
	// when acquaball hits target
	public AudioClip sfxWaterImpact;
	
	// when player swims around (in water)
	public AudioClip sfxWaterMove;
	
	// when user explodes water grenade
	public AudioClip sfxSplashGrenade;
	
	// when user chucks his acquaball a final time and does no up the correct gun
	public AudioClip sfxOutOfAmmo;
	
	/// <summary>
	/// Assigning the clip and calling Play restarts the source, which cuts off any sound it was
	/// playing.
	/// </summary>
	public void playAttack1(AudioSource audio) {
		if (audio && sfxAttack1) {
			audio.clip = sfxAttack1;
			audio.Play();
		}
	}
	
	/// <summary>
	/// Falls back to the first attack sound when no alternate clip is set.
	/// </summary>
	public void playAttack2(AudioSource audio) {
		if (audio && sfxAttack2) {
			audio.clip = sfxAttack2;
			audio.Play();
		} else {
			playAttack1(audio);
		}
	}
	
	public void playWounded(AudioSource audio) {
		if (audio && sfxWounded) {
			audio.clip = sfxWounded;
			audio.Play();
		}
	}
	
	public void playDie(AudioSource audio) {
		if (audio && sfxDie) {
			audio.clip = sfxDie;
			audio.Play();
		}
	}
	
	public void playAppear(AudioSource audio) {
		if (audio && sfxAppear) {
			audio.clip = sfxAppear;
			audio.Play();
		}
	}
	
	public void playGenericUse(AudioSource audio) {
		if (audio && sfxGenericUse) {
			audio.clip = sfxGenericUse;
			audio.Play();
		}
	}
	
	public void playLevelUp(AudioSource audio) {
		if (audio && sfxLevelUp) {
			audio.clip = sfxLevelUp;
			audio.Play();
		}
	}
	
	public void playImpact(AudioSource audio) {
		if (audio && sfxImpact) {
			audio.clip = sfxImpact;
			audio.Play();
		}
	}
	
	public void playWaterImpact(AudioSource audio) {
		if (audio && sfxWaterImpact) {
			audio.clip = sfxWaterImpact;
			audio.Play();
		}
	}
	
	/// <summary>
	/// Because of the isPlaying check, a call made while the source plays any clip is dropped
	/// instead of cutting that clip off.
	/// </summary>
	public void playWaterMove(AudioSource audio) {
		if (audio && sfxWaterMove && !audio.isPlaying) { // make sure it doesn't loop
			audio.clip = sfxWaterMove;
			audio.Play();
		}
	}
	public void playSplashGrenade(AudioSource audio) {
		if (audio && sfxSplashGrenade && !audio.isPlaying ) { // make sure it doesn't loop
			audio.clip = sfxSplashGrenade;
			audio.Play();
		}
	}
	
	public void playOutOfAmmo(AudioSource audio) {
		if (audio && sfxOutOfAmmo && !audio.isPlaying ) { // make sure it doesn't loop
			audio.clip = sfxOutOfAmmo;
			audio.Play();
		}
	}
}
