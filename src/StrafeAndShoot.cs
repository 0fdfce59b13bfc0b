/*
 * Builds a strafing shooter. While CheckNotPastArea holds, an iterator strafes relative to the
 * target for StrafeTime, stops, faces forward, shoots and waits. It then repeats those steps with
 * 0.5 instead of 1 as the third Strafe argument.
 */
using UnityEngine;
using Rewired;

public class StrafeAndShoot : AIController
{
    [Header("StrafeAndShootBehavior")]
    public float StrafeTime;

    public override void BuildBehaviorTree(Routine root)
    {

        base.BuildBehaviorTree(root);

        Routine StrafeAndShootIterator = new Routine(RoutineType.ITERATOR);
        root.Add(StrafeAndShootIterator, new CheckNotPastArea());

        // StrafeTime has no initializer, so it is 0 unless set in the inspector.
        StrafeAndShootIterator.Add(new Strafe(this.target.transform, StrafeTime, 1, true));
        StrafeAndShootIterator.Add(new WaitUntilStopped());
        StrafeAndShootIterator.Add(new FaceForward());
        StrafeAndShootIterator.Add(new ShootForwardAction());
        StrafeAndShootIterator.Add(new WaitUntilDoneAttacking());

        StrafeAndShootIterator.Add(new Strafe(this.target.transform, StrafeTime, 0.5f, true));
        StrafeAndShootIterator.Add(new WaitUntilStopped());
        StrafeAndShootIterator.Add(new FaceForward());
        StrafeAndShootIterator.Add(new ShootForwardAction());
        StrafeAndShootIterator.Add(new WaitUntilDoneAttacking());
    }
}
