/*
 * Passes when the controller's range-limited sight ray reaches the target.
 */
using UnityEngine;

public class CheckLineOfSight : Condition
{

    public override bool Check()
    {
        return controller.checkLineOfSight();
    }

    public override void Reset()
    {
        base.Reset();
    }
}
