/// <summary>
/// The kind of a dialogue node, held in DialogueNode.Type.
/// </summary>
public enum DialogueType {
	TEXT,
	CHOICE,
	SHOP,
	END
}
