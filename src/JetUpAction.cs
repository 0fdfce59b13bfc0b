using UnityEngine;

/// <summary>
/// Upward thrust of force per second against gravity for time seconds.
/// </summary>
public class JetUpAction : Action {
    public float force;
    public JetUpAction(float time, float force) {
        Timer = new Meter(time);
        this.force = force;
    }
    protected override AIResult Run() {
        if(base.Run() == AIResult.SUCCESS) {
            return AIResult.SUCCESS;
        }
        Character c = controller.character;
        // A positive vertical speed means falling, so the thrust lowers it, starting from rest.
        c.SetVerticalSpeed(Mathf.Min(c.verticalSpeed, 0) - force * Time.deltaTime);
        return AIResult.INPROGRESS;
    }
}
