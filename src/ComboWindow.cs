/// <summary>
/// Chains to NextAttack when InputButton is pressed while the attack's ComboTimer is inside the window.
/// </summary>
[System.Serializable]
public class ComboWindow {
	public float WindowStart;
	public float WindowEnd;
	public string InputButton;
	public AttackInfo NextAttack;
}
