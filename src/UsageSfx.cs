/*
 * A serializable usage sound choice whose default, zero, is None.
 */
using UnityEngine;

[System.Serializable]
public enum UsageSfx{
	None,
	Ugh,
	PickupLoot,
	OminousBoom
}
