/*
 * Runs a reloadable gun on top of WeaponBase. Update counts the current gun's reload time down
 * while the game is unpaused and no attack is running, then refills the clip and plays the reload
 * sound when the time runs out. The Attack overloads aim at a direction or a target Transform.
 * When canFire allows, the primary attack timer is done and no attack is in progress, they pass
 * the primary or secondary attack to SetCurrentAttack.
 */
using UnityEngine;

public class Gun : WeaponBase {
	
	public GunData CurrentGun;
	public Transform container;
	public float zValue,fallingSpeed;

	public Character character;
	public AudioSource sfx;
	public AudioSource reloadSfx;
	public bool twoHanded;
	public float RecentlyShot;
	public int throwSpeed = 100;
	private float grav = 2;
	
	
	public override void Start() {
		base.Start();
		character = gameObject.GetComponent<Character>();
		sfx = gameObject.GetComponent<AudioSource>();
		// CurrentGun must already be assigned here, because its clip is filled at Start.
		CurrentGun.clip.setToMax();
	}
	
	public override void Update() {
		base.Update();
		
		if(!GameManager.Paused() && !InAttack) {
			
			if(CurrentGun != null) {
				if(CurrentGun.reloadTime.currentValue > 0) {
					CurrentGun.reloadTime.currentValue -= Time.deltaTime;
					
					if(CurrentGun.reloadTime.currentValue <= 0) {
						CurrentGun.clip.setToMax();
						reloadSfx.Play();
					}
				} else {
					// This clamps the negative leftover from a finished reload back to zero.
					CurrentGun.reloadTime.currentValue = 0;
				}
			}
			
			
		}
	}
	
	//Override to fire on button hold instead of structured attacks
	public override void HoldAttack(Vector3 direction) {
		base.HoldAttack(direction);
		
		// Auto-fire guns call the direction overload without an index, which fires the primary attack.
		if(CurrentGun.AutoFire)
			Attack (direction);
	}

	public override void Attack(Vector3 direction){
		Attack(direction, 0);
	}

	public override void Attack(Transform target){
		Attack(target, 0);
	}
	
	public virtual void Attack(Vector3 direction, int AttackIndex){
		
		float ProjectileDamage = CurrentGun.Attack.ShotPatterns[0].ProjectileDamage;
		float ProjectileSpeed = CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;
		Vector2 Accuracy = CurrentGun.Attack.ShotPatterns[0].Inaccuracy;
		
		Vector3 v, eulerAngles = Quaternion.LookRotation (direction).eulerAngles;
		// The direction is scaled to the first shot pattern's speed and then normalized again, so
		// attackDirection keeps only the heading. A zero direction gives a zero attackDirection.
		direction = direction.normalized * CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;
		attackDirection = direction.normalized;
		attackTowardsTarget = false;
		

		// Only AttackIndex 0 or 1 selects an attack, and any other value does nothing. The gate
		// checks the primary attack's timer even when index 1 is passed.
		if(canFire() && CurrentGun.Attack.AttackTimer <= 0 && !AttackInProgress()) {
			
			if (AttackIndex == 0)
				SetCurrentAttack(CurrentGun.Attack);
			
			if (AttackIndex == 1)
				SetCurrentAttack(CurrentGun.SecondaryAttack);
		}
		
		
	}
	
	//Variant of Attack(Vector3 direction) for homing weapons
	public virtual void Attack(Transform target, int AttackIndex){
		
		float ProjectileDamage = CurrentGun.Attack.ShotPatterns[0].ProjectileDamage;
		float ProjectileSpeed = CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;
		Vector2 Accuracy = CurrentGun.Attack.ShotPatterns[0].Inaccuracy;
		
		this.target = target;
		// This sets the target-tracking flag that the direction overload clears.
		attackTowardsTarget = true;
		
		if(canFire() && CurrentGun.Attack.AttackTimer <= 0 && !AttackInProgress()) {
			
			if (AttackIndex == 0)
				SetCurrentAttack(CurrentGun.Attack);
			
			if (AttackIndex == 1)
				SetCurrentAttack(CurrentGun.SecondaryAttack);
		}
		
		
	}
	
	/// <summary>
	/// Indices 0 and 1 both call the same parameterless Release, and other indices do nothing.
	/// </summary>
	public void Release(int AttackIndex) {
		
		if (AttackIndex == 0)
			Release ();
		
		if (AttackIndex == 1)
			Release ();
	}
	
	public virtual bool canFire() {
		return true;
	}
	
	private void setCharacter(Character c) {
		character = c;
	}

}
