/*
 * Builds a rolling wheel. Its iterator sends SetRotation with RotationSpeed, moves forward under
 * CheckHitWall(false), sends a zero rotation and plays Knock. It then spins the other way, moves
 * backward under the same check and plays Knock again.
 */
using UnityEngine;
using Rewired;

public class WheelBehavior : AIController
{
    [Header("WheelBehavior")]
    public float StrafeTime;
    public float RotationSpeed = 180;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine StrafeAndShootIterator = new Routine(RoutineType.ITERATOR);
        root.Add(StrafeAndShootIterator);
        StrafeAndShootIterator.Add(new SendMessageAction("SetRotation", new Vector3(RotationSpeed,0,0)));
        StrafeAndShootIterator.Add(new MoveDirectionAction(new Vector2(0, 1), -1), new CheckHitWall(false));
        StrafeAndShootIterator.Add(new SendMessageAction("SetRotation", new Vector3(0, 0, 0)));
        StrafeAndShootIterator.Add(new SetAnimation(0.2f, "Knock"));
        StrafeAndShootIterator.Add(new SendMessageAction("SetRotation", new Vector3(-RotationSpeed, 0, 0)));
        StrafeAndShootIterator.Add(new MoveDirectionAction(new Vector2(0, -1), -1), new CheckHitWall(false));
        StrafeAndShootIterator.Add(new SetAnimation(0.2f, "Knock"));
    }
}
