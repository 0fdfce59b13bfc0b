/*
 * Holds a value that increase and decrease keep between 0 and baseValue, with full and empty tests
 * and a ratio for drawing gauges.
 */
using UnityEngine;

/// <summary>
/// A gauge from 0 to baseValue (health, energy, ammo, timers). A new meter starts full.
/// </summary>
[System.Serializable]
public class Meter
{
	public float baseValue;
	public float currentValue;

	/// <summary>
	/// Leaves both values at 0, so such a meter reads as full and empty at once.
	/// </summary>
	public Meter()
	{
	}

	public Meter(float max)
	{
		baseValue = max;
		currentValue = max;
	}

	/// <summary>
	/// current is not clamped: Meter(10, 15) reads as full with ratio 1.5 until it is decreased.
	/// </summary>
	public Meter(float max, float current)
	{
		baseValue = max;
		currentValue = current;
	}

	public void increase(float amount)
	{
		currentValue = Mathf.Min(currentValue + amount, baseValue);
	}

	public void decrease(float amount)
	{
		currentValue = Mathf.Max(currentValue - amount, 0);
	}

	public bool full()
	{
		return currentValue >= baseValue;
	}

	public bool empty()
	{
		return currentValue <= 0;
	}

	public float getRatio()
	{
		// A zero base gives 0 instead of dividing by zero.
		if (baseValue == 0)
			return 0;
		return currentValue / baseValue;
	}

	public void setToMax()
	{
		currentValue = baseValue;
	}
}
