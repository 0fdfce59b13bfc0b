using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop panel made by CameraBase.CreateShop: lists Items with their Prices and sells them for the customer's Money.
/// Buy and Close are button events; Close ends the shop.
/// </summary>
public class ShopScreen : MonoBehaviour {
	public ItemBase[] Items = new ItemBase[0];
	public int[] Prices = new int[0];
	public Text ItemText;
	public Inventory customer;

	public void SetCharacter(Inventory inventory) {
		customer = inventory;
		if (ItemText != null) {
			string text = string.Empty;
			for (int i = 0; i < Items.Length; i++) {
				text += Items[i].Name + " - " + Prices[i] + "\n";
			}
			ItemText.text = text;
		}
	}

	public void Buy(int index) {
		if (customer.Money >= Prices[index] && !customer.IsFull()) {
			customer.Money -= Prices[index];
			customer.AddItem(Items[index]);
			Debug.Log("Bought " + Items[index].Name);
		}
	}

	public void Close() {
		GameManager.InShop = false;
		Destroy(gameObject);
	}
}
