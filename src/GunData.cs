using UnityEngine;

/// <summary>
/// A weapon item: model, icon, primary and secondary attack, ammo kind, clip and reload meters.
/// </summary>
[System.Serializable]
public class GunData : ItemBase {
	public AttackInfo Attack = new AttackInfo();
	public AttackInfo SecondaryAttack = new AttackInfo();
	public Meter clip = new Meter(1);
	// Counts down to zero between attacks; zero means loaded.
	public Meter reloadTime = new Meter(0);
	public bool AutoFire;
	public bool PointGun;
	public Transform GunObject;
	public AMMOTYPE AmmoType = AMMOTYPE.NONE;

	public GunData(){
		Type = ItemType.WEAPON;
	}
}
