/// <summary>
/// Character identifiers; NONE is the only value defined.
/// </summary>
public enum CharacterID {
	NONE
}
