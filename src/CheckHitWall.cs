using UnityEngine;

/// <summary>
/// Passes while the controller's one-frame wall flag equals hit.
/// </summary>
public class CheckHitWall : Condition {
    public bool hit;
    public CheckHitWall(bool hit) {
        this.hit = hit;
    }
    public override bool Check() {
        return controller.hitWall == hit;
    }
}
