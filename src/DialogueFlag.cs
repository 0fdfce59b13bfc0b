/// <summary>
/// Story flags, used as indices into GameManager.flags (6 slots, NONE included).
/// </summary>
public enum DialogueFlag {
	NONE,
	FLAG_1,
	FLAG_2,
	FLAG_3,
	FLAG_4,
	FLAG_5
}
