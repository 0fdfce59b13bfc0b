using UnityEngine;

public class rumbleOnTimer : MonoBehaviour {
    public float seconds = 1.0f;
    public float amount = 3.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        seconds -= Time.deltaTime;
        if (seconds <= 0)
        {
            Camera.main.SendMessage("rumble", amount);
            // Only this component is destroyed, so the rumble fires once and the object remains.
            Destroy(this);
        }
	}
}
