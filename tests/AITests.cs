using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemy AI: the behaviour-tree framework through AIController, and each enemy kind in a scene with the player.</summary>
public class AITests
{
    /// <summary>
    /// Shared by all tests and replaced on each E call: the player, the enemy's Animator and the
    /// gun's shot clip of the latest scene.
    /// </summary>
    static Player P;
    static Animator An;
    static AudioClip Shot;

    /// <summary>A small tree for the framework tests, built by the test.</summary>
    public class TreeAI : AIController
    {
        /// <summary>
        /// Static, so it has to be set before the enemy is built and woken. BuildBehaviorTree just
        /// hands it the root routine, so an unset Build throws NullReferenceException when the tree
        /// is built.
        /// </summary>
        public static Action<Routine> Build;
        public override void BuildBehaviorTree(Routine root) => Build(root);
    }

    /// <summary>
    /// A floor, the player at the origin and an enemy of kind T at `at` facing -z, as a scene holds them: Character
    /// with movement values, CharacterController, a Gun whose shots hurt the player, a child Animator, an AudioSource.
    /// The enemy is left inactive so the test can set its fields; Go wakes it.
    /// </summary>
    static T E<T>(Vector3 at, bool gravity = true) where T : AIController
    {
        World.Reset();
        World.Make("Floor", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        GameObject p = World.Make("Player", Vector3.up, "Player");
        // The player is built while inactive and only activated at the end, so its components
        // become live with the layer and the CharacterController already in place.
        p.SetActive(false);
        p.layer = 11;
        p.AddComponent<CharacterController>();
        P = p.AddComponent<Player>();
        P.enabled = false; // stands still: a target
        p.SetActive(true);
        // Cleared after the player is set up, so the log holds only what the enemy's tree writes;
        // Log's exact strings such as "aa" depend on this.
        Debug.StandInLog.Clear();
        GameObject e = World.Make(typeof(T).Name, at);
        e.SetActive(false);
        e.layer = 9;
        // A yaw of 180 turns forward to -z, toward the player at the origin, because every enemy
        // is placed at positive z.
        e.transform.rotation = Quaternion.Euler(0, 180, 0);
        e.AddComponent<CharacterController>();
        Character c = e.AddComponent<Character>();
        c.MOVE_MAX_SPEED = c.AIR_MAX_SPEED = 8;
        c.MOV_ACC = c.AIR_ACC = 80;
        c.MOV_FRIC = c.AIR_FRIC = 40;
        c.hasGravity = gravity;
        // Five hit points; Hit only asks whether this value drops, not by how much.
        c.HP = new Meter(5);
        GameObject v = new GameObject("Visual");
        v.transform.SetParent(e.transform, false);
        // The Animator sits on a child, so it is found on the enemy's hierarchy, not on the
        // enemy's own object; Played and PlayedStates read it through An.
        An = v.AddComponent<Animator>();
        e.AddComponent<AudioSource>();
        // Made inside StandIn.Prefab, so it is an asset that gets no frames and is not found by
        // searches; the Gun only spawns live clones of it through ProjectileType.
        GameObject s = StandIn.Prefab(() => new GameObject("shot"));
        Projectile b = s.AddComponent<Projectile>();
        // 1 << 11 is 2048, the bit of the player's layer 11, so the enemy's shots damage the
        // player; destroyLayers 1 is the bit of layer 0.
        b.damageLayers = 1 << 11;
        b.destroyLayers = 1;
        Gun g = e.AddComponent<Gun>();
        g.CurrentGun = new GunData();
        AttackInfo a = g.CurrentAttack = g.CurrentGun.Attack;
        a.CoolDown = 0.25f;
        a.ChargeSoundRate = new Meter(0);
        a.AttackMovement = a.TelegraphMovement = new MovementEnvelope();
        a.ShotPatterns[0] = new ShotPattern { ProjectileType = s.transform, ProjectileSpeed = 30 };
        g.DefaultSource = e.transform;
        // Shots counts one-shots of exactly this clip, so other sounds an enemy plays, such as the
        // charger's roar, are not counted.
        g.DefaultShootSound = Shot = Resources.Load<AudioClip>("shot");
        T ai = e.AddComponent<T>();
        ai.MovementBlockers = 1;
        return ai;
    }

    static void Go(AIController ai, float seconds)
    {
        // Activating the prepared enemy is what wakes it; the frames of Run then start it and
        // drive its tree.
        ai.gameObject.SetActive(true);
        StandIn.Run(seconds);
    }

    /// <summary>Runs the game for `seconds`; true if `what` held on some frame.</summary>
    static bool Ever(float seconds, Func<bool> what)
    {
        bool seen = false;
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            StandIn.Step(1 / 60f);
            seen |= what();
        }
        return seen;
    }

    static int Shots(AIController ai) => ai.GetComponent<AudioSource>().OneShots.Count(c => c == Shot);
    static float Dist(AIController ai) => Vector3.Distance(ai.transform.position, P.transform.position);
    /// <summary>
    /// True when every named state was played at least once; neither order nor count is checked.
    /// </summary>
    static bool Played(params string[] states) => states.All(An.PlayedStates.Contains);
    static Vector3 Fwd(AIController ai) => ai.transform.forward;

    /// <summary>A player's shot flies into the enemy: TakeDamage reaches both AIController and Character.</summary>
    static bool Hit(AIController ai)
    {
        float hp = ai.character.HP.currentValue;
        Projectile d = World.Make("bullet", ai.transform.position + Vector3.back * 2).AddComponent<Projectile>();
        d.damageLayers = 1 << 9;
        d.Trajectory = Vector3.forward * 60;
        StandIn.Run(0.1f);
        Assert.Same(d, ai.HitSource);
        return ai.character.HP.currentValue < hp;
    }

    /// <summary>
    /// A box 6 wide, 4 high and 1 thick across the z axis, so a wall at z 6 fills 5.5 to 6.5.
    /// </summary>
    static void Wall(float z) => World.Make("Wall", new Vector3(0, 1, z)).AddComponent<BoxCollider>().size = new Vector3(6, 4, 1);

    /// <summary>
    /// Builds a TreeAI at z 12 with the given tree, runs it and returns everything the tree logged
    /// since the player was set up.
    /// </summary>
    static string Log(float seconds, Action<Routine> build)
    {
        TreeAI.Build = build;
        Go(E<TreeAI>(new Vector3(0, 1, 12)), seconds);
        return string.Concat(Debug.StandInLog);
    }

    // ---- Job 1: the framework ----

    [Theory]
    [InlineData(RoutineType.SEQUENCE, "aa")]   // in order; the failing b fails it, so the looping root starts over
    [InlineData(RoutineType.ITERATOR, "aca")]  // b is skipped
    [InlineData(RoutineType.SELECTOR, "aaaa")] // the first child whose conditions pass
    [InlineData(RoutineType.PARALELL, "acacacac")] // every child each frame, finished ones again
    public void RoutineTypesRunTheirChildrenAsNamed(RoutineType type, string log)
    {
        // 4/60 s is four frames, so each expected string is what the routine logs over four visits
        // of the looping root.
        Assert.Equal(log, Log(4 / 60f, root =>
        {
            Routine r = new Routine(type);
            root.Add(r);
            r.Add(new DebugMessage("a"));
            r.Add(new DebugMessage("b"), new ConditionTrigger(TriggerState.TRIGGERED));
            r.Add(new DebugMessage("c"));
        }));
    }

    [Fact]
    public void ConditionsGateAChildAndTakeTheRoutinesController()
    {
        // The selector runs the first child whose conditions pass. The near branch's condition goes straight into
        // the list before the branch is attached, as EnemySoldier does.
        Assert.Equal("bb", Log(2 / 60f, root =>
        {
            Routine s = new Routine(RoutineType.SELECTOR);
            root.Add(s);
            Routine near = new Routine(RoutineType.SEQUENCE);
            // The player sits at the origin, 12 from the enemy, so this condition fails and the
            // selector falls through to "b", once per frame: "bb" in two frames.
            near.conditions.Add(new CheckDistance(-1, 5));
            s.Add(near);
            near.Add(new DebugMessage("a"));
            s.Add(new DebugMessage("b"));
        }));
        // Moved to z 8, the player is about 4 from the enemy at z 12, inside the near branch's
        // distance, so the next two frames log "aa".
        P.transform.position = new Vector3(0, 1, 8);
        StandIn.Run(2 / 60f);
        Assert.Equal("bbaa", string.Concat(Debug.StandInLog));
    }

    [Fact]
    public void AChildCutOffByItsConditionStartsAfreshOnItsNextVisit()
    {
        TreeAI.Build = root =>
        {
            Routine r = new Routine(RoutineType.ITERATOR);
            root.Add(r);
            // The timer condition cuts X off after 0.1 s; the iterator then visits it again, and
            // each visit plays X from the start.
            r.Add(new SetAnimation(1, "X"), new TimerCondition(0.1f));
        };
        Go(E<TreeAI>(new Vector3(0, 1, 12)), 0.5f);
        Assert.True(An.PlayedStates.Count >= 3); // played anew on each visit, not resumed mid-run
    }

    [Fact]
    public void AParallelActionStartsOnceAndFailingConditionsEndARun()
    {
        TreeAI.Build = root =>
        {
            Routine r = new Routine(RoutineType.PARALELL);
            root.Add(r);
            // X runs only while the state is UNTRIGGERED, so setting TRIGGERED below ends its run.
            r.Add(new SetAnimation(1, "X"), new ConditionTrigger(TriggerState.UNTRIGGERED));
            r.Add(new DebugMessage("a").AddParallelAction(new DebugMessage("b").AddSoundEffect(Shot)));
        };
        var ai = E<TreeAI>(new Vector3(0, 1, 12));
        // One frame is enough for "a" to start its parallel action "b", whose sound is counted
        // once.
        Go(ai, 1 / 60f);
        Assert.Equal(1, Shots(ai)); // the parallel action's sound, once
        ai.State = TriggerState.TRIGGERED; // cuts X off mid-run
        StandIn.Run(2 / 60f);
        ai.State = TriggerState.UNTRIGGERED;
        StandIn.Run(2 / 60f);
        // Two plays of X: the first run and the one after the state returned to UNTRIGGERED.
        Assert.Equal(2, An.PlayedStates.Count(s => s == "X")); // started again, not resumed
    }

    [Fact]
    public void PathfindingReportsArrivalOnlyOnceThePathIsComputed()
    {
        // An empty tree, so only the test changes CurrentlyPathfinding.
        TreeAI.Build = root => { };
        var ai = E<TreeAI>(new Vector3(0, 1, 12));
        var agent = ai.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        Go(ai, 1 / 60f);
        // A target 8 units away cannot be reached in two frames, so the flag stays set.
        agent.SetDestination(new Vector3(0, 1, 20));
        ai.CurrentlyPathfinding = true;
        StandIn.Run(2 / 60f);
        Assert.True(ai.CurrentlyPathfinding);
        // A destination at the enemy's own position counts as arrival once the path is computed,
        // which clears the flag.
        agent.SetDestination(ai.transform.position);
        StandIn.Run(2 / 60f);
        Assert.False(ai.CurrentlyPathfinding);
    }

    // ---- Job 2: each enemy kind in a scene with the player (at the origin) ----

    [Fact]
    public void BatDropsRisesChargesThePlayerAndBlowsUp()
    {
        // Without gravity, as a flying enemy; Hit is checked early, before the bat blows up.
        var ai = E<BatBehavior>(new Vector3(0, 1, 20), false);
        Go(ai, 0.1f);
        Assert.True(Hit(ai));
        Assert.True(Ever(1, () => ai.transform.position.y > 3));
        // The ai != null check keeps the predicate from reading a destroyed bat; ai == null later
        // holds once it is destroyed, through UnityEngine.Object's overloaded equality.
        Assert.True(Ever(3, () => ai != null && Dist(ai) < 2));
        StandIn.Run(1);
        Assert.True(ai == null && Played("Drop", "ChargeTelegraph", "Charge", "ExplosionTelegraph"));
    }

    [Fact]
    public void BossShootsJumpsAndStrafes()
    {
        var ai = E<BossBasic>(new Vector3(0, 1, 12));
        Go(ai, 0.1f);
        Assert.True(Ever(1, () => ai.transform.position.y > 2.5f));
        // The player's HP below 10 shows that a shot landed; |x| above 1 shows it strafed sideways
        // from x 0.
        Assert.True(P.HP.currentValue < 10 && Played("Jump") && Math.Abs(ai.transform.position.x) > 1);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void BossHandSlamsAtThePlayerAfterItsDelay()
    {
        var ai = E<BossHand>(new Vector3(0, 1, 12), false);
        Go(ai, 0.9f);
        // With 1 decimal place of precision: after 0.9 s the hand is still at z 12, waiting out
        // its delay.
        Assert.Equal(12, ai.transform.position.z, 1);
        StandIn.Run(1.5f);
        Assert.True(ai.State == TriggerState.TRIGGERED && Dist(ai) < 6);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void ChargerTurnsClosesInTelegraphsAndLeapsWithItsSound()
    {
        var ai = E<ChargeAtPlayer>(new Vector3(4, 1, 12));
        // The identity rotation faces +z, away from the player, so a forward z below -0.9 later
        // proves it turned.
        ai.transform.rotation = Quaternion.identity;
        AudioClip roar = ai.ChargeSound = Resources.Load<AudioClip>("roar");
        Go(ai, 3.5f);
        Assert.True(Dist(ai) < 9 && Fwd(ai).z < -0.9f && Played("JumpTelegraph", "Jump"));
        Assert.Contains(roar, ai.GetComponent<AudioSource>().OneShots);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void ChargeBeastTelegraphsThenRushes()
    {
        var ai = E<ChargeBeast>(new Vector3(0, 1, 12));
        Go(ai, 3);
        Assert.True(Played("Jump", "RunTelegraph") && Dist(ai) < 4);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void ColossusClosesInShootsAndRushes()
    {
        var ai = E<Colossus>(new Vector3(0, 1, 40));
        Go(ai, 4.5f);
        Assert.True(ai.State == TriggerState.TRIGGERED && Dist(ai) < 25 && P.HP.currentValue < 10);
        Assert.True(Played("RushTelegraph", "Rush", "Idle"));
        Assert.True(Hit(ai));
    }

    [Fact]
    public void DroneRisesFliesAndSelfDestructs()
    {
        var ai = E<DroneBehavior>(new Vector3(0, 1, 12), false);
        Go(ai, 0.1f);
        Assert.True(Hit(ai));
        StandIn.Run(3.5f);
        // Rising above 21 and moving past z 14 means it flew up and away from the player before
        // blowing up.
        Assert.True(ai.transform.position.y > 21 && ai.transform.position.z > 14);
        StandIn.Run(20);
        Assert.True(ai == null);
    }

    [Theory]
    [InlineData(40, 30, 38)] // beyond ComeCloserDistance: chases
    [InlineData(3, 5, 12)]   // inside BackUpDistance: backs up
    public void SoldierChasesOrBacksUpByDistance(float z, float min, float max)
    {
        var ai = E<EnemySoldier>(new Vector3(0, 1, z));
        Go(ai, 1);
        Assert.InRange(Dist(ai), min, max);
    }

    [Fact]
    public void SoldierInItsBandStrafesAndShootsThePlayer()
    {
        var ai = E<EnemySoldier>(new Vector3(0, 1, 15));
        Go(ai, 2.5f);
        Assert.True(ai.transform.position.x != 0 && P.HP.currentValue < 10);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void GroundlerHidesInvulnerableTurnsEmergesAndShoots()
    {
        var ai = E<GroundlerBehavior>(new Vector3(0, 1, 12));
        // A yaw of 90 faces +x, so a forward z below -0.99 after it emerges means it turned to
        // face the player.
        ai.transform.rotation = Quaternion.Euler(0, 90, 0);
        ai.gameObject.SetActive(true);
        Assert.True(Ever(0.3f, () => ai.character.Invulnerable) && Played("Hide"));
        StandIn.Run(3.3f);
        Assert.True(Played("Turn", "Emerge") && Fwd(ai).z < -0.99f && P.HP.currentValue < 10);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void HiderTakesNoDamageHiddenThenEmergesAndShootsAtThePlayer()
    {
        var ai = E<HideAndShoot>(new Vector3(0, 1, 12));
        ai.transform.rotation = Quaternion.identity; // facing away: the shot is aimed
        Go(ai, 0.5f);
        Assert.True(Played("Close") && !Hit(ai));
        StandIn.Run(1.4f);
        Assert.True(Played("Open") && P.HP.currentValue < 10 && Hit(ai));
    }

    [Fact]
    public void JetJackJetsUpWithItsJetLandsAndShoots()
    {
        var ai = E<JetJackBehavior>(new Vector3(0, 1, 12));
        // The Jet child is attached before activation, so the enemy has it from its first frame.
        GameObject jet = new GameObject("Jet");
        jet.transform.SetParent(ai.transform);
        ai.Jet = jet.transform;
        ai.gameObject.SetActive(true);
        Assert.True(Ever(1, () => jet.activeSelf && ai.transform.position.y > 5));
        Assert.True(Ever(1, () => !jet.activeSelf));
        StandIn.Run(1);
        Assert.True(P.HP.currentValue < 10 && Hit(ai));
    }

    [Fact]
    public void PacerWalksUntilBlockedThenTurnsAQuarter()
    {
        var ai = E<PacMovement>(new Vector3(0, 1, 12));
        Wall(6);
        Go(ai, 2);
        // Stopping past z 6.5 means it halted before the wall's near face at 6.5; a yaw of 270
        // (facing -x) is a quarter turn from its start at 180.
        Assert.True(ai.transform.position.z > 6.5f && Math.Abs(ai.transform.eulerAngles.y - 270) < 1);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void SensesTestWobblesWhileATargetIsInItsCone()
    {
        var ai = E<SensesTest>(new Vector3(0, 1, 12));
        // Bit 11, so the player is its target.
        ai.TargetLayers = 1 << 11;
        ai.gameObject.AddComponent<FeedbackEffects>().VisualObject = An.transform;
        Go(ai, 0.5f);
        Assert.NotEqual(Vector3.one, An.transform.localScale);
        // At z 30 the player is behind the enemy, which faces -z from z 12, so it is out of the
        // cone and the wobble stops.
        P.transform.position = new Vector3(0, 1, 30);
        StandIn.Run(0.5f);
        Assert.Equal(Vector3.one, An.transform.localScale);
    }

    [Fact]
    public void SideToSideShooterHoldsHeightStrafesAndShoots()
    {
        var ai = E<SideToSideShooter>(new Vector3(0, 1, 30), false);
        // Shortened, so the strafe phases fit inside the 4.5 s run.
        ai.StrafeTime = 0.5f;
        Go(ai, 4.5f);
        Assert.True(ai.transform.position.y > 16 && ai.transform.position.x != 0 && P.HP.currentValue < 10);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void SpearmanClosesInTelegraphsAndChargesTurning()
    {
        var ai = E<Spearmen>(new Vector3(0, 1, 40));
        Go(ai, 3);
        Assert.True(Played("SpearTelegraph", "SpearAttack") && Dist(ai) < 25);
        Assert.Contains("Charge and turn", Debug.StandInLog);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void SpiderOnSightOnlyGoesTriggering()
    {
        var ai = E<SpiderBehavior>(new Vector3(0, 1, 12));
        Go(ai, 2);
        // The exact z of 12 and no played states show that it never moved or animated.
        Assert.True(ai.State == TriggerState.TRIGGERING && ai.transform.position.z == 12 && An.PlayedStates.Count == 0);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void StaticShooterFiresForwardAgainAndAgain()
    {
        var ai = E<StaticShooter>(new Vector3(0, 1, 12));
        Go(ai, 2);
        Assert.True(Shots(ai) >= 4 && P.HP.currentValue < 10);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void TurretTurnsAndShootsUntilThePlayerIsPast()
    {
        var ai = E<StaticTurret>(new Vector3(0, 1, 12));
        ai.transform.rotation = Quaternion.Euler(0, 90, 0);
        Go(ai, 2.6f);
        Assert.True(P.HP.currentValue < 10);
        int n = Shots(ai);
        // At z 13 the player is past the turret at z 12, so two more seconds must add no shots.
        P.transform.position = new Vector3(0, 1, 13);
        StandIn.Run(2);
        Assert.Equal(n, Shots(ai));
        Assert.True(Hit(ai));
    }

    [Fact]
    public void StrafeAndShootStrafesThenFacesForwardToShoot()
    {
        var ai = E<StrafeAndShoot>(new Vector3(0, 1, 12));
        ai.StrafeTime = 0.5f;
        ai.gameObject.SetActive(true);
        // Requires the single shot and the -z facing on the same frame, so it faced forward when
        // it fired.
        Assert.True(Ever(1.5f, () => Shots(ai) == 1 && Fwd(ai).z < -0.99f));
        Assert.True(ai.transform.position.x != 0 && Hit(ai));
    }

    [Fact]
    public void StraferClosesInAndShootsAtThePlayer()
    {
        var ai = E<Strafer>(new Vector3(0, 1, 40));
        Go(ai, 4);
        Assert.True(ai.State == TriggerState.TRIGGERED && Dist(ai) < 30 && P.HP.currentValue < 10);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void TankShootsAndBacksOffToItsDistance()
    {
        var ai = E<TankBot>(new Vector3(0, 1, 12));
        Go(ai, 3);
        Assert.True(P.HP.currentValue < 10);
        // Starting at 12, within 3 s it must back off to between 20 and 22 from the player.
        Assert.InRange(Dist(ai), 20, 22);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void TempleBotChargesUntilAWallThenBreaksAndShoots()
    {
        var ai = E<TempleBot>(new Vector3(0, 1, 12));
        // A 10 s charge outlasts the 3 s run, so only hitting the wall at z 6 can end it.
        ai.ChargeTime = 10;
        Wall(6);
        Go(ai, 3);
        Assert.True(Played("Turn", "ChargeTelegraph", "Charge", "Break") && Shots(ai) > 0);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void WaypointShooterWalksItsWaypointsAndShootsAtEach()
    {
        var ai = E<WaypointShooter>(new Vector3(0, 1, 12));
        WaypointSystem ws = ai.gameObject.AddComponent<WaypointSystem>();
        // Empty, so the system has to take its points from the Waypoints transforms, A at x 6 and
        // B at x -6.
        ws.WaypointPositions = new List<Vector3>(); // as the serializer leaves it
        ws.Waypoints.Add(World.Make("A", new Vector3(6, 1, 12)).transform);
        ws.Waypoints.Add(World.Make("B", new Vector3(-6, 1, 12)).transform);
        ai.gameObject.SetActive(true);
        Assert.True(Ever(2, () => ai.transform.position.x > 5));
        Assert.True(Ever(3, () => ai.transform.position.x < -5) && Shots(ai) >= 1);
        Assert.True(Hit(ai));
    }

    [Fact]
    public void WheelRollsToAWallKnocksAndRollsBack()
    {
        var ai = E<WheelBehavior>(new Vector3(0, 1, 12));
        // Walls at z 4 and 20: it rolls toward the player to the near wall (z below 6), knocks,
        // then rolls back to the far one (z above 17).
        Wall(4);
        Wall(20);
        ai.gameObject.SetActive(true);
        Assert.True(Ever(3, () => ai.transform.position.z < 6));
        Assert.True(Ever(4, () => ai.transform.position.z > 17) && Played("Knock"));
        Assert.True(Hit(ai));
    }
}
