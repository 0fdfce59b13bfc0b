/*
 * Steers a homing flyer toward the Player-tagged object, alternating a loop phase (loopTimer from
 * 0 to LOOP_TIME) with a homing phase (negative loopTimer) in which it speeds up to MAX_SPEED
 * while its turn rate decays. Steering runs only while its z is greater than the player's z.
 * setTrajectory sets the starting heading and velocity.
 */
using System;
using UnityEngine;

public class BeeGuidance : ObjectBase
{
	public float rotationSpeed = 180f,rotationDecay = 180f;
	public Transform target;
	public Transform explosion;
	
	public float ACC = 2f,FRIC = 1f, MAX_SPEED = 70, LOOP_TIME = 5;
	public float currentAcc;
	
	public Vector3 movement;
	public float loopTimer;
	public Quaternion loopVector;
	public float LoopSpeed;
	public Vector3 currentUp;
	
	
	public override void Start(){
		target = GameObject.FindGameObjectWithTag ("Player").transform;
		loopTimer = 0;
	}
	
	public override void Update(){
		
		if (transform.position.z > Player.instance.transform.position.z) {
			
			if (loopTimer > LOOP_TIME) {
				// After a loop, the timer drops to a random value from -4 to -1, which gives 1 to
				// 4 seconds of homing before the next loop starts.
				loopTimer = -1 - UnityEngine.Random.value * 3;
			} else if (loopTimer >= 0) {
				
				LoopSpeed += 200 * Time.deltaTime;
				
				if(Mathf.Floor(loopTimer * 60) % 5 == 0)
					currentUp = transform.up + transform.forward;
				
				// The bee pitches at 190 degrees per second, and its speed decays but never falls
				// below 10.
				transform.rotation = transform.rotation * Quaternion.AngleAxis(190 * Time.deltaTime, Vector3.right);
				
				
				movement = transform.forward * Mathf.Max(10, movement.magnitude - FRIC * Time.deltaTime);
				
			}else {
				Vector3 v = Quaternion.LookRotation(target.position - transform.position).eulerAngles;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);
				
				
				movement = transform.forward  * Mathf.Min (MAX_SPEED, movement.magnitude + ACC * Time.deltaTime);
				rotationSpeed = Mathf.Max (0, rotationSpeed - rotationDecay * Time.deltaTime);
			}
			
			loopTimer += Time.deltaTime;
			
		}
		
		// This runs even when steering is skipped, so the bee keeps flying at its last velocity.
		transform.position += movement * Time.deltaTime;
		GetComponentInChildren<Animator>().SetFloat("MovementSpeed", movement.magnitude);
	}
	
	public override void Destruction(){
		Debug.Log ("Beestruction!");
		base.Destruction ();
		UnityEngine.Object.Instantiate (explosion, transform.position, Quaternion.identity);
	}
	
	public void setTrajectory(Vector3 trajectory){
		transform.LookAt (transform.position + trajectory);
		movement = trajectory;
	}
}
