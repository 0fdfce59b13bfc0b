/*
 * Serializable set of eight colors, either filled from hex strings or written in light and dark
 * pairs from ColorSet values. Hex parsing turns each two-digit channel into a 0 to 1 float through
 * a per-character lookup, with alpha fixed at 1.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class Palette {

    public Color[] list = new Color[8] {
        default(Color),
        default(Color),
        default(Color),
        default(Color),
        default(Color),
        default(Color),
        default(Color),
        default(Color)
    };

    public Palette()
    {

    }

    public Palette(string[] colors){
		// Strings past the eighth are ignored, and slots without a string keep default(Color).
		for (int i = 0; i < Mathf.Min(list.Length, colors.Length); i++){
			list [i] = HexToRGB (colors[i]);
		}
	}

    /// <summary>
    /// Each ColorSet fills one light and dark pair: index 2 writes slots 4 and 5, so the index must
    /// be 0 to 3.
    /// </summary>
    public void setColor(int index, ColorSet col){
		Debug.Log ("setting color in costume piece");
		list [index * 2] = col.light;
		list [index * 2 + 1] = col.dark;
	}

    static Dictionary<string, int> _hexDictionary;

	/// <summary>
	/// Characters other than 0-9, a-f and A-F convert to 0.
	/// </summary>
	private int HexToInt(char hexChar){

		switch (hexChar + string.Empty) {

		case "0":
			return 0;

		case "1":
			return 1;

		case "2":
			return 2;

		case "3":
			return 3;

		case "4":
			return 4;

		case "5":
			return 5;

		case "6":
			return 6;

		case "7":
			return 7;

		case "8":
			return 8;

		case "9":
			return 9;

		case "A":
		case "a":
			return 10;

		case "B":
		case "b":
			return 11;

		case "C":
		case "c":
			return 12;

		case "D":
		case "d":
			return 13;

		case "E":
		case "e":
			return 14;

		case "F":
		case "f":
			return 15;

		}

		return 0;
	}

	private Color HexToRGB(string color){
		// Expects six digits RRGGBB with no leading '#': "FF8000" gives r 1, g 128/255 and b 0.
		float r = (float)(HexToInt (color [1]) + HexToInt (color [0]) * 16) / 255;
		float g = (float)(HexToInt (color [3]) + HexToInt (color [2]) * 16) / 255;
		float b = (float)(HexToInt (color [5]) + HexToInt (color [4]) * 16) / 255;

        Color c = new Color();
        c.r = r;
        c.g = g;
        c.b = b;
        c.a = 1f;

        return c;
	}
}
