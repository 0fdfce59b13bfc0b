/*
 * Start copies each placed waypoint's position into WaypointPositions, destroys the marker objects
 * and empties Waypoints; WaypointPositions has no initializer here, so it must already hold a
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WaypointSystem : MonoBehaviour {
    public List<Transform> Waypoints = new List<Transform>();
    public List<Vector3> WaypointPositions;
    public Transform WaypointPrefab;
    public bool ShowPath = true;
// Use this for initialization
    void Start () {
        foreach(Transform t in Waypoints) {
            WaypointPositions.Add(t.position);
            Destroy(t.gameObject);
        }
        Waypoints = new List<Transform>();
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
