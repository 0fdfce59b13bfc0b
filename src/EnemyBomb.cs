/*
 * Launches a physics bomb along its trajectory. Its first collision starts an explodeTime fuse,
 * during which the visual pulses and swells, and then the bomb spawns the explosion and destroys
 * itself.
 */
using System;
using UnityEngine;

public class EnemyBomb : Damager
{
	public Transform explosion, VisualObject;
	
	public float destructionTimer = -1, explodeTime = .6f;
		
	// Use this for initialization
	private void Start ()
	{
	
	}
	
	public override void setTrajectory(Vector3 trajectory){
		base.setTrajectory (trajectory);
		GetComponent<Rigidbody> ().velocity = Trajectory;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (destructionTimer > 0) {
			// The scale grows by half the elapsed fuse time and wobbles by up to 0.4. For example,
			// at 0.3 left of a 0.6 fuse, the sine argument is 0.3 × 30 × 0.3 = 2.7.
			float scaleVal = 1f + Mathf.Sin (destructionTimer * 30 * (explodeTime - destructionTimer)) * 0.4f + (explodeTime - destructionTimer) * 0.5f;
			VisualObject.localScale = new Vector3 (scaleVal, scaleVal, scaleVal);
			destructionTimer -= Time.deltaTime;
			
			if (destructionTimer <= 0) {
				Destruction ();
			}
		}
	}
	
	private void OnCollisionEnter(Collision collision){
		GetComponent<Rigidbody> ().velocity = new Vector3 (GetComponent<Rigidbody> ().velocity.x, 0, GetComponent<Rigidbody> ().velocity.z);
		
		// Because destructionTimer starts at -1, only the first contact arms the fuse, and later
		// bounces do not restart it.
		if (destructionTimer < 0)
			destructionTimer = explodeTime;
	}
	
	public override void Destruction(){
		UnityEngine.Object.Instantiate (explosion, transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy (gameObject);
		
		base.Destruction ();
	}
}
