using UnityEngine;

public class TestModeObject : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // The whole object is removed at startup unless test mode is on.
        if (!GameManager.TestMode)
            Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
