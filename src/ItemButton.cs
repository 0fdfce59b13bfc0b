/*
 * Shows one inventory slot. Each frame it reads the item at its index, showing the icon and stack
 * count or disabling the button when the slot is empty. SendInfo and Select report the index to
 * the parent InventoryScreen, and SendInfo also reports it to the menu navigation and sends the
 * item's description to the info panel. SetInventory is reached by InventoryScreen's broadcast.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ItemButton : MonoBehaviour {
    int index;
    Transform infoPanel;
    Transform Menu;
    public Inventory inventory;
    public Image Icon;
    public Text Count;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Menu and Nav are found here each frame, so SendInfo and Select rely on Update having run
        // at least once.
        Menu = GetComponentInParent<InventoryScreen>().transform;
        Nav = GetComponentInParent<MenuNavigation>();
        if (index < inventory.ItemList.Count && inventory.ItemList[index] != null) {
            ItemInstance i = inventory.ItemList[index];
            Icon.sprite = i.Item.Icon;
            GetComponent<Button>().interactable = true;
            Icon.enabled = true;
            if (i.Item.CanStack) {
                // Only stackable items show a count.
                Count.text = "" + i.Count;
            } else {
                Count.text = "";
            }
            if (i.Item.Icon != null) {
                Icon.sprite = i.Item.Icon;
            }
        } else {
            GetComponentInChildren<Text>().text = "";
            GetComponent<Button>().interactable = false;
            Icon.enabled = false;
            Count.text = "";
        }
	}
    public MenuNavigation Nav;
    public void SendInfo() {
        if (inventory.ItemList.Count > index && inventory.ItemList[index] != null) {
            infoPanel.BroadcastMessage("SetText", inventory.ItemList[index].Item.GenerateDescription());
        }
        Menu.gameObject.SendMessage("SetCurrent", index);
        Nav.SetCurrent(index);
    }
    public void Select() {
        
        transform.parent.SendMessage("SetCurrent", index);
        Menu.gameObject.SendMessage("SetCurrent", index);
    }
    public void SetInventory(Inventory i) {
        inventory = i;
    }
    public void SetIndex(int i) {
        index = i;
    }
    public void SetInfoPanel(Transform p) {
        infoPanel = p;
    }
}
