using UnityEngine;

public class DropOnDeath : MonoBehaviour {
	public SpawnTable Table;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Spawns at most one rolled drop, one unit along the object's up direction, so it does not
	/// appear inside the object.
	/// </summary>
	void Destruction(){
		Transform Object = Table.Roll();
		if(Object != null){
			Instantiate(Object, transform.position+transform.up, Quaternion.identity);
		}
	}
}
