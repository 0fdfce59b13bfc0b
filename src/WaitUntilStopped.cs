using UnityEngine;

/// <summary>
/// In progress until friction has brought the character's walk movement to rest.
/// </summary>
public class WaitUntilStopped : Action {
    protected override AIResult Run() {
        if(controller.character.WalkMovement.magnitude > 0.05f) {
            return AIResult.INPROGRESS;
        }
        return AIResult.SUCCESS;
    }
}
