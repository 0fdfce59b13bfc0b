using UnityEngine;

/// <summary>
/// Forwards hits from a child collider to the owning object, which must handle a "TakeDamage"
/// message.
/// </summary>
public class DamageReciever : MonoBehaviour {
	public GameObject Owner;

	// Use this for initialization
	void Start () {
		if(Owner == null)
		{
			Owner = transform.parent.gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetOwner(Transform t)
	{
		Owner = t.gameObject;
	}

	public void TakeDamage(Damager source)
	{
		Owner.SendMessage("TakeDamage",source);
	}
}
