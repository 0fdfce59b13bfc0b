/*
 * Trigger that sends the player to another room. On contact with a Player-tagged collider, it
 * deactivates the player, writes the target room and door index into GameManager, records the
 * player's Character data, keeps the player object across the load and calls GoToLevel.
 */
using UnityEngine;

public class RoomPortal : MonoBehaviour
{
    public int Index;
    public string TargetRoom;
    public int TargetDoorIndex;
    public Transform TargetLocation;
    void Start()
    {
        tag = "Door";
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("door colliding with player");
            // The deactivated player object is also passed to DontDestroyOnLoad below, so it
            // persists through the room load.
            other.gameObject.SetActive(false);
            GameManager.TargetRoom = TargetRoom;
            GameManager.TargetDoorIndex = TargetDoorIndex; 
            GameManager.CheckpointActive = false;
            GameManager.PortalUsed = true;
            GameManager.PlayerData.Record(other.GetComponent<Character>());
            DontDestroyOnLoad(other.gameObject);
            GameManager.GoToLevel(TargetRoom);
        }
    }
}
