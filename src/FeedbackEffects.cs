/*
 * Drives hit feedback on a visual child object: a decaying scale wobble, a decaying random
 * positional shake and a material flash that alternates with the original materials, plus a hit
 * sound, a particle burst, and camera freeze and shake messages. The TakeDamage overloads set
 * these values and start a short invulnerability window. Update then counts the timers down every
 * frame and applies them to VisualObject. While Dead, the flash restarts whenever it runs out and
 * a fixed shake is forced, so the object keeps flickering and jittering.
 */
using UnityEngine;

public class FeedbackEffects : MonoBehaviour {
	public Transform VisualObject;
	public Vector3 VOOrigin;
	/// <summary>
	/// Seconds of hit invulnerability left; the TakeDamage overloads ignore hits while this is
	/// above zero.
	/// </summary>
	protected float damaged;
	public float DamagedInvinceTime = 0.2f;

	public AudioClip HitSound;
	public AudioSource audioSource;

	public bool Dead;
    
	//wobble control
	public int ParticleAmt;
	private float WobbleTime;
	public float WobbleRate = 40.0f;
	private float WobbleMagnitude;
	public float WobbleDecay = 7.0f;
	public float FreezeTime;

	//hit caused wobble
	public float HitWobbleRate;
	public float HitShakeRate;
	public float HitFreezeRate;
	public float HitCameraFreezeRate; //freeze when you (player) is hit;

	//health dependent freeze values
	public bool IndreaseHitFreezeByHealth;
	public float HealthBasedCameraFreezeRate;

	//shake control
	private float ShakeTime;
	private float ShakeMagnitude;
	public float ShakeDecay = 7.0f;

	//flash control
	public float FlashTime;
	public float FlashingRate = 10.0f;
	public float HitFlashingTime = 0.5f;
	public Material[] OldMaterials;
	public Renderer mainRenderer;
	public Material flashMaterial;

	//screenshake
	public float HitScreenShake = 0.4f;



	// Use this for initialization
	void Start () {
        // Shake offsets are applied relative to this starting local position.
        VOOrigin = VisualObject.localPosition;
		audioSource = gameObject.GetComponent<AudioSource>();
		if(mainRenderer==null) // auto assign main renderer
		{
			mainRenderer = VisualObject.GetComponentInChildren<Renderer>();
		}
		if(mainRenderer!=null){
			OldMaterials = mainRenderer.materials;
		}
		// Loaded by name from a Resources folder; during a flash every material slot is replaced
		// with it.
		flashMaterial = Resources.Load<Material>("HitMaterial");

		if(gameObject.GetComponent<ObjectBase>() !=null)
		{
			// An ObjectBase on the same object overrides the inspector invulnerability time.
			DamagedInvinceTime = gameObject.GetComponent<ObjectBase>().DamagedInvinceTime;
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(!Dead)
		{
			if(damaged > 0){
				damaged-=Time.deltaTime;
	
			}
			if(FreezeTime > 0)
			{
				FreezeTime -= Time.deltaTime;
			}
			UpdateShake();
			UpdateFlash();
			UpdateWobble();
			UpdateShake();
		}else{
			// Restarting the flash each time it runs out gives a continuous flicker while dead.
			if(FlashTime < 0)
			{
				FlashTime = 1;
			}
			UpdateFlash();
			ShakeMagnitude=0.5f;
			UpdateShake();
		}
	}

	public void UpdateFlash()
	{
		if(FlashTime > 0)
		{
			FlashTime -= Time.deltaTime;
			// With FlashingRate 10, FlashTime 0.45 gives floor(4.5)=4, which is even, so the flash
			// material shows; at 0.35 floor gives 3, so the originals show. The materials
			// therefore toggle every 0.1 seconds.
			if(Mathf.FloorToInt(FlashTime*FlashingRate)%2 ==0)
			{
				Material[] newMaterials = new Material[OldMaterials.Length];
				for(int x = 0; x < newMaterials.Length;x+=1)
				{
					newMaterials[x] = flashMaterial;
				}
				mainRenderer.materials = newMaterials;
			}else
			{
				mainRenderer.materials = OldMaterials;
			}
			// Restores the materials on the frame the timer crosses zero, in case that frame
			// picked the flash material.
			if(FlashTime <= 0)
			{
				mainRenderer.materials = OldMaterials;
			}
		}
	}

	public void UpdateWobble()
	{
		if(WobbleMagnitude > 0)
		{
			// X and z follow the sine and y follows the cosine of the shrinking magnitude, so the
			// object squashes while it stretches. The swing equals the magnitude, so 0.5 gives
			// scales between 0.5 and 1.5.
			VisualObject.transform.localScale = new Vector3(1+Mathf.Sin(WobbleMagnitude*WobbleRate)*WobbleMagnitude,1+Mathf.Cos(WobbleMagnitude*WobbleRate)*WobbleMagnitude,1+Mathf.Sin(WobbleMagnitude*WobbleRate)*WobbleMagnitude);
	

			WobbleMagnitude -= Time.deltaTime * WobbleDecay;
		}else
		{
			VisualObject.transform.localScale = new Vector3(1,1,1);
		}
	}

	public void UpdateShake()
	{
		if(ShakeMagnitude > 0)
		{
			// The offset is random in x and z only, spread evenly between minus and plus half the
			// magnitude, so 0.4 moves up to 0.2 each way.
			VisualObject.transform.localPosition = VOOrigin + new Vector3(Random.value * ShakeMagnitude-ShakeMagnitude/2,0,Random.value * ShakeMagnitude-ShakeMagnitude/2);
			ShakeMagnitude -= Time.deltaTime * ShakeDecay;
		}else
		{
			VisualObject.transform.localPosition = VOOrigin;                           
		}
	}

	public virtual void TakeDamage(Damager source)
	{
		if(damaged <= 0)
		{
			Shake(source.Damage * HitShakeRate);
			Wobble(HitWobbleRate);
			Freeze (source.Damage * HitFreezeRate);
			if(audioSource!=null && HitSound!=null){
				audioSource.PlayOneShot(HitSound);
			}
			if(IndreaseHitFreezeByHealth){
				// This is the fraction of health missing, 0 at full HP and 1 when empty, so the
				// camera freezes longer the lower the health.
				float ratio= 1.0f - gameObject.GetComponent<Character>().HP.getRatio();
				Camera.main.SendMessage("Freeze",source.Damage * HitCameraFreezeRate + ratio*HealthBasedCameraFreezeRate);
			}else{
				Camera.main.SendMessage("Freeze",source.Damage * HitCameraFreezeRate);
			}
			Camera.main.SendMessage("PositionShake",HitScreenShake);

			if(GlobalParticleEmitter.instance != null)
			GlobalParticleEmitter.instance.Burst(ParticleAmt);
			// Until this elapses, further hits produce no feedback.
			damaged = DamagedInvinceTime;
			FlashTime = HitFlashingTime;
		}
	}
	/// <summary>
	/// Same as the Damager version, except the wobble also scales with damage and the health-based
	/// camera freeze is never used.
	/// </summary>
	public virtual void TakeDamage(float dmg)
	{
		
		if(damaged <= 0)
		{
			Shake(dmg * HitShakeRate);
			Wobble(dmg * HitWobbleRate);
			Freeze (dmg * HitFreezeRate);
			Camera.main.SendMessage("PositionShake",HitScreenShake);
			if(audioSource!=null && HitSound!=null){
				audioSource.PlayOneShot(HitSound);
			}
			Camera.main.SendMessage("Freeze",dmg * HitCameraFreezeRate);

			if(GlobalParticleEmitter.instance != null)
			GlobalParticleEmitter.instance.Burst(ParticleAmt);
			damaged = DamagedInvinceTime;
			FlashTime = HitFlashingTime;
		}
	}
	public virtual void TakeBossDamage(int Damage)
	{
		// This path does not check the invulnerability timer and relies on ObjectBase's damaged
		// state instead. It also never freezes the object, flashes, or starts invulnerability.
		if(gameObject.GetComponent<ObjectBase>() !=null && gameObject.GetComponent<ObjectBase>().isDamaged() ){
			return;
		}
			Shake(Damage * HitShakeRate);
			Wobble(Damage * HitWobbleRate);
			if(audioSource!=null && HitSound!=null){
				audioSource.PlayOneShot(HitSound);
			}
			Camera.main.SendMessage("Freeze",Damage * HitCameraFreezeRate);
		
	}

	public void Shake(float magnitude)
	{
		ShakeMagnitude = magnitude;
	}

	public void Wobble(float magnitude)
	{
		WobbleMagnitude = magnitude;
	}

	public void Freeze(float time)
	{
		// This needs an ObjectBase on the same object.
		GetComponent<ObjectBase>().Freeze(time);
	}

	public void Flash(float time)
	{
		FlashTime = time;
	}
}
