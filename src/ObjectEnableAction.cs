/*
 * An AI action that turns the given object on or off and succeeds in the same tick; with no object
 * it just succeeds.
 */
using UnityEngine;

public class ObjectEnableAction : Action {
    public Transform obj;
    public bool enable;
    public ObjectEnableAction(Transform obj, bool enable) {
        this.obj = obj;
        this.enable = enable;
    }
    protected override AIResult Run() {
        if(obj != null) {
            obj.gameObject.SetActive(enable);
        }
        return AIResult.SUCCESS;
    }
}
