/*
 * Door that unlocks when the interacting character holds at least keyCount keys in slot KeyIndex.
 * It can spend those keys, then disables its collider, plays OpenAnimation and OpenSound, and
 * marks itself open in persistent state. Start replays the open animation for doors already marked
 * open. Update sets the hover text each frame from the main player's keys.
 */
using UnityEngine;

public class KeyDoor : InteractiveObject
{
    public int keyCount = 0;
    public int KeyIndex = 0;
    public bool ConsumeKeys = false;
    public string OpenAnimation;
    public AudioClip OpenSound;
    public override void Start()
    {
        base.Start();
        if (GetPersistantOjbect() == PersistantState.TRUE)
        {
            GetComponent<Collider>().enabled = false;
            GetComponentInChildren<Animator>().Play(OpenAnimation);
        }
    }

    public override void OnInteract(Character character)
    {
        base.OnInteract(character);
        Debug.Log("interact character");
        // A keyCount of 0 opens for anyone; with 3 required and 5 held, ConsumeKeys leaves 2.
        if (character.keys[KeyIndex] >= keyCount)
        {
            GetComponent<Collider>().enabled = false;
            GetComponentInChildren<Animator>().Play(OpenAnimation);
            GetComponent<AudioSource>().PlayOneShot(OpenSound);
            if (ConsumeKeys)
            {
                character.keys[KeyIndex] -= keyCount;
            }
            SetPersistantOjbect(true);
            GetComponentInChildren<Animator>().Play(OpenAnimation);
        }
    }

    public override void Update()
    {
        base.Update();
        // Reads Player.instance rather than any interacting character, so the prompt reflects the
        // main player's keys.
        if (Player.instance.GetComponent<Character>().keys[KeyIndex] >= keyCount)
        {
            hoverText = "Press E to Unlock";
        }
        else
        {
            hoverText = "Locked";
        }

    }
}
