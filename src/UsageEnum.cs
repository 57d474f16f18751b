/*
 * A serializable usage choice whose default, zero, is None.
 */
using UnityEngine;

[System.Serializable]
public enum UsageEnum{
	None,
	Pickup,
	PayRespects
}
