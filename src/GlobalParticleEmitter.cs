/*
 * Awake makes the last emitter to wake the shared instance, falling back to a sibling
 * ParticleSystem; Burst emits on request.
 */
using UnityEngine;

/// <summary>
/// Shared emitter for hit particles.
/// </summary>
public class GlobalParticleEmitter : MonoBehaviour {
	public static GlobalParticleEmitter instance;
	public ParticleSystem particles;

	void Awake(){
		instance = this;
		if(particles == null)
			particles = GetComponent<ParticleSystem>();
	}

	public void Burst(int amount){
		if(particles != null)
			particles.Emit(amount);
	}
}
