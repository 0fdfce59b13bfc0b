/*
 * Builds a drone that rises into a band GoalHeight above its spawn height, moves along (0, -1) for
 * 20, then destroys itself.
 */
using UnityEngine;

public class DroneBehavior : AIController
{
    public AudioClip ChargeSound;
    public int MaxDistance = 70;
    public float GoalHeight = 20.0f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine DetermineState = new Routine(RoutineType.SEQUENCE);


        root.Add(DetermineState);
        // The band is fixed at build time from the spawn y: spawning at 5 with GoalHeight 20 gives
        // 25 to 26.
        DetermineState.Add(new MoveToHeight(transform.position.y + GoalHeight, transform.position.y + GoalHeight + 1.0f,1));
        DetermineState.Add(new MoveDirectionAction(new Vector2(0, -1), 20));
        DetermineState.Add(new DestroyAction());
        
    }
}
