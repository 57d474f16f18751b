/*
 * Lists three auto-pickup requirements, and a default value means Never.
 */
using UnityEngine;

public enum LootAutoPickupReq{
	Never,
	Always,
	MagneticBone
}
