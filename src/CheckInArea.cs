/*
 * Passes while the target's z lies strictly between AOIForward and AOIBack; with 43 and 54, z = 50
 * passes and z = 54 fails.
 */
using UnityEngine;

public class CheckInArea : Condition
{
    float minDistance = -1.0f;
    float maxDistance = -1.0f;

    public override bool Check()
    {
        if (controller.target.transform.position.z > controller.AOIForward)
        {
            if (controller.target.transform.position.z < controller.AOIBack)
            {

                return true;
            }
        }
        return false;
    }

    public override void Reset()
    {
        base.Reset();
    }
}
