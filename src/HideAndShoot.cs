/*
 * Builds a trigger-once hiding turret: state starts UNTRIGGERED, and a line-of-sight check sets it
 * TRIGGERED. The TRIGGERED branch is an iterator that plays HideAnimation, stays invulnerable
 * through a HideTime timer, plays EmergeAnimation, shoots at the target, waits for the attack to
 * finish and pauses half a second.
 */
using UnityEngine;
using Rewired;

public class HideAndShoot : AIController
{
    [Header("HideAndShootBehavior")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5; //If the player is backing up like in the old... crap... game.
    public float MovementTime = 0.7f;
    public float HideTime = 1f;
    public string HideAnimation = "Close";
    public string EmergeAnimation = "Open";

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
        TriggerOrAcquireTargetContainer.Add(HideAndShootIterator, new ConditionTrigger(TriggerState.TRIGGERED));
        TriggerOrAcquireTargetContainer.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        HideAndShootIterator.Add(new SetAnimation(0.01f, HideAnimation));
        // Invulnerability is set after the 0.01-second hide animation and cleared before the
        // emerge animation, so it spans only the Timer(HideTime) step, one second with the
        // default.
        HideAndShootIterator.Add(new SetInvulnerability(true));
        HideAndShootIterator.Add(new Timer(HideTime));
        HideAndShootIterator.Add(new SetInvulnerability(false));

        HideAndShootIterator.Add(new SetAnimation(.3f, EmergeAnimation));

        HideAndShootIterator.Add(new ShootAtTarget());
        HideAndShootIterator.Add(new WaitUntilDoneAttacking());

        HideAndShootIterator.Add(new Timer(0.5f));
    }
}
