/*
 * Builds a turret whose iterator, guarded by CheckNotPastArea, turns toward the target with (2,
 * 60, false), shoots forward, waits for the attack and pauses 0.1 seconds. The target must be set
 * before building, since its transform is read here.
 */
using UnityEngine;
using Rewired;

public class StaticTurret : AIController
{
    [Header("StaticTurret")]
    public Transform ScrapeEffect;
    public AudioClip Jumpsfx;
    public float ChargeTime = 3f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine AttackIterator = new Routine(RoutineType.ITERATOR);
        root.Add(AttackIterator);
        AttackIterator.AddCondition(new CheckNotPastArea());
        AttackIterator.Add(new TurnTowards(this.target.transform, 2, 60, false));
        AttackIterator.Add(new ShootForwardAction());
        AttackIterator.Add(new WaitUntilDoneAttacking());
        AttackIterator.Add(new Timer(.1f));      
    }    
}
