using UnityEngine;

/// <summary>
/// Jumps once if grounded, through the character's own jump.
/// </summary>
public class Jump : Action {
    protected override AIResult Run() {
        Character c = controller.character;
        if(c.isGrounded) {
            c.StartJump();
        }
        return AIResult.SUCCESS;
    }
}
