using UnityEngine;

/// <summary>
/// Brings a map monster into the player's room: it appears at the side it comes from, half a room from the player
/// (north is +z, east is +x), facing in, with the spawn effect at the same place.
/// </summary>
public class SpawnManager : MonoBehaviour {
	public static SpawnManager instance;
	public float RoomSize = 20;

	void Awake() {
		instance = this;
	}

	public void Spawn(Transform obj, Transform effect, CARDINALDIRECTIONS side) {
		Vector3 dir = Vector3.left;
		if (side == CARDINALDIRECTIONS.NORTH) dir = Vector3.forward;
		if (side == CARDINALDIRECTIONS.SOUTH) dir = Vector3.back;
		if (side == CARDINALDIRECTIONS.EAST) dir = Vector3.right;
		Vector3 pos = Player.instance.position + dir * (RoomSize / 2);
		Debug.Log("Spawning " + obj.name + " from " + side);
		if (effect != null) {
			Instantiate(effect, pos, Quaternion.identity);
		}
		Instantiate(obj, pos, Quaternion.LookRotation(-dir));
	}
}
