/*
 * Moves a fired projectile and resolves its hit. Setup must run after spawning: it records the
 * shooter and expiry time, moves the projectile by the offset in its own space and pushes it
 * forward. FixedUpdate removes it once the duration passes, and a collision with anything but the
 * shooter, the listed layers or static objects damages a CreatureBase if one is present and then
 * removes it.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public float ProjectileSpeed = 1;
	public float yOffset = 1f;
	public float xOffset = 0;
	public float zOffset = 1f;
	public float duration = 5;
	public int damage = 5;

	protected GameObject creator;
	protected float stopTime;
	protected float startTime;
	
	public virtual void Setup(GameObject shooter)
	{
		creator = shooter;
		startTime = Time.time;
		stopTime = startTime + duration;
		
		transform.Translate(new Vector3(xOffset, yOffset, zOffset), Space.Self);
		rigidbody.AddRelativeForce(Vector3.forward * ProjectileSpeed);
	}
	
	private bool alreadyDead = false;
	
	void FixedUpdate ()
	{
		if (alreadyDead)
			return;
		if (Time.time >= stopTime)
		{
			Die();
		}
	}
	
		
	public void OnCollisionEnter(Collision c)
	{
		HitThem(c.gameObject);
	}
	
	public void HitThem(GameObject them)
	{
			if (them == creator)
				return;
		
			// Hits on these layers or on static objects are ignored and the projectile keeps
			// flying.
			if (them.layer == 2 ||
				them.layer == 1 ||
				them.layer == 9 ||
				them.layer == 12 ||
				them.isStatic)
				return;
			
			ApplyAttack(them);
	}
	
	protected void ApplyAttack(GameObject tgt)
	{
		CreatureBase cb = tgt.GetComponent <CreatureBase>();
		if (cb != null)
		{
			cb.OnHitByProjectile(damage);
		}
		Die();
	}
	
	protected void Die()
	{
		EUtils.setAllEmitters(this.gameObject, false);
		
		Transform flame = transform.Find("Flame");
		if (flame)
		{
			// The flame is detached so it can linger for 3 s after the projectile is destroyed,
			// with its light source removed at once.
			flame.parent = null;
			Destroy(flame.gameObject, 3);
			
			Transform lightsource = flame.Find ("Lightsource");
			if (lightsource)
			{
				Destroy(lightsource.gameObject);
			}
		}

		Destroy(this.gameObject);
	}
}
