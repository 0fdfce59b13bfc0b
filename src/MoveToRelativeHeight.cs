using UnityEngine;

/// <summary>
/// Pushes up or down until its height above the target lies within [min, max], then succeeds.
/// </summary>
public class MoveToRelativeHeight : Action {
    public float min;
    public float max;
    public float SpeedModifier = 1;
    public MoveToRelativeHeight(float min, float max) {
        this.min = min;
        this.max = max;
    }
    public MoveToRelativeHeight(float min, float max, float speed) {
        this.min = min;
        this.max = max;
        SpeedModifier = speed;
    }
    protected override AIResult Run() {
        float h = controller.transform.position.y - controller.target.transform.position.y;
        if(h >= min && h <= max) {
            return AIResult.SUCCESS;
        }
        controller.gameObject.SendMessage("AddForce", new Vector3(0, h < min ? SpeedModifier : -SpeedModifier, 0));
        return base.Run();
    }
}
