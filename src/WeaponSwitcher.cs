/*
 * Keeps the owner's list of GunData weapons on top of the Gun weapon logic. It tracks the selected
 * index, spawns the selected gun model at GunAttachPoint, points shot sources and the shared
 * DamageHitbox at it, runs the reload countdown while not firing, and spends inventory ammo before
 * handing the chosen AttackInfo to SetCurrentAttack. WeaponList comes from the Weapons array in
 * Start, unless PopulateWeapons already rebuilt it from item IDs and set WeaponsSetup.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSwitcher : Gun {
	public GunData[] Weapons;
	public List<GunData> WeaponList = new List<GunData>();
	
	/// <summary>
	/// Index into WeaponList; every accessor here assumes it is in range.
	/// </summary>
	public int CurrentWeapon;
	
	public Transform GunAttachPoint;
	public Transform GunObject;
	
	public Transform DamageHitbox;
	public bool WeaponsSetup;
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		if(!WeaponsSetup){
			//initialize all weapons
			foreach(GunData gd in Weapons){
				WeaponList.Add(gd);
				gd.Attack.DamageHitbox = DamageHitbox;
			}
		}
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		// Reloading pauses while firing.
		if(!GameManager.Paused() && !InAttack){
			if(WeaponList[CurrentWeapon].reloadTime.currentValue > 0f){
				WeaponList[CurrentWeapon].reloadTime.currentValue -= Time.deltaTime;
				// On crossing zero the clip refills and the reload sound plays; a value at or
				// below zero is held at 0, meaning no reload is pending.
				if(WeaponList[CurrentWeapon].reloadTime.currentValue <= 0f){
					WeaponList[CurrentWeapon].clip.setToMax();
					reloadSfx.Play();
				}
			}else{
				WeaponList[CurrentWeapon].reloadTime.currentValue = 0f;
			}
		}
	}
	
	public bool HasGun(){
		// Only more than one entry counts, so a list holding a single weapon reports false.
		if(WeaponList.Count > 1)
			return true;
		return false;
	}
	
	/// <summary>
	/// The old model is destroyed even when the new weapon has no model to spawn.
	/// </summary>
	public void SwitchWeapons(int NewWeapon){
		if(GunObject != null){
			Destroy(GunObject.gameObject);
		}
		
		CurrentWeapon = NewWeapon;
		CurrentGun = WeaponList[CurrentWeapon];

		if(WeaponList[CurrentWeapon].GunObject != null){
			GunObject = Instantiate(WeaponList[CurrentWeapon].GunObject, GunAttachPoint.transform.position, GunAttachPoint.rotation);
			GunObject.parent = GunAttachPoint;

			if(WeaponList[CurrentWeapon].Attack.HasDamageHitbox){
				WeaponList[CurrentWeapon].Attack.DamageHitbox = DamageHitbox;
			}

			foreach(ShotPattern sp in WeaponList[CurrentWeapon].Attack.ShotPatterns){
				// The new model becomes the first source of each primary pattern.
				sp.Source[0] = GunObject;
			}
		}
	}
	
	public override void HoldAttack(Vector3 direction){
		
		base.HoldAttack(direction);
		
		if(WeaponList[CurrentWeapon].AutoFire){
			Attack(direction);
		}
	}
	
	/// <summary>
	/// Appends the weapon and selects it; only the first pattern's first source is pointed at the
	/// new model.
	/// </summary>
	public void AddWeapon(GunData wpn){
		WeaponList.Add(wpn);
		
		if(GunObject != null){
			Destroy(GunObject.gameObject);
		}
		
		if(wpn.GunObject != null){
			GunObject = Instantiate(wpn.GunObject, GunAttachPoint.transform.position, GunAttachPoint.transform.rotation);
			GunObject.parent = GunAttachPoint;
			wpn.Attack.ShotPatterns[0].Source[0]  = GunObject.transform;
		}
		wpn.Attack.DamageHitbox = DamageHitbox;
		
		CurrentWeapon = WeaponList.Count - 1;
		CurrentGun = WeaponList[CurrentWeapon];
	}
	
	/// <summary>
	/// Wraps around: with three weapons at index 2, d of 1 selects 0; d of 0 does nothing.
	/// </summary>
	public void CycleWeapons(int d){
		int NewCurrentWeapon = CurrentWeapon;
		if(d > 0) {
			NewCurrentWeapon++;
			if(NewCurrentWeapon >= WeaponList.Count){
				NewCurrentWeapon = 0;
			};
			SwitchWeapons(NewCurrentWeapon);
		}else if(d < 0){
			NewCurrentWeapon--;
			if(NewCurrentWeapon < 0){
				NewCurrentWeapon = WeaponList.Count - 1;
			}
			SwitchWeapons(NewCurrentWeapon);
		}
	}
	
	public int GetCurrentAmmo(){
		// Minus one signals a weapon that uses no ammo.
		if(WeaponList[CurrentWeapon].AmmoType == AMMOTYPE.NONE)
			return -1;
		return character.GetComponent<Inventory>().Ammo[(int)WeaponList[CurrentWeapon].AmmoType];
	}
	
	public Sprite GetWeaponIcon(){
		return WeaponList[CurrentWeapon].Icon;
	}
	
	/// <summary>
	/// Each AddWeapon selects the weapon it adds, so the last ID ends up selected.
	/// </summary>
	public void PopulateWeapons(List<int> itemIDs){
		WeaponList = new List<GunData>();
		for(int i = 0; i < itemIDs.Count; i++){
			Debug.Log("Adding weapon "+itemIDs);
			AddWeapon( ItemDB.instance.list[itemIDs[i]] as GunData );
		}
		WeaponsSetup = true;
	}
	
	public List<int> GetItemIDList(){
		List<int> weaponIDs = new List<int>();
		foreach(GunData data in WeaponList){
			weaponIDs.Add(data.ItemID);
		}
		
		return weaponIDs;
	}

	/// <summary>
	/// One unit of ammo is spent for each accepted press; AttackIndex 0 picks the primary attack
	/// and 1 the secondary.
	/// </summary>
	public override void Attack(Vector3 direction, int AttackIndex){
		Vector3 angle = Quaternion.LookRotation(direction).eulerAngles;
		attackDirection = direction.normalized;
		attackTowardsTarget = false;

		if(canFire() && WeaponList[CurrentWeapon].Attack.AttackTimer <= 0f &&
		   !AttackInProgress()){
			
			if(WeaponList[CurrentWeapon].AmmoType != AMMOTYPE.NONE){
				character.GetComponent<Inventory>().UseAmmo(WeaponList[CurrentWeapon].AmmoType, 1);
			}
			if(AttackIndex == 0)
				SetCurrentAttack(WeaponList[CurrentWeapon].Attack);
			if(AttackIndex == 1)
				SetCurrentAttack(WeaponList[CurrentWeapon].SecondaryAttack);
		}
	}

	/// <summary>
	/// Weapons without ammo skip the base check; others need ammo above zero and the base check.
	/// </summary>
	public override bool canFire(){
		if(WeaponList[CurrentWeapon].AmmoType == AMMOTYPE.NONE){
			return true;
		}else if(character.GetAmmo(WeaponList[CurrentWeapon].AmmoType) <= 0)
			return false;
		return base.canFire ();
	}
	
	/// <summary>
	/// Aims at the given target instead of a direction.
	/// </summary>
	public override void Attack(Transform target, int AttackIndex){
		this.target = target;
		attackTowardsTarget = true;
		
		if(canFire() && WeaponList[CurrentWeapon].Attack.AttackTimer <= 0f && !AttackInProgress()){
			if(WeaponList[CurrentWeapon].AmmoType != AMMOTYPE.NONE){
				character.GetComponent<Inventory>().UseAmmo(WeaponList[CurrentWeapon].AmmoType, 1);
			}
			if(AttackIndex == 0)
				SetCurrentAttack(WeaponList[CurrentWeapon].Attack);
			if(AttackIndex == 1)
				SetCurrentAttack(WeaponList[CurrentWeapon].SecondaryAttack);
		}
	}
}
