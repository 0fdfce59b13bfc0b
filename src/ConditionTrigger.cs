using UnityEngine;

/// <summary>
/// Passes while the controller is in the given trigger state.
/// </summary>
public class ConditionTrigger : Condition {
    public TriggerState state;
    public ConditionTrigger(TriggerState state) {
        this.state = state;
    }
    public override bool Check() {
        return controller.State == state;
    }
}
