/*
 * Yaws the controller toward controller.target at TurnSpeed degrees per second, keeping only the
 * yaw. Run compares which side of the controller the target lies on before and after each step; a
 * zero side value or a sign change snaps the facing with LookAt. With EndWhenReach the action
 * succeeds on alignment; otherwise it keeps tracking until the inherited Timer runs out.
 */
using UnityEngine;

public class TurnTowards : Action {
    private Transform target;
    private float TurnSpeed;
    public bool EndWhenReach;
    public TurnTowards(Transform target,float timer,float TurnSpeed) {
        this.target = target;
        this.TurnSpeed = TurnSpeed;
        Timer = new Meter(timer);
        EndWhenReach= true;
    }
    public TurnTowards(Transform target,float timer,float TurnSpeed,bool EndWhenReach) {
        this.target = target;
        this.TurnSpeed = TurnSpeed;
        Timer = new Meter(timer);
        this.EndWhenReach = EndWhenReach;
    }
    protected override AIResult Run() {
        if(target != null) {
            float forwardDot = Vector3.Dot(controller.transform.forward, new Vector3(controller.transform.position.x, 0, controller.transform.position.z) - new Vector3(controller.target.transform.position.x, 0, controller.target.transform.position.z));
            float sideBefore = Vector3.Dot(controller.transform.right, new Vector3(controller.transform.position.x, 0, controller.transform.position.z) - new Vector3(controller.target.transform.position.x, 0, controller.target.transform.position.z));
            // The offset points from target to controller, so a positive right-hand dot puts the
            // target on the left and yaw decreases; at TurnSpeed 90 and deltaTime 0.02 the step is
            // 1.8 degrees.
            if (Vector3.Dot(controller.transform.right, new Vector3(controller.transform.position.x, 0, controller.transform.position.z) - new Vector3(controller.target.transform.position.x, 0, controller.target.transform.position.z)) > 0) {
                controller.transform.eulerAngles = new Vector3(0, controller.transform.eulerAngles.y - (TurnSpeed * Time.deltaTime), 0);
            } else if(Vector3.Dot(-controller.transform.right,controller.transform.position - controller.target.transform.position) > 0) {
                controller.transform.eulerAngles = new Vector3(0, controller.transform.eulerAngles.y + (TurnSpeed * Time.deltaTime), 0);
            }
            else {
                // Neither side test is positive only when the side dot is exactly zero, so the
                // facing is snapped onto the target at the controller's height.
                controller.transform.LookAt(new Vector3(controller.target.transform.position.x,controller.transform.position.y,controller.target.transform.position.z));
                if(EndWhenReach) {
                    return AIResult.SUCCESS;
                }
            }

            float sideAfter = Vector3.Dot(controller.transform.right, new Vector3(controller.transform.position.x, 0, controller.transform.position.z) - new Vector3(controller.target.transform.position.x, 0, controller.target.transform.position.z));
            // Opposite signs mean this tick's step swung past the target, so it is snapped back
            // instead of oscillating.
            if (sideAfter > 0 && sideBefore < 0 || sideAfter < 0 && sideBefore > 0) {
                controller.transform.LookAt(new Vector3(controller.target.transform.position.x,controller.transform.position.y,controller.target.transform.position.z));
                if(EndWhenReach) {
                    return AIResult.SUCCESS;
                }
            }
        }
        return base.Run();
    }
}
