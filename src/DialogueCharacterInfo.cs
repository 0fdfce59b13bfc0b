/// <summary>
/// Per-speaker dialogue info; DialogueCharacters.GetCharacter returns none yet.
/// </summary>
[System.Serializable]
public class DialogueCharacterInfo {
}
