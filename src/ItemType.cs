/// <summary>
/// Item category; GunData sets WEAPON, and other items keep GENERIC.
/// </summary>
public enum ItemType {
	GENERIC,
	WEAPON
}
