using UnityEngine;

/// <summary>
/// Faces forward, which is lower z; one tick.
/// </summary>
public class FaceForward : Action {
    protected override AIResult Run() {
        controller.transform.LookAt(controller.transform.position + new Vector3(0, 0, -1));
        return AIResult.SUCCESS;
    }
}
