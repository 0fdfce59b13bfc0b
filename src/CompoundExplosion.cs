/*
 * Spawns random small explosions around the object at a fixed rate until FinalTimer runs out, then
 * spawns one final explosion and destroys itself along with any Source set through SetSource.
 */
using UnityEngine;

public class CompoundExplosion : MonoBehaviour {
	public Transform[] Explosions;
	public Transform FinalExplosion;
	public Vector3 BoxHalf;
	
	public float rate;
	private float ExplosionTimer;
	
	public float FinalTimer;
	
	public AudioClip ExplosionSound;
	public AudioClip FinalExplosionSound;
	
	public Transform Source;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		ExplosionTimer -= Time.deltaTime;
		// The timer is reset to rate rather than increased by it, so a rate of 0.2 gives at most
		// one small explosion per frame.
		if(ExplosionTimer <= 0f){
			
			Instantiate(Explosions[Random.Range(0,Explosions.Length)], transform.position+new Vector3(Random.Range(-BoxHalf.y, BoxHalf.y),Random.Range(-BoxHalf.z, BoxHalf.z)), Quaternion.identity);
			ExplosionTimer = rate;
		}
		
		FinalTimer -= Time.deltaTime;
		// Destroying the source first ties its lifetime to this effect.
		if(FinalTimer <= 0f){
			Instantiate(FinalExplosion, transform.position, Quaternion.identity);
			if(Source != null){
				Destroy(Source.gameObject);
			}
			Destroy(gameObject);
		}
	}
	
	public void SetSource(Transform source){
		Source = source;
	}
}
