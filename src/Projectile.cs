/*
 * Moves a projectile each frame along its Trajectory, with optional acceleration, homing, gravity
 * and bouncing. It resolves hits with three casts over the distance it will cover that frame, one
 * each for damageable, destroying and invulnerable layers. The nearest relevant hit decides
 * whether it deals damage, bounces, shatters into ricochet fragments or is destroyed. Setter
 * methods configure homing, explosion, bounce and damage after spawning, and setDamage also
 * rescales the object.
 */
using UnityEngine;

public class Projectile : Damager {

	public Transform VisualObject;
	public LayerMask InvulnerableLayers;
	public float HomingAngleRange;
	public float HomingRange;
	public float HomingSpeed;
	public float HomingDecayRate;

	public int RicochetteAmt = 4;
	public float BounceAmt;
	public float ChainRange;
	public float Acceleration;
	public float ExplosionSize;

	public Transform explosion;
	public Transform RunOutEffect;
	public ParticleSystem particles;
	public Transform destroyAnimation;
	public Transform Richochette;
	public float Gravity;
	private float FallingSpeed;
	public float Thickness;

	public void Start() 
	{
		if (VisualObject != null) 
		{
  			VisualObject.transform.LookAt(transform.position + Trajectory);
		}
	}

	public void Update ()
	{
		if (Acceleration != 0f)
		{
			// Keeps the direction and adds Acceleration per second to the speed: speed 10,
			// Acceleration 5 and deltaTime 0.02 give 10.1.
			Trajectory = Trajectory.normalized * (Trajectory.magnitude + Acceleration * Time.deltaTime);
		}
		if (HomingSpeed > 0f)
		{
			Transform closestObject = null;
			// bestAngle holds a dot product, not degrees, so HomingAngleRange works as a cosine
			// threshold.
			float bestAngle = HomingAngleRange;
			Collider[] colliders = Physics.OverlapSphere (transform.position, HomingRange, damageLayers.value);
			foreach (Collider c in colliders)
			{
				float newAngle = Vector3.Dot(transform.forward, ((c.transform.position - transform.position).normalized));
				// This is newAngle > bestAngle, so it picks the collider best aligned with
				// forward. With a threshold of 0.5 and colliders at 0.7 and 0.9, the one at 0.9 is
				// chosen.
				if (-newAngle < -bestAngle) 
				{
					bestAngle = newAngle;
					closestObject = c.transform;
				}
			}
			if (closestObject != null) 
			{
				Vector3 tempPosition = closestObject.position;
				// For a CharacterController target it aims at the controller's center rather than
				// the pivot.
				if (closestObject.gameObject.GetComponent<CharacterController>() != null) {
					tempPosition = closestObject.position + closestObject.GetComponent<CharacterController>().center;
				}
				// Without a visual object the turn starts from the flight direction.
				Quaternion facing = Quaternion.RotateTowards (VisualObject != null ? VisualObject.transform.rotation : Quaternion.LookRotation (Trajectory),
					Quaternion.LookRotation (tempPosition - transform.position, transform.up),
					HomingSpeed * Time.deltaTime);
				if (VisualObject != null)
					VisualObject.transform.rotation = facing;
				// Only the direction turns; speed is preserved.
				Trajectory = facing * Vector3.forward * Trajectory.magnitude;
			}

			if (HomingDecayRate > 0f) 
			{
				// Homing fades as HomingSpeed shrinks, and stops once HomingSpeed is no longer
				// above zero.
				HomingSpeed -= Mathf.Max (0,  HomingDecayRate * Time.deltaTime);
			}
		}

		if (Gravity != 0f) {
			FallingSpeed += Gravity * Time.deltaTime;
		}
		// Falling speed is added only to this frame's motion and is never folded into Trajectory.
		Vector3 NewTrajectory = Trajectory + new Vector3(0f, FallingSpeed, 0f);
		RaycastHit damageHit = new RaycastHit ();
		Physics.SphereCast (transform.position, .7f, NewTrajectory, out damageHit, NewTrajectory.magnitude * Time.deltaTime, damageLayers.value);
		RaycastHit invulnerableHit = new RaycastHit ();
		Physics.Raycast (transform.position, NewTrajectory, out invulnerableHit, NewTrajectory.magnitude * Time.deltaTime, InvulnerableLayers.value);
		RaycastHit destroyHit = new RaycastHit ();
		Physics.Raycast (transform.position, NewTrajectory, out destroyHit, NewTrajectory.magnitude * Time.deltaTime, destroyLayers.value);
		// A damage hit counts only if it is nearer than any destroy or invulnerable hit along the
		// same path.
		if (damageHit.collider != null && (destroyHit.collider == null || damageHit.distance < destroyHit.distance) && (invulnerableHit.collider == null || damageHit.distance < invulnerableHit.distance)) {
			if (damageHit.collider.gameObject != Source) {
				damageHit.collider.gameObject.BroadcastMessage ("TakeDamage", this);
				if (HitEffect != null) {
					Instantiate (HitEffect, damageHit.point, Quaternion.identity).parent = damageHit.collider.transform;
				}
			}
			bool bounced = false;
			if (BounceAmt > 0)
			{
				// Bounces only happen while the projectile is farther along z than the player;
				// otherwise it is destroyed.
				if(transform.position.z > Player.instance.transform.position.z)
				{
					// Mirrors the normal component of Trajectory. With Trajectory (0,0,10), normal
					// (0,0,-1) and no falling speed, the result is (0,0,-10).
					Trajectory = NewTrajectory + damageHit.normal * Vector3.Dot(-damageHit.normal, Trajectory) * 2;
					if (explosion != null) {
						Transform effect = Instantiate (explosion, transform.position, Quaternion.identity);
					}
					--BounceAmt;
					bounced = true;
				}
			}
			if (!bounced) {
				DisconnectParticles ();
				if (explosion != null) {
					Transform effect = Instantiate (explosion, transform.position, Quaternion.identity);
				}
				// Destroy takes effect at the end of the frame, so the movement and lifetime code
				// below still runs this frame.
				Destroy (this.gameObject);
			}
		} 
		else if (destroyHit.collider != null) {
			if (particles != null) {
				particles.transform.parent = null;
			}
			if (destroyAnimation != null) {
				Instantiate (destroyAnimation, destroyHit.point, transform.rotation);
			}
			bool bounced = false;
			if (BounceAmt > 0)
			{
				if(transform.position.z > Player.instance.transform.position.z)
				{
					Trajectory = NewTrajectory + destroyHit.normal * Vector3.Dot(-destroyHit.normal, Trajectory) * 2;
					if (explosion != null) {
						Transform effect = Instantiate (explosion, transform.position, Quaternion.identity);
					}
					--BounceAmt;
					bounced = true;
				}
			}
			if (!bounced) {
				DisconnectParticles ();
				if (explosion != null) {
					Transform effect = Instantiate (explosion, transform.position, Quaternion.identity);
				}
				Destroy (this.gameObject);
			}
		} else if (invulnerableHit.collider != null) {
			if (Richochette != null)
			{
				for (int i = 0; i < RicochetteAmt; ++i)
				{
					Projectile projectile = Instantiate (Richochette, invulnerableHit.point, Quaternion.identity).GetComponent<Projectile>();
					// Each fragment heads back at a third of the speed, with random jitter up to a
					// sixth of the velocity components.
					projectile.setTrajectory (-Trajectory / 3f + new Vector3(Random.Range(-Trajectory.x / 6, Trajectory.x / 6),
						Random.Range(-Trajectory.y / 6, Trajectory.y / 6),
						Random.Range(-Trajectory.y / 6, Trajectory.y / 6)));
				}
			}
			DisconnectParticles ();
			Destroy (this.gameObject);
		}

		transform.position += NewTrajectory * Time.deltaTime;
		if (VisualObject != null) {
			VisualObject.transform.LookAt(transform.position + NewTrajectory);
		}
		// A Lifetime of -1 or less disables the countdown.
		if (Lifetime > -1f) {
			Lifetime -= Time.deltaTime;
			if (Lifetime < 0f) {
				if (melee)
					Source.SendMessage ("stopPunch");
				ranOut = true;
				if (RunOutEffect != null) {
					Instantiate (RunOutEffect, transform.position, transform.rotation);
				}
				Destroy (this.gameObject);
			}
		}
	}

	/// <summary>
	/// x is the search radius and y is the turn rate in degrees per second.
	/// </summary>
	public void setHoming(Vector2 homingInfo)
	{
		HomingRange = homingInfo.x;
		HomingSpeed = homingInfo.y;
	}

	public void setExplosion(int explosionAmt)
	{
		ExplosionSize = explosionAmt;
	}
	public void setBounce(int bounceAmt)
	{
		BounceAmt = bounceAmt;
	}

	public void OnDestroy() 
	{
	}

	public override void setDamage(float dmg)
	{
		base.setDamage (dmg);
		// Scale is twice the damage, so dmg 0.5 gives a unit scale. A TrailRenderer on the same
		// object is required.
		transform.localScale = new Vector3 (dmg * 2, dmg * 2, dmg * 2);
		gameObject.GetComponent<TrailRenderer> ().startWidth = dmg;
	}
	/// <summary>
	/// Unparents the particle system so it outlives the projectile, stops emission, and attaches a
	/// Temporary component with time set to 1.
	/// </summary>
	public void DisconnectParticles()
	{
		if (particles != null) {
			particles.transform.parent = null;
			particles.Stop ();
			Temporary t = particles.gameObject.AddComponent<Temporary> ();
			t.time = 1f;

		}
	}

	public void hitTarget()
	{
		// Melee projectiles stay alive on a target hit unless hitWall is set.
		if(melee && !hitWall)
			return;
		Destroy(this.gameObject);
	}
}
