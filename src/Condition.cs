using UnityEngine;

/// <summary>
/// Gate on a tree node. The base always passes and has nothing to reset.
/// </summary>
public class Condition {
    public AIController controller;
    public virtual bool Check() {
        return true;
    }
    public virtual void Reset() {
    }
}
