/*
 * An AI action that sets the controller's State and succeeds in the same tick.
 */
using UnityEngine;

public class SetTriggeredState : Action {
    public TriggerState state;
    public SetTriggeredState(TriggerState state) {
        this.state = state;
    }
    protected override AIResult Run() {
        controller.State = state;
        return AIResult.SUCCESS;
    }
}
