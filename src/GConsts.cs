/*
 * Holds one mutable static float, PixelSnap, starting at -1, readable and writable from anywhere.
 */
using UnityEngine;

public static class GConsts {

	public static float PixelSnap = -1;

}
