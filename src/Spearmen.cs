/*
 * Builds a trigger-once spear attacker: state starts UNTRIGGERED, and a line-of-sight check sets
 * it TRIGGERED, which opens the first branch. That branch runs an iterator that runs a
 * move-and-turn parallel twice. The parallel is limited by a MovementTime timer, and its selector
 * chases, backs up or strafes around the player. A charge container then waits to stop, plays the
 * telegraph and attack animations, moves forward while turning under a ChargeTime timer, and
 * returns to Idle.
 */
using UnityEngine;
using Rewired;

public class Spearmen : AIController
{
    [Header("Spearmen")]
    public float ComeCloserDistance = 25;
    public float BackUpDistance = 5; //If the player is backing up like in the old... crap... game.
    public float MovementTime = 0.7f;
    public string AttackTelegraphAnim = "SpearTelegraph";
    public string AttackAnim = "SpearAttack";
    public float ChargeTime = 1f;
    public float TurnRate = 20;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        State = TriggerState.UNTRIGGERED;

        Routine TriggerOrAcquireTargetContainer = new Routine(RoutineType.SELECTOR);
        root.Add(TriggerOrAcquireTargetContainer);

        Routine HideAndShootParalell = new Routine(RoutineType.PARALELL);
        Routine HideAndShootIterator = new Routine(RoutineType.ITERATOR);

        Routine MoveAndTurnParalell = new Routine(RoutineType.PARALELL);
        Routine ChaseOrBackUpOrStrafeSelector = new Routine(RoutineType.SELECTOR);


        //Self-triggered routine
        TriggerOrAcquireTargetContainer.Add(HideAndShootParalell, new ConditionTrigger(TriggerState.TRIGGERED));
        TriggerOrAcquireTargetContainer.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        HideAndShootParalell.Add(HideAndShootIterator);
        // The same MoveAndTurnParalell object is added twice, so both entries share its children
        // and its TimerCondition.
        HideAndShootIterator.Add(MoveAndTurnParalell);
        HideAndShootIterator.Add(MoveAndTurnParalell);

        MoveAndTurnParalell.Add(ChaseOrBackUpOrStrafeSelector);
        MoveAndTurnParalell.Add(new TurnTowards(Player.instance, 0.5f, 300));
        // AddCondition puts the MovementTime timer on the parallel itself, separate from the
        // TimerCondition(2f) carried by the BackUp branch below.
        MoveAndTurnParalell.AddCondition(new TimerCondition(MovementTime));

        // With defaults, Chase is guarded by (25, -1) and BackUp by (-1, 5) plus a 2-second timer.
        // Strafe has no condition and is the selector's last child.
        ChaseOrBackUpOrStrafeSelector.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        ChaseOrBackUpOrStrafeSelector.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2f));
        ChaseOrBackUpOrStrafeSelector.Add(new Strafe(Player.instance, MovementTime));

        //Come to a full stop, telegraph attack.
        Routine ChargeAttackContainer = new Routine(RoutineType.ITERATOR);
        HideAndShootIterator.Add(ChargeAttackContainer);

        //Charge
        ChargeAttackContainer.Add(new WaitUntilStopped());        
        ChargeAttackContainer.Add(new SetAnimation(0.3f, AttackTelegraphAnim));
        ChargeAttackContainer.Add(new SetAnimation(0.01f, AttackAnim));
        Routine TurnAndChargeAction = new Routine(RoutineType.PARALELL);
        // TimerCondition(ChargeTime) guards the turn-and-charge parallel. Its TurnTowards gets
        // TurnRate, 20 by default, instead of the 300 used while moving.
        ChargeAttackContainer.Add(TurnAndChargeAction, new TimerCondition(ChargeTime));
        TurnAndChargeAction.Add(new DebugMessage("Charge and turn"));
        TurnAndChargeAction.Add(new TurnTowards(Player.instance, 1f, TurnRate));
        TurnAndChargeAction.Add(new MoveDirectionAction(new Vector2(0f, 100f), 1f));
        //End attack, do whatever you wanna do.
        ChargeAttackContainer.Add(new SetAnimation(0.01f, "Idle"));
    }
}
