using UnityEngine;

/// <summary>
/// Aimed shot at the controller's target; one tick.
/// </summary>
public class ShootAtTarget : Action {
    protected override AIResult Run() {
        controller.SendMessage("InitiateAttack", controller.target.transform);
        return AIResult.SUCCESS;
    }
}
