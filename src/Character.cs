/*
 * Drives a Unity character on a CharacterController. Each frame ActionUpdate, once triggered, runs
 * UpdateMovement, then UpdateStatusEffects, then the animation hook. UpdateMovement combines walk
 * speed, knockback, slide, dash and movement envelopes with a vertical speed that is positive
 * downward. It moves once, then refreshes grounding, coyote time and landing. Methods such as
 * AddForce, StartJump, HoldJump and StartDash mostly set this shared state for the next
 * UpdateMovement to apply. Status effects multiply speed, fall tolerance and damage and feed the
 * hallucination level. Collision callbacks set the wall, slide and moving-platform state used on
 * the following frame.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic; 

public class Character : ObjectBase
{
	/// <summary>
	/// ActionUpdate returns at once while this is false; TriggerActivate sets it and starts
	/// FightMusic, and Start does the same for characters that begin triggered.
	/// </summary>
	public bool triggered = true; 
	
	[Header("Character Settings")]
	public string DisplayName;

	public bool isPlayer;

	public bool isBoss;

	public bool hasCutscene;

	public bool hasAchievement;

	public string AchievementTag;

	public NPC DeathDialogue; 
	
	public AudioClip FightMusic;
	
    public string NextLevel;
    public bool TriggerVictory = false;

    [Header("Movement Variables")]
	public float MOVE_MAX_SPEED;

	public float AIR_MAX_SPEED;

	public float MOV_ACC = 1.0f;

	public float MOV_FRIC = 1.0f;

	public float AIR_ACC = 0.2f;

	public float AIR_FRIC;

	public AudioClip FootstepSound;

	public float FootstepRate = 0.5f;
	/// <summary>
	/// Counts down while walking on the ground; each time it reaches zero a footstep plays and it
	/// is refilled from FootstepRate, so 0.5 gives two steps per second of walking.
	/// </summary>
	protected float FootstepTimer = 0.0f;

	[HideInInspector]
	public Vector3 WalkMovement = new Vector3();

	[HideInInspector]
	public Vector3 PlatformMovement = new Vector3(0, 0, 0);


	[HideInInspector]
	public bool climbing;

	public SpriteAnimator animator; 

	public float ROT_ACC;
	public float ROT_FRIC;
	public float ROT_MAX_SPEED;
	[HideInInspector]
	public float rotationSpeed;
	[HideInInspector]
	public float pitchSpeed;
	[HideInInspector]
	public float rollSpeed;

	/// <summary>
	/// Each envelope adds its direction to the frame's movement until its UpdateEnvelope returns
	/// false; Bash clears them all.
	/// </summary>
	private List<MovementEnvelope> Envelopes = new List<MovementEnvelope> ();

	[Header("Jumping Variables")]
	public bool canJump = true;
	public bool variableJumpHeight = true;

	public float JumpForce = 20;
	public float JUMP_FORCE_TIME = 10;

	[HideInInspector]
	public float JumpForceTimer;
	/// <summary>
	/// The upward speed StartJump chose, JumpForce or doubleJumpForce, which HoldJump keeps
	/// reapplying.
	/// </summary>
	private float HeldJumpForce;

	public bool CAN_DOUBLE_JUMP;

	public float DOUBLE_JUMP_FORCE_TIME = 10;

	[HideInInspector]
	public bool doubleJumpUsed;

	public float doubleJumpForce = 30;
	public float CoyoteTime = 0.15f;

	public LayerMask SolidLayers;

	//wall jump-related stuff;
	public float CoyoteTimer;

	[HideInInspector]
	public RaycastHit wallCollision;

	[HideInInspector]
	public Vector3 wallNormal;

	public bool CanWallJump = true;

	public float WallGrav;

	public float MaxWallFallSpeed;

	public float wallJumpForwardForce = 40f;

	public float wallJumpDistance = 2;

    public bool ResetFallSpeedOnTouchWall = true;

	[HideInInspector]
	public Transform cam;

	[Header("Interactive Object")]
	public Transform interactHitbox; 

	public float interactiveHitboxDistance = 1;

	public Transform GrabPoint;

	public Vector3 GrabOffset; 

	/// <summary>
	/// Set by SetHolding and cleared by either Throw; while it is true GetCurrentMaxSpeed is scaled
	/// by HoldingSpeedModifier and OnInteractCollide ignores interactives.
	/// </summary>
	protected bool Holding; 
	protected Transform HoldingObject; 

	public float HoldingSpeedModifier = 0.7f;

	public float ThrowForce = 200;

	public bool onInteractive;

	[HideInInspector]
	public string hoverText = string.Empty;

	[HideInInspector]
	private InteractiveObject CurrentInteractive;

	[HideInInspector]
	public Transform currentTarget;

	public Transform AttackSource;

	[Header("Targetting Variables")]
	public float maxDistance = 100;

	public float angleRange = 0.2f; 

	public bool AttackTowardsSoftTarget = true; 

	public bool AttackTowardsHardTarget = true;

	public bool attackTowardsCamera = true; 

	[Header("Pathfinding Variables")]

	[HideInInspector]
	public int currentWaypoint; 
	public float nextWaypointDistance = 0.5f;
	public bool pathfinding;



	public Vector3 PathfindingTarget = new Vector3(); 

	[Header("Dashing Variables")]
	[HideInInspector]
	public bool InAction;

	/// <summary>
	/// Seconds left in the powered part of a dash; once it reaches zero UpdateDash decays
	/// DashVector instead.
	/// </summary>
	private float DashTimer;

	public float DashForce = 40;

	[HideInInspector]
	public Vector3 DashVector = new Vector3();

	public float DashTime = 0.5f;
	public float DashJumpForce;

	public float DashFriction = 200;

	public bool LookTowardsDash = true;
	public bool DashGravity = true;

	public GameObject DashEffect;

	/// <summary>
	/// Layer restored after a dash or after ignoreRaycast, first captured in Start.
	/// </summary>
	private int oldLayer; 
	/// <summary>
	/// Rotation at the end of the last ActionUpdate, which UpdateDash compares against to find how
	/// far the character turned since then.
	/// </summary>
	private Quaternion OldAngle;

	[HideInInspector]
	public CharacterController controller;
	public NavMeshAgent agent;

	[HideInInspector]
	public bool Falling = false;

	public Meter ammo = new Meter(10, 10);

    /// <summary>
    /// Indexed by a key powerup's Amount, so that Amount must lie between 0 and 9.
    /// </summary>
    public int[] keys = new int[10];

    private bool inMysteriousPlace = false;

    public Vector3 MysteriousPlaceResetLocation;

    public List<StatusEffect> StatusEffects = new List<StatusEffect>();

	public Meter Energy = new Meter(100);

	public int HungerLevel = 20;

	[HideInInspector]
	public int JustHitWall = 0; 

	public Transform StunEffect;

    [HideInInspector]
    public float DestructionTimer = -1;

	protected bool InSwamp = false;

	public AudioClip DashSound;

	public AudioClip FallNoDamageSound;
	public AudioClip FallDamageSound;

	public override void Start()
	{
		oldLayer = gameObject.layer;
        controller = gameObject.GetComponent<CharacterController>();
		agent = gameObject.GetComponent<NavMeshAgent> (); 
        animator = gameObject.GetComponentInChildren<SpriteAnimator>();
        OldAngle = transform.rotation;
        if (triggered == true && FightMusic != null)
        {
            Camera.main.GetComponent<CameraBase>().ChangeMusic(FightMusic, 1f);
        }
	}

	public override void ActionUpdate()
    {

		// An untriggered character skips all movement, status effects and animation, including
		// base.ActionUpdate.
		if (!triggered)
			return; 
        base.ActionUpdate();
		// Bosses send the ratio of current to base HP, along with their name, to the boss health
		// bar every frame.
		if (isBoss) {
			BossHealthManager.SetBoss (HP.currentValue / HP.baseValue, DisplayName); 
		}
		// The NavMeshAgent is switched off and the CharacterController back on in every gameplay
		// frame, undoing CutsceneUpdate, which disables the controller.
		if (agent != null) {
			agent.enabled = false;
		}
        controller.enabled = true;
        if (DestructionTimer > 0) {
            DestructionTimer -= Time.deltaTime;
            if (DestructionTimer <= 0) {
                DestructionTimer = 1;
                gameObject.SendMessage("Destruction");
            }
        }
		UpdateMovement ();
		UpdateStatusEffects ();
		SetAnimation ();
        // Stored last, so that the next UpdateDash sees exactly one frame's turn in its rotation
        // delta.
        OldAngle = transform.rotation;
	}

	public virtual void UpdateStatusEffects()
	{
		// Finished effects are collected here and removed after the loop, because removing items
		// from StatusEffects inside the foreach would throw.
		List<StatusEffect> ToRemove = new List<StatusEffect> (); 
        int newLevel = 0;
		foreach(StatusEffect status in StatusEffects)
		{
            // Update advances the effect and returns true once it has expired. Only unexpired
            // hallucinations add to the level, and each Amount is truncated to an int separately,
            // so two 1.7 effects give 2, not 3.
            bool EffectOver = status.Update(); 
            if (status.type == EffectType.HALLUCINATION && !EffectOver)
            {
                newLevel += (int)status.Amount;
            }
			if(EffectOver)
			{
				ToRemove.Add (status); 
			}
		}
        // For the player the summed level goes to HallucinationManager; when it drops to 0 while
        // InMysteriousPlace is set, the character moves to MysteriousPlaceResetLocation and the
        // music reverts.
        if (isPlayer)
        {
            HallucinationManager.SetHallucinationLevel(newLevel);
            if (HallucinationManager.InMysteriousPlace && newLevel == 0)
            {
                transform.position = MysteriousPlaceResetLocation;
                Camera.main.GetComponent<CameraBase>().RevertMusic();
                HallucinationManager.InMysteriousPlace = false;
            }
        }
		foreach(StatusEffect remove in ToRemove)
		{
			StatusEffects.Remove (remove); 
		}
	}

	public override void FixedUpdate()
	{
		// onInteractive is cleared in both FixedUpdate and LateUpdate, so it stays true just while
		// OnInteractCollide keeps being called between them.
		onInteractive = false; 
	}

	public void UpdateMovement()
	{
        // Friction shortens WalkMovement without changing its direction and stops at zero: at 5
        // units/s, with friction 10 and a 0.02 s frame, the speed becomes 4.8. A zero vector stays
        // zero, because its normalized form is zero.
        WalkMovement = WalkMovement.normalized * Mathf.Max (WalkMovement.magnitude - (GetCurrentFriction()) * Time.deltaTime, 0);

		//add rotation
		if (rotationSpeed < 0)
		{
			rotationSpeed = Mathf.Min(rotationSpeed + ROT_FRIC * Time.deltaTime, 0);
		} else if (rotationSpeed > 0)
		{
			rotationSpeed = Mathf.Max (rotationSpeed - ROT_FRIC * Time.deltaTime, 0); 
		}

        // While the character is airborne against a wall, a raycast toward the wall up to
        // wallJumpDistance decides whether it is still on it; once grounded the flag is left
        // unchanged.
        if(againstWall && !isGrounded)
        {
            againstWall = AgainstWall(-wallNormal * wallJumpDistance); 
        }

        // verticalSpeed is positive downward, since the Move below uses -verticalSpeed along up.
        // Gravity therefore adds to it, capped by GetMaxVerticalSpeed, which is lower during a
        // wall slide.
        if (hasGravity) {
            verticalSpeed = Mathf.Min(verticalSpeed + (GetGravity() * Time.deltaTime), GetMaxVerticalSpeed());
        }
        // On the ground a downward speed is pinned at 10, so it cannot build up while standing,
        // yet the Move still presses into the floor and keeps controller.isGrounded true.
        if (controller.isGrounded && verticalSpeed > 0)
        {
            verticalSpeed = 10.0f;
        }

		if (pathfinding)
		{
		}
		//you can only move in the absence of actions
		if (!InAction)
		{
			// Per-second speeds become this frame's displacement here, and rotation from
			// rotationSpeed applies only outside actions.
			CurrentMovement = WalkMovement * Time.deltaTime + Knockback * Time.deltaTime + Slide * Time.deltaTime;
			transform.Rotate(new Vector3(0, rotationSpeed * Time.deltaTime, 0));
		}
		else
		{
			//dashing
			CurrentMovement = (DashVector + Knockback) * Time.deltaTime;
			// UpdateDash keeps running after DashTimer expires for as long as DashVector has
			// length, so a dash slows down instead of stopping dead.
			if (DashTimer > 0 || DashVector.magnitude > 0)
			{
				UpdateDash();
			}
		}
        // previous is read before the move, whose wall hits set againstWall, so the fall speed is
        // reset on the frame an airborne character first touches a wall.
        bool previous = againstWall; 

		//use any movement envelopes 
		if (Envelopes.Count > 0) {
			// The loop walks backwards so that RemoveAt(i) does not shift the entries still to be
			// visited.
			for (int i = Envelopes.Count - 1; i >= 0; i--) {
				// Each envelope adds its direction before it is advanced, so it still contributes
				// on the frame it expires.
				CurrentMovement += Envelopes [i].GetDirection () * Time.deltaTime; 
				if (!Envelopes [i].UpdateEnvelope ()) {
					Envelopes.RemoveAt (i); 		
				}

			}
		}

		// FallDistance adds signed vertical travel, so height gained while rising is subtracted,
		// and land sees the net drop since leaving the ground.
		if (!isGrounded) {
			FallDistance += verticalSpeed * Time.deltaTime; 
		}

		// GetSpeedMult scales the horizontal, dash and envelope movement but not the vertical
		// speed, so speed effects leave jump height unchanged.
		controller.Move (CurrentMovement * GetSpeedMult() + transform.up * -verticalSpeed * Time.deltaTime);
        if (!previous && againstWall && !isGrounded)
        {
            SetVerticalSpeed(0);
        }

		if (WalkMovement.magnitude > 0 && isGrounded &&(FootstepTimer >= 0))
		{
			FootstepTimer -= Time.deltaTime;
			if (FootstepTimer <= 0)
			{
				AudioSource source = gameObject.GetComponent<AudioSource>(); 
				if (FootstepSound != null && source != null)
				{
					source.PlayOneShot(FootstepSound);
				}
				else
				{
					FootstepTimer = -1;
				}
				FootstepTimer = FootstepRate; 
			}
		}
        // Grounding is refreshed after the Move, so the landing check compares the state before
        // and after this frame's movement.
        bool wasGrounded = isGrounded; 
		isGrounded = IsGrounded ();

		if (isGrounded)
		{
			// Coyote time (and the double jump) is refilled on every grounded frame and only drains
			// while airborne, which gives a short grace window after walking off a ledge.
			CoyoteTimer = CoyoteTime; 
			doubleJumpUsed = false;
		} else if(CoyoteTimer > 0)
		{
			CoyoteTimer -= Time.deltaTime; 
		}

		if (!wasGrounded && isGrounded)
		{
			//land
			land (); 
		}

		// The extra platform Move also pushes one unit down along up, which holds the character
		// onto the platform.
		if (PlatformMovement.magnitude > 0)
		{
			controller.Move (PlatformMovement - transform.up); 
		}
		PlatformMovement = new Vector3 (0, 0, 0); 

		// Knockback and Slide lose KNOCKBACK_FRIC and SLIDE_FRIC per second in length and keep
		// their direction; with a friction of 100, the knockback of 20 that HitWall sets is gone
		// in 0.2 s.
		Knockback = Knockback.normalized * Mathf.Max (0, Knockback.magnitude - KNOCKBACK_FRIC * Time.deltaTime);
		Slide = Slide.normalized * Mathf.Max (0, Slide.magnitude - SLIDE_FRIC * Time.deltaTime);

		if (interactHitbox != null)
		{
			// Keeps the interact hitbox interactiveHitboxDistance units in front of the character.
			interactHitbox.position = transform.position + transform.forward * interactiveHitboxDistance; 
		}

		if (JustHitWall > 0)
			JustHitWall--; 
	}

    public void Bash()
    {
        Envelopes.RemoveRange(0, Envelopes.Count);
    }

    //returns the total speed of movement that the character is travelling
	public override Vector3 GetCombinedMovement ()
	{
		// Returns speeds in units per second, not a frame's displacement; OnControllerColliderHit
		// copies a moving platform's result into a rider's PlatformMovement.
		return WalkMovement + transform.up * -verticalSpeed + PlatformMovement; 
	}

    public float GetSpeedMult()
    {
        
        // Multipliers from every SPEED_MULT effect are multiplied together: 1.5 and 0.5 give 0.75,
        // and no effects give 1.
        float SpeedMult = 1.0f; 
		foreach(StatusEffect effect in StatusEffects)
		{
			if (effect.type == EffectType.SPEED_MULT)
			{
				SpeedMult *= effect.Amount; 
			}
		}
        return SpeedMult; 
    }

    public float GetFallMult()
    {
        // The same product over IMPROVED_FALL effects; land scales both the safe distance and the
        // damage step by it.
        float FallMult = 1.0f;
        foreach (StatusEffect effect in StatusEffects)
        {
            if (effect.type == EffectType.IMPROVED_FALL)
            {
                FallMult *= effect.Amount;
            }
        }
        return FallMult;
    }

    public float GetMult(EffectType type)
    {
        // General form of the products above, for any EffectType.
        float Mult = 1.0f; 
		foreach(StatusEffect effect in StatusEffects)
        {
            if (effect.type == type)
            {
                Mult *= effect.Amount;
            }
        }
        return Mult; 
    }
    

	public override void CutsceneUpdate()
	{
		// The controller stays disabled during cutscenes; the next ActionUpdate turns it back on.
		controller.enabled = false;
	}

	public virtual void land ()
	{
        // A fall beyond SAFE_FALLING_DISTANCE times the fall multiplier deals 1 damage plus 1 per
        // further FALLING_DAMAGE_RATE, which is scaled too. With safe 10, rate 3 and multiplier 1,
        // a 17-unit fall deals 1 + floor(7 / 3) = 3. A value of -1 turns the check off.
        if (FallDistance > SAFE_FALLING_DISTANCE * GetFallMult() && SAFE_FALLING_DISTANCE != -1)
        {

			gameObject.SendMessage("TakeDamage", (1f + Mathf.Floor((FallDistance - SAFE_FALLING_DISTANCE * GetFallMult()) / (FALLING_DAMAGE_RATE * GetFallMult()))));

			if (FallDamageSound != null) {
				GetComponent<AudioSource> ().PlayOneShot (FallDamageSound); 
			}
        }
        // A long enough fall also freezes a still-living character for LAND_STOP_TIME, plays the
        // landing animation and stops its walking.
        if (FallDistance > FALLING_STOP_DISTANCE * GetFallMult() && FALLING_STOP_DISTANCE != -1 && !HP.empty())
        {
            Freeze(LAND_STOP_TIME);
            SetAnimation(LandAnimation);
			if (FallNoDamageSound != null) {
				GetComponent<AudioSource> ().PlayOneShot (FallNoDamageSound); 
			}
            WalkMovement = new Vector3();
        }

		// FallDistance restarts at every landing.
		FallDistance = 0; 
	}

	public virtual void CheckPathfinding()
	{
		if (GetComponent<NavMeshAgent>() == null) {
			Debug.LogWarning ("Trying to pathfind with no nav mesh agent attached to " + gameObject.name);
			return; 
		}

		// remainingDistance reads 0 while the path is pending, so arrival waits for the path.
		if (!GetComponent<NavMeshAgent>().pathPending && GetComponent<NavMeshAgent>().remainingDistance < 0.5f)
		{
			Debug.Log ("REACHED GOAL!");
			pathfinding = false;
		}
	}

	public virtual void LateUpdate()
	{
		onInteractive = false; 
	}

	public void UpdateDash()
	{
		// The layer is 0 during the dash and is restored from oldLayer when the timer runs out or
		// when HitWall ends the dash.
		InAction = true;
		gameObject.layer = 0;
		//move forwards at the dash trajectory speed
		DashTimer -= Time.deltaTime;
		// RotDelta is the turn since the last ActionUpdate; applying it to DashVector makes the
		// dash curve with the character.
		Quaternion RotDelta = Quaternion.Inverse(OldAngle) * transform.rotation;
		WalkMovement = new Vector3();
		if (LookTowardsDash)
		{
			LookInDirection(DashVector);

		}
		if (DashTimer <= 0)
		{
			// StartDash set damaged to DashTime; it is cleared here when the powered phase ends.
			damaged = 0.0f;
			gameObject.layer = oldLayer;

			float Mag = DashVector.magnitude;
			if (!DashGravity)
			{
				hasGravity = true;
			}

			// After the powered phase the dash decays by DashFriction per second, doubled on the
			// ground. At speed 40, with friction 200 and a 0.02 s frame, it loses 4 per frame in
			// the air and 8 grounded, and EndDash runs once nothing is left.
			Mag -= DashFriction * Time.deltaTime;
			if (Mag > 0)
			{
				if (isGrounded)
				{
					if (SlideEffect != null)
					{
						Instantiate(SlideEffect, transform.position, Quaternion.identity);
					}
						Mag -= DashFriction * Time.deltaTime;
				}
				DashVector = DashVector.normalized * Mag;
				DashVector = RotDelta * DashVector;
			}
			else
			{
				EndDash();
			}
		}
		else
		{
            // While the timer runs, the DashEffect object is aimed along the dash and shown.
            DashEffect.transform.LookAt(DashEffect.transform.position + DashVector);
			DashEffect.SetActive(true);
			DashVector = RotDelta * DashVector;
			// With DashGravity off, gravity is disabled, and vertical speed only eases from upward
			// toward 0 and never turns into a fall during the powered phase.
			if(!DashGravity)
			{
				hasGravity = false;
				verticalSpeed = Mathf.Min(0.0f,verticalSpeed + GRAVITY * Time.deltaTime); 
			}
		}
	}

	public virtual void EndDash()
	{
		
		// Returns to normal movement and restores gravity if the dash had switched it off.
		InAction = false;
		if (!DashGravity)
		{
			hasGravity = true;

		}
		DashVector = new Vector3();
	}

    public override float GetDamageReductionRate()
    {
        // Multiplies the Amounts of all DAMAGE_MULT effects, and gives 1 when there are none.
        float reduction = 1;
        foreach(StatusEffect ste in StatusEffects)
        {
            if (ste.type == EffectType.DAMAGE_MULT)
                reduction *= ste.Amount;
        }
        return reduction;
    }

	public virtual void StartDash(Vector3 dir)
	{
		//begin at a max "speed" of dashing
		if (!InAction && FreezeTime <= 0 && isGrounded)
		{
			damaged = DashTime; 
			if (isGrounded)
			{
				verticalSpeed = -DashJumpForce; 
			}
			DashTimer = DashTime;

			if (DashSound != null) {
				GetComponent<AudioSource> ().PlayOneShot (DashSound); 
			}

			GetComponentInChildren<Animator>().Play("Dash");
			
			// A zero direction falls back to the facing direction, so DashVector always starts
			// with length DashForce.
			if (dir.magnitude == 0)
				dir = transform.forward; 
			
			DashVector = dir.normalized * DashForce; 



			InAction = true;
		}
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// A hit counts as a wall when, on either horizontal axis, the normal's component is more
		// than twice the vertical one and the move went into the surface. A normal of (0.9, 0.3,
		// 0) passes because 0.9 > 0.6; a slope with (0.5, 0.85, 0) does not.
		if( (Mathf.Abs(hit.normal.x) > Mathf.Abs(hit.normal.y) * 2 || Mathf.Abs(hit.normal.z) > Mathf.Abs(hit.normal.y) * 2) &&
			Vector3.Dot(hit.moveDirection.normalized, hit.normal) < 0) 
        {
			wallNormal = hit.normal; 
			againstWall = true;
            // hitNormal is the wall's horizontal normal scaled by walking speed; HitWall uses it
            // to cancel walking into the wall.
            Vector3 hitNormal = new Vector3(wallNormal.x, 0, wallNormal.z) * WalkMovement.magnitude;
            // Moving downward into a wall sets a Slide away from it instead of calling HitWall.
            if (hit.moveDirection.y < 0)
            {
                Slide = new Vector3(hit.normal.x, 0, hit.normal.z) * SLIDE_AMT;
            }
            else
            {
                gameObject.SendMessage("HitWall", hitNormal);
            }
			// Objects tagged Rigidbody are pushed along the hit normal with a force equal to the
			// walking speed.
			if (hit.collider.tag == "Rigidbody")
			{
				hit.collider.gameObject.GetComponent<Rigidbody>().AddForce(hit.normal * WalkMovement.magnitude); 
			}
        }
		else if (hit.gameObject.tag == "MovingPlatform")
		{
			// Riding a MovingPlatform copies its combined movement, which UpdateMovement applies
			// this frame.
			PlatformMovement = hit.gameObject.GetComponent<ObjectBase> (). GetCombinedMovement ();
		}
	}

	private void HitWall(Vector3 force)
	{
		// Removes the part of WalkMovement heading into the wall and keeps the part along it. (-4,
		// 0, 3) against normal (1, 0, 0) gives 0.8 * 5 = 4, so WalkMovement becomes (0, 0, 3).
		WalkMovement += (Vector3.Dot(WalkMovement.normalized, -force.normalized) * WalkMovement.magnitude) * force.normalized;
		JustHitWall = 2; 
		// A powered dash into a wall stops at once, restores the layer and gravity, and bounces
		// back with a knockback of 20 opposite the dash.
		if (DashTimer > 0)
		{
			InAction = false;
			if (!DashGravity)
			{
				hasGravity = true;
			}
			DashTimer = 0;
			InAction = false;
			gameObject.layer = oldLayer;
			Knockback = -DashVector.normalized * 20;
			gameObject.SendMessage("Wobble", 0.5f);
			GetComponentInChildren<Animator>().Play("Idle");
			DashVector = new Vector3();
		}
	}

	public virtual bool CanAct()
	{
		//to pick up the action they are doing, attempt to find any weapon bases
		WeaponBase Weapon = GetComponent<WeaponBase>(); 
		// A weapon attack marked FreezeMovement blocks acting, and so do an action or a freeze.
		if (Weapon != null)
		{
			if (Weapon.AttackInProgress ())
			{
				//if they are currently attacking, attempt to get the attack that they are in the process of doing
				AttackInfo InProgress = Weapon.CurrentAttack; 
				if (InProgress.FreezeMovement)
				{
					return false; 
				}
			}
		}


		if (InAction || FreezeTime > 0)
		{
			return false; //don't do anything if you're dashing or something
		}

		return true; 
	}

	public virtual bool IsGrounded()
	{
		// During a cutscene a character with an agent counts as grounded, matching the Grounded
		// value UpdateAnimationVariables sets in cutscenes.
		if(GameManager.InCutscene && agent != null)
		{
			return true; 
		}
		return gameObject.GetComponent<CharacterController>().isGrounded;
	}

	/// <summary>
	/// Raycasts from the character's position against SolidLayers and stores the hit in
	/// wallCollision; only the direction of dir matters, not its length.
	/// </summary>
	public bool AgainstWall(Vector3 dir)
	{
        return Physics.Raycast(transform.position, dir, out wallCollision, wallJumpDistance, SolidLayers.value); 
	}
    
	public bool AgainstWall(Vector3 dir, float distance)
	{

		return Physics.Raycast(transform.position, dir, out wallCollision, distance, SolidLayers.value); 
	}

	public virtual float GetGravity()
	{
		// WallGrav replaces GRAVITY whenever againstWall is set, even when CanWallJump is off.
		if (againstWall)
		{
			return WallGrav; 
		}
		return GRAVITY; 
	}

	public virtual float GetCurrentAcceleration()
	{
		// Climbing uses ground acceleration and friction even in the air.
		if (isGrounded || climbing)
		{
			return MOV_ACC; 
		}
		return AIR_ACC; 
	}

	public virtual float GetCurrentFriction()
	{
        
		if (isGrounded || climbing)
		{
			return MOV_FRIC; 
		}
		return AIR_FRIC; 
	}

	public virtual float GetCurrentMaxSpeed()
	{
		float MaxSpeed;
		if (!isGrounded)
		{
			MaxSpeed = AIR_MAX_SPEED; 
		}
		else
		{
			MaxSpeed = MOVE_MAX_SPEED; 
		}
		// Holding an object scales the cap: 10 with 0.7 gives 7.
		if (Holding)
		{
			MaxSpeed *= HoldingSpeedModifier; 
		}
		return MaxSpeed; 
	}

	public virtual float GetMaxVerticalSpeed()
	{
		// The wall fall cap applies only while wall jumps are enabled and the character is
		// airborne.
		if (againstWall && CanWallJump && !isGrounded)
		{
			return MaxWallFallSpeed; 
		}
		return MAX_VERTICAL_SPEED; 
	}

    public void AddForce(Vector3 force)
    {
		WeaponBase Weapon = gameObject.GetComponent<WeaponBase> (); 
		// Movement input is ignored during a FreezeMovement attack or any action.
		if (Weapon != null && Weapon.AttackInProgress () && Weapon.CurrentAttack.FreezeMovement) {
			return; 
		}
        if (!InAction)
        {
            // The direction of force sets the push, and its length scales the cap: input of length
            // 0.5 with MOVE_MAX_SPEED 10 allows a speed of 5. The clamp takes the larger of the
            // cap and the current speed, so speed already above the cap is not cut here but cannot
            // grow; friction brings it down.
            Vector3 Add = force.normalized * GetCurrentAcceleration();
            float max = GetCurrentMaxSpeed() * force.magnitude;
            float current = WalkMovement.magnitude; 
            WalkMovement = Vector3.ClampMagnitude(WalkMovement + Add * Time.deltaTime, Mathf.Max(max, WalkMovement.magnitude));
        }
    }


	public void setTrajectory(Vector3 dir)
	{
		//rotate the forward vector to match this new trajectory; 
		transform.LookAt(transform.position + dir); 
	}

	public virtual void SetAnimation()
	{
		if (animator != null)
		{
			if (WalkMovement.magnitude > 0)
			{
				// Walk angle in degrees in the XZ plane, measured from +X toward +Z: moving along
				// +Z gives 90, and along +X gives 0.
				animator.setAnim("walk", -Mathf.Atan2(-WalkMovement.z, WalkMovement.x) * (180 / Mathf.PI)); 
			}
			else
			{
				animator.setAnim("stand"); 
			}
		}
	}

    public void SetMovement(Vector3 movement)
    {
        WalkMovement = movement; 
    }

	public void LookTowardsMovement()
	{

	}

	public void LookInDirection(Vector3 direction)
	{
		Quaternion old = transform.rotation; 
		transform.LookAt (transform.position + direction);
		// Each call turns halfway toward the target direction, so a 90-degree gap becomes 45, and
		// repeated calls converge on it.
		transform.rotation = Quaternion.Slerp (old, transform.rotation, 0.5f); 
	}

	public void SetVerticalSpeed(float speed)
	{
		verticalSpeed = speed; 
	}

	// Jump pressed (PlayerControl's "Jump", the AI's Jump action): from the ground or within
	// CoyoteTime of leaving it; in the air against a wall, a wall jump pushed off it by
	// wallJumpForwardForce; else the one double jump when CAN_DOUBLE_JUMP.
	public virtual void StartJump()
	{
		// Within the coyote window this is a ground jump and leaves doubleJumpUsed false, so a
		// double jump is still available afterward.
		bool air = !isGrounded && CoyoteTimer <= 0;
		bool wall = air && againstWall && CanWallJump;
		if (!canJump || (air && !wall && (!CAN_DOUBLE_JUMP || doubleJumpUsed)))
			return;
		HeldJumpForce = JumpForce;
		JumpForceTimer = JUMP_FORCE_TIME;
		if (wall)
		{
			WalkMovement = new Vector3(wallNormal.x, 0, wallNormal.z).normalized * wallJumpForwardForce;
			// Leaving the wall state at once drops WallGrav and the wall fall cap for this jump.
			againstWall = false;
		}
		else if (air)
		{
			doubleJumpUsed = true;
			HeldJumpForce = doubleJumpForce;
			JumpForceTimer = DOUBLE_JUMP_FORCE_TIME;
		}
		// Clearing the timer makes a second press count as an air jump.
		CoyoteTimer = 0;
		verticalSpeed = -HeldJumpForce;
	}

	// Jump held: with variableJumpHeight the jump keeps its full upward speed for up to
	// JUMP_FORCE_TIME (DOUBLE_JUMP_FORCE_TIME) frames, so a tap gives a low jump.
	public virtual void HoldJump()
	{
		// Each held call overwrites verticalSpeed and cancels the gravity UpdateMovement added;
		// with JUMP_FORCE_TIME 10, ten calls keep full speed, and then gravity takes over.
		if (variableJumpHeight && JumpForceTimer > 0)
		{
			JumpForceTimer--;
			verticalSpeed = -HeldJumpForce;
		}
	}

    public void OnInteractCollide(InteractiveObject interactive)
    {
		// While something is held the interactive is ignored, so Interact throws instead.
		if (!Holding) {
			onInteractive = true;
			CurrentInteractive = interactive;
			hoverText = interactive.hoverText;
			GameUIController.instance.SetHoverText (hoverText);
		}
    }
    public void Interact()
    {
        // With no interactive in reach, or while the game is paused, Interact tries to throw
        // whatever is held.
        if (onInteractive && !GameManager.Paused())
        {
            CurrentInteractive.OnInteract(this);
        }
        else Throw();
    }
		
    public virtual void ApplyItem(ItemBase item)
    {
       foreach(ItemProperty prop in item.Properties)
        {
            ApplyItemProperty(prop); 
        }
    }

	public virtual bool ApplyPowerup(PowerUp powerUp)
	{
		switch (powerUp.Type) {
		case POWERUPTYPE.HEALTH:
			// A health pickup at full HP returns false before any sound or effect plays.
			if (HP.full ())
				return false; 
			HP.increase (powerUp.Amount); 
			break;
		case POWERUPTYPE.AMMO:
			GetComponent<Inventory> ().AddAmmo (AMMOTYPE.PISTOL, (int)powerUp.Amount); 
			break; 
		case POWERUPTYPE.KEY:
			// Amount selects the key slot to increment.
			keys [(int)powerUp.Amount]++; 
			break; 
		case POWERUPTYPE.MAX_HEALTH:
			// Raises maximum HP by Amount and fills HP to the new maximum.
			HP.baseValue += powerUp.Amount; 
			HP.setToMax (); 
			break; 
		}
		if (powerUp.PickUpSound != null)
			GetComponent<AudioSource> ().PlayOneShot (powerUp.PickUpSound); 
		if (powerUp.PickUpEffect != null)
			Instantiate (powerUp.PickUpEffect, powerUp.gameObject.transform.position, Quaternion.identity); 
		return true; 
	}

    public virtual void ApplyItemProperty(ItemProperty prop)
    {
        switch (prop.Type)
        {
            case ItemPropertyType.DAMAGE_MULT:
                AddStatusEffect(new StatusEffect(EffectType.DAMAGE_MULT, prop.Value, prop.Duration));
                break;
            case ItemPropertyType.HEALTH:
                HP.increase(prop.Value);
                break;
            case ItemPropertyType.ENERGY:
                Energy.increase(prop.Value);
                break;
            case ItemPropertyType.SPEED:
                AddStatusEffect(new StatusEffect(EffectType.SPEED_MULT, prop.Value, prop.Duration));
                break;
            case ItemPropertyType.HALLUCINATIONS:
                GameManager.GiveAchievement("HALLUCINATE");
                AddStatusEffect(new StatusEffect(EffectType.HALLUCINATION, prop.Value, prop.Duration));
                break;
            case ItemPropertyType.IMPROVED_FALL:
                AddStatusEffect(new StatusEffect(EffectType.IMPROVED_FALL, prop.Value, prop.Duration));
                break;
            default:
                break;
        }
    }

    public virtual void AddStatusEffect(StatusEffect Effect)
	{
		StatusEffects.Add (Effect); 
	}

	public void GetLockOnTarget()
	{
		// Searches only layer 9 within maxDistance. Any collider within about 25 degrees of
		// forward (dot > 0.9) qualifies, and the last one in the array wins, not the closest.
		Collider[] cols = Physics.OverlapSphere (transform.position, maxDistance, 1 << 9); 
		currentTarget = null; 
		foreach (Collider c in cols)
		{
			if (Vector3.Dot( (c.transform.position - transform.position).normalized, transform.forward.normalized) > 0.9)
			{
				currentTarget = c.transform; 
			}
		}
	}

	public void ignoreRaycast()
	{
		oldLayer = gameObject.layer; 
		// Layer 2 is Unity's built-in Ignore Raycast layer; stopIgnoreRaycast restores the saved
		// layer.
		gameObject.layer = 2; 
	}

	public void stopIgnoreRaycast()
	{
			gameObject.layer = oldLayer;
	}

	public void FindPath(Vector3 destination)
	{
		GetComponent<NavMeshAgent> ().SetDestination (destination); 
	}

	public void CancelPath()
	{
		if (GetComponent<NavMeshAgent> () != null)
			GetComponent<NavMeshAgent> ().ResetPath (); 
	}

	public string GenerateStatusText()
	{
		string toReturn = string.Empty;
		toReturn += "Current Status \n"; 
		toReturn += "HP: " + HP.currentValue + "/" + HP.baseValue + "\n"; 
		toReturn += "Energy: " + ((int)Energy.currentValue) + "/" + Energy.baseValue + "\n"; 
		// Energy below HungerLevel adds a hungry line; otherwise a blank line keeps the same
		// layout.
		if (Energy.currentValue < HungerLevel)
		{
			toReturn += "   (hungry)\n"; 
		}
		else
		{
			toReturn += "\n"; 
		}
		foreach (StatusEffect Effect in StatusEffects)
		{
			toReturn += "\n " + Effect.GenerateDescription(); 
		}
		return toReturn; 
	}

    public void InitiateAttack(Vector3 Direction)
    {
        //now, attempt to shoot the gun
        WeaponBase Weapon = gameObject.GetComponent<WeaponBase>();
        Weapon.Attack(Direction); 
    }

    public void InitiateAttack(Transform Target)
    {
        //now, attempt to shoot the gun
        WeaponBase Weapon = gameObject.GetComponent<WeaponBase>();
        Weapon.Attack(Target);
    }

    public void InitiateAttack()
    {
        //now, attempt to shoot the gun
        WeaponBase Weapon = gameObject.GetComponent<WeaponBase>();

		// Aims from AttackSource using the target priority in DetermineShootingDirection.
		Weapon.Attack(DetermineShootingDirection(AttackSource.transform.position)); 
    }

    public void ContinueAttack()
    {
        WeaponBase Weapon = gameObject.GetComponent<WeaponBase>();
		Weapon.HoldAttack(DetermineShootingDirection(AttackSource.transform.position)); 
    }

    public override void Destruction()
    {
		// A boss with a cutscene starts its death dialogue, and other bosses run the victory
		// sequence and disable this component instead of being destroyed. Other characters may
		// trigger victory, then go through base.Destruction unless DestructionCleanup started a
		// dialogue.
		if (FightMusic != null) {
			Camera.main.GetComponent<CameraBase> ().RevertMusic();
		}
		if (hasAchievement) {
			GameManager.GiveAchievement (AchievementTag);
		}
        if (isBoss)
        {
            if(hasCutscene)
            {
                DeathDialogue.BeginDialogue(); 
            }
            else
            {
                GetComponent<FeedbackEffects>().Dead = true;
                VictoryText.Instance.enabled = true;
                GameManager.CheckpointActive = false;
                GameManager.UnlockLevel();
                GameManager.TriggerLongVictory(NextLevel);
                Transform effect = Instantiate(DeathEffect, transform.position, Quaternion.identity);
                effect.gameObject.SendMessage("SetSource", transform);
                this.enabled = false;
            }
        }
        else
        {
            if (TriggerVictory) {
                GameManager.TriggerVictory (NextLevel);
                VictoryText.Instance.enabled = true;
                GameManager.CheckpointActive = false;
                GameManager.UnlockLevel();
                GameManager.Save();
            }
            if (DestructionCleanup()) {
                base.Destruction ();
            }
        }
    }

    public void Fall()
    {
        Falling = true;
        DestructionTimer = 1;
    }

	public bool DestructionCleanup()
	{
		// Returns false after starting the death dialogue, which tells the caller to skip the
		// usual destruction.
		bool returnVal = true; 
		if(hasCutscene)
		{
			DeathDialogue.BeginDialogue();
			returnVal = false; 
		}
		return returnVal; 
	}

	//if the player is attacking, determine what direction they should be attacking in after
	public Vector3 DetermineShootingDirection(Vector3 source)
	{
		Vector3 ShootDirection = transform.forward; 
		WeaponBase Weapon = gameObject.GetComponent<WeaponBase> (); 
		// The priority is hard lock-on, then soft auto-target, then the camera aim point, then
		// facing. With a target, the character turns toward it, keeping only yaw. The result is
		// not normalized; its length is the distance from source.
		if (AttackTowardsHardTarget && gameObject.GetComponent<LockOnTarget>().targetting)
		{
			Transform target = gameObject.GetComponent<LockOnTarget>().currentTarget;
			transform.LookAt (target);
			transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0); 
			ShootDirection = target.position - source;
		}
		else if (AttackTowardsSoftTarget && gameObject.GetComponent<AutoTarget>().targetting)
		{
			Transform target = gameObject.GetComponent<AutoTarget>().currentTarget;
			transform.LookAt (target);
			transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0); 
			ShootDirection = target.position - source;
		}
		else if(attackTowardsCamera)
		{
			ShootDirection = FindCameraAimPoint() - source;
		}
		else
		{
			ShootDirection = transform.forward; 
		}
		return ShootDirection;
	}

	public Vector3 FindCameraAimPoint()
	{
		// The character sits on the Ignore Raycast layer during the ray so it cannot hit itself;
		// with no hit within 100 units, the point 100 units along the camera's forward is used.
		ignoreRaycast();
		RaycastHit collision; 

		Physics.Raycast (Camera.main.transform.position, Camera.main.transform.forward, out collision, 100); 
		stopIgnoreRaycast ();
		Debug.DrawRay (Camera.main.transform.position, Camera.main.transform.forward);
		if (collision.collider != null)
		{
			return collision.point; 
		}
		return Camera.main.transform.position + Camera.main.transform.forward * 100; 
	}

	public override void SetAnimation(string AnimName)
	{
		base.SetAnimation (AnimName);
		Animator ar = GetComponentInChildren<Animator>();
		ar.Play(AnimName); 
	}

	public override void UpdateAnimationVariables()
	{
		Animator ar = GetComponentInChildren<Animator>();
		ar.logWarnings = false;
		// In cutscenes the animator follows the NavMeshAgent's velocity, or zero without an agent,
		// and is always grounded; otherwise it follows WalkMovement and verticalSpeed.
		if (GameManager.InCutscene)
		{
			
			if (agent != null)
			{
				ar.SetFloat ("MovementSpeed", agent.velocity.magnitude);
				ar.SetFloat ("ForwardMovement", Vector3.Dot (transform.forward, agent.velocity.normalized));
				ar.SetFloat ("LateralMovement", Vector3.Dot (transform.right, agent.velocity.normalized));
			}
			else
			{
				ar.SetFloat("MovementSpeed", 0);
				ar.SetFloat ("ForwardMovement", 0);
				ar.SetFloat ("LateralMovement", 0);
			}
			ar.SetBool ("Grounded", true); 
		}
		else
		{
			ar.SetFloat ("MovementSpeed", WalkMovement.magnitude);
			ar.SetFloat ("ForwardMovement", Vector3.Dot (transform.forward, WalkMovement.normalized));
			ar.SetFloat ("LateralMovement", Vector3.Dot (transform.right, WalkMovement.normalized));
			ar.SetFloat ("VerticalMovement", verticalSpeed); 
			ar.SetBool ("Grounded", isGrounded); 
			ar.SetBool ("HitStun", FreezeTime > 0); 
		}
	}

	public override void FrozenAnimation()
	{
		Animator ar = GetComponentInChildren<Animator>();
		ar.logWarnings = false; 
		ar.SetBool ("HitStun", true);
		base.FrozenAnimation (); 
	}

	public virtual void OnTriggerEnter(Collider other)
	{
        if(other.tag == "Reset" || other.tag == "Pit")
        {
            // Pits and reset zones act only while gravity is on, so a dash with DashGravity off
            // passes over them. Non-player characters are destroyed directly, while the player
            // goes through Destruction.
            if (hasGravity)
            {
                if (!isPlayer)
                {
                    DestructionCleanup();
                    Destroy(gameObject);
                }
                else
                {
                    Destruction();
                }
            }
        }
		
	}

	public override void Stun()
	{
		base.Stun (); 
		// A stunned boss dies. Any other character leaves its visual behind, detached with its
		// animation stopped, and is then destroyed.
		if (isBoss)
			Destruction (); 
		else
		{
			if (StunEffect != null)
				Instantiate (StunEffect, transform.position, Quaternion.identity); 
			VisualObject.SetParent (null); 
			VisualObject.GetComponentInChildren<Animator> ().speed = 0; 
			Destroy (gameObject); 
		}
	}

	public void SetHolding(Transform ob)
	{
		HoldingObject = ob;
		Holding = true; 
	}

	public void Throw()
	{
		if (Holding)
		{
			// MakeProjectile is sent before the throw force is applied.
			HoldingObject.SendMessage ("MakeProjectile"); 
			SetAnimation ("Throw"); 
			Holding = false;
			HoldingObject.GetComponent<Rigidbody>().AddForce(transform.forward * ThrowForce); 
		}
	}

	public void Throw(Transform target)
	{
		if (Holding)
		{
			HoldingObject.SendMessage ("MakeProjectile");
			Holding = false;
			// Moves the object one unit forward and one unit up from the character, then pushes it
			// toward the target.
			HoldingObject.transform.position = transform.position + transform.forward + transform.up;
			HoldingObject.GetComponent<Rigidbody> ().AddForce ((target.position - HoldingObject.position).normalized * ThrowForce);
			SetAnimation ("Throw"); 
		}
	}

	public int GetAmmo(AMMOTYPE ammoType)
	{
		if (gameObject.GetComponent<Inventory> () != null) {
			// Characters without an Inventory report 0.
			return gameObject.GetComponent<Inventory> ().Ammo [(int)ammoType];
		} else {
			return 0; 
		}
	}

	public void AddEnvelope(MovementEnvelope env)
	{
		Envelopes.Add (env); 
	}

	public void TriggerActivate()
	{
		triggered = true; 
		if (FightMusic != null) {
			Camera.main.GetComponent<CameraBase> ().ChangeMusic (FightMusic, 1f);
		}
	}

	public bool IsHolding()
	{
		return Holding; 
	}

	public float SpeedPercentage()
	{
		return 1.0f; 
	}
}
