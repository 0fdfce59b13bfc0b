using UnityEngine;

/// <summary>
/// Pushes up or down until its own y lies within [minY, maxY], then succeeds.
/// </summary>
public class MoveToHeight : Action {
    public float minY;
    public float maxY;
    public float SpeedModifier;
    public MoveToHeight(float minY, float maxY, float speed) {
        this.minY = minY;
        this.maxY = maxY;
        SpeedModifier = speed;
    }
    protected override AIResult Run() {
        float y = controller.transform.position.y;
        if(y >= minY && y <= maxY) {
            return AIResult.SUCCESS;
        }
        controller.gameObject.SendMessage("AddForce", new Vector3(0, y < minY ? SpeedModifier : -SpeedModifier, 0));
        return base.Run();
    }
}
