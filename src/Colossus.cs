/*
 * Builds a boss that stays idle until it first sees the target, then runs a fight loop alongside
 * continuous turning toward the player. Each pass repositions twice, pauses, shoots and
 * repositions once more. It then rushes forward while turning at TurnRate for at most ChargeTime,
 * and returns to the idle animation.
 */
using UnityEngine;

public class Colossus : AIController
{
    public float ComeCloserDistance = 25.0f;
    public float BackUpDistance = 5.0f;
    public float MovementTime = 0.7f;

    public float ChargeTime = 0.5f;
    public float TurnRate = 20.0f;
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        // State is reset here, overriding any value set in the inspector, so every Colossus starts
        // untriggered.
        State = TriggerState.UNTRIGGERED;

        Routine DetectUntriggered = new Routine(RoutineType.SELECTOR);
        root.Add(DetectUntriggered);
        //CombatAction  
        Routine FaceAndFollow = new Routine(RoutineType.PARALELL);
        Routine fightTillTheEnd = new Routine(RoutineType.ITERATOR);
        Routine AttackMeter = new Routine(RoutineType.SELECTOR);


        DetectUntriggered.Add(FaceAndFollow, new ConditionTrigger(TriggerState.TRIGGERED));
        DetectUntriggered.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());



        FaceAndFollow.Add(fightTillTheEnd);
        FaceAndFollow.Add(new TurnTowards(Player.instance, 0.5f, 300.0f));

        fightTillTheEnd.Add(AttackMeter);
        fightTillTheEnd.Add(AttackMeter);
        //AttackMeter contains all three options for the next stage.
        AttackMeter.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        AttackMeter.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2.0f));
        AttackMeter.Add(new Strafe(Player.instance, MovementTime));

        fightTillTheEnd.Add(new WaitUntilStopped());
        
        fightTillTheEnd.Add(new Timer(0.5f));
        fightTillTheEnd.Add(new ShootAtTarget());
        //POW
        fightTillTheEnd.Add(new WaitUntilDoneAttacking());

        //Go head on again.
        fightTillTheEnd.Add(AttackMeter);
        fightTillTheEnd.Add(new WaitUntilStopped());

        fightTillTheEnd.Add(new SetAnimation(0.3f, "RushTelegraph"));
        fightTillTheEnd.Add(new SetAnimation(0.01f, "Rush"));
        
        Routine chargeAndTurn = new Routine(RoutineType.PARALELL);
        fightTillTheEnd.Add(chargeAndTurn, new TimerCondition(ChargeTime));
        chargeAndTurn.Add(new TurnTowards(Player.instance, 1.0f, TurnRate));
        chargeAndTurn.Add(new MoveDirectionAction(new Vector2(0, 100), 1.0f));

        fightTillTheEnd.Add(new SetAnimation(0.01f, "Idle"));


    }
}
