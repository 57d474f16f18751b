using UnityEngine;
using System.Collections;

/// <summary>
/// Shared part of the hero and the monsters: death and hurt checks, projectile hits, and clips
/// that are forced to play to their end unless a stop condition cuts them short.
/// </summary>
public class CreatureBase : MonoBehaviour {

	int							nHurts;

	public bool IsForcePlayingAnimation { get; private set; }
	public bool DidLastForcePlaySucceed { get; private set; }

	public virtual bool IsDead()
	{
		return false;
	}

	public virtual void OnHitByProjectile(int damage)
	{
		OnHurt();
	}

	protected virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
	}

	public void OnHurt()
	{
		nHurts++;
	}

	/// <summary>
	/// Plays the comma-separated clips in turn, each for its length at its speed; clips the
	/// Animation lacks are skipped. DidLastForcePlaySucceed is false when a stop condition ended it.
	/// </summary>
	public IEnumerator ForcePlayAnimation(string names, ForcePlayStopConditions stopIf)
	{
		Animation anim = GetComponentInChildren<Animation>();
		int hurtsAtStart = nHurts;
		Vector3 startPosition = transform.position;

		IsForcePlayingAnimation = true;
		DidLastForcePlaySucceed = false;

		foreach (string part in names.Split(',')) {
			string name = part.Trim();
			if (ShouldStop(stopIf, hurtsAtStart, startPosition)) {
				IsForcePlayingAnimation = false;
				yield break;
			}
			if (!anim || anim[name] == null) {
				continue;
			}

			AnimationState state = anim[name];
			anim.Play(name);

			float duration = state.length / Mathf.Abs(state.speed);
			float timePlayed = 0f;
			while (timePlayed < duration) {
				yield return new WaitForFixedUpdate();
				timePlayed += Time.fixedDeltaTime;

				if (ShouldStop(stopIf, hurtsAtStart, startPosition)) {
					IsForcePlayingAnimation = false;
					yield break;
				}
			}
		}

		IsForcePlayingAnimation = false;
		DidLastForcePlaySucceed = true;
	}

	bool ShouldStop(ForcePlayStopConditions stopIf, int hurtsAtStart, Vector3 startPosition)
	{
		if ((stopIf & ForcePlayStopConditions.Dead) != 0 && IsDead()) {
			return true;
		}
		if ((stopIf & ForcePlayStopConditions.Hurt) != 0 && nHurts != hurtsAtStart) {
			return true;
		}
		if ((stopIf & ForcePlayStopConditions.Move) != 0 && Vector3.Distance(transform.position, startPosition) > 0.01f) {
			return true;
		}
		return false;
	}
}
