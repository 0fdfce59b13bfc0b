/*
 * Builds a stationary shooter whose one iterator waits Pause seconds (0.1 by default), shoots
 * forward and waits for the attack to finish. Pause is read once, when the tree is built.
 */
using UnityEngine;
using Rewired;

public class StaticShooter : AIController
{
    [Header("StaticShooter")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5;
    public float Pause = 0.1f;
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        
        Routine ShootAndPause = new Routine(RoutineType.ITERATOR);
        root.Add(ShootAndPause);

        ShootAndPause.Add(new Timer(Pause));
        ShootAndPause.Add(new ShootForwardAction());
        ShootAndPause.Add(new WaitUntilDoneAttacking());
    }
}
