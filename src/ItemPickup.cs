/*
 * Pickup that adds ItemInfo to an interacting character's inventory when there is room, then
 * destroys itself after notifying any attached PersistantObject. Its hover text shows whether the
 * player's inventory is full.
 */
using UnityEngine;

public class ItemPickup : InteractiveObject
{
    public ItemBase ItemInfo;
    public Inventory i; 

    public override void Start()
    {
        base.Start();
        hoverText = "Pick Up " + ItemInfo.Name;
        // Cached from Player.instance and used only for the hover text; OnInteract checks the
        // interacting character's own Inventory instead.
        i = Player.instance.GetComponent<Inventory>();
    }

    public override void Update()
    {
        base.Update();
        if(i.IsFull() == true)
        {
            hoverText = "-Inventory Full-";
        }
        else
        {
            hoverText = "Pick Up " + ItemInfo.Name;
        }
    }

    public override void OnInteract(Character character)
    {
        base.OnInteract(character);

        Inventory i = character.GetComponent<Inventory>();
        // A full inventory leaves the pickup in place and does nothing.
        if (i.IsFull() == false)
        {
            character.GetComponent<Inventory>().AddItem(ItemInfo);
            
            if(GetComponent<PersistantObject>()!= null)
                this.GetComponent<PersistantObject>().PersistantObjectDestruction();
            Destroy(this.gameObject);
            
        }

    }
}
