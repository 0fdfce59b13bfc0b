/*
 * Passes while the target's z is below the controller's own z; equal z fails.
 */
using UnityEngine;

public class CheckNotPastArea : Condition
{

    public override bool Check()
    {
        if(controller.target.transform.position.z < controller.transform.position.z)
        {
            return true;
        }
        return false;
    }

    public override void Reset()
    {
        base.Reset();
    }
}
