/*
 * Lists four attack kinds, and an unset value defaults to Melee.
 */
using UnityEngine;

public enum MonsterAttackType {
	
	Melee,
	MeleeChecked,
	Projectile,
	Explode
}
