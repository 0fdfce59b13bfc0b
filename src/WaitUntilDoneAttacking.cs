using UnityEngine;

/// <summary>
/// In progress while the weapon is telegraphing, attacking or cooling down.
/// </summary>
public class WaitUntilDoneAttacking : Action {
    protected override AIResult Run() {
        WeaponBase w = controller.GetComponent<WeaponBase>();
        if(w != null && w.AttackInProgress()) {
            return AIResult.INPROGRESS;
        }
        return AIResult.SUCCESS;
    }
}
