/*
 * Flies a thrown projectile that homes on the Player-tagged object for homingTimer seconds, then
 * turns back toward Source and destroys itself within 2 units of it, or at once if Source is gone.
 * Each second, speed loses FRIC and gains ACC along the facing, clamped to MaxSpeed. The turn rate
 * grows by rotationDecay per second, so the return arc keeps tightening.
 */
using System;
using UnityEngine;

public class Boomerang : Damager
{
	public float rotationSpeed = 180f,rotationDecay = 180f;
	public Transform target;
	public Transform explosion;
	
	public float ACC = 2f,FRIC = 1f, MaxSpeed = 50;
	public float currentAcc;
	
	public Vector3 movement;
	public float homingTimer = 0.5f;
	
	private void Start ()
	{
		target = GameObject.FindGameObjectWithTag ("Player").transform;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (homingTimer > 0) {
			homingTimer -= Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);
		}else if(Source == null){
			// The thrower is gone, so there is nothing to come back to.
			UnityEngine.Object.Destroy(this.gameObject);
		}else{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Source.transform.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);
			
			if(Vector3.Distance(transform.position, Source.transform.position) < 2){
				Debug.Log ("Trying to destroy boomerang");
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
		
		
		movement = movement.normalized * Mathf.Max (movement.magnitude - FRIC * Time.deltaTime, 0);
		movement = Vector3.ClampMagnitude (movement + transform.forward * ACC * Time.deltaTime, MaxSpeed);
		
		if (currentAcc > 0) {
			// While currentAcc is positive, the current speed is added again along the facing,
			// which roughly doubles the speed each frame until MaxSpeed caps it.
			movement = Vector3.ClampMagnitude (movement + transform.forward * movement.magnitude, MaxSpeed);
		}
		
		transform.position += movement * Time.deltaTime;
		
		rotationSpeed = rotationSpeed +  rotationDecay * Time.deltaTime;
	}
	
	public override void Destruction(){
		base.Destruction ();
	}
	
	public override void setTrajectory(Vector3 trajectory){
		transform.LookAt (transform.position + trajectory);
		movement = trajectory;
	}
}
