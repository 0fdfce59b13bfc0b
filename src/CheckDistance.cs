using UnityEngine;

/// <summary>
/// Passes while the distance to the target lies within [min, max]; a negative bound is not checked.
/// </summary>
public class CheckDistance : Condition {
    public float min;
    public float max;
    public CheckDistance(float min, float max) {
        this.min = min;
        this.max = max;
    }
    public override bool Check() {
        float d = Vector3.Distance(controller.transform.position, controller.target.transform.position);
        return (min < 0 || d >= min) && (max < 0 || d <= max);
    }
}
