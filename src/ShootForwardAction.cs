/*
 * Sends one InitiateAttack along the controller's forward and succeeds at once, ignoring the
 * Timer.
 */
using UnityEngine;

public class ShootForwardAction : Action {
    private Vector3 direction;
    public ShootForwardAction() {
    }

    protected override AIResult Run() {
        controller.SendMessage("InitiateAttack", controller.transform.forward);
        return AIResult.SUCCESS;
    }
}
