using UnityEngine;

/// <summary>
/// Jumps once if grounded: a negative vertical speed moves up.
/// </summary>
public class Jump : Action {
    protected override AIResult Run() {
        Character c = controller.character;
        if(c.isGrounded) {
            c.SetVerticalSpeed(-c.JumpForce);
        }
        return AIResult.SUCCESS;
    }
}
