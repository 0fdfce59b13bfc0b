using UnityEngine;

/// <summary>
/// Destroys its GameObject after time seconds.
/// </summary>
public class Temporary : MonoBehaviour {
	public float time;

	void Update(){
		time -= Time.deltaTime;
		if(time <= 0f)
			Destroy(gameObject);
	}
}
