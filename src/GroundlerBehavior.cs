/*
 * Builds a trigger-once ambush. State starts UNTRIGGERED, and the selector's second branch sets it
 * to TRIGGERED when the player is in line of sight, which meets the first branch's
 * ConditionTrigger. That first branch is a parallel holding one iterator. The iterator hides while
 * invulnerable, turns to the player, emerges, fires two forward shots a quarter second apart and
 * hides again.
 */
using UnityEngine;
using Rewired;

public class GroundlerBehavior : AIController
{
    [Header("Groundler")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5; //If the player is backing up like in the old... crap... game.
    public float MovementTime = 0.7f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        // Set before the nodes are added, so the first branch's TRIGGERED condition starts out
        // unmet until the line-of-sight branch changes the state.
        State = TriggerState.UNTRIGGERED;

        Routine TriggerOrAcquireTargetContainer = new Routine(RoutineType.SELECTOR);
        root.Add(TriggerOrAcquireTargetContainer);

        Routine HideAndShootParalell = new Routine(RoutineType.PARALELL);
        Routine HideAndShootIterator = new Routine(RoutineType.ITERATOR);

        Routine ChaseOrBackUpOrStrafeSelector = new Routine(RoutineType.SELECTOR);


        //Self-triggered routine
        TriggerOrAcquireTargetContainer.Add(HideAndShootParalell, new ConditionTrigger(TriggerState.TRIGGERED));
        TriggerOrAcquireTargetContainer.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        HideAndShootParalell.Add(HideAndShootIterator);

        // Invulnerability goes on before the hide animation and comes off only after TurnTowards,
        // so the turn happens while invulnerable.
        HideAndShootIterator.Add(new SetInvulnerability(true));
        HideAndShootIterator.Add(new SetAnimation(0.3f, "Hide"));
        HideAndShootIterator.Add(new Timer(.3f));

        //Turn to face the player.
        HideAndShootIterator.Add(new SetAnimation(.2f, "Turn"));        
        // The Player.instance present when the tree is built is the one passed to TurnTowards.
        HideAndShootIterator.Add(new TurnTowards(Player.instance, 1.5f, 90));
        HideAndShootIterator.Add(new SetInvulnerability(false));
        HideAndShootIterator.Add(new SetAnimation(.3f, "Emerge"));

        HideAndShootIterator.Add(new Timer(0.25f));

        HideAndShootIterator.Add(new ShootForwardAction());
        HideAndShootIterator.Add(new WaitUntilDoneAttacking());

        HideAndShootIterator.Add(new Timer(0.25f));

        HideAndShootIterator.Add(new ShootForwardAction());
        HideAndShootIterator.Add(new WaitUntilDoneAttacking());

        HideAndShootIterator.Add(new Timer(0.5f));
        HideAndShootIterator.Add(new SetAnimation(.3f, "Hide"));        
    }
}
