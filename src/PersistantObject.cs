using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gives an object a save identity (scene, name and start position) in LevelManager's records, which live for the
/// whole run, so that once destroyed it stays gone when the level is loaded again.
/// </summary>
public class PersistantObject : MonoBehaviour {
	private int ID;

	void Start() {
		if (CheckDestroyed()) {
			Destroy(gameObject);
		}
	}

	public bool CheckDestroyed() {
		return LevelManager.GetDestroyed(GetID());
	}

	public void PersistantObjectDestruction() {
		Debug.Log("Persistant object destroyed " + name);
		LevelManager.SetDestroyed(GetID());
	}

	/// <summary>
	/// Taken on first use, so later moves of the object do not change it.
	/// </summary>
	public int GetID() {
		if (ID == 0) {
			ID = MakeID(transform);
		}
		return ID;
	}

	public static int MakeID(Transform t) {
		return (SceneManager.GetActiveScene().name + "/" + t.name + t.position).GetHashCode();
	}
}
