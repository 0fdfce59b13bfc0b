using UnityEngine;

/// <summary>
/// Moves through the positions of its WaypointSystem at Speed, looping, and gives that movement to
/// riders through GetCombinedMovement.
/// </summary>
public class MovingPlatform : ObjectBase
{
	public float Speed = 5;
	public int WaypointIndex;
	WaypointSystem path;

	public override void Start()
	{
		path = GetComponent<WaypointSystem>();
	}

	public override void ActionUpdate()
	{
		CurrentMovement = Vector3.zero;
		if (path == null || path.WaypointPositions == null || path.WaypointPositions.Count == 0)
			return;
		Vector3 direction = path.WaypointPositions[WaypointIndex] - transform.position;
		if (direction.magnitude <= Speed * Time.deltaTime)
		{
			CurrentMovement = direction;
			WaypointIndex = (WaypointIndex + 1) % path.WaypointPositions.Count;
		}
		else
		{
			CurrentMovement = direction.normalized * Speed * Time.deltaTime;
		}
		transform.position += CurrentMovement;
	}
}
