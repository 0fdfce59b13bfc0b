using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the player's control components. DeactivateAll turns them off while something else drives
/// the player; once OutsideControl is cleared, the ones it turned off come back on.
/// </summary>
public class ControlSwitcher : MonoBehaviour
{
	public bool OutsideControl;
	private List<Behaviour> Deactivated = new List<Behaviour>();

	public void DeactivateAll()
	{
		foreach (Behaviour b in new Behaviour[] { GetComponent<PlayerControl>(), GetComponent<ShootForward>() })
		{
			if (b != null && b.enabled)
			{
				b.enabled = false;
				Deactivated.Add(b);
			}
		}
	}

	void Update()
	{
		if (!OutsideControl && Deactivated.Count > 0)
		{
			foreach (Behaviour b in Deactivated)
			{
				if (b != null)
					b.enabled = true;
			}
			Deactivated.Clear();
		}
	}
}
