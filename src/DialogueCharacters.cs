/*
 * Holds two resource folder names; GetCharacter returns null for every id.
 */
using UnityEngine;

class DialogueCharacters
{
	string DialoguePortraitPath = "Portraits";
	string DialogueSfxPath = "DialogueSounds";
	
	public static DialogueCharacterInfo GetCharacter(CharacterID id)
	{
		return null;
	}
}
