/*
 * Serializable settings for one attack, editable in the Unity inspector, with no behaviour of its
 * own. Fields marked HideInInspector stay out of the inspector and hold timers, counters and
 * charge kept beside the tuning values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AttackInfo {
	public string name;
	public float AttackRate;
	public float AttackTimer;
	public bool HasDamageHitbox;
	public Transform DamageHitbox;
	[HideInInspector]
	public float ComboTimer;	
	public float VolleyRate;
	public int VolleyAmt;
	[HideInInspector]
	public int VolleyCounter;
	[HideInInspector]
	public float VolleyTimer;
	public bool FollowTarget = false;
	public int AltAttackIndex = 0;
	/// <summary>
	/// Starts as a one-element array, so a new attack already has one pattern slot.
	/// </summary>
	public ShotPattern[] ShotPatterns = new ShotPattern[1];
	public int[] NextAttack;
	public float TelegraphTimer = 0;
	public float CoolDown;
	public bool NeedsCharge = false;
	public string ChargeRevertAnimation;
	[HideInInspector]
	public float Charge;
	public AudioClip ChargeSound;
	public AudioClip ChargeFinishSound;
	public Meter ChargeSoundRate;
	public int HealthThreshold = -1;
	public string TelegraphAnimation;
	public string AttackAnimation;
	public MovementEnvelope AttackMovement;
	public bool AnimOnEachShot;
	public bool FreezeMovement = false;
	public Transform TelegraphObject;
	public AudioClip soundEffect;
	public AudioClip telegraphSound;
	public MovementEnvelope TelegraphMovement;
	/// <summary>
	/// Starts as an empty list rather than null, so a new instance can be iterated at once.
	/// </summary>
	public List<ComboWindow> ComboBranches = new List<ComboWindow>();
}
