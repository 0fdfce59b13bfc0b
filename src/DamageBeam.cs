/*
 * Draws a beam from locationSource along its forward axis with a LineRenderer and damages the
 * nearest damageable collider within Range. Each unpaused LateUpdate casts one ray against
 * damageLayers and one against destroyLayers, then ends the beam at the nearer hit or at full
 * Range. While TelegraphTime counts down, the beam is thin and deals no damage. The beam hides
 * while paused and destroys itself when Source is gone or Lifetime runs out.
 */
using System;
using UnityEngine;

public class DamageBeam : Damager
{
	public Transform HitAnimation, source, startSphere, endSphere;		//Prefab of animation for the beam colliding with targets or walls
	public Transform ParticleEffect;
	
	public float TelegraphTime;				//How long before the beam damages
	
	public float LineWidth = 1f;				//Width of this beam
	public float ParticleTimer = 1f;
	public float WidthOscilationMag, WidthOscilationRate;
	private float WOCounter;
	
	private float DefaultWidth;
	
	
	private void Start() {
		DefaultWidth = LineWidth;
	}
	
	private void LateUpdate(){
		
		if (!GameManager.Paused () ) {
			GetComponent<LineRenderer>().enabled = true;
		if (Source == null) {
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		
		// A Lifetime of zero or less never expires. A positive Lifetime counts down, and the rest
		// of this frame still runs after Destroy because Unity destroys the object at the end of
		// the frame.
		if (Lifetime > 0) {
			Lifetime -= Time.deltaTime;
			if (Lifetime <= 0) {
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		
		WOCounter += Time.deltaTime * WidthOscilationRate;
		// Keeps the counter in 0..1, one sine period; the width swings by up to
		// WidthOscilationMag around DefaultWidth.
		if (WOCounter > 1)
			WOCounter--;
		
		// For example, with DefaultWidth 1, WidthOscilationMag 0.2 and a counter of 0.25, the
		// width is 1.2.
		LineWidth = DefaultWidth + Mathf.Sin (WOCounter * Mathf.PI * 2) * WidthOscilationMag;
			
		RaycastHit hit = new RaycastHit();
		Physics.Raycast(locationSource.transform.position, locationSource.transform.forward, out hit, Range, damageLayers.value);
		
				
		RaycastHit wallHit = new RaycastHit();
		Physics.Raycast(locationSource.transform.position, locationSource.transform.forward, out wallHit, Range, destroyLayers.value);
		
		LineRenderer lr = GetComponent<LineRenderer>();
		
		lr.SetPosition (0, locationSource.transform.position);
		
		
		if(ParticleTimer > 0)
			ParticleTimer -= Time.deltaTime;
			
		// A damageable hit counts only if no wall was hit or the target is closer than the wall,
		// so walls block the beam.
		if (hit.collider != null && (
			wallHit.collider == null || hit.distance < wallHit.distance)) {
			
			lr.SetPosition (1, hit.point);
			endSphere.position = hit.point;
			
			// Damage is sent every frame the beam touches the target once the telegraph is over,
			// and never to Source.
			if (TelegraphTime <= 0 && hit.collider.gameObject != Source) {
				hit.collider.gameObject.SendMessage("TakeDamage", this);
			}
			
			if (HitAnimation != null) {
				UnityEngine.Object.Instantiate (HitAnimation, hit.point + new Vector3 (0, 0, 0), transform.rotation);
			}
			
			
			if (Source != null){
				Source.SendMessage("stopIgnoreRaycast");
			}
			
		} else if (wallHit.collider != null) {
			if (Time.timeScale > 0) {
				if (HitAnimation != null)
					UnityEngine.Object.Instantiate (HitAnimation, wallHit.point, transform.rotation);
				
				// ParticleTimer only counts down, so wall particles appear only during the beam's
				// first ParticleTimer seconds.
				if (ParticleTimer > 0)
					UnityEngine.Object.Instantiate (ParticleEffect, wallHit.point, Quaternion.identity);
			}
				
			lr.SetPosition (1, wallHit.point);
			endSphere.position = wallHit.point;
			
			
		} else {
			
			lr.SetPosition (1, locationSource.transform.position + locationSource.forward * Range);
			endSphere.position = locationSource.transform.position + locationSource.forward * Range;
		}
		startSphere.position = locationSource.position;
		
		
		if (TelegraphTime > 0) {
			lr.startWidth = LineWidth *0.1f;
			lr.endWidth = LineWidth * 0.1f;
			TelegraphTime -= Time.deltaTime;
		}else{
			lr.startWidth = LineWidth;
			lr.endWidth = LineWidth;
		}
		
		}else if (GameManager.Paused() ) {
			GetComponent<LineRenderer>().enabled = false;
		}
	}
}
