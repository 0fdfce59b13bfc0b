/*
 * Builds a side-to-side shooter from a selector with three branches. It chases when the target is
 * between ComeCloserDistance and ActiveDistance and in line of sight. It backs up when within
 * GetFurtherDistance. Between those two distances it runs a parallel that turns toward the target,
 * moves to a relative height between RelHeightMin and RelHeightMax, and strafes right then left,
 * shooting after each stop.
 */
using UnityEngine;
using Rewired;

public class SideToSideShooter : AIController
{
    [Header("SideToSideShooter")]
    public float StrafeTime;
    public float ComeCloserDistance = 50;
    public float GetFurtherDistance = 10;
    public float ActiveDistance = 200;

    public float RelHeightMin = 15;
    public float RelHeightMax = 30;

    public override void BuildBehaviorTree(Routine root)
    {

        base.BuildBehaviorTree(root);

        Routine ChaseOrBackUpOrStrafeSelector = new Routine(RoutineType.SELECTOR);
        root.Add(ChaseOrBackUpOrStrafeSelector);

        Routine ChaseOrBackUpOrStrafeOrShootParalell = new Routine(RoutineType.PARALELL);        
        // Defaults give Chase the range (50, 200) plus a line-of-sight check, BackUp (-1, 10), and
        // the strafing parallel (10, 50).
        ChaseOrBackUpOrStrafeSelector.Add(new Chase(this.target.transform, .5f), new CheckDistance(ComeCloserDistance, ActiveDistance), new CheckLineOfSight());
        ChaseOrBackUpOrStrafeSelector.Add(new BackUp(this.target.transform, .5f), new CheckDistance(-1, GetFurtherDistance));
        ChaseOrBackUpOrStrafeSelector.Add(ChaseOrBackUpOrStrafeOrShootParalell, new CheckDistance(GetFurtherDistance, ComeCloserDistance));

        Routine StrafeAndShootIterator = new Routine(RoutineType.SEQUENCE);
        ChaseOrBackUpOrStrafeOrShootParalell.Add(new TurnTowards(this.target.transform, .5f, 200f));
        ChaseOrBackUpOrStrafeOrShootParalell.Add(StrafeAndShootIterator);

        ChaseOrBackUpOrStrafeOrShootParalell.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        // StrafeTime has no initializer, so it is 0 unless set in the inspector. Vector2(.5f, 0f)
        // and its negation give the two strafe directions.
        StrafeAndShootIterator.Add(new MoveDirectionAction(new Vector2(.5f, 0f), StrafeTime));
        StrafeAndShootIterator.Add(new WaitUntilStopped());
        StrafeAndShootIterator.Add(new ShootAtTarget());
        StrafeAndShootIterator.Add(new WaitUntilDoneAttacking());

        StrafeAndShootIterator.Add(new MoveDirectionAction(new Vector2(-.5f, 0f), StrafeTime));
        StrafeAndShootIterator.Add(new WaitUntilStopped());
        StrafeAndShootIterator.Add(new ShootAtTarget());
        StrafeAndShootIterator.Add(new WaitUntilDoneAttacking());
    }
}
