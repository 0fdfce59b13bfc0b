using System;
using UnityEngine;

/// <summary>
/// Trigger or collision hitbox that damages objects in damageLayers, knocks them back along world x
/// and is destroyed by objects in destroyLayers.
/// </summary>
public class DamageHitbox : Damager
{
	public bool InSolid;
	public bool MatchKnockbackDirection;
	
	public float HitPause;
	public bool DeactivateOnHit;
	
	public Transform destroyAnimation;
	
	public Vector3 SourceOffset = new Vector3();
	
	public float KnockbackAmt;
	public Transform SecondaryProjectile;
	public float HitSolidRumble;
		
	//Called when spawned
	public void Start(){
		
	}
	
	//Called once per frame: Used for constant Logic
	public void Update(){
		if (MatchKnockbackDirection) {
			// Aims the knockback along Source's facing; this needs Source to be alive on every
			// frame.
			KnockbackDirection = Source.transform.forward * KnockbackAmt;
		}
		
		// A Lifetime of -1 or lower never expires; otherwise, when it runs out, melee owners are
		// told to stop punching and the parent tree and this object receive Destruction before
		// this is removed.
		if (Lifetime > -1) {
			Lifetime -= Time.deltaTime;
			if (Lifetime < 0) {
				if (melee) {
					Source.SendMessage ("stopPunch");
				}
				ranOut = true;
				if (transform.parent != null) {
					transform.parent.gameObject.BroadcastMessage("Destruction");
				}
				BroadcastMessage("Destruction");
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
	
	//Called when the hitbox hits something else
	public void hitTarget(){
		if (melee && !hitWall) {
		} else {
			UnityEngine.Object.Destroy (gameObject);
		}
	}
	
	public void OnTriggerEnter(Collider other){
		
		if (other.gameObject != Source) {
			//If they're in a damageable layer, call TakeDamage on them
			if (((1 << other.gameObject.layer) & damageLayers.value) != 0) {
				other.gameObject.SendMessage("TakeDamage", this);
				
				if(!MatchKnockbackDirection)
					other.gameObject.SendMessage ("ApplyKnockback", (new Vector3(other.transform.position.x,0,0)-new Vector3(this.transform.position.x, 0, 0)).normalized * KnockbackAmt);
				
				// Each hit freezes the main camera for HitPause.
				Camera.main.SendMessage ("Freeze", HitPause);
				
				if (HitEffect != null) {
					UnityEngine.Object.Instantiate (HitEffect, other.transform.position, Quaternion.identity).parent = other.transform;
				}
				
				if(DeactivateOnHit)
					enabled = false;
			}
			
			//If they're in a layer with physical existence, destroy this thing and any others it impacts
			if (((1 << other.gameObject.layer) & destroyLayers.value) != 0) {
				InSolid = true;
				if (transform.parent != null) {
					transform.parent.gameObject.BroadcastMessage("Destruction");
				}
				BroadcastMessage("Destruction");
				
				
				if(DeactivateOnHit){
					enabled = false;
					
					//Instantiate Destroy Animation and destroy this
					if(destroyAnimation != null)
						UnityEngine.Object.Instantiate (destroyAnimation, transform.position, transform.rotation);
					
					UnityEngine.Object.Destroy(gameObject);
				}
					
			}
			
		}
	}
	
	//While an object sits in the trigger
	public void OnTriggerStay(Collider other){
		if (other.gameObject != Source) {
			if (((1 << other.gameObject.layer) & damageLayers.value) != 0) {
				// Damage and hit pause repeat on every physics step while the object stays inside
				// the trigger; no knockback is applied here.
				other.gameObject.SendMessage("TakeDamage", this);
				Camera.main.SendMessage ("Freeze", HitPause);
			}
				
			if (((1 << other.gameObject.layer) & destroyLayers.value) != 0 && transform.parent != null) {
				
				transform.parent.gameObject.BroadcastMessage("Destruction");
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		if (collision.gameObject != Source) {
			//If they're in a damageable layer, call TakeDamage on them
			if (((1 << collision.gameObject.layer) & damageLayers.value) != 0) {
				collision.gameObject.SendMessage("TakeDamage", this);
				
				if(!MatchKnockbackDirection)
					collision.gameObject.SendMessage ("ApplyKnockback", (new Vector3(collision.gameObject.transform.position.x,0,0)-new Vector3(this.transform.position.x, 0, 0)).normalized * KnockbackAmt);
				
				Camera.main.SendMessage ("Freeze", HitPause);
				
				if(DeactivateOnHit)
					enabled = false;
			}
			
			//If they're in a layer with physical existence, destroy any others it impacts
			if (((1 << collision.gameObject.layer) & destroyLayers.value) != 0) {
				if (transform.parent != null) {
					transform.parent.gameObject.BroadcastMessage("Destruction");
				}
			}
		
		}
		
		// Unlike the trigger path, this disables the hitbox on any collision, including one with
		// Source.
		if (DeactivateOnHit) {
			enabled = false;
		}
	}
}
