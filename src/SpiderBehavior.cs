/*
 * Builds a jumping spider with two branches keyed on trigger state. While UNTRIGGERED, a parallel
 * sets the state to TRIGGERING once the target is in line of sight. While TRIGGERED, a sequence
 * that also needs line of sight turns, chases while turning, stops, turns again, plays the jump
 * telegraph and jump animations, and charges the target.
 */
using UnityEngine;
using Rewired;

public class SpiderBehavior : AIController
{
    [Header("SpiderBehavior")]
    public int MaxDistance = 70;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine TriggerActionContainer = new Routine(RoutineType.PARALELL);//Start to chase after some delay.
        root.Add(TriggerActionContainer, new ConditionTrigger(TriggerState.UNTRIGGERED));
        // This sets TRIGGERING, not TRIGGERED. No node in this tree sets TRIGGERED, which the
        // attack branch requires.
        TriggerActionContainer.Add(new SetTriggeredState(TriggerState.TRIGGERING), new CheckLineOfSight());

        Routine AttackActionContainer = new Routine(RoutineType.SEQUENCE);
        root.Add(AttackActionContainer, new ConditionTrigger(TriggerState.TRIGGERED));

        AttackActionContainer.AddCondition(new CheckLineOfSight());

            AttackActionContainer.Add(new TurnTowards(this.target.transform, .5f, 360));
            AttackActionContainer.Add(new Chase(this.target.transform, 2, .3f)
                .AddParallelAction(new TurnTowards(this.target.transform, .25f, 360)));
            AttackActionContainer.Add(new WaitUntilStopped());
            AttackActionContainer.Add(new TurnTowards(this.target.transform, .25f, 360));
            AttackActionContainer.Add(new SetAnimation(.5f, "JumpTelegraph"));
            AttackActionContainer.Add(new SetAnimation(.1f, "Jump"));
            AttackActionContainer.Add(new Charge(this.target.transform, .5f, 2));
            AttackActionContainer.Add(new WaitUntilStopped());
    }
}
