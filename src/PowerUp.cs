/*
 * Each powerup owns one bit, so any set of them fits in one int.
 */
using UnityEngine;
using System;

[Flags]
public enum Powerup {
	
	/// <summary>
	/// Zero means none, and combining values with | keeps each bit separate.
	/// </summary>
	None = 0,
	MagneticBone = 1 << 0,
	HolyWaterLoot1 = 1 << 1,
	HolyWaterLoot2 = 1 << 2,
	BroodwichLoot1 = 1 << 3,
	BroodwichLoot2 = 1 << 4,
	MarrowMaster = 1 << 5,
	MaxStamina1 = 1 << 6,
	MaxStamina2 = 1 << 7 ,
	StaminaRegen1 = 1 << 8,
	StaminaRegen2 = 1 << 9,
	MaxHealth1 = 1 << 10,
	MaxHealth2 = 1 << 11 ,
	Sprinter1 = 1 << 12,
	Sprinter2 = 1 << 13 ,
	WaterMiser1 = 1 << 14,
	WaterMiser2 = 1 << 15 ,
	Regeneration1 = 1 << 16,
	Regeneration2 = 1 << 17,
	SixthSense1 = 1 << 18,
	SixthSense2 = 1 << 19,
	BoneSaver = 1 << 20,
	BoneSaver2 = 1 << 21,
	/// <summary>
	/// Bits 0 through 22 are used, so 23 flags fit in the int.
	/// </summary>
	JumpMasterSecret = 1 << 22
}
