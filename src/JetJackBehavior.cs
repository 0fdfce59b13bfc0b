/*
 * Builds a jumping shooter whose iterator enables Jet, runs JetUpAction for JetTime with JetForce,
 * disables Jet, waits to land, then fires forward and waits for the attack to end.
 */
using UnityEngine;
using Rewired;

public class JetJackBehavior : AIController
{
    [Header("Jetjack")]
    public Transform Jet;   
    public float JetForce = 70;
    public float JetTime = 1f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        State = TriggerState.UNTRIGGERED;

        //Will parallelize everything if the parent routine is parallel (bad for shooting, but good for tacklebots).
        Routine IteratorRoutine = new Routine(RoutineType.ITERATOR);
        root.Add(IteratorRoutine);

        // The enable and disable steps bracket JetUpAction, so Jet is enabled only around the
        // lift.
        IteratorRoutine.Add(new ObjectEnableAction(Jet, true));
        IteratorRoutine.Add(new JetUpAction(JetTime, JetForce));
        IteratorRoutine.Add(new ObjectEnableAction(Jet, false));

        IteratorRoutine.Add(new WaitUntilLanded());
        IteratorRoutine.Add(new ShootForwardAction());
        IteratorRoutine.Add(new WaitUntilDoneAttacking());       
    }    
}
