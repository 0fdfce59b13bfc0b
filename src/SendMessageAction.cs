/*
 * An AI action that, in one tick, calls the named method with the argument on the controller's
 * GameObject through SendMessage, then succeeds.
 */
using UnityEngine;

public class SendMessageAction : Action {
    public string method;
    public object argument;
    public SendMessageAction(string method, object argument) {
        this.method = method;
        this.argument = argument;
    }
    protected override AIResult Run() {
        controller.gameObject.SendMessage(method, argument);
        return AIResult.SUCCESS;
    }
}
