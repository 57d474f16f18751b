/*
 * Bit flags stored as a 16-bit integer, so conditions can be combined.
 */
using System;

[Flags]
public enum ForcePlayStopConditions : Int16 {
	/// <summary>
	/// Zero means no condition is set.
	/// </summary>
	None = 0,
	Dead = 1 << 0, //1
	Hurt = 1 << 1, //2
	Move = 1 << 2  //4
}
