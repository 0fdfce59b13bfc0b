/// <summary>
/// Ammo kinds; the value indexes Inventory.Ammo. The coin gun fires pistol ammo, so COIN and PISTOL
/// share slot 0. NONE needs no ammo and never indexes.
/// </summary>
public enum AMMOTYPE {
	NONE = -1,
	PISTOL = 0,
	COIN = 0
}
