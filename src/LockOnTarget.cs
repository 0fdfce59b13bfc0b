using UnityEngine;

/// <summary>
/// Hard lock-on: pressing LockOnButton locks the target in front (Character.GetLockOnTarget) and
/// holds it while the button stays down. With no button named it never locks.
/// </summary>
public class LockOnTarget : MonoBehaviour
{
	public string LockOnButton = string.Empty;
	public bool targetting;
	public Transform currentTarget;
	private Rewired.Player p;

	void Awake()
	{
		p = Rewired.ReInput.players.GetPlayer(0);
	}

	void Update()
	{
		if (LockOnButton == string.Empty || !p.GetButton(LockOnButton))
		{
			currentTarget = null;
		}
		else if (p.GetButtonDown(LockOnButton))
		{
			Character c = GetComponent<Character>();
			c.GetLockOnTarget();
			currentTarget = c.currentTarget;
		}
		targetting = currentTarget != null;
	}
}
