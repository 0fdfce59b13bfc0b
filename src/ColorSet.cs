using UnityEngine;

/// <summary>
/// A light and dark colour pair for one costume piece of a Palette.
/// </summary>
[System.Serializable]
public class ColorSet {
	public Color light;
	public Color dark;
}
