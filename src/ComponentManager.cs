using UnityEngine;

/// <summary>
/// Turns on a set of behaviours and an optional collider when ActivateComponents is called; it
/// never turns them off again.
/// </summary>
public class ComponentManager : MonoBehaviour
{
    public MonoBehaviour[] ComponentsToActivate;
    public Collider collider;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void ActivateComponents()
    {
        foreach(MonoBehaviour mb in ComponentsToActivate)
        {
            mb.enabled = true;
        }
        // The collider may be left unassigned.
        if(collider != null)
        {
            collider.enabled = true;
        }
    }
}
