using UnityEngine;

/// <summary>
/// Pushes along the ground toward the target's current position for time seconds. A negative speed
/// moves away (BackUp).
/// </summary>
public class Chase : Action {
    Transform target;
    float SpeedModifier = 1;
    public Chase(Transform target, float time) {
        Timer = new Meter(time);
        this.target = target;
    }
    public Chase(Transform target, float time, float speed) : this(target, time) {
        SpeedModifier = speed;
    }
    protected override AIResult Run() {
        if(base.Run() == AIResult.SUCCESS) {
            return AIResult.SUCCESS;
        }
        Vector3 d = target.position - controller.transform.position;
        d.y = 0;
        controller.gameObject.SendMessage("AddForce", d.normalized * SpeedModifier);
        return AIResult.INPROGRESS;
    }
}
