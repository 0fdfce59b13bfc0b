/*
 * Turns held charge time into pistol ammo paid for with player energy. Each frame the charge
 * button must be held, energy must be above MinEnergy, pistol ammo must be below MaxAmmo and the
 * current gun must use coin ammo. After a short delay, held time builds up in EnergyResevoir and
 * is exchanged for ammo, with sound, an effect, a brief freeze and the charge animation.
 */
using UnityEngine;

public class ConvertEnergyToAmmo : MonoBehaviour {
	public string ChargeButton;
	protected Rewired.Player p;
	
	public Player player;
	public Inventory inv;
	public WeaponSwitcher ws;
	
	public float EnergyResevoir = 0f;
	
	public float ChargeTimer = .2f;
	
	public float ConversionRate = .5f;
	public float MinEnergy = 30;
	public float MaxAmmo = 64;
	public Transform Effect;
	private Animator anim;
	
	public AudioClip ChargeSound;
	public float SoundRate = .3f;
	private float SoundTimer = 0f;
	
	private void Awake(){
		p = Rewired.ReInput.players.GetPlayer(0);
	}
	
	// Use this for initialization
	void Start () {
		player = gameObject.GetComponent<Player>();
		inv = gameObject.GetComponent<Inventory>();
		ws = gameObject.GetComponent<WeaponSwitcher>();
		
		if(player == null || inv == null){
			Destroy(this);
		}
		
		anim = GetComponentInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Failing any condition, including letting go, takes the else branch: the delay rearms to
		// 0.2 seconds but EnergyResevoir keeps its value, so partial progress carries into the
		// next hold.
		if(p.GetButton(ChargeButton) && player.Energy.currentValue > MinEnergy && inv.Ammo[(int)AMMOTYPE.PISTOL] < MaxAmmo && ws.CurrentGun.AmmoType == AMMOTYPE.COIN){
			if(ChargeTimer > 0){
				ChargeTimer -= Time.deltaTime;
			}else{
				EnergyResevoir += Time.deltaTime;
				
				SoundTimer -= Time.deltaTime;
				// SoundTimer starts at 0, so the first charging frame plays the clip at once, and
				// it replays every SoundRate seconds after that.
				if(SoundTimer <= 0){
					SoundTimer = SoundRate;
					GetComponent<AudioSource>().PlayOneShot(ChargeSound);
				}
				
				if(Effect != null){
					Instantiate(Effect, transform.position, Quaternion.identity);
				}
				
				// Each ConversionRate seconds of holding spends ConversionRate energy for one ammo.
				if(EnergyResevoir > ConversionRate){
					EnergyResevoir -= ConversionRate;
					EnergyBar.instance.transform.parent.gameObject.SendMessage("Shake", .3f);
					player.Energy.decrease(ConversionRate);
					inv.AddAmmo(AMMOTYPE.PISTOL, 1);
				}
			}
			
			player.Freeze(0.1f);
			
			anim.SetBool("Charging", true);
			anim.Play("ChargeWeapon");
		}else{
			anim.SetBool("Charging", false);
			ChargeTimer = .2f;
		}
	}
}
