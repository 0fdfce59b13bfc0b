/*
 * Removes its controller through DestroyThis and succeeds at once.
 */
using UnityEngine;

public class DestroyAction : Action {
    protected override AIResult Run() {
        controller.DestroyThis();
        return AIResult.SUCCESS;
    }
}
