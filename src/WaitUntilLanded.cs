/*
 * Polls the Character component's isGrounded every tick and stays INPROGRESS until it is true;
 * Initialize and End only defer to the base, and the Timer is unused.
 */
using UnityEngine;

public class WaitUntilLanded : Action {
    private float direction;
    private Transform target;
    public WaitUntilLanded() {
    }

    protected override AIResult Initialize() {
        return base.Initialize();
    }

    protected override AIResult Run() {
        Character c = controller.gameObject.GetComponent<Character>();
        if(!c.isGrounded) {
            return AIResult.INPROGRESS;
        }
        return AIResult.SUCCESS;
    }

    protected override AIResult End() {
        return base.End();
    }
}
