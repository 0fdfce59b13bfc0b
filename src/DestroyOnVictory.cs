using UnityEngine;

public class DestroyOnVictory : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removed as soon as the victory timer becomes positive.
		if(GameManager.VictoryTimer > 0f){
			Destroy(gameObject);
		}
	}
}
