/*
 * Snapshots a character's meters, status effects, inventory contents and weapon state so they can
 * be written back onto a character later. Record reads them from the Character and its Inventory
 * and WeaponSwitcher components. Apply writes the same fields back, adds any weapons the switcher
 * lacks, then selects the stored weapon index.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CharacterData {

    public Meter HP;
    public Meter Energy;
    public int Money;
    public int CurrentWeapon;
    public List<StatusEffect> StatusEffects = new List<StatusEffect>();
    public List<ItemInstance> ItemList = new List<ItemInstance>();
    public int[] Ammo = new int[1];
    private List<GunData> WeaponList = new List<GunData>();

    public void Record(Character c)
    {
        HP = c.HP;
        Energy = c.Energy;
        // The lists and the ammo array are assigned by reference, so the snapshot and the
        // character share the same objects rather than copies.
        StatusEffects = c.StatusEffects;

        Inventory i = c.gameObject.GetComponent<Inventory>();

        ItemList = i.ItemList;
        Ammo = i.Ammo;
        Money = i.Money;

        WeaponSwitcher w = c.gameObject.GetComponent<WeaponSwitcher>();
        CurrentWeapon = w.CurrentWeapon;
        WeaponList = w.WeaponList;
    }

    public void Apply(Character c)
    {
        c.HP = HP;
        c.Energy = Energy;
        c.StatusEffects = StatusEffects;


        Inventory i = c.gameObject.GetComponent<Inventory>();

        i.ItemList = ItemList;
        i.Ammo = Ammo;
        i.Money = Money;

        WeaponSwitcher w =   c.gameObject.GetComponent<WeaponSwitcher>();
        // Weapons the switcher does not hold yet are added to it; a carried player already holds
        // its own.
        foreach (var g in WeaponList.FindAll(x => !w.WeaponList.Contains(x)))
        {
            w.AddWeapon(g);
            Debug.Log("Adding weapon "+g);
        }
        // This runs after the additions so the stored index is applied against the completed
        // weapon list.
        w.SwitchWeapons(CurrentWeapon);
        w.WeaponsSetup = true;
    }
}
