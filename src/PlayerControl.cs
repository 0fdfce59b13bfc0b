using UnityEngine;

/// <summary>
/// Turns Rewired player 0's pad into Character calls: the move axes walk along world x/z (the
/// cameras look down +z) and turn the character toward the movement, "Dash" dashes along the move
/// input (facing when there is none) and "Interact" uses the object in reach.
/// </summary>
public class PlayerControl : MonoBehaviour
{
	public string Horizontal = "Move Horizontal";
	public string Vertical = "Move Vertical";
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
		if (GameManager.Paused())
			return;
		Vector3 move = Vector3.ClampMagnitude(new Vector3(p.GetAxis(Horizontal), 0, p.GetAxis(Vertical)), 1);
		if (character.CanAct())
		{
			if (move.magnitude > 0)
			{
				character.AddForce(move);
				character.LookInDirection(move);
			}
			if (p.GetButtonDown(DashButton))
				character.StartDash(move);
		}
		if (p.GetButtonDown(InteractButton))
			character.Interact();
	}
}
