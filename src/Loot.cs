using UnityEngine;

/*
There are two ways that a player can pick up an item that has been
left on the ground with the simple Loot script.

1. Colliding with the item (two way)
2. When the mouse pointer is over it and it is within pickup range.
*/

public class Loot : Selectable	
{	
	// Things you can click on or run into should rotate appealingly
	public bool rotateAppealingly = false;
	
	// Decides when loot will automatically be picked up with collision
	public LootAutoPickupReq autoPickupReq;
	
	// If the player is within this radius from the mouse, the usage is sent
	public float pickupRadius = 2.0f; // Set by the loot manager
	
	//
	// Rotate if appealing
	//
	protected virtual void FixedUpdate()
	{
		if (rotateAppealingly)
		{
			// The first turn is about the local x axis, the second about the world up axis; both
			// run at 30 degrees per second.
			transform.Rotate(Vector3.right * Time.fixedDeltaTime * 30.0f);
			transform.Rotate(Vector3.up * Time.fixedDeltaTime * 30.0f, Space.World);
		}
	}
	
	void OnTriggerEnter(Collider byWho)
	{
		if (byWho.gameObject.GetComponent<Hero>() != null)
		{
			// Picks up on contact only when the setting is Always, or when it needs the magnetic
			// bone and the hero has that powerup.
			if (autoPickupReq == LootAutoPickupReq.Always || (autoPickupReq == LootAutoPickupReq.MagneticBone && Hero.instance.HasPowerup(Powerup.MagneticBone)))
			{
				if (usages.Length > 0)
				{
					// Only the first usage runs on contact.
					Usage.doUsageRoutine(usages[0], this.gameObject, null, true);
				}
			}
		}
	}
}
