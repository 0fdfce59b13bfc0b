using UnityEngine;

/// <summary>
/// Waits the given seconds.
/// </summary>
public class Timer : Action {
    public Timer(float seconds) {
        // Inside this class Timer names the inherited Meter field.
        Timer = new Meter(seconds);
    }
}
