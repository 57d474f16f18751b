/*
 * Runs each monster from Update once Start's optional startup clips end. When the hero is within
 * attackRange on the ground plane, the monster bites. Otherwise it moves toward the next unreached
 * waypoint or the hero, running for the first initialRunDuration seconds. Both death (health at 0)
 * and a death sequence (isLeaving) stop this loop.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays its startup clips, then chases through its waypoints and at the hero, biting whenever the
/// hero is in range. Projectile hits take its health; at zero it dies and drops loot.
/// </summary>
public class Monster : CreatureBase {

	public GameObject[]			waypoints;
	public float				timeBetweenAttacks = 1.5f;
	public float				initialRunDuration;
	public float				runSpeed = 6f;
	public float				moveSpeed = 3f;
	public float				attackRange = 2f;
	public string				startupAnimations;

	public int					health = 10;
	public int					attackDamage = 10;

	public LootOverride[]		lootOverrides = new LootOverride[0];

	bool						isChasing;
	bool						isLeaving;
	float						chaseStartTime;
	float						nextAttackTime;
	int							nextWaypoint;

	IEnumerator Start()
	{
		if (startupAnimations != null && startupAnimations != string.Empty) {
			yield return StartCoroutine(ForcePlayAnimation(startupAnimations, ForcePlayStopConditions.Dead));
		}

		isChasing = true;
		chaseStartTime = Time.time;
	}

	void Update()
	{
		if (!isChasing || isLeaving || IsDead() || !Hero.instance) {
			return;
		}

		Vector3 heroPosition = Hero.instance.transform.position;
		if (FlatDistanceTo(heroPosition) <= attackRange) {
			if (!Hero.instance.IsDead() && Time.time >= nextAttackTime) {
				// The next bite time is set before damage. With 1.5, a bite at t = 3 blocks
				// further bites until 4.5.
				nextAttackTime = Time.time + timeBetweenAttacks;
				Hero.instance.onDamaged(attackDamage);
				PlayIfPresent("attack");
			}
			return;
		}

		Vector3 target = heroPosition;
		// Missing waypoints and ones within 1 unit are passed for good; after the last one, the
		// hero is the target.
		while (waypoints != null && nextWaypoint < waypoints.Length) {
			GameObject waypoint = waypoints[nextWaypoint];
			if (waypoint && FlatDistanceTo(waypoint.transform.position) > 1f) {
				target = waypoint.transform.position;
				break;
			}
			nextWaypoint++;
		}

		bool running = Time.time < chaseStartTime + initialRunDuration;
		Vector3 direction = new Vector3(target.x, transform.position.y, target.z) - transform.position;
		transform.rotation = Quaternion.LookRotation(direction);
		// Dividing by the flat distance scales the move to the chosen speed. For example, a target
		// 12 away at moveSpeed 3 gives a move of length 3 per second.
		GetComponent<CharacterController>().SimpleMove(direction * ((running ? runSpeed : moveSpeed) / FlatDistanceTo(target)));

		Animation anim = GetComponentInChildren<Animation>();
		string clip = running ? "run" : "walk";
		// Walking and running never cut into a playing attack clip.
		if (anim && anim[clip] != null && !anim.IsPlaying(clip) && !anim.IsPlaying("attack")) {
			anim.Play(clip);
		}
	}

	float FlatDistanceTo(Vector3 point)
	{
		return Vector3.Distance(transform.position, new Vector3(point.x, transform.position.y, point.z));
	}

	void PlayIfPresent(string name)
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim && anim[name] != null) {
			anim.Play(name);
		}
	}

	public override bool IsDead()
	{
		return health <= 0;
	}

	public override void OnHitByProjectile(int damage)
	{
		// Later hits return here, so the kill is counted and loot is dropped only once.
		if (IsDead()) {
			return;
		}

		health -= damage;
		OnHurt();

		if (IsDead()) {
			PlayIfPresent("die");
			Statistics.instance.KilledMonster();
			Hero.instance.CreateLoot(transform, lootOverrides);
			// Removal waits 2 s, which leaves time for the die clip.
			Destroy(gameObject, 2f);
		}
	}

	/// <summary>
	/// A name marked '!' is started and left playing; the monster is removed once the clips end.
	/// </summary>
	public IEnumerator PerformDeathSequence(string names)
	{
		isLeaving = true;

		foreach (string part in names.Split(',')) {
			string name = part.Trim();
			if (name.StartsWith("!")) {
				PlayIfPresent(name.Substring(1));
			} else {
				yield return StartCoroutine(ForcePlayAnimation(name, ForcePlayStopConditions.None));
			}
		}

		Destroy(gameObject);
	}

	public void DoHackParticlesStart()
	{
		EUtils.setAllEmitters(gameObject, true);
	}

	public void DoHackParticlesEnd()
	{
		EUtils.setAllEmitters(gameObject, false);
	}

	public IEnumerator DoHackParticlesWithDeathSequence(string names)
	{
		DoHackParticlesStart();
		yield return StartCoroutine(PerformDeathSequence(names));
		DoHackParticlesEnd();
	}
}
