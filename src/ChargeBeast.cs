/*
 * Builds an enemy that, while it has line of sight, plays a jump animation, turns to the target,
 * pauses 0.3, telegraphs a run, charges for ChargeTime and then waits until it stops.
 */
using UnityEngine;

public class ChargeBeast : AIController
{
    public float ChargeTime = 3.0f;
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine ChargeAction = new Routine(RoutineType.SEQUENCE);
        root.Add(ChargeAction);

        ChargeAction.AddCondition(new CheckLineOfSight());
        ChargeAction.Add(new SetAnimation(0.25f, "Jump"));
        ChargeAction.Add(new TurnTowards(target.transform, 0.5f, 360.0f));
        ChargeAction.Add(new Timer(0.3f));
        ChargeAction.Add(new SetAnimation(0.5f, "RunTelegraph"));
        ChargeAction.Add(new Charge(target.transform, ChargeTime));


        ChargeAction.Add(new WaitUntilStopped());
    }
}
