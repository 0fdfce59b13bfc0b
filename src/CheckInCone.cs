using UnityEngine;

/// <summary>
/// Passes when whether a Character in layers stands inside the forward cone (half-angle in degrees,
/// distance) equals flag.
/// </summary>
public class CheckInCone : Condition {
    public LayerMask layers;
    public bool flag;
    public float angle = 45;
    public float distance = 20;
    public CheckInCone(LayerMask layers, bool flag) {
        this.layers = layers;
        this.flag = flag;
    }
    public override bool Check() {
        // GetCharactersInCone takes 1 minus the cosine of the half-angle.
        float range = 1 - Mathf.Cos(angle * Mathf.PI / 180);
        return (controller.GetCharactersInCone(controller.transform.forward, range, distance, layers).Count > 0) == flag;
    }
}
