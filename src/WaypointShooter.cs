/*
 * Builds a patroller whose iterator paths to the next waypoint with the WaypointSystem on the same
 * GameObject. When PauseOnShoot is true, it then shoots forward and waits for the attack to end.
 */
using UnityEngine;
using Rewired;

public class WaypointShooter : AIController
{
    [Header("WaypointShooter")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5;
    public float Pause = 0.1f;
    public bool PauseOnShoot = true;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine ShootAndPause = new Routine(RoutineType.ITERATOR);
        root.Add(ShootAndPause);
        ShootAndPause.Add(new PathToNextWaypoint(this.gameObject.GetComponent<WaypointSystem>()));

        if (PauseOnShoot)
        {
            ShootAndPause.Add(new ShootForwardAction());
        }
        if (PauseOnShoot)
        {
            ShootAndPause.Add(new WaitUntilDoneAttacking());
        }
    }
}
