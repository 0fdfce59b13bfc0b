/*
 * Builds a hand that waits StartDelay, marks itself TRIGGERED, then repeats a charge at the target
 * lasting ChargeTime followed by a pause of PauseTime.
 */
using UnityEngine;

public class BossHand : AIController
{
    public float ChargeTime = 1.0f;
    public float PauseTime = 3.0f;
    public float StartDelay = 1.0f;
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine TriggerManager = new Routine(RoutineType.SELECTOR);
        Routine TriggerSequenceDelay = new Routine(RoutineType.ITERATOR);
        Routine fistSlamRoutine = new Routine(RoutineType.ITERATOR);


        root.Add(TriggerManager);
        // Until State is TRIGGERED the ungated delay branch runs; after that, the slam branch
        // takes over.
        TriggerManager.Add(fistSlamRoutine, new ConditionTrigger(TriggerState.TRIGGERED));
        TriggerManager.Add(TriggerSequenceDelay);

        TriggerSequenceDelay.Add(new Timer(StartDelay));
        TriggerSequenceDelay.Add(new SetTriggeredState(TriggerState.TRIGGERED));

        fistSlamRoutine.Add(new Charge(target.transform, ChargeTime));
        fistSlamRoutine.Add(new Timer(PauseTime));
    }
}
