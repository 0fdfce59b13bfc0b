/// <summary>
/// Two display modes for dialogue: text or a choice list.
/// </summary>
public enum DialogueMode {
	TEXT,
	CHOICE
}
