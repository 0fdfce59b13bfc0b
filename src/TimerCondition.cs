using UnityEngine;

/// <summary>
/// A cap: passes until seconds of checking have gone by, then fails. Reset starts the count again.
/// </summary>
public class TimerCondition : Condition {
    public float seconds;
    float elapsed;
    public TimerCondition(float seconds) {
        this.seconds = seconds;
    }
    public override bool Check() {
        bool pass = elapsed < seconds;
        elapsed += Time.deltaTime;
        return pass;
    }
    public override void Reset() {
        base.Reset();
        elapsed = 0;
    }
}
