using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gives an object a save identity (scene, name and start position) in a LevelSaveData that lives for the whole run,
/// so that once destroyed it stays gone when the level is loaded again.
/// </summary>
public class PersistantObject : MonoBehaviour {
	public static LevelSaveData SaveData = new LevelSaveData();
	private int ID;

	void Start() {
		if (CheckDestroyed()) {
			Destroy(gameObject);
		}
	}

	public bool CheckDestroyed() {
		return SaveData.CheckDestroyed(GetID());
	}

	public void PersistantObjectDestruction() {
		Debug.Log("Persistant object destroyed " + name);
		GetData(GetID()).Destroyed = true;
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

	/// <summary>
	/// The record for this ID, added when there is none yet.
	/// </summary>
	public static ObjectSaveData GetData(int id) {
		ObjectSaveData o = SaveData.GetObjectData(id);
		if (o == null) {
			o = new ObjectSaveData();
			o.ObjectIndex = id;
			SaveData.Objects.Add(o);
		}
		return o;
	}
}
