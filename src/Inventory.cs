using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's bag: a limited number of item stacks, ammo per AMMOTYPE slot, and money.
/// </summary>
public class Inventory : MonoBehaviour {
	public List<ItemInstance> ItemList = new List<ItemInstance>();
	// One slot: PISTOL and COIN share index 0.
	public int[] Ammo = new int[1];
	public int Money;
	public int MaxItems = 12;

	public bool IsFull(){
		return ItemList.Count >= MaxItems;
	}

	/// <summary>
	/// Stackable items join an existing stack of the same item; anything else takes a new slot if one is free.
	/// </summary>
	public void AddItem(ItemBase item){
		if(item.CanStack){
			foreach(ItemInstance i in ItemList){
				if(i.Item == item){
					i.Count++;
					return;
				}
			}
		}
		if(IsFull()){
			Debug.Log("Inventory full, " + item.Name + " not added");
			return;
		}
		ItemList.Add(new ItemInstance{ Item = item, Count = 1 });
	}

	public void AddAmmo(AMMOTYPE type, int amount){
		if(type != AMMOTYPE.NONE)
			Ammo[(int)type] += amount;
	}

	// False, and nothing spent, when there is not enough.
	public bool UseAmmo(AMMOTYPE type, int amount){
		if(type == AMMOTYPE.NONE)
			return true;
		if(Ammo[(int)type] < amount)
			return false;
		Ammo[(int)type] -= amount;
		return true;
	}
}
