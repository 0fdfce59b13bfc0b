/*
 * Holds one shared static array with 100 ItemBase slots, all null at start.
 */
using UnityEngine;
using System.Collections;

public static class GameItems {

	public static ItemBase[] IList = new ItemBase[100];

}
