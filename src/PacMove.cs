using UnityEngine;

/// <summary>
/// Walks forward until blocked, then turns by angle (radians) and succeeds.
/// </summary>
public class PacMove : Action {
    public float angle;
    public PacMove(float angle) {
        this.angle = angle;
    }
    protected override AIResult Run() {
        Transform t = controller.transform;
        // CheckObstacle returns -1 when the way is clear.
        if(controller.CheckObstacle(t.forward) != -1) {
            t.eulerAngles = new Vector3(0, t.eulerAngles.y + angle * 180 / Mathf.PI, 0);
            return AIResult.SUCCESS;
        }
        controller.gameObject.SendMessage("AddForce", t.forward);
        return AIResult.INPROGRESS;
    }
}
