/*
 * Opens a door once by disabling its collider and renderer and playing OpenIn, and stores that in
 * persistent state so Start reopens it when the scene loads again.
 */
using UnityEngine;

public class Door : InteractiveObject
{

    public override void Start()
    {
        base.Start();
        if (GetPersistantOjbect() == PersistantState.TRUE)
        {
            GetComponent<Collider>().enabled = false;
            GetComponent<Renderer>().enabled = false;
            GetComponentInChildren<Animator>().Play("OpenIn");
        }
    }
    public override void OnInteract()
    {
        base.OnInteract();
        GetComponent<Collider>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        GetComponentInChildren<Animator>().Play("OpenIn");
        SetPersistantOjbect(true);
    }
}
