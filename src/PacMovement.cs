/*
 * Builds a tree whose only added behavior is a single PacMove node, given Mathf.PI/2 radians,
 * inside a sequence.
 */
using UnityEngine;

public class PacMovement : AIController
{
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine StrafeAndShootIterator = new Routine(RoutineType.SEQUENCE);
        root.Add(StrafeAndShootIterator);
        
        StrafeAndShootIterator.Add(new PacMove(Mathf.PI/2));
    }
}
