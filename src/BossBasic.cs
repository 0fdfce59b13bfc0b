/*
 * Builds a boss that loops four rounds of the same pattern: shoot forward, wait for the attack to
 * finish, play an optional jump animation, jump, and move sideways for StrafeTime. The sideways
 * directions run +x, -x, -x, +x, so the lateral inputs cancel over one pass and the pattern is
 * symmetric.
 */
using UnityEngine;

public class BossBasic : AIController
{
    public float StrafeTime = 0.5f;
    public string JumpAnim = "Jump";
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine BossAction = new Routine(RoutineType.SEQUENCE);
        root.Add(BossAction);

        BossAction.Add(new ShootForwardAction());
        BossAction.Add(new WaitUntilDoneAttacking());
        // An empty JumpAnim drops the animation step from every round but keeps the jump itself.
        if (JumpAnim != string.Empty)
        {
            BossAction.Add(new SetAnimation(0.1f, JumpAnim));
        }
        BossAction.Add(new Jump());
        // Only the sign of x changes between the four moves; each lasts StrafeTime.
        BossAction.Add(new MoveDirectionAction(new Vector2(1, 0), StrafeTime));
        BossAction.Add(new ShootForwardAction());
        BossAction.Add(new WaitUntilDoneAttacking());
        if (JumpAnim != string.Empty)
        {
            BossAction.Add(new SetAnimation(0.1f, JumpAnim));
        }
        BossAction.Add(new Jump());
        BossAction.Add(new MoveDirectionAction(new Vector2(-1, 0), StrafeTime));
        BossAction.Add(new ShootForwardAction());
        BossAction.Add(new WaitUntilDoneAttacking());
        if (JumpAnim != string.Empty)
        {
            BossAction.Add(new SetAnimation(0.1f, JumpAnim));
        }
        BossAction.Add(new Jump());
        BossAction.Add(new MoveDirectionAction(new Vector2(-1, 0), StrafeTime));
        BossAction.Add(new ShootForwardAction());
        BossAction.Add(new WaitUntilDoneAttacking());
        if (JumpAnim != string.Empty)
        {
            BossAction.Add(new SetAnimation(0.1f, JumpAnim));
        }
        BossAction.Add(new Jump());
        BossAction.Add(new MoveDirectionAction(new Vector2(1, 0), StrafeTime));





    }
}
