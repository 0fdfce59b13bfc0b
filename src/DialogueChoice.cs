/// <summary>
/// One entry of a choice menu and the link it follows.
/// </summary>
public class DialogueChoice {
	public string text;
	public DialogueNext next;
}
