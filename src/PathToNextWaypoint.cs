using UnityEngine;

/// <summary>
/// Walks to the next waypoint (wrapping around) and succeeds on arrival. The positions are read when
/// running, since WaypointSystem fills them in its Start.
/// </summary>
public class PathToNextWaypoint : Action {
    public WaypointSystem waypoints;
    public int next;
    public float ArriveDistance = 1;
    public PathToNextWaypoint(WaypointSystem waypoints) {
        this.waypoints = waypoints;
    }
    protected override AIResult Run() {
        if(waypoints == null || waypoints.WaypointPositions == null || waypoints.WaypointPositions.Count == 0) {
            return AIResult.FAILURE;
        }
        next %= waypoints.WaypointPositions.Count;
        Vector3 d = waypoints.WaypointPositions[next] - controller.transform.position;
        d.y = 0;
        if(d.magnitude < ArriveDistance) {
            Debug.Log("Reached waypoint " + next);
            next++;
            return AIResult.SUCCESS;
        }
        controller.gameObject.SendMessage("AddForce", d.normalized);
        controller.transform.LookAt(controller.transform.position + d);
        return AIResult.INPROGRESS;
    }
}
