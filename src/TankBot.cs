/*
 * Builds a tank whose iterator shoots forward and waits for the attack. It then moves along
 * Vector2(0, -1) for 0.7 under CheckDistance(-1, BackUpDistance), or waits 0.2 seconds under
 * CheckDistance(BackUpDistance, -1). With the default of 20, both checks share the bound 20.
 */
using UnityEngine;
using Rewired;

public class TankBot : AIController
{
    [Header("TankBot")]
    public float ChargeTime = 3f;
    public float BackUpDistance = 20;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        State = TriggerState.UNTRIGGERED;

        Routine AttackIterator = new Routine(RoutineType.ITERATOR);
        root.Add(AttackIterator);

        AttackIterator.Add(new ShootForwardAction());
        AttackIterator.Add(new WaitUntilDoneAttacking());
        AttackIterator.Add(new MoveDirectionAction(new Vector2(0, -1), 0.7f), new CheckDistance(-1, BackUpDistance));
        AttackIterator.Add(new Timer(0.2f), new CheckDistance(BackUpDistance, -1));
    }
}
