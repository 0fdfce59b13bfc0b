using UnityEngine;

/// <summary>
/// Turns Rewired player 0's pad into Character calls: the move axes walk along world x/z (the
/// cameras look down +z) and turn the character toward the movement, "Jump" jumps (higher while
/// held), "Dash" dashes along the move input (facing when there is none) and "Interact" uses the
/// object in reach.
/// </summary>
public class PlayerControl : MonoBehaviour
{
	public string Horizontal = "Move Horizontal";
	public string Vertical = "Move Vertical";
	public string JumpButton = "Jump";
	public string DashButton = "Dash";
	public string InteractButton = "Interact";
	private Rewired.Player p;
	private Character character;

	void Awake()
	{
		p = Rewired.ReInput.players.GetPlayer(0);
	}

	void Start()
	{
		character = GetComponent<Character>();
	}

	void Update()
	{
		if (GameManager.Paused() || !character.enabled)
			return;
		Vector3 move = Vector3.ClampMagnitude(new Vector3(p.GetAxis(Horizontal), 0, p.GetAxis(Vertical)), 1);
		if (character.CanAct())
		{
			// A dash starts before any turn: a turn since the last frame would bend the dash.
			if (p.GetButtonDown(DashButton))
				character.StartDash(move);
			else if (move.magnitude > 0)
			{
				character.AddForce(move);
				character.LookInDirection(move);
			}
			if (p.GetButtonDown(JumpButton))
				character.StartJump();
			else if (p.GetButton(JumpButton))
				character.HoldJump();
			else
				character.JumpForceTimer = 0;
		}
		if (p.GetButtonDown(InteractButton))
			character.Interact();
	}
}
