using UnityEngine;

/// <summary>
/// Holds no state, and Start and Update do nothing.
/// </summary>
public class ItemCursor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
