/*
 * Drives the hero from player input. Update latches one-frame presses (weapon choice, jump,
 * right-click), and FixedUpdate does the turning, strafing, forward motion, stamina-costing
 * running, jumping, water handling and animation choice, then moves the CharacterController. The
 * Below and Sides collision flags from that move become grounded and canJumpNow for the next step,
 * and the latches are cleared at its end. Pausing, Usage.isUsing or controlsEnabled below 1 stop
 * movement handling.
 */
using UnityEngine;
using System.Linq;

public class InputDrive : MonoBehaviour {

	public float				speed = 10.0f;
	public float				turboSpeed = 20.0f;
	public float				jumpSpeed = 8.0f;
	public float				jumpBurstDuration = 0.5f;	// fallof grav for this long after a jump starts
	public float				strafeSpeed = 4.0f;
	public float				gravity = 20.0f;
	public float				turnSpeed = 200.0f;
	public float				mouseTurnSpeed = 400f;
	public float				underwaterFallSpeed = 2f;

	public bool					turnInAir;

	/// <summary>
	/// Static, so the mouse-turn state is shared by every InputDrive.
	/// </summary>
	static protected bool		isMouseTurning = false;

	private Vector3				moveDirection = Vector3.zero;
	private bool				grounded = false;
	private bool				underwaterOverride;
	private bool				underwater = false;
	private float				timeInAir = 0f;
	private float				jumpDirection;
	private bool				canJumpNow = true;
	private bool				wasRunningAtStartOfJump;
	/// <summary>
	/// Set by Hero.doSpeedBoost. Running uses turboSpeed while it is positive.
	/// </summary>
	public float				turboSpeedDuration = 0;

	/// <summary>
	/// Read by Hero each physics step to hold back stamina regen.
	/// </summary>
	private bool				wasTryingToUseRunKey = false;
	private bool				wasTryingToUseJumpKey = false;
	private bool				wasTryingToMouseTurn = false;
	private float				curJumpDuration = 0;	// remaining duration of jump
	private float				waterlineY;
	/// <summary>
	/// Object whose pose is copied back after the move; defaults to this object.
	/// </summary>
	private GameObject			appearanceObject;
	
	public int					controlsEnabled = 1;


	public static InputDrive instance = null;

	void Start()
	{
		appearanceObject = gameObject;

		GameObject waterline = GameObject.Find("Waterline");
		if (waterline) {
			waterlineY = waterline.transform.position.y;
		} else {
			waterlineY = -100f;	// basically, this is the effective setting for underwater = FALSE
		}

		// Stays null until Start runs.
		instance = this;
	}
	
	void Update()
	{
		if (PauseMenu.instance.IsGamePaused) return;

		// Axes are checked in order 1, 2, 3 and only the first pressed one counts; the switch is
		// ignored unless the hero owns that weapon.
		if (Input.GetAxis("Weapon1") > 0.01) {
			if (Hero.instance.hasWeapon1) {
				Hero.instance.curWeaponID = 1;
			}
		} else
		if (Input.GetAxis("Weapon2") > 0.01) {
			if (Hero.instance.hasWeapon2) {
				Hero.instance.curWeaponID = 2;
			}
		} else
		if (Input.GetAxis("Weapon3") > 0.01) {
			if (Hero.instance.hasWeapon3) {
				Hero.instance.curWeaponID = 3;
			}
		}

		// GetKeyDown is true for only one frame, which a FixedUpdate might not see, so the press
		// is latched until the end of FixedUpdate.
		if (Input.GetKeyDown(KeyCode.Space)) {
			wasTryingToUseJumpKey = true;
		}
		if (Input.GetMouseButtonDown(1)) {
			wasTryingToMouseTurn = true;
		}
	}

	void FixedUpdate()
	{
		if (PauseMenu.instance.IsGamePaused) return;

		// Counted down before the usage and controls checks, so a boost expires even while
		// controls are off.
		if (turboSpeedDuration > 0) turboSpeedDuration -= Time.fixedDeltaTime;

		if (Usage.isUsing) return;
		if (controlsEnabled < 1) return;

		//-------------------------------------
		underwater = underwaterOverride || (appearanceObject.transform.position.y < waterlineY);

		// Swimming starts 2 units below the waterline, or when forced by OnEnterWater. With the
		// waterline at 0, y = -1 is underwater but still walks, and y = -2.5 swims.
		bool drownDude = (underwaterOverride || (appearanceObject.transform.position.y < waterlineY-2f));

		//-------------------------------------
		// attack keys
		if (!isDead()) {
			bool fire1KeyDown = 
				Input.GetAxis("Fire1") > 0.01f
				|| Input.GetAxis("Fire1") < -0.01f;

			// Holding fire calls DoAttack every step; Hero's cooldown limits how many attacks
			// actually happen.
			if (fire1KeyDown) Hero.instance.DoAttack();
		}

		//-------------------------------------
		// mouse turn mode
		if (wasTryingToMouseTurn && !MyGUI.IsMouseOverGUI) {
			// Right-click outside the GUI locks the cursor and starts mouse turning, which ends
			// once button 1 is released.
			Screen.lockCursor = true;
			isMouseTurning = true;

		} else if (!Input.GetMouseButton(1)) {
			Screen.lockCursor = false;
			isMouseTurning = false;
		}

		//-------------------------------------			
		// TURN IN PLACE

		float sideways = 0;
		// Turning needs ground contact or turnInAir; strafing needs ground contact.
		if (grounded || turnInAir) {
			if (!isDead()) {

				float input_sideways = Input.GetAxis("Horizontal");

				if (isMouseTurning) {
					// the "axis" here will be esp. slow, esp. considering the speed input
					float mouseX = Input.GetAxis("Mouse X");
					if (mouseX != 0f) {
						transform.Rotate(0, mouseTurnSpeed * mouseX * Time.fixedDeltaTime, 0);
					}
					
				} else {
					float turnDir = 0f;
					// Keyboard turning is digital: any deflection beyond 0.01 turns at the full
					// turnSpeed.
					if (input_sideways > 0.01) {
						turnDir = 1f;
					}
					else if (input_sideways < -0.01) {
						turnDir = -1f;
					}
					if (turnDir != 0f) {
						transform.Rotate(0, turnSpeed * turnDir*Time.fixedDeltaTime, 0);
					}
				}

				//-------------------------------------
				// STRAFE
				float input_strafe = Input.GetAxis("Strafe");

				// if in mouse turn mode, treat strafe and turn as the same thing...
				if (isMouseTurning && input_strafe<0.01f && input_strafe>-0.01f) {
					// In mouse-turn mode, the horizontal keys strafe instead of turning.
					input_strafe = input_sideways;
				}

				if (grounded) {
					if (input_strafe > 0.01f ||
					    input_strafe < -0.01f) {
						sideways = (input_strafe > 0f) ? 1 : -1;
					}
				}
			}
		}

		if (grounded || underwater) {
				
			// Touching ground or water ends any jump burst; time in the air longer than 0.5 s
			// plays the landing impact.
			if (timeInAir > 0f) {
				curJumpDuration = 0;
			}
			if (timeInAir > 0.5f) {
				// "we landed" sound
				SoundPlayer sp = GetComponent<SoundPlayer>();
				if (sp) {
					sp.playImpact(gameObject.audio);
				}
			}
			timeInAir = 0f;
		}

		//-------------------------------------
		// FORWARDS & BACKS
		float forwards = 0;

		if (grounded || underwater) {
			
			float input_forwards = Input.GetAxis("Vertical");

			// Forward input is digital. The mouse buttons drive forward only when the vertical
			// axis is idle.
			if (input_forwards > 0.01) {
				forwards = 1;
			} else if (input_forwards < -0.01) {
				forwards = -1;
			} else {
				// NEW (mouse rocket man)
				if ((Input.GetMouseButton(0) && Input.GetMouseButton(1)) || Input.GetMouseButton(3)) {
					forwards = 1;

				} else if (Input.GetMouseButton(5)) {
					forwards = 1;
				}
			}

		} else {
			// In the air, the direction chosen at takeoff is kept.
			forwards = jumpDirection;
		}

		
		//-------------------------------------
		// JUMP
		bool isAttemptingJump = !isDead() && (grounded || underwater)
			&& timeInAir == 0f
				&& wasTryingToUseJumpKey;

		// ignore button presses that happen mid-air
		if (isAttemptingJump && !canJumpNow) forwards = 0;

		//-------------------------------------
		// SPEED OR HIGHSPEED
		bool wantsToRun = turboSpeedDuration > 0;

		// Also reports true in the air if the jump began while running, which keeps Hero's stamina
		// regen off.
		wasTryingToUseRunKey = !grounded && wasRunningAtStartOfJump;

		if (!isDead()) {
			if (grounded || underwater || wasRunningAtStartOfJump) {
				if (!grounded && wasRunningAtStartOfJump ||
				    Input.GetAxis("Run") != 0 || 
				    Input.GetMouseButton(4)) {
					if (forwards != 0) {
						// Running drains 1 stamina per second, so 5 lasts 5 s. At zero the hero
						// moves at normal speed but still counts as trying to run.
						if (Hero.instance.curStamina > 0) {
							// effort - use endurance to go faster
							Hero.instance.curStamina -= Time.fixedDeltaTime;
							if (Hero.instance.curStamina < 0) Hero.instance.curStamina = 0;
							wantsToRun = true;
						}
						wasTryingToUseRunKey = true;
					}
				}
			}
		}

		//-------------------------------------
		moveDirection = transform.TransformDirection( new Vector3(0f, 0f, forwards) );

		float curMoveSpeed = 0f;

		if (isDead()) {
			curMoveSpeed = 0f;
		}
		else if (wantsToRun) {
			curMoveSpeed = turboSpeed;
		}
		
		else {
			curMoveSpeed = speed;
		}

		// Only forward motion is scaled by speed; strafing adds a fixed strafeSpeed.
		moveDirection *= curMoveSpeed;

		if (sideways != 0) {
			moveDirection += transform.TransformDirection( new Vector3(sideways*strafeSpeed, 0f, 0f) );
		}

		// Larger horizontal component, used for animation choice; the run clip needs s to reach
		// speed.
		float s = Mathf.Max(Mathf.Abs(moveDirection.x), Mathf.Abs(moveDirection.z));

		if (isDead() || isAttacking()) {
		}
		else if (drownDude) {
			
			if (s > 0.1) {
				PlayAnimation("swim");
				
				SoundPlayer sp = GetComponent<SoundPlayer>();
				if (sp) {
					sp.playWaterMove(gameObject.audio);
				}
				
			} else
			{
				PlayAnimation("idle");
			}
			
		} else if (!grounded) {
			if (forwards != 0) {
				PlayAnimation("jump");
			} else {
				PlayAnimation("jump2");
			}
		} else if (wantsToRun && s >= speed) {
			PlayAnimation("run");
		}
		else if (s > 0.1 && sideways == 0) {
			if (forwards < -0.01) {
				PlayAnimation("walkback");
			}
			else {
				PlayAnimation("walk");
			}
		} else if (sideways > 0.01 || sideways < -0.01) {
			PlayAnimation("sidestep");
		} else if (!isAttacking()) {
			PlayAnimation("idle");
		}
			
		// JUMP CHECK
		if (isAttemptingJump) {

			// -- do them again as we may have just changed forwards --
			if (forwards != 0) {
				PlayAnimation("jump");
			} else {
				PlayAnimation("jump2");
			}

			// Remembers the run state and direction so movement keeps going through the air.
			wasRunningAtStartOfJump = wasTryingToUseRunKey;
			curJumpDuration = jumpBurstDuration;
			jumpDirection = forwards;

		}

		if (curJumpDuration > 0) {
			// Upward speed eases from jumpSpeed to 0 over the burst; with 8 and 0.5 s, 0.25 s left
			// gives 4.
			moveDirection.y = Mathf.Lerp(jumpSpeed, 0f, 1f - (curJumpDuration/jumpBurstDuration));
			curJumpDuration -= Time.fixedDeltaTime;
		}

		if (underwater) {
			// DROWN DUDE MOVE
			moveDirection *= 0.5f;
			// Underwater, all motion is halved and the hero sinks at underwaterFallSpeed.
			moveDirection.y -= underwaterFallSpeed;

		} else if (!grounded) {
			timeInAir += Time.fixedDeltaTime;
		}

		// moveDirection is rebuilt every step, so this is a constant gravity*fixedDeltaTime
		// downward speed (0.4 at 20 and a 0.02 s step), not an accumulating fall.
		moveDirection.y -= gravity * Time.fixedDeltaTime;

		CharacterController pc = GetComponent<CharacterController>();

		CollisionFlags coll = pc.Move(moveDirection * Time.fixedDeltaTime);
		// These flags are used on the next step.
		grounded = ((coll & CollisionFlags.Below) != 0);
		canJumpNow = ((coll & CollisionFlags.Sides) == 0);

		transform.position = appearanceObject.transform.position;
		transform.rotation = appearanceObject.transform.rotation;

		// Clears the latches so each press is handled once.
		wasTryingToUseJumpKey = false;
		wasTryingToMouseTurn = false;
	}

	public void OnEnterWater()
	{
		// Forces the underwater and swimming behaviour whatever the height.
		underwaterOverride = true;
	}

	public void OnExitWater()
	{
		underwaterOverride = false;
	}

	public void SetAppearanceObject(GameObject obj)
	{
		appearanceObject = obj;
	}

	public bool isDead()
	{
		// Returns false if there is no Hero on this object.
		Hero hero = GetComponent<Hero>();
		if (hero) {
			return hero.IsDead();
		}
		return false;
	}

	public bool isAttacking()
	{
		return false;
	}

	public void PlayAnimation(string animName)
	{
		Animation animation = GetComponentInChildren<Animation>();
		animation.Play(animName);
	}

	public bool WasTryingToUseTheRunKey()
	{
		return wasTryingToUseRunKey;
	}
}
