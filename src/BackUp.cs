using UnityEngine;

/// <summary>
/// Moves away from the target for time seconds: a chase at full speed in reverse.
/// </summary>
public class BackUp : Chase {
    public BackUp(Transform target, float time) : base(target, time, -1) {
    }
}
