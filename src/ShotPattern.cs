using UnityEngine;

/// <summary>
/// One stream of fire in an attack: after Delay, VolleyAmt volleys VolleyRate apart, each firing one
/// projectile per AttackDirections entry from each Source (or DefaultSource when none are listed).
/// </summary>
[System.Serializable]
public class ShotPattern {
	public Transform[] Source = new Transform[0];
	public bool RestrictDirectionSource;
	public bool RestrictDirectionCharacter;
	public bool CycleSources;
	public int VolleyAmt = 1;
	[HideInInspector]
	public int VolleyCounter;
	[HideInInspector]
	public float VolleyTimer;
	public float VolleyRate;
	public float Delay;
	public Transform ProjectileType;
	public Transform MuzzleFlash;
	public float ProjectileSpeed = 20f;
	public float ProjectileSpeedRange;
	public float ProjectileDamage = 1f;
	// Divided by the speed when sent as setLife, so in effect the range in units.
	public float ProjectileLifetime = 60f;
	public float ProjectileKnockback;
	// Angle offsets in degrees, one projectile each.
	public Vector2[] AttackDirections = { Vector2.zero };
	public Vector2 Inaccuracy;
	public Vector2 PositionInaccuracy;
}
