using UnityEngine;

/// <summary>
/// Wobbles the visual through FeedbackEffects; one tick.
/// </summary>
public class Wobble : Action {
    public float amount;
    public Wobble(float amount) {
        this.amount = amount;
    }
    protected override AIResult Run() {
        controller.gameObject.SendMessage("Wobble", amount, SendMessageOptions.DontRequireReceiver);
        return AIResult.SUCCESS;
    }
}
