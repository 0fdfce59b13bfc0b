/*
 * Builds a charging bot. While the target is in line of sight and within MaxDistance, an iterator
 * turns toward it, plays the telegraph and charges along Vector2(0, 1) for ChargeTime, guarded by
 * CheckHitWall(false). It then plays Break, waits to stop and shoots forward, and TurnAfterStop
 * adds turning steps around the stop.
 */
using UnityEngine;
using Rewired;

public class TempleBot : AIController
{
    public bool TurnAfterStop;
    public int MaxDistance = 120;
    public float TurnSpeed = 120;
    public float TurnTime = 1f;
    public float ChargeTime = 2f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine AttackIterator = new Routine(RoutineType.ITERATOR);
        root.Add(AttackIterator);

        AttackIterator.AddCondition(new CheckLineOfSight());
        // With the default MaxDistance of 120, this check is (-1, 120).
        AttackIterator.AddCondition(new CheckDistance(-1, MaxDistance));

        AttackIterator.Add(new SetAnimation(0.01f, "Turn"));
        AttackIterator.Add(new TurnTowards(this.target.transform, 0.5f, 360));
        AttackIterator.Add(new SetAnimation(0.5f, "ChargeTelegraph"));
        AttackIterator.Add(new SetAnimation(0.01f, "Charge"));
        AttackIterator.Add(new MoveDirectionAction(new Vector2(0, 1), ChargeTime), new CheckHitWall(false));
        AttackIterator.Add(new SetAnimation(0.5f, "Break"));
        // TurnAfterStop is read only while building, so changing it later leaves the built tree
        // unchanged.
        if (TurnAfterStop)
        {
            AttackIterator.Add(new SetAnimation(0.01f, "Turn"));
            AttackIterator.Add(new TurnTowards(target.transform, 0.5f, 270));
        }
        AttackIterator.Add(new WaitUntilStopped());        
        // The second turn uses TurnSpeed, 120 by default, where the first uses a fixed 270.
        if (TurnAfterStop)        
        {
            AttackIterator.Add(new SetAnimation(0.01f, "Turn"));
            AttackIterator.Add(new TurnTowards(this.target.transform, 0.5f, TurnSpeed));
        }
        AttackIterator.Add(new ShootForwardAction());
        AttackIterator.Add(new WaitUntilDoneAttacking());
    }    
}
