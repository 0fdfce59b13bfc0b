using UnityEngine;

/// <summary>
/// Base of every physical object: HP, gravity and fall values, knockback and slide, hit-stop freeze,
/// a short invincibility window after a hit, and death. Update runs the frame through the virtuals.
/// </summary>
public class ObjectBase : MonoBehaviour
{
	[Header("Health")]
	public Meter HP = new Meter(10);
	public float DamagedInvinceTime = 0.2f;
	public bool Invulnerable;
	[HideInInspector]
	public float damaged;
	[HideInInspector]
	public float FreezeTime;
	public Transform DeathEffect;
	public Transform VisualObject;

	[Header("Physics")]
	public bool hasGravity = true;
	public float GRAVITY = 50;
	public float MAX_VERTICAL_SPEED = 50;
	[HideInInspector]
	public float verticalSpeed;
	[HideInInspector]
	public bool isGrounded;
	[HideInInspector]
	public bool againstWall;
	[HideInInspector]
	public Vector3 CurrentMovement;
	[HideInInspector]
	public Vector3 Knockback;
	public float KNOCKBACK_FRIC = 60;
	[HideInInspector]
	public Vector3 Slide;
	public float SLIDE_FRIC = 20;
	public float SLIDE_AMT = 5;
	public Transform SlideEffect;

	[Header("Falling")]
	[HideInInspector]
	public float FallDistance;
	public float SAFE_FALLING_DISTANCE = -1;
	public float FALLING_DAMAGE_RATE = 5;
	public float FALLING_STOP_DISTANCE = -1;
	public float LAND_STOP_TIME = 0.3f;
	public string LandAnimation = "Land";

	public virtual void Start()
	{
	}

	/// <summary>
	/// Cutscenes run CutsceneUpdate; otherwise nothing runs while paused, a frozen object only
	/// counts its freeze down, and the rest act.
	/// </summary>
	public virtual void Update()
	{
		if (GameManager.InCutscene)
		{
			CutsceneUpdate();
		}
		else
		{
			if (GameManager.Paused())
				return;
			if (damaged > 0)
				damaged -= Time.deltaTime;
			if (FreezeTime > 0)
			{
				FreezeTime -= Time.deltaTime;
				FrozenAnimation();
			}
			else
			{
				ActionUpdate();
			}
		}
		UpdateAnimationVariables();
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void ActionUpdate()
	{
	}

	public virtual void CutsceneUpdate()
	{
	}

	/// <summary>
	/// The movement this frame, which riders of a "MovingPlatform" take over.
	/// </summary>
	public virtual Vector3 GetCombinedMovement()
	{
		return CurrentMovement;
	}

	public virtual float GetDamageReductionRate()
	{
		return 1;
	}

	public virtual void TakeDamage(Damager source)
	{
		if (isDamaged() || Invulnerable || HP.empty())
			return;
		if (source.KnockbackDirection != Vector3.zero)
			ApplyKnockback(source.KnockbackDirection);
		TakeDamage(source.Damage);
	}

	/// <summary>
	/// A plain amount, such as fall damage. Reaching empty HP sends "Destruction" to the object.
	/// </summary>
	public void TakeDamage(float amount)
	{
		if (isDamaged() || Invulnerable || HP.empty())
			return;
		HP.decrease(amount * GetDamageReductionRate());
		damaged = DamagedInvinceTime;
		if (HP.empty())
			gameObject.SendMessage("Destruction");
	}

	public void ApplyKnockback(Vector3 force)
	{
		if (!Invulnerable)
			Knockback = force;
	}

	/// <summary>
	/// A longer freeze already running is kept.
	/// </summary>
	public void Freeze(float seconds)
	{
		FreezeTime = Mathf.Max(FreezeTime, seconds);
	}

	public bool isDamaged()
	{
		return damaged > 0;
	}

	public virtual void Destruction()
	{
		Destroy(gameObject);
	}

	public virtual void SetAnimation(string AnimName)
	{
	}

	public virtual void UpdateAnimationVariables()
	{
	}

	public virtual void FrozenAnimation()
	{
	}

	public virtual void Stun()
	{
		Freeze(1);
	}
}
