/*
 * Builds a trigger-once strafer: state starts UNTRIGGERED, and line of sight sets it TRIGGERED.
 * That opens a parallel that turns toward the player alongside an iterator. The iterator runs the
 * chase, back-up or strafe selector twice, then waits to stop, pauses half a second, shoots at the
 * target and waits for the attack to end.
 */
using UnityEngine;
using Rewired;

public class Strafer : AIController
{
    [Header("StraferBehavior")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5; //If the player is backing up like in the old... crap... game.
    public float MovementTime = 0.7f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        State = TriggerState.UNTRIGGERED;

        Routine TriggerOrAcquireTargetContainer = new Routine(RoutineType.SELECTOR);
        root.Add(TriggerOrAcquireTargetContainer);

        Routine HideAndShootParalell = new Routine(RoutineType.PARALELL);
        Routine HideAndShootIterator = new Routine(RoutineType.ITERATOR);

        Routine ChaseOrBackUpOrStrafeSelector = new Routine(RoutineType.SELECTOR);


        //Self-triggered routine
        TriggerOrAcquireTargetContainer.Add(HideAndShootParalell, new ConditionTrigger(TriggerState.TRIGGERED));
        TriggerOrAcquireTargetContainer.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        HideAndShootParalell.Add(HideAndShootIterator);
        HideAndShootParalell.Add(new TurnTowards(Player.instance, 0.5f, 300));

        HideAndShootIterator.Add(ChaseOrBackUpOrStrafeSelector);
        // The same selector object is added twice, so both movement steps share its three branches
        // and their conditions.
        HideAndShootIterator.Add(ChaseOrBackUpOrStrafeSelector);

        // With defaults, Chase is guarded by (25, -1), and BackUp by (-1, 5) plus
        // TimerCondition(2f). Strafe is the unguarded last child.
        ChaseOrBackUpOrStrafeSelector.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        ChaseOrBackUpOrStrafeSelector.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2f));
        ChaseOrBackUpOrStrafeSelector.Add(new Strafe(Player.instance, MovementTime));

        HideAndShootIterator.Add(new WaitUntilStopped());
        HideAndShootIterator.Add(new Timer(0.5f));
        HideAndShootIterator.Add(new ShootAtTarget());
        HideAndShootIterator.Add(new WaitUntilDoneAttacking());
    }
}
