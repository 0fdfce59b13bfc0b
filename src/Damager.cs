using UnityEngine;

/// <summary>
/// Shared state of everything that hurts: owner, muzzle, velocity, damage, knockback, life span and
/// the layers it damages or is stopped by. Receives the spawn messages WeaponBase.Fire broadcasts.
/// </summary>
public class Damager : MonoBehaviour {
	public GameObject Source;
	public Transform locationSource;
	public Vector3 Trajectory;
	// -1 or less never counts down.
	public float Lifetime = -1f;
	public float Damage = 1f;
	public Vector3 KnockbackDirection;
	public LayerMask damageLayers;
	public LayerMask destroyLayers;
	public Transform HitEffect;
	public float Range = 100f;
	public bool melee;
	public bool ranOut;
	public bool hitWall;

	public void SetSource(GameObject source){
		Source = source;
	}

	public void SetLocationSource(Transform location){
		locationSource = location;
	}

	public virtual void setTrajectory(Vector3 trajectory){
		Trajectory = trajectory;
	}

	public void setLife(float life){
		Lifetime = life;
	}

	// Sent after setTrajectory, so the push follows the flight direction.
	public void setKnockback(float knockback){
		KnockbackDirection = Trajectory.normalized * knockback;
	}

	public virtual void setDamage(float dmg){
		Damage = dmg;
	}

	public virtual void Destruction(){
		Destroy(gameObject);
	}
}
