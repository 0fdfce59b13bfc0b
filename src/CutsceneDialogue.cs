using UnityEngine;

/// <summary>
/// One spoken line of a shot; a null Image keeps the portrait already shown.
/// </summary>
[System.Serializable]
public class CutsceneDialogue {
	public string Name = string.Empty;
	public string Text = string.Empty;
	public Sprite Image;
}
