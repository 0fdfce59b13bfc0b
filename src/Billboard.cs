using UnityEngine;

public class Billboard : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns the forward axis to face the main camera every frame.
		transform.LookAt(Camera.main.transform.position);
	}
}
