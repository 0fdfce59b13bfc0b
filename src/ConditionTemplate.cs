/*
 * Starting point for new conditions; both overrides simply defer to Condition.
 */
using UnityEngine;

public class ConditionTemplate : Condition
{
    public override bool Check()
    {
        return base.Check();
    }

    public override void Reset()
    {
        base.Reset();
    }
}
