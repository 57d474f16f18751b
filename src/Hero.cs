/*
 * Holds the player's state, including health, stamina, holy-water potions, owned weapons, hero
 * points and a set of powerup flags, and turns attack requests into projectiles, grenades or speed
 * boosts. InputDrive calls DoAttack, drains curStamina while running and tells Hero whether the
 * run key is in use, which FixedUpdate reads to decide on stamina regen alongside health regen and
 * the delayed grenade splash. Base stats are cached once, and ApplyPowerups rebuilds the boosted
 * stats from that cache whenever the flags change or a save is loaded. Save and Load write and
 * read every field through GameState under matching string keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hero : CreatureBase {

	/// <summary>
	/// Set in Awake to the Hero that last woke; InputDrive reaches the hero through this.
	/// </summary>
	public static Hero			instance;
	
	public GameObject			fireballType;
	public GameObject			splashParticleType;

	/// <summary>
	/// Weapon used by DoAttack(): 1 holy water, 2 fireball, 3 speed boost, and 0 never attacks.
	/// InputDrive switches to a weapon only if its hasWeapon flag is set.
	/// </summary>
	public int					curWeaponID;
	public bool					hasWeapon1;
	public bool					hasWeapon2;
	public bool					hasWeapon3;
	public int					totalHeroPoints;
	public int					unspentHeroPoints;

	/// <summary>
	/// Time.time of the last attack DoAttack accepted, used for its cooldown.
	/// </summary>
	float						lastAttackTime;

	// Health
	public int					maxHealth = 100;
	public int					curHealth = 100;
	float						lastRegenTime;
	/// <summary>
	/// Seconds between one-point health regen ticks; each Regeneration powerup subtracts 0.75, so a
	/// base of 3 becomes 1.5 with both.
	/// </summary>
	public float				rechargeHealthDelay = 3f;

	// Potions
	public int					maxPotions = 20;
	public int					curPotions = 20;

	// Endurance
	public float				maxStamina = 5.0f;
	public float				curStamina = 5.0f;
	/// <summary>
	/// Stamina regained per second while not running; each StaminaRegen powerup adds 0.6, so 0.8
	/// becomes 2.0 with both.
	/// </summary>
	public float				rechargeStaminaMod = 0.8f;

	// audio
	public AudioClip			sfxUgh;
	public AudioClip			sfxPickupLoot;
	public AudioClip			sfxOminousBoom;

	/// <summary>
	/// Searched by name in CreateLoot when no override template is chosen.
	/// </summary>
	public LootProfile[]		lootProfiles;

	public Transform			respawnSpot;

	public bool					debug_test;

	// Delays
	float						delayTilGrenade = -1f;

	////////////////////////////////////////////////////////////////////////////////////////////
	// Powerups

	public float				chanceToConsumeBone = 0.75f;	// 0 - 1.0

	/// <summary>
	/// Bit flags of owned powerups; HasPowerup requires every bit of the flag it is given.
	/// </summary>
	Powerup						powerups;
	/// <summary>
	/// Unboosted base stats. ApplyPowerups resets to these before adding bonuses, so applying
	/// repeatedly never stacks.
	/// </summary>
	int							orgMaxPotions;
	float						orgMaxStamina;
	int							orgMaxHealth;
	float						orgRechargeHealthDelay;
	float						orgRechargeStaminaMod;
	float						orgSpeed;
	float						orgTurboSpeed;
	float						orgJumpSpeed;
	float						orgChanceToConsumeBone;

	/// <summary>
	/// Counts only fireballs actually spawned; saved and returned by GetNumFireballsFired.
	/// </summary>
	int							nFireballsFired;

	void Awake()
	{
		Debug.Log("Hero.Awake()");

		instance = this;

		// Start full at the inspector maxima, then cache those as the unboosted base. Needs an
		// InputDrive on the same object for its speeds.
		curHealth = maxHealth;
		curStamina = maxStamina;

		CacheNonPoweredUpStats();
	}

	void Start()
	{
		// Hurt, attack and duck clips go on layer 2 and die clips on layer 3 so they take
		// precedence over walk and idle on lower layers; die clips also play 1.5 times as fast.
		Animation anim = GetComponentInChildren<Animation>();
		if (anim) {
			if (anim["ouch"]) {
				anim["ouch"].layer = 2;
			}
			if (anim["ouch2"]) {
				anim["ouch2"].layer = 2;
			}
			if (anim["attack"]) {
				anim["attack"].layer = 2;
			}
			if (anim["attack2"]) {
				anim["attack2"].layer = 2;
			}
			if (anim["die"]) {
				anim["die"].speed = 1.5f;
				anim["die"].layer = 3;
			}
			if (anim["die2"]) {
				anim["die2"].speed = 1.5f;
				anim["die2"].layer = 3;
			}
			if (anim["duck_start"]) {
				anim["duck_start"].layer = 2;
			}
			if (anim["duck_stop"]) {
				anim["duck_stop"].layer = 2;
			}
			if (anim["jump"]) {
			}
			if (anim["walk"]) {
				anim["walk"].speed = 1.2f;
			}
		}

		// Caches again only if the cached max health is still zero.
		if (orgMaxHealth == 0) {
			CacheNonPoweredUpStats();
		}
	}

	void FixedUpdate()
	{
		// Keeps the red screen effect on every physics step while dead.
		MyGUI.instance.GetComponent<CameraEffect>().redScreenOverride = IsDead();

		// doAttack(1) sets a 0.4 s delay; once it counts past zero the splash sound and particle
		// spawn at ProjectileSpawnSpot and -1 switches the timer off (20 steps at a 0.02 s step).
		if (delayTilGrenade > 0f) {
			delayTilGrenade -= Time.fixedDeltaTime;
			if (delayTilGrenade <= 0f) {

				gameObject.GetComponent<SoundPlayer>().playSplashGrenade(gameObject.GetComponent<AudioSource>());

				GameObject attachPoint = EUtils.FindChildNamed(transform, "ProjectileSpawnSpot");
				Instantiate(splashParticleType, attachPoint.transform.position, attachPoint.transform.rotation);

				delayTilGrenade = -1f;
			}
		}

		// InputDrive sets this flag; stamina only recharges when it is false. At 0.8 per second,
		// refilling from 0 to 5 takes 6.25 s.
		bool pressedRunKey = InputDrive.instance.WasTryingToUseTheRunKey();
		// refresh endurance

		if (!pressedRunKey && !IsDead()) {
			curStamina += Time.fixedDeltaTime * rechargeStaminaMod;
			if (curStamina > maxStamina) curStamina = maxStamina;
		}

		// One point of health per rechargeHealthDelay seconds, for example 20 points a minute at 3
		// s, capped by BoostHealth.
		if (Time.fixedTime > lastRegenTime + rechargeHealthDelay && !IsDead()) {
			lastRegenTime = Time.fixedTime;

			BoostHealth(1);
		}

		// Inspector toggle that clears all powerup flags once and turns itself off; stats are not
		// recomputed here.
		if (debug_test) {
			debug_test = false;
			powerups = Powerup.None;
		}
	}

	/// <summary>
	/// With no bones, an out-of-ammo sound plays and the hero takes 4 damage when a SoundPlayer
	/// exists, and the fireball still fires unless that damage killed him.
	/// </summary>
	public void doFireballAttack()
	{
		SoundPlayer sp = GetComponent<SoundPlayer>();

		if (Inventory.instance.GetNumItems("bone") == 0) {
			if (sp) {
				sp.playOutOfAmmo(gameObject.audio);
				onDamaged(4);
			}

		} else {
			// see if we should dispose the bone
			if (Random.Range(0f, 1f) < chanceToConsumeBone) {
				// A bone is consumed with probability chanceToConsumeBone: 0.75 at base, 0.25 with
				// both BoneSaver powerups.
				Inventory.instance.DeleteItem("bone", 1);
			}
		}

		if (!IsDead()) {
			Animation anim = GetComponentInChildren<Animation>();
			anim.Blend("attack");

			if (sp)
				sp.playAttack1(gameObject.audio);
			GameObject attachPoint = EUtils.FindChildNamed(transform, "ProjectileSpawnSpot");
			
			GameObject newProjectile = (GameObject)Instantiate(fireballType, attachPoint.transform.position, attachPoint.transform.rotation);
			var projectile = newProjectile.GetComponent<Projectile>();
			if (projectile) {
				// Tells the projectile which object fired it.
				projectile.Setup(gameObject);
			}
			else {
				Debug.LogError("No PROJECTILE!");
			}
			
			nFireballsFired++;
		}
	}

	public void doSpeedBoost()
	{
		// InputDrive counts this down each physics step and runs at turboSpeed while it is
		// positive.
		GetComponent<InputDrive>().turboSpeedDuration = 2f;
	}

	// NEW FOR LD08
	public void doAttack(int weapon)
	{
		// Holy water costs one potion; the splash itself happens 0.4 s later in FixedUpdate
		// through delayTilGrenade.
		if (weapon == 1) {
			if (curPotions > 0) {
				Animation anim = GetComponentInChildren<Animation>();
				anim.Blend("attack");

				delayTilGrenade = 0.4f;

				curPotions -= 1;

				// The description is refreshed only when the full bottle is selected, since that
				// description shows the potion count.
				if (Inventory.instance.IsItemSelected("bottle_full")) {
					// update potion count in inventory
					Inventory.instance.RefreshSelectedItemDesc();
				}

			} else {

				SoundPlayer sp = GetComponent<SoundPlayer>();
				if (sp) {
					sp.playOutOfAmmo(gameObject.audio);
				}

				MyGUI.instance.SetLowPriMessageText("I need more holy water!", 2f);
			}

		} else if (weapon == 2) {

			doFireballAttack();

		} else {
			if (weapon == 3) {

				// The boost costs 3 potions; with fewer, nothing happens and no message is shown.
				if (curPotions >= 3) {
					// speed boost
					doSpeedBoost();

					curPotions -= 3;
				}
			}
		}
	}

	public bool DoAttack()
	{
		return DoAttack(curWeaponID);
	}

	/// <summary>
	/// Cooldown is 1.6 s, or 0.9 s for fireballs; e.g. a holy-water throw at t=10 allows the next
	/// after t=11.6. Returns true only when an attack ran. Weapon 0 neither attacks nor touches the
	/// timer.
	/// </summary>
	public bool DoAttack(int weaponID)
	{
		float rechargeMod = 1.6f;

		if (!IsDead()) {
			if (weaponID == 2) {
				rechargeMod = 0.9f;
			}
			if (lastAttackTime + rechargeMod < Time.time) {
				if (weaponID != 0) {
					doAttack(weaponID);
					lastAttackTime = Time.time;
					return true;
				}
			}
		}

		return false;
	}
	
	public void onDamaged(int dmg)
	{
		// Health is not clamped and can go negative; IsDead treats anything at or below zero as
		// dead.
		curHealth -= dmg;

		Statistics.instance.TookDamage(dmg);

		OnHurt();

		Animation anim = GetComponentInChildren<Animation>();

		// At zero or below, play the die sound, record the death and play the die clip; otherwise
		// play the hurt sound and clip unless a forced animation is playing.
		if (curHealth <= 0) {
			gameObject.GetComponent<SoundPlayer>().playDie(gameObject.GetComponent<AudioSource>());
			Statistics.instance.Died();
			anim.Play("die");

		} else if (!IsForcePlayingAnimation) {
			gameObject.GetComponent<SoundPlayer>().playWounded(gameObject.GetComponent<AudioSource>());
			anim.Play("ouch");
		}

		// flash the screen red
		GameObject.Find("Main Camera").GetComponent<CameraEffect>().onGotHit();
	}

	//---------------------------------------
	// Health
	//---------------------------------------
	public int GetHealth() { return curHealth; }
	public int GetPotions() { return curPotions; }

	public void BoostHealth(int amount)
	{
		curHealth += amount;
		// Clamped to maxHealth only; negative amounts are not bounded below.
		if (curHealth > maxHealth) curHealth = maxHealth;
	}

	public void BoostStamina(int amount)
	{
		// Unlike health and potions, stamina is clamped to the range 0 to maxStamina.
		curStamina += amount;
		if (curStamina > maxStamina) curStamina = maxStamina;
		if (curStamina < 0) curStamina = 0;
	}

	public void BoostPotions(int amount)
	{
		curPotions += amount;
		// Clamped to maxPotions only.
		if (curPotions > maxPotions) curPotions = maxPotions;
	}


	// this is the actual number of projectiles
	public int GetNumFireballs() { return Inventory.instance.GetNumItems("bone"); }

	/// <summary>
	/// Must be started with StartCoroutine. It stops every clip, plays idle and only waits; it does
	/// not block input itself.
	/// </summary>
	public IEnumerator StandStill(float howLong)
	{
		Animation animation = GetComponentInChildren<Animation>();
		animation.Stop();
		animation.Play("idle");
		yield return new WaitForSeconds(howLong);
	}

	public override bool IsDead()
	{
		// Falling below y = -8 counts as dead even with health left.
		return curHealth <= 0 || transform.position.y < -8f;
	}

	public void DoUsageSfx(UsageSfx sfx)
	{
		// Plays only if the clip is assigned, replacing the AudioSource's clip and cutting off
		// whatever it was playing.
		if (sfx == UsageSfx.Ugh && sfxUgh) {
			audio.clip = sfxUgh;
			audio.Play();
		}
		else if (sfx == UsageSfx.PickupLoot && sfxPickupLoot) {
			audio.clip = sfxPickupLoot;
			audio.Play();
		}
		else if (sfx == UsageSfx.OminousBoom && sfxOminousBoom) {
			audio.clip = sfxOminousBoom;
			audio.Play();
		}
	}

	protected override void OnControllerColliderHit(ControllerColliderHit hit)
	{
		var wall = hit.gameObject.GetComponent<StoryWall>();
		if (wall != null) {
			// StoryWall is notified before the base collision handling runs.
			wall.OnHeroCollides();
		}
		base.OnControllerColliderHit(hit);
	}

	public override void OnHitByProjectile(int damage)
	{
		onDamaged(damage);
	}

	public GameObject CreateLoot(Transform whereAt, LootOverride[] lootOverrides)
	{
		// Int Random.Range excludes its max, so chooser is 0 to 99. Overrides are walked in order,
		// summing weights, and the first whose running total reaches chooser wins; with weights 20
		// and 30, chooser 35 picks the second.
		int chooser = Random.Range(0, 100);

		GameObject template = null;

		float wt = 0f;
		foreach (LootOverride ovr in lootOverrides) {
			wt += ovr.weight;

			if (chooser <= wt) {
				template = ovr.template;
				break;
			}
		}

		if (template != null) {

			// Spawned 1.5 units above the given transform.
			GameObject loot = (GameObject)Instantiate(template, whereAt.position + new Vector3(0f, 1.5f, 0f), whereAt.rotation);

			return loot;
			
		} else {
			// use defaults
			string itemType = null;
			// Default bands: 0 to 75 gives a bone. With all four loot powerups, 76 to 87 gives
			// holy water (the holywater2 variant), 88 to 93 a broodwich and 94 to 99 nothing.
			int bonePct = 75;
			int potionPct = 0;
			int broodwichPct = 0;

			if (HasPowerup(Powerup.HolyWaterLoot1)) {
				potionPct += 7;
			}
			if (HasPowerup(Powerup.HolyWaterLoot2)) {
				potionPct += 5;
			}
			if (HasPowerup(Powerup.BroodwichLoot1)) {
				broodwichPct += 3;
			}
			if (HasPowerup(Powerup.BroodwichLoot2)) {
				broodwichPct += 3;
			}

			if (chooser <= bonePct) {
				itemType = "bone";
			} else if(chooser <= (bonePct+potionPct)) {
				itemType = "holywater";
				
				if (HasPowerup(Powerup.HolyWaterLoot2)) {
					itemType = "holywater2";
				}

			} else if(chooser <= (bonePct+potionPct+broodwichPct)) {
				itemType = "broodwich";
			}

			if (itemType != null) {

				// Profiles are matched by name; if none matches, an error is logged and null is
				// returned.
				foreach (LootProfile prof in lootProfiles) {
					if (prof.name == itemType) {

						GameObject loot = (GameObject)Instantiate(prof.template, whereAt.position + new Vector3(0f, 1.5f, 0f), whereAt.rotation);

						return loot;
					}
				}
				
				Debug.LogError("Hero.CreateLoot -- no such loot as \""+itemType+"\"");
			}

		}

		return null;
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// Save/Load
	////////////////////////////////////////////////////////////////////////////////////////////

	public void Respawn()
	{
		// normalize values in case it's from "Start Over Mode"
		if (maxHealth < 100) maxHealth = 100;
		// Together with the line above, raises the caps to at least 100 health and 20 potions
		// before refilling.
		if (maxPotions < 20) maxPotions = 20;

		transform.position = respawnSpot.position;
		transform.rotation = respawnSpot.rotation;
		curHealth = maxHealth;
		// Tops potions up to 10 only when holy water is owned; a larger count is kept.
		if (curPotions < 10 && hasWeapon1) {
			curPotions = 10;
		}

		Animation anim = GetComponentInChildren<Animation>();
		if (anim && anim["die"]) {
			anim.Stop("die");
		}

		// Removes every MonsterInForest-tagged object, then autosaves so the save reflects the
		// respawned state.
		var arr = GameObject.FindGameObjectsWithTag("MonsterInForest");
		for (int i = 0; i < arr.Length; i++) {
			Destroy(arr[i]);
		}

		GameState.instance.AutoSave();
	}

	public int GetNumFireballsFired() { return nFireballsFired; }

	public bool HasPowerup(Powerup pow)
	{
		return (powerups & pow) == pow;
	}

	public void AddPowerup(Powerup pow)
	{
		// Re-adding an owned flag changes nothing but still recomputes stats. Health and stamina
		// refill only when the new powerup raises that cap.
		powerups |= pow;

		ApplyPowerups();

		if (pow == Powerup.MaxHealth1 || pow == Powerup.MaxHealth2) {
			curHealth = maxHealth;
		}
		if (pow == Powerup.MaxStamina1 || pow == Powerup.MaxStamina2) {
			curStamina = maxStamina;
		}
	}

	/// <summary>
	/// Must run while stats are unboosted; running it after ApplyPowerups would make the bonuses
	/// part of the base.
	/// </summary>
	public void CacheNonPoweredUpStats()
	{
		orgMaxPotions = maxPotions;
		orgMaxStamina = maxStamina;
		orgMaxHealth = maxHealth;
		orgRechargeHealthDelay = rechargeHealthDelay;
		orgRechargeStaminaMod = rechargeStaminaMod;
		orgSpeed = GetComponent<InputDrive>().speed;
		orgTurboSpeed = GetComponent<InputDrive>().turboSpeed;
		orgJumpSpeed = GetComponent<InputDrive>().jumpSpeed;
		orgChanceToConsumeBone = chanceToConsumeBone;
	}

	/// <summary>
	/// Example with both tiers at base values: maxHealth 100 becomes 200, maxStamina 5 becomes
	/// 11.25, maxPotions 20 becomes 40 and jumpSpeed 8 becomes 18 with JumpMasterSecret. Current
	/// values are not reduced to lower caps.
	/// </summary>
	public void ApplyPowerups()
	{
		maxPotions = orgMaxPotions;
		maxStamina = orgMaxStamina;
		maxHealth = orgMaxHealth;
		rechargeHealthDelay = orgRechargeHealthDelay;
		rechargeStaminaMod = orgRechargeStaminaMod;
		GetComponent<InputDrive>().speed = orgSpeed;
		GetComponent<InputDrive>().turboSpeed = orgTurboSpeed;
		GetComponent<InputDrive>().jumpSpeed = orgJumpSpeed;
		chanceToConsumeBone = orgChanceToConsumeBone;

		if (HasPowerup(Powerup.MaxStamina1)) {
			maxStamina *= 1.5f;
		}
		if (HasPowerup(Powerup.MaxStamina2)) {
			maxStamina *= 1.5f;
		}

		if (HasPowerup(Powerup.StaminaRegen1)) {
			rechargeStaminaMod += 0.6f;
		}
		if (HasPowerup(Powerup.StaminaRegen2)) {
			rechargeStaminaMod += 0.6f;
		}

		if (HasPowerup(Powerup.MaxHealth1)) {
			maxHealth += orgMaxHealth/2;
		}
		if (HasPowerup(Powerup.MaxHealth2)) {
			maxHealth += orgMaxHealth/2;
		}

		if (HasPowerup(Powerup.Regeneration1)) {
			rechargeHealthDelay -= 0.75f;
		}
		if (HasPowerup(Powerup.Regeneration2)) {
			rechargeHealthDelay -= 0.75f;
		}

		if (HasPowerup(Powerup.Sprinter1)) {
			GetComponent<InputDrive>().turboSpeed += 2.5f;
		}
		if (HasPowerup(Powerup.Sprinter2)) {
			GetComponent<InputDrive>().turboSpeed += 2.0f;
			GetComponent<InputDrive>().speed += 1.5f;
		}

		if (HasPowerup(Powerup.WaterMiser1)) {
			maxPotions += orgMaxPotions/2;
		}
		if (HasPowerup(Powerup.WaterMiser2)) {
			maxPotions += orgMaxPotions/2;
		}

		// Sparkle chance is rebuilt from zero, 0.1 per SixthSense powerup. Without either powerup
		// the ItemSparkler is left as it is.
		if (HasPowerup(Powerup.SixthSense1) || HasPowerup(Powerup.SixthSense2)) {
			var appearObj = GameObject.Find("ItemSparkler");
			if (appearObj == null) {
				Debug.LogError("Hero.ApplyPowerups: No ItemSparkler in scene, SixthSense powerups aren't working");
			} else {
				appearObj.GetComponent<ItemSparkler>().chanceOfSparkles = 0f;
				if (HasPowerup(Powerup.SixthSense1)) {
					appearObj.GetComponent<ItemSparkler>().chanceOfSparkles += 0.1f;
				}
				if (HasPowerup(Powerup.SixthSense2)) {
					appearObj.GetComponent<ItemSparkler>().chanceOfSparkles += 0.1f;
				}
			}
		}

		if (HasPowerup(Powerup.BoneSaver)) {
			chanceToConsumeBone -= 0.25f;
		}
		if (HasPowerup(Powerup.BoneSaver2)) {
			chanceToConsumeBone -= 0.25f;
		}

		if (HasPowerup(Powerup.JumpMasterSecret)) {
			GetComponent<InputDrive>().turboSpeed += 1f;
			GetComponent<InputDrive>().speed += 1f;
			GetComponent<InputDrive>().jumpSpeed *= 2.25f;
		}
	}

	public void Save()
	{
		// Keys must match Load. Bools are stored as 0/1 and the powerup flags as an int.
		GameState.instance.SaveInt("curHealth", curHealth);
		GameState.instance.SaveInt("curPotions", curPotions);
		GameState.instance.SaveFloat("curStamina", curStamina);
		GameState.instance.SaveInt("curWeaponID", curWeaponID);
		GameState.instance.SaveInt("hasWeapon1", hasWeapon1 ? 1 : 0);
		GameState.instance.SaveInt("hasWeapon2", hasWeapon2 ? 1 : 0);
		GameState.instance.SaveInt("hasWeapon3", hasWeapon3 ? 1 : 0);
		GameState.instance.SaveInt("totalHeroPoints", totalHeroPoints);
		GameState.instance.SaveInt("unspentHeroPoints", unspentHeroPoints);
		GameState.instance.SaveInt("powerups", (int)powerups);
		GameState.instance.SaveInt("nFireballsFired", nFireballsFired);
		
		GameState.instance.SaveFloat("positionX", transform.position.x);
		GameState.instance.SaveFloat("positionY", transform.position.y+0.01f);	// bump up to avoid falling through temple floor
		GameState.instance.SaveFloat("positionZ", transform.position.z);
		// Rotation is stored as raw quaternion components.
		GameState.instance.SaveFloat("rotationX", transform.rotation.x);
		GameState.instance.SaveFloat("rotationY", transform.rotation.y);
		GameState.instance.SaveFloat("rotationZ", transform.rotation.z);
		GameState.instance.SaveFloat("rotationW", transform.rotation.w);
	}

	public void Load()
	{
		// Any missing key loads as zero.
		curHealth = GameState.instance.LoadInt("curHealth", 0);
		curPotions = GameState.instance.LoadInt("curPotions", 0);
		curStamina = GameState.instance.LoadFloat("curStamina", 0f);
		curWeaponID = GameState.instance.LoadInt("curWeaponID", 0);
		hasWeapon1 = GameState.instance.LoadInt("hasWeapon1", 0) == 1;
		hasWeapon2 = GameState.instance.LoadInt("hasWeapon2", 0) == 1;
		hasWeapon3 = GameState.instance.LoadInt("hasWeapon3", 0) == 1;
		totalHeroPoints = GameState.instance.LoadInt("totalHeroPoints", 0);
		unspentHeroPoints = GameState.instance.LoadInt("unspentHeroPoints", 0);
		powerups = (Powerup)GameState.instance.LoadInt("powerups", 0);
		nFireballsFired = GameState.instance.LoadInt("nFireballsFired", 0);

		float posX = GameState.instance.LoadFloat("positionX", 0f);
		float posY = GameState.instance.LoadFloat("positionY", 0f);
		float posZ = GameState.instance.LoadFloat("positionZ", 0f);
		transform.position = new Vector3(posX, posY, posZ);

		float rotX = GameState.instance.LoadFloat("rotationX", 0f);
		float rotY = GameState.instance.LoadFloat("rotationY", 0f);
		float rotZ = GameState.instance.LoadFloat("rotationZ", 0f);
		float rotW = GameState.instance.LoadFloat("rotationW", 0f);
		transform.rotation = new Quaternion(rotX, rotY, rotZ, rotW);

		// Rebuilds caps and speeds from the loaded flags; loaded current values are not clamped to
		// them.
		ApplyPowerups();
	}
}
