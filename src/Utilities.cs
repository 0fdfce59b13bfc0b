using UnityEngine;

public static class Utilities {
	// -1 or 1 with equal chance.
	public static int RandomSign(){
		return Random.Range(0, 2) == 0 ? -1 : 1;
	}
}
