/*
 * Builds a test tree with one sequence whose single child is Wobble(1f), guarded by a CheckInCone
 * condition that receives TargetLayers and true. TargetLayers is read once, when the tree is
 * built.
 */
using UnityEngine;
using Rewired;

public class SensesTest : AIController
{
    [Header("SensesTest")]
    public LayerMask TargetLayers;
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        
        Routine SearchRoutine = new Routine(RoutineType.SEQUENCE);
        root.Add(SearchRoutine);

        Routine SearchIfLostOrSee = new Routine(RoutineType.SELECTOR);
        SearchRoutine.Add(new Wobble(1f), new CheckInCone(this.TargetLayers, true));        
    }
}
