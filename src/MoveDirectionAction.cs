using UnityEngine;

/// <summary>
/// Pushes along a local direction (right * x + forward * y) for time seconds; 0 or -1 means no limit.
/// </summary>
public class MoveDirectionAction : Action {
    public Vector2 direction;
    public MoveDirectionAction(Vector2 direction, float time) {
        this.direction = direction;
        Timer = new Meter(time);
    }
    protected override AIResult Run() {
        if(base.Run() == AIResult.SUCCESS) {
            return AIResult.SUCCESS;
        }
        Transform t = controller.transform;
        controller.gameObject.SendMessage("AddForce", t.right * direction.x + t.forward * direction.y);
        return AIResult.INPROGRESS;
    }
}
