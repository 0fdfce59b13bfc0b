using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An item definition: name, icon, whether it stacks in the bag, and the effects it applies when used.
/// </summary>
[System.Serializable]
public class ItemBase {
	public string Name;
	public int ItemID;
	public ItemType Type;
	public Sprite Icon;
	public bool CanStack;
	public List<ItemProperty> Properties = new List<ItemProperty>();

	// One line per property, skipping those with nothing to say.
	public string GenerateDescription(){
		string desc = string.Empty;
		foreach(ItemProperty p in Properties){
			string line = p.GetDescription();
			if(line != string.Empty)
				desc += (desc == string.Empty ? "" : "\n") + line;
		}
		return desc;
	}
}
