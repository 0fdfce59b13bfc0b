/*
 * Turns this object's Renderer on or off, hiding it without deactivating the object.
 */
using UnityEngine;

public class transparencyManager : MonoBehaviour {
    public void makeVisible()
    {
        gameObject.GetComponent<Renderer>().enabled = true;
    }
    public void makeInvisible() {
        gameObject.GetComponent<Renderer>().enabled = false;
    }
}
