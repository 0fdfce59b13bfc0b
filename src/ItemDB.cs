using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item database by ID: list[ItemID].
/// </summary>
public class ItemDB : MonoBehaviour {
	public static ItemDB instance;
	public List<ItemBase> list = new List<ItemBase>();

	void Awake(){
		instance = this;
	}
}
