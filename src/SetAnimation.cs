using UnityEngine;

/// <summary>
/// Plays an Animator state on the character when it starts, then holds for time seconds.
/// </summary>
public class SetAnimation : Action {
    public string anim;
    public SetAnimation(float time, string anim) {
        Timer = new Meter(time);
        this.anim = anim;
    }
    protected override AIResult Initialize() {
        // base.Initialize plays the sound effect and starts parallel actions.
        base.Initialize();
        controller.character.SetAnimation(anim);
        return AIResult.SUCCESS;
    }
}
