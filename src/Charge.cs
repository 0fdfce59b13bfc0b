/*
 * Charges in a direction fixed once, in Initialize, from the target's position at that moment.
 * Each Run then sends AddForce with that direction scaled by SpeedModifier and turns to face it.
 * This continues until base.Run reports the timer done.
 */
using UnityEngine;

/// <summary>
/// Charges along the ground toward where the target was when the action started, for time seconds.
/// </summary>
public class Charge : Action {
    Vector3 direction;
    Transform target;
    float SpeedModifier = 1;
    public Charge(Transform target, float time) {
        Timer = new Meter(time);
        this.target = target;
    }
    public Charge(Transform target, float time, float speed) : this(target, time) {
        SpeedModifier = speed;
    }
    protected override AIResult Initialize() {
        direction = target.position - controller.transform.position;
        // Height is dropped before normalising, so a target above or below doesn't shorten the
        // push: an offset of (3, 4, 0) becomes (1, 0, 0). A target straight overhead leaves a zero
        // direction and no push.
        direction.y = 0;
        direction = direction.normalized;
        return base.Initialize();
    }
    protected override AIResult Run() {
        if(base.Run() == AIResult.SUCCESS) {
            return AIResult.SUCCESS;
        }
        controller.gameObject.SendMessage("AddForce", direction * SpeedModifier);
        controller.transform.LookAt(controller.transform.position + direction);
        return AIResult.INPROGRESS;
    }
}
