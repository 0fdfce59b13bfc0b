using UnityEngine;

/// <summary>
/// Something the player can use. While a Character is in its trigger it offers itself every physics step;
/// its open/used state is kept in LevelManager's records through level reloads.
/// </summary>
public class InteractiveObject : MonoBehaviour {
	public string hoverText = string.Empty;
	private int ID;

	public virtual void Start() {
	}

	public virtual void Update() {
	}

	void OnTriggerEnter(Collider other) {
		OnTriggerStay(other);
	}

	void OnTriggerStay(Collider other) {
		Character c = other.GetComponentInParent<Character>();
		if (c != null) {
			c.OnInteractCollide(this);
		}
	}

	public virtual void OnInteract(Character character) {
		OnInteract();
	}

	public virtual void OnInteract() {
		Debug.Log("Interact " + name);
	}

	public PersistantState GetPersistantOjbect() {
		return (PersistantState)LevelManager.GetFlag(GetID(), 0);
	}

	public void SetPersistantOjbect(bool state) {
		LevelManager.SetFlag(GetID(), 0, state);
	}

	int GetID() {
		if (ID == 0) {
			ID = PersistantObject.MakeID(transform);
		}
		return ID;
	}
}
