/*
 * Builds a bat whose tree branches on TriggerState. Within range it switches to TRIGGERING, drops
 * and rises for 0.7, waits until it stops and becomes TRIGGERED. It then strafes, telegraphs and
 * charges at the target while the target stays at lower z, and ends with a telegraphed
 * self-destruct.
 */
using UnityEngine;

public class BatBehavior : AIController
{
    public AudioClip ChargeSound;
    public int MaxDistance = 100;
    public float GoalHeight = 20.0f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine DetermineState = new Routine(RoutineType.SELECTOR);
        Routine Triggering = new Routine(RoutineType.SEQUENCE);
        Routine WaitUntilTriggered = new Routine(RoutineType.ITERATOR);
        Routine Chasing = new Routine(RoutineType.ITERATOR);
        

        root.Add(DetermineState);
        // Each branch is gated on one TriggerState value, and steps inside the branches move State
        // forward from UNTRIGGERED to TRIGGERING to TRIGGERED.
        DetermineState.Add(Triggering, new ConditionTrigger(TriggerState.UNTRIGGERED));
        DetermineState.Add(WaitUntilTriggered, new ConditionTrigger(TriggerState.TRIGGERING));
        DetermineState.Add(Chasing, new ConditionTrigger(TriggerState.TRIGGERED));



        // The only step here sets TRIGGERING, gated by CheckDistance with MaxDistance as its
        // second bound.
        Triggering.Add(new SetTriggeredState(TriggerState.TRIGGERING), new CheckDistance(-1, MaxDistance));

        WaitUntilTriggered.Add(new SetAnimation(0.01f, "Drop"));
        WaitUntilTriggered.Add(new MoveToRelativeHeight(3, 7, 0.5f), new TimerCondition(0.7f));
                WaitUntilTriggered.Add(new WaitUntilStopped());
                WaitUntilTriggered.Add(new SetTriggeredState(TriggerState.TRIGGERED));
        



        
        Chasing.Add(new Strafe(target.transform, 0.5f, 0.5f));
        WaitUntilTriggered.Add(new WaitUntilStopped());
        Chasing.Add(new SetAnimation(0.25f, "ChargeTelegraph"));
        Chasing.Add(new SetAnimation(0.01f, "Charge"));

        // The charge runs for 2 at speed 2 and is guarded by CheckNotPastArea, which passes only
        // while the target's z is below the bat's.
        Chasing.Add(new Charge3D(target.transform, 2, 2), new CheckNotPastArea());
        Chasing.Add(new WaitUntilStopped());

        Chasing.Add(new SetAnimation(0.2f, "ExplosionTelegraph"));
        Chasing.Add(new DestroyAction());
    }
}
