/*
 * Builds an enemy that acts only while it sees the target within MaxDistance. It turns, chases
 * while turning, stops and turns again, then telegraphs a jump with ChargeSound and charges for
 * 0.25 at speed 3.
 */
using UnityEngine;

public class ChargeAtPlayer : AIController
{

    public AudioClip ChargeSound;
    public int MaxDistance = 70;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine Charge = new Routine(RoutineType.SEQUENCE);




        root.Add(Charge);
        Charge.AddCondition(new CheckLineOfSight());
        Charge.AddCondition(new CheckDistance(-1, MaxDistance));

        Charge.Add(new TurnTowards(target.transform, 0.5f, 360.0f));
        // The turn is attached as a parallel action so that facing keeps updating during the
        // chase.
        Charge.Add(new Chase(target.transform, 2, 0.3f).AddParallelAction(new TurnTowards(target.transform, 0.25f, 360.0f)));
        Charge.Add(new WaitUntilStopped());
        Charge.Add(new TurnTowards(target.transform, 0.25f, 360.0f));
        Charge.Add(new SetAnimation(0.5f, "JumpTelegraph"));
        Charge.Add(new SetAnimation(0.1f, "Jump").AddSoundEffect(ChargeSound));
        Charge.Add(new Charge(target.transform, 0.25f, 3f));
        
        
        Charge.Add(new WaitUntilStopped());
    }
}
