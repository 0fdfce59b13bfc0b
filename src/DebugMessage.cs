/*
 * Logs its message and succeeds on the same tick.
 */
using UnityEngine;

public class DebugMessage : Action {
    public string message;
    public DebugMessage(string message) {
        this.message = message;
    }
    protected override AIResult Run() {
        Debug.Log(message);
        return AIResult.SUCCESS;
    }
}
