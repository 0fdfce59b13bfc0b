/*
 * A timed effect with a type and amount. The owner calls Update each frame; it counts Duration
 * down by frame time and returns true once it reaches zero. Reset restores Amount to the
 * constructor value.
 */
using UnityEngine;

public class StatusEffect {

	public EffectType type;
	public float Amount;
	public float Duration;
	public float DefaultValue;
	
	public StatusEffect(EffectType t, float amt, float dur)
	{
		type = t;
		Amount = amt;
		DefaultValue = amt;
		Duration = dur;
	}

	public bool Update()
	{
		Duration -= Time.deltaTime;
		if(Duration <=0)
		{
			return true;
		}
		return false;
	}

	public void Reset()
	{
		Amount = DefaultValue;
	}
	
	public string GenerateDescription()
	{
		string description = string.Empty;
		// Types not listed give only the duration line.
		switch(type)
		{
			case EffectType.SPEED_MULT:
			description ="Speed Multiplier: x"+Amount;			
			break;
			case EffectType.DAMAGE_MULT:
			description = "Damage Multiplier: x"+Amount;
			break;
			case EffectType.HALLUCINATION:
			description = "Hallucinations";
			break;
			case EffectType.POISON:
			description = "Poison";
			break;
			case EffectType.IMPROVED_FALL:
			description = "Improved Fall: x"+Amount;
			break;
		}
		description +="\n   Duration:" +GetDurationText();
		return description;
	}
	
	/// <summary>
	/// Builds minutes and whole seconds, e.g. 125.7 gives "2m5s" and 60 gives "1m"; under one
	/// second it returns an empty string.
	/// </summary>
	public string GetDurationText()
	{
		string text = string.Empty;
		if(Duration >= 60)
		{
			text +=Mathf.FloorToInt(Duration/60) + "m";
		}

		if(Mathf.FloorToInt(Duration) % 60 > 0)
		{
			text += Mathf.FloorToInt(Duration) % 60 + "s";
		}
		
		return text;
	}
}
