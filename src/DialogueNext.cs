/// <summary>
/// A link to the node with ID next (-1 ends). With a flag set it is only taken when the flag is set, or unset if InvertFlag.
/// </summary>
[System.Serializable]
public class DialogueNext {
	public int next;
	public DialogueFlag flag;
	public bool InvertFlag;
}
