/*
 * Statue that turns between four directions named by letters. Start restores the saved facing from
 * GameState and turns to it, or to the first letter, without sound; it then builds one "Set to"
 * usage per letter. Rotate drives a coroutine started by name, DoRotateAnim. When a turn finishes,
 * it writes the letter's index back into GameState under "StatueFacing_" plus the object name and
 * refreshes the %DIR% placeholder in the description.
 */
using UnityEngine;
using System.Collections;

public class RotatingStatue : Selectable {
	public string directionLetters; // string of 4 letters
	public string curDirectionLetter;
	private string orgDesc;
	public bool update;
	private char letterToRotateTo;
	private bool inSetupMove = true; // do we play sounds during setup move?
	
	protected IEnumerator Start () {
		ReallyStart();
		orgDesc = entityDesc;
		
		// -1 means no facing was saved; otherwise the stored value is an index into
		// directionLetters.
		int letterIdx = GameState.instance.GetStateFlag("StatueFacing_"+name, -1);
		if (letterIdx != -1) {
			curDirectionLetter = directionLetters[letterIdx].ToString();
		}
		
		UpdateDesc();
		
		if (curDirectionLetter == string.Empty) {
			// we start off facing the first direction
			yield return StartCoroutine(Rotate(directionLetters[0]));
		} else {
			char letter = curDirectionLetter[0];
			curDirectionLetter = " "; // jiggle the letter, so that we really DO rotate, but to the correct place.
			yield return StartCoroutine(Rotate(letter));
		}
		
		// build the usages
		usages = new Usage[4];
		
		UsageInfo info = new UsageInfo();
		// Needs at least four letters in directionLetters. Cloning after each use gives every
		// Usage its own UsageInfo instead of one shared object that the next pass would change.
		for (int loop = 0; loop < 4; ++loop) {
			info.displayVerb = "Set to "+directionLetters[loop];
			info.usageParams = string.Empty+directionLetters[loop];
			usages[loop] = new Usage_RotateStatue(info);
			info = info.Clone();
		}
	}
	
	private void UpdateDesc() {
		entityDesc = orgDesc.Replace("%DIR%", curDirectionLetter);
	}
	
	public void Update() {
		if (update) {
			StartCoroutine(Rotate(curDirectionLetter[0]));
			update = false;
		}
	}
	
	/// <summary>
	/// Letters in order map to the parent's +X, -Z, -X and +Z axes, so the statue's facing follows
	/// the parent's rotation.
	/// </summary>
	public Quaternion getFacing(char letter) {
		if (letter == directionLetters[0]) {
			return Quaternion.LookRotation(transform.parent.TransformDirection(new Vector3(1, 0, 0)));
		} else if (letter == directionLetters[1]) {
			return Quaternion.LookRotation(transform.parent.TransformDirection(new Vector3(0, 0, -1)));
		} else if (letter == directionLetters[2]) {
			return Quaternion.LookRotation(transform.parent.TransformDirection(new Vector3(-1, 0, 0)));
		} else if (letter == directionLetters[3]) {
			return Quaternion.LookRotation(transform.parent.TransformDirection(new Vector3(0, 0, 1)));
		} else {
			Debug.LogError("RotatingStatue: getting angle for letter " + letter + ", but that letter doesn't exist in " + directionLetters + "!");
			return Quaternion.identity;
		}
	}
	
	public IEnumerator Rotate(char letter) {
		// letterToRotateTo holds (char)0 while idle and the target letter during a turn, so asking
		// for the current target again does nothing.
		if (letter == letterToRotateTo) {
			yield break;
		}
		
		if (letterToRotateTo == (char)0) {
			// we're not rotating anyway

			if (!inSetupMove && letter == curDirectionLetter[0]) {
				yield break;
			}
		}
		
		// Stopping by name only works because the coroutine is also started by name below. A new
		// request cancels the running turn, and the new turn starts from wherever the statue is.
		StopCoroutine("DoRotateAnim");
		letterToRotateTo = letter;
		
		yield return StartCoroutine("DoRotateAnim");
	}
	
	private IEnumerator DoRotateAnim() {
		if (audio && !inSetupMove) {
			audio.Play();
		}
		inSetupMove = false;
	
		Quaternion startQ = transform.rotation;
		Quaternion goalQ = getFacing(letterToRotateTo);
		
		float rotationTime = 1.0f; // secs
		while (rotationTime > 0.0f) {
			yield return new WaitForEndOfFrame();
			// t falls from 1 to 0 over about one second, so Slerp moves from start toward goal; at
			// t = 0.75 the statue is a quarter of the way round.
			transform.rotation = Quaternion.Slerp(goalQ, startQ, rotationTime);
			rotationTime -= Time.deltaTime;
		}
		
		// Snapping covers the leftover from the last frame, since the loop can stop short of t =
		// 0.
		transform.rotation = goalQ;
		curDirectionLetter = string.Empty + letterToRotateTo;
		letterToRotateTo = (char) 0;
		UpdateDesc();
		for (int loop = 0; loop < directionLetters.Length; ++loop) {
			if (directionLetters[loop].ToString() == curDirectionLetter) {
				GameState.instance.SetStateFlag("StatueFacing_"+name, loop);
				break;
			}
		}
	}
}
