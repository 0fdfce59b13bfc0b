/*
 * Builds a soldier's behavior tree under a line-of-sight check. A selector picks chase, back up or
 * strafe, and then stop-and-shoot steps run, gated on distance. Field values are passed into the
 * nodes once, when the tree is built.
 */
using UnityEngine;
using Rewired;

public class EnemySoldier : AIController
{
    [Header("EnemySoldier")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5; //If the player is backing up like in the old... crap... game.     

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        
        Routine IfLineOfSightChaseOrBackUpOrStrafe = new Routine(RoutineType.SEQUENCE);
        IfLineOfSightChaseOrBackUpOrStrafe.conditions.Add(new CheckLineOfSight());
        root.Add(IfLineOfSightChaseOrBackUpOrStrafe);


        Routine ChaseOrBackUpOrStrafeSelector = new Routine(RoutineType.SELECTOR);
        IfLineOfSightChaseOrBackUpOrStrafe.Add(ChaseOrBackUpOrStrafeSelector);

        // With defaults, Chase is checked with (25, -1), BackUp with (-1, 5), and the waiting and
        // shooting steps with (5, 25). The target must already be assigned, since its transform is
        // read here.
        ChaseOrBackUpOrStrafeSelector.Add(new Chase(this.target.transform, 1f), new CheckDistance(ComeCloserDistance, -1));
        ChaseOrBackUpOrStrafeSelector.Add(new BackUp(this.target.transform, 1f), new CheckDistance(-1, BackUpDistance));
        ChaseOrBackUpOrStrafeSelector.Add(new Strafe(this.target.transform, 1f));

        IfLineOfSightChaseOrBackUpOrStrafe.Add(new WaitUntilStopped(), new CheckDistance(BackUpDistance, ComeCloserDistance));
        IfLineOfSightChaseOrBackUpOrStrafe.Add(new ShootAtTarget(), new CheckDistance(BackUpDistance, ComeCloserDistance));
    }
}
