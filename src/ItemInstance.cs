/// <summary>
/// One stack of an item in the bag.
/// </summary>
[System.Serializable]
public class ItemInstance {
	public ItemBase Item;
	public int Count = 1;
}
