/*
 * Yaws the controller until its back, not its front, points along direction: the final LookAt
 * faces position minus direction. Each tick it turns by TurnSpeed times deltaTime, succeeding when
 * the side dot drops to 0.01 or less, or when alignment worsens or exceeds 0.95; it never consults
 * the Timer.
 */
using UnityEngine;

public class TurnTowardsDirection : Action {
    private Vector3 direction;
    private float TurnSpeed;
    public TurnTowardsDirection(Vector3 direction,float timer,float TurnSpeed) {
        this.direction = direction;
        this.TurnSpeed = TurnSpeed;
    }
    protected override AIResult Run() {
        Vector3 directionTarget = controller.transform.position + direction;
        // Alignment is the dot of the back vector with direction; it rises toward 1 as the turn
        // converges.
        float alignmentBefore = Vector3.Dot(-controller.transform.forward,direction);
        if (Vector3.Dot(controller.transform.right, direction) > .01f) {
            controller.transform.eulerAngles = new Vector3(controller.transform.eulerAngles.x, controller.transform.eulerAngles.y - (TurnSpeed * Time.deltaTime), controller.transform.eulerAngles.z);
        } else if(Vector3.Dot(-controller.transform.right,direction) > .01f) {
            controller.transform.eulerAngles = new Vector3(controller.transform.eulerAngles.x, controller.transform.eulerAngles.y + (TurnSpeed * Time.deltaTime), controller.transform.eulerAngles.z);
        }
        else {
            return AIResult.SUCCESS;
        }
        if(Vector3.Dot(-controller.transform.forward,direction) < alignmentBefore  || Vector3.Dot(-controller.transform.forward,direction) > .95) {
            controller.transform.LookAt(controller.transform.position - direction);
            return AIResult.SUCCESS;
        }
        return AIResult.INPROGRESS;
    }
}
