/*
 * Serializable item effect made of a type, a numeric value and a duration, plus a builder for
 * player-facing text. The text is chosen by the type and the sign or size of the value.
 */
using UnityEngine;

[System.Serializable]
public struct ItemProperty {

	public ItemPropertyType Type;
	public float Value;
	public float Duration;

	public ItemProperty(ItemPropertyType type, float val){
		Type = type;
		Value = val;
		Duration = -1;
	}

	public ItemProperty(ItemPropertyType type, float val, float Duration){
		Type = type;
		Value = val;
		this.Duration = Duration;
	}

	/// <summary>
	/// Returns empty text for a zero value, a DAMAGE_MULT of exactly 1, a non-positive SPEED,
	/// HALLUCINATIONS or IMPROVED_FALL value, and any type not listed.
	/// </summary>
	public string GetDescription(){
		switch (Type) {

		case ItemPropertyType.HEALTH:
			if (Value > 0)
				return "Increase health by " + Value;
			else if (Value < 0)
				return "Decrease health by " + Mathf.Abs (Value);
			break;
		case ItemPropertyType.ENERGY:
			if (Value > 0)
				return "Increase Energy by " + Value;
			else if (Value < 0)
				return "Decrease Energy by " + Mathf.Abs (Value);
			break;
		case ItemPropertyType.DAMAGE_MULT:
			// Multipliers below 1 are shown as their reciprocal, so 0.5 reads "Toughness x2".
			if (Value < 1)
				return "Toughness x" + 1 / Value;
			else if (Value > 1)
				return "Vulnerability x" + Value;
			break;
		case ItemPropertyType.SPEED:
			if (Value > 0)
				return "Speed Mult: x" + Value;
			break;
		case ItemPropertyType.HALLUCINATIONS:
			if (Value > 0)
				return "Hallucinations..." + Value;
			break;
		case ItemPropertyType.IMPROVED_FALL:
			if (Value > 0)
				return "Increase Fall Distance x" + Value;
			break;

		}

		return string.Empty;
	}
}
