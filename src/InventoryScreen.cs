/*
 * Runs the inventory panel. At start it registers itself with GameUIController, broadcasts the
 * player's Character and Inventory to its children, and then hides itself. While enabled it keeps
 * the cursor free and time frozen, and the select button opens the use panel for the current item.
 * UseItem and TrashItem take one from that stack, remove the entry at the last one, and then go
 * back.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;
public class InventoryScreen : MonoBehaviour {
    Character character;
    Inventory inventory;
    public int CurrentItemIndex;
    public MenuNavigation ItemUsePanel;
    public MenuNavigation ItemSelectPanel;
    Rewired.Player p;
    public string SelectButton = "Interact";
    bool IsRewired;
    // Use this for initialization
    void Start () {
        GameUIController.instance.InventoryPanelObject = gameObject;
        character = Player.instance.GetComponent<Character>();
        inventory = Player.instance.GetComponent<Inventory>();
        BroadcastMessage("SetPlayer", character);
        BroadcastMessage("SetInventory", inventory);
        // Deactivated after the broadcasts so the children receive them first; OnEnable then
        // resets to the select panel on each later opening.
        gameObject.SetActive(false);
        // p is only assigned when Rewired is ready; otherwise Update takes it once Rewired is.
        if (ReInput.isReady) {
            IsRewired = true;
        }
        if (IsRewired) {
            p = ReInput.players.GetPlayer(0);
        }
    }
    private void OnEnable() {
        ItemUsePanel.Manager.SetPanel(ItemSelectPanel);
    }

    // Update is called once per frame
    void Update () {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Reasserted every frame while open, since closing the panel through GameUIController sets
        // the time scale back to 1.
        Time.timeScale = 0;
        GameManager.InMenu = true;
        if (p == null && ReInput.isReady) {
            p = ReInput.players.GetPlayer(0);
        }
        if (p != null && p.GetButtonDown(SelectButton)) {
            // Only an index that points at an existing item opens the use panel.
            if (inventory.ItemList.Count > CurrentItemIndex) {
                Debug.Log("ItemList Count" + inventory.ItemList.Count);
                ItemUsePanel.Manager.SetPanel(ItemUsePanel);
                ItemUsePanel.SetCurrent(1);
            }
        }
    }

    public void SetCurrent(int current) {
        CurrentItemIndex = current;
    }
    public void UseItem() {
        ItemInstance i = inventory.ItemList[CurrentItemIndex];
        character.ApplyItem(i.Item);
        // A stack of 3 becomes 2, while a stack of 1 is removed from the list.
        if(i.Count > 1) {
            i.Count--;
        }else {
            inventory.ItemList.Remove(i);
        }
        ItemUsePanel.OnBack();
    }
    public void TrashItem() {
        ItemInstance i = inventory.ItemList[CurrentItemIndex];
        if (i.Count > 1) {
            i.Count--;
        } else {
            inventory.ItemList.Remove(i);
        }
        ItemUsePanel.OnBack();
    }
}
