/*
 * Toggles an object by the global hallucination state. Once the manager's level reaches this
 * object's threshold, and the object is outside the mysterious place or allowed there, its visual
 * child and behaviours turn on; otherwise they turn off.
 */
using UnityEngine;

public class HallucinationObject : MonoBehaviour {

    public Transform VisualObject;
    public bool ActiveInMysteriousPlace = false;
    public int HallucinationLevel = 1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (HallucinationManager.HallucinationLevel >= HallucinationLevel && ((ActiveInMysteriousPlace) || (!HallucinationManager.InMysteriousPlace)))
        {
            if (VisualObject != null)
                VisualObject.gameObject.SetActive(true);

            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
                m.enabled = true;
        }
        else
        {
            MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();

            if (VisualObject != null)
                VisualObject.gameObject.SetActive(false);

            foreach (MonoBehaviour m in behaviours)
                if (m != this)
                m.enabled = false;
        }
    }
}
