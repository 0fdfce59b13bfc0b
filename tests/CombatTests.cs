/*
 * Drives the combat components frame by frame: every test calls World.Reset, builds bodies, guns
 * and projectiles with the helpers below, advances time with StandIn.Step (one frame) or
 * StandIn.Run (a span of seconds), then asserts on HP, live projectiles, Time.timeScale, animator
 * states and Debug.StandInErrors. Body, Shot, Data and Arm compose in that order: a body gets a
 * gun component, and the gun's GunData names a projectile prefab. Launcher bundles them into an
 * enemy that fires on its own. Layers decide who is hit: targets sit on Foe, the player on Me, and
 * each shot's damage mask names one of them.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Layer numbers: Foe for targets and enemies, Me for the player; Shot turns one into a one-bit
    /// mask, so a shot built with Foe hurts only layer 9.
    /// </summary>
    const int Foe = 9, Me = 11;
    /// <summary>
    /// One frame at 60 frames a second, about 0.0167 s; loops that step frame by frame multiply it,
    /// so 90 steps cover 1.5 s.
    /// </summary>
    const float F = 1 / 60f;

    /// <summary>
    /// SetParent with false keeps the given position as a local one instead of converting it from
    /// world space; the default leaves the child at its parent's origin.
    /// </summary>
    static Transform Child(GameObject g, string name, Vector3 local = default)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(g.transform, false);
        t.localPosition = local;
        return t;
    }

    // A character as a scene holds one: controller, a child visual with Animator and renderer; no gravity, so it stays put.
    static T Body<T>(string name, Vector3 pos, int layer = Foe) where T : Character
    {
        GameObject g = World.Make(name, pos);
        g.layer = layer;
        g.AddComponent<CharacterController>();
        Transform v = Child(g, "Visual");
        v.gameObject.AddComponent<Animator>();
        v.gameObject.AddComponent<MeshRenderer>();
        T c = g.AddComponent<T>();
        // Every body starts at 5 HP, so an assertion of currentValue 5 means untouched and each
        // point below it is damage taken.
        c.HP = new Meter(5);
        c.hasGravity = false;
        // Tests read this child's Animator states, renderer material and scale to see hit and
        // victory feedback.
        c.VisualObject = v;
        return c;
    }

    static void Cam()
    {
        // Camera.main finds this object by its MainCamera tag; its CameraBase is aimed at itself,
        // and tests whose hits freeze time or move the view call Cam first.
        GameObject c = World.Make("Main Camera", Vector3.zero, "MainCamera");
        c.AddComponent<Camera>();
        c.AddComponent<AudioSource>();
        c.AddComponent<CameraBase>().Target = c.transform;
    }

    static T Shot<T>(int targets, float damage = 1) where T : Damager
    {
        // StandIn.Prefab registers the object as a prefab, so a test either hands it to a gun,
        // which spawns copies, or Instantiates it and checks the copy.
        T d = StandIn.Prefab(() => new GameObject("shot")).AddComponent<T>();
        d.Damage = damage;
        // With targets = 9 the mask is 512, so only layer 9 takes damage.
        d.damageLayers = 1 << targets;
        // The mask of layer 0 alone, the layer a new GameObject starts on, so the plain walls of
        // the wall test end the shot.
        d.destroyLayers = 1;
        return d;
    }

    // A gun's data as the inspector holds it.
    static GunData Data(Component shot, float speed = 10)
    {
        GunData g = new GunData();
        AttackInfo a = g.Attack;
        // Every nested reference the gun reads is filled here, so a test only sets the fields it
        // is about.
        a.ChargeSoundRate = new Meter(0);
        a.AttackMovement = new MovementEnvelope();
        a.TelegraphMovement = new MovementEnvelope();
        // With a null shot the pattern has no projectile type, which the melee test uses; speed
        // becomes each trajectory's magnitude, so the default gives the (0, 0, 10) the tests look
        // for.
        a.ShotPatterns[0] = new ShotPattern { ProjectileType = shot?.transform, ProjectileSpeed = speed };
        return g;
    }

    static T Arm<T>(Character c, GunData d) where T : Gun
    {
        // CurrentGun and CurrentAttack both start at the data's attack; DefaultSource is the body
        // itself, so shots leave from its position unless a test sets a muzzle child.
        T g = c.gameObject.AddComponent<T>();
        g.CurrentGun = d;
        g.CurrentAttack = d.Attack;
        g.DefaultSource = c.transform;
        return g;
    }

    // An enemy whose gun fires at the player by itself.
    static Gun Launcher(Vector3 pos, Component shot, float speed = 10)
    {
        Gun g = Arm<Gun>(Body<Character>("Launcher", pos), Data(shot, speed));
        // A nine-second cooldown lets the launcher fire once within the short spans the tests run;
        // tests that need repeat fire lower it.
        g.CurrentGun.Attack.CoolDown = 9;
        g.Automatic = true;
        return g;
    }

    /// <summary>
    /// Counts every live Projectile; tests compare it after each step to see what was fired and
    /// what has been destroyed.
    /// </summary>
    static Projectile[] Shots() => Object.FindObjectsOfType<Projectile>();
    /// <summary>
    /// Within a thousandth of a unit, for directions that went through a rotation and need not
    /// match exactly.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    [Fact]
    public void HoldingShootFiresEachDirectionSpendingAmmoWithCooldown()
    {
        World.Reset();
        Player p = Body<Player>("Player", Vector3.zero, Me);
        p.gameObject.AddComponent<ShootForward>();
        Inventory inv = p.gameObject.AddComponent<Inventory>();
        // Two rounds of pistol ammo; the asserts expect each volley to spend one round, however
        // many directions it fires.
        inv.Ammo[0] = 2;
        GunData d = Data(Shot<Projectile>(Foe));
        d.AmmoType = AMMOTYPE.PISTOL;
        d.Attack.CoolDown = 0.5f;
        // Two directions in one volley: zero keeps the muzzle's forward, (90, 0) turns it a
        // quarter turn sideways, so the shots come out as (0, 0, 10) and one with an x of about 10
        // in size.
        d.Attack.ShotPatterns[0].AttackDirections = new[] { Vector2.zero, new Vector2(90, 0) };
        d.Attack.ShotPatterns[0].ProjectileLifetime = 40;
        d.Attack.ShotPatterns[0].CycleSources = true;
        WeaponSwitcher ws = Arm<WeaponSwitcher>(p, d);
        ws.Weapons = new[] { d };
        // Both shots must appear at this muzzle, local (0, 0.5, 1) on a body at the origin.
        ws.DefaultSource = Child(p.gameObject, "Muzzle", new Vector3(0, 0.5f, 1));

        ReInput.SetAxis("Shoot", 1);
        // One frame with Shoot held fires the first volley: two projectiles, one round spent, 1
        // left.
        StandIn.Step(F);
        Projectile[] s = Shots();
        Assert.Equal(2, s.Length);
        Assert.All(s, x => Assert.Equal(new Vector3(0, 0.5f, 1), x.transform.position));
        Assert.Contains(s, x => x.Trajectory == new Vector3(0, 0, 10));
        Assert.Contains(s, x => Mathf.Abs(x.Trajectory.x) > 9.99f);
        Assert.All(s, x => Assert.Equal(4f, x.Lifetime, 3));
        Assert.Equal(1, inv.Ammo[0]);
        // 0.4 s is inside the 0.5 s cooldown, so still two shots; 0.2 s more passes it, and a
        // second volley spends the last round.
        StandIn.Run(0.4f);
        Assert.Equal(2, Shots().Length);
        StandIn.Run(0.2f);
        Assert.Equal(4, Shots().Length);
        Assert.Equal(0, inv.Ammo[0]);
        // A further second with Shoot held and no ammo fires nothing, and none of the four shots
        // has expired yet, so the count stays at four.
        StandIn.Run(1f);
        Assert.Equal(4, Shots().Length);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void ProjectileHomesOntoTheFirstTargetHurtsItWithFeedbackAndIsDestroyed()
    {
        World.Reset();
        Cam();
        // A and B lie at z 6 and 9 on the line x = 0; the shot starts 2 units to the side heading
        // +z, and only the nearer, A, may be hit.
        Character a = Body<Character>("A", new Vector3(0, 0, 6)), b = Body<Character>("B", new Vector3(0, 0, 9));
        FeedbackEffects fe = a.gameObject.AddComponent<FeedbackEffects>();
        fe.VisualObject = a.VisualObject;
        fe.HitWobbleRate = 0.3f;
        fe.HitCameraFreezeRate = 2;
        // Damage 2 on a 5 HP body leaves 3, the value the loop waits for.
        Projectile p = Object.Instantiate(Shot<Projectile>(Foe, 2), new Vector3(2, 0, 0), Quaternion.identity);
        p.VisualObject = Child(p.gameObject, "Look");
        p.HomingSpeed = 90;
        p.HomingRange = 20;
        p.HomingAngleRange = 0.5f;
        p.setTrajectory(new Vector3(0, 0, 10));
        // Steps at most 90 frames (1.5 s) and stops on the first frame A's HP changes, so the
        // asserts see the state just after the hit, while timeScale is still 0.
        for (int i = 0; i < 90 && a.HP.currentValue == 5; i++) StandIn.Step(F);
        Assert.Equal(3, a.HP.currentValue);
        Assert.Equal(5, b.HP.currentValue);
        Assert.Equal(0, Time.timeScale);
        // 0.1 s later the shot has been destroyed, and A's visual shows the hit material and a
        // wobbled scale.
        StandIn.Run(0.1f);
        Assert.False(p);
        Assert.Equal("HitMaterial", a.VisualObject.GetComponent<Renderer>().sharedMaterial.name);
        Assert.NotEqual(Vector3.one, a.VisualObject.localScale);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void DamagersStoppedByWallsShieldsOrLifetimeHurtNothing()
    {
        World.Reset();
        Damager[] d = new Damager[5];
        // Five lanes 5 units apart along x, each with a body at z 10, a damager at z 0 set to move
        // +z at 30, and a wall at z 5 whose collider is enabled only where i % 4 == 0, lanes 0 and
        // 4; lanes 0 to 2 carry projectiles, lanes 3 and 4 hitboxes.
        for (int i = 0; i < 5; i++)
        {
            Body<Character>("T", new Vector3(5 * i, 0, 10));
            d[i] = Object.Instantiate(i < 3 ? Shot<Projectile>(Foe) : (Damager)Shot<DamageHitbox>(Foe), new Vector3(5 * i, 0, 0), Quaternion.identity);
            d[i].setTrajectory(new Vector3(0, 0, 30));
            World.Make("Wall", new Vector3(5 * i, 0, 5)).AddComponent<BoxCollider>().enabled = i % 4 == 0;
        }
        for (int i = 3; i < 5; i++)
        {
            // The two hitboxes move by a trigger collider and a Rigidbody whose velocity is their
            // trajectory, (0, 0, 30).
            d[i].gameObject.AddComponent<BoxCollider>().isTrigger = true;
            d[i].gameObject.AddComponent<Rigidbody>().velocity = d[i].Trajectory;
        }
        // Lane 1 has its wall disabled; this shield on layer 4 sits in the same spot.
        GameObject shield = World.Make("Shield", new Vector3(5, 0, 5));
        shield.layer = 4;
        shield.AddComponent<BoxCollider>();
        Projectile r = (Projectile)d[1];
        // Layer 4 is in the projectile's InvulnerableLayers, and with RicochetteAmt 2 and a
        // Richochette prefab the test expects two new projectiles heading toward negative z.
        r.InvulnerableLayers = 1 << 4;
        r.RicochetteAmt = 2;
        r.Richochette = Shot<Projectile>(Foe).transform;
        // Lanes 2 and 3 have no wall; a 0.1 s lifetime at speed 30 ends them about 3 units out,
        // short of the body at z 10.
        d[3].Lifetime = d[2].Lifetime = 0.1f;
        // After 0.3 s all five originals are gone, no body lost HP, and the only projectiles left
        // are the two bounced ones.
        StandIn.Run(0.3f);
        Assert.All(d, x => Assert.False(x));
        Assert.All(Object.FindObjectsOfType<Character>(), x => Assert.Equal(5, x.HP.currentValue));
        Projectile[] back = Shots();
        Assert.Equal(2, back.Length);
        Assert.All(back, x => Assert.True(x.Trajectory.z < 0));
    }

    [Fact]
    public void MeleeHitboxHurtsAndKnocksBackOthersButNotItsSource()
    {
        World.Reset();
        Cam();
        Character k = Body<Character>("Knight", Vector3.zero), e = Body<Character>("Enemy", new Vector3(1.5f, 0, 0));
        // The hitbox sits 1 unit right of the Knight and is 3 wide, spanning x -0.5 to 2.5: it
        // overlaps the Enemy at 1.5 and the Knight itself, and both are on layer Foe, so the
        // Knight stays unhurt only because it is the hitbox's source.
        GameObject hb = Child(k.gameObject, "Hitbox", Vector3.right).gameObject;
        // Built inactive; the attack switches it on, and the asserts expect it off again after the
        // cooldown.
        hb.SetActive(false);
        BoxCollider bc = hb.AddComponent<BoxCollider>();
        bc.isTrigger = true;
        bc.size = new Vector3(3, 1, 1);
        DamageHitbox h = hb.AddComponent<DamageHitbox>();
        h.Damage = 2;
        h.damageLayers = 1 << Foe;
        h.KnockbackAmt = 30;
        h.HitPause = 3;
        GunData d = Data(null);
        d.Attack.DamageHitbox = hb.transform;
        // VolleyAmt 0 fires no projectiles, so the only damage comes from the hitbox.
        d.Attack.ShotPatterns[0].VolleyAmt = 0;
        d.Attack.CoolDown = 0.5f;
        Gun g = Arm<Gun>(k, d);
        // One frame first lets the new components start before Attack is called.
        StandIn.Step(F);
        g.Attack(Vector3.forward);
        // Up to 30 frames, stopping as soon as the Enemy's HP drops: 5 - 2 = 3, with the hit pause
        // showing as timeScale 0.
        for (int i = 0; i < 30 && e.HP.currentValue == 5; i++) StandIn.Step(F);
        Assert.Equal(3, e.HP.currentValue);
        Assert.Equal(0, Time.timeScale);
        // After 0.2 s the knockback of 30 has pushed the Enemy from x 1.5 to beyond x 2.
        StandIn.Run(0.2f);
        Assert.True(e.transform.position.x > 2);
        Assert.Equal(5, k.HP.currentValue);
        // 0.5 s more is past the 0.5 s cooldown, and by then the hitbox is inactive again.
        StandIn.Run(0.5f);
        Assert.False(hb.activeSelf);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void EnemyAtZeroHPIsDestroyedAndDropsWhatItsTableRolls()
    {
        World.Reset();
        Transform coin = StandIn.Prefab(() => new GameObject("Coin")).transform;
        Character a = Body<Character>("A", Vector3.zero), b = Body<Character>("B", new Vector3(5, 0, 0));
        // A's table lists one coin prefab; B's lists no prefab and only a NothingWeight, so B
        // drops nothing.
        a.gameObject.AddComponent<DropOnDeath>().Table = new SpawnTable { Prefabs = new[] { coin } };
        b.gameObject.AddComponent<DropOnDeath>().Table = new SpawnTable { NothingWeight = 1 };
        // A frame first so the DropOnDeath components start.
        StandIn.Step(F);
        // 5 damage equals the full 5 HP, so both die; after the next frame both have been removed.
        a.TakeDamage(5f);
        b.TakeDamage(5f);
        StandIn.Step(F);
        Assert.False(a);
        Assert.False(b);
        // Exactly one coin clone exists, at Vector3.up: one unit above A's position at the origin.
        Assert.Equal(new[] { Vector3.up }, Object.FindObjectsOfType<Transform>().Where(x => x.name == "Coin(Clone)").Select(x => x.position));
    }

    [Fact]
    public void EnemiesFireThroughInitiateAttackAndAutomaticWeapons()
    {
        World.Reset();
        // Player.instance is the target the enemies aim at; it stands at the origin on layer Me,
        // which every shot here damages.
        Player.instance = Body<Character>("Player", Vector3.zero, Me).transform;
        Character t = Body<Character>("Turret", new Vector3(0, 0, 12)), a = Body<Character>("Aimer", new Vector3(-8, 0, 0));
        // The turret at z 12, turned 180°, faces -z, so StaticShooter's shot comes out as (0, 0,
        // -10).
        t.transform.rotation = Quaternion.Euler(0, 180, 0);
        Arm<Gun>(t, Data(Shot<Projectile>(Me))).CurrentGun.Attack.CoolDown = 1;
        t.gameObject.AddComponent<StaticShooter>();
        // The Aimer at x -8 fires only when sent InitiateAttack, toward the player, giving (10, 0,
        // 0).
        Arm<Gun>(a, Data(Shot<Projectile>(Me)));
        // The automatic launcher at x 8 is within its AutomagicRange of 10 from the player, so it
        // fires (-10, 0, 0) unprompted.
        Gun auto = Launcher(new Vector3(8, 0, 0), Shot<Projectile>(Me));
        auto.AutomagicRange = 10;
        auto.CurrentGun.Attack.CoolDown = 1;
        StandIn.Step(F);
        a.SendMessage("InitiateAttack", Player.instance);
        StandIn.Run(0.3f);
        Projectile[] s = Shots();
        Assert.Equal(3, s.Length);
        Assert.Contains(s, x => x.Trajectory == new Vector3(0, 0, -10));
        Assert.Contains(s, x => Near(x.Trajectory, new Vector3(-10, 0, 0)));
        Assert.Contains(s, x => Near(x.Trajectory, new Vector3(10, 0, 0)));
        // At x 11 the launcher is outside that range; after 1.5 s more a single projectile remains
        // in the world.
        auto.transform.position = new Vector3(11, 0, 0);
        StandIn.Run(1.5f);
        Assert.Single(Shots());
    }

    [Fact]
    public void ChargedShotFiresOnReleaseOnlyWhenCharged()
    {
        World.Reset();
        Character p = Body<Character>("Player", Vector3.zero, Me);
        p.gameObject.AddComponent<ShootForward>();
        AttackInfo c = Arm<Gun>(p, Data(Shot<Projectile>(Foe))).CurrentGun.Attack;
        c.NeedsCharge = true;
        // A 0.5 s TelegraphTimer sets the charge: the 0.3 s and 0.1 s holds are too short, the 0.7
        // s hold is long enough.
        c.TelegraphTimer = 0.5f;
        c.CoolDown = 1;
        c.AttackAnimation = "Swing";
        c.ChargeFinishSound = new AudioClip();
        int n = 0;
        // No shot may appear while Shoot is held. On release only the 0.7 s hold adds a shot and a
        // Swing animation. AttackInProgress is false after the short first hold, true after the
        // charged one, and still true for the 0.1 s hold, which comes about 0.2 s after the
        // charged shot, inside its 1 s cooldown.
        foreach (float hold in new[] { 0.3f, 0.7f, 0.1f })
        {
            ReInput.SetAxis("Shoot", 1);
            StandIn.Run(hold);
            Assert.Equal(n, Shots().Length);
            ReInput.SetAxis("Shoot", 0);
            StandIn.Run(0.1f);
            if (hold == 0.7f) n++;
            Assert.Equal(n, Shots().Length);
            Assert.Equal(n, p.GetComponentInChildren<Animator>().PlayedStates.Count(x => x == "Swing"));
            Assert.Equal(hold != 0.3f, p.GetComponent<Gun>().AttackInProgress());
        }
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void ComboBranchChainsToItsNextAttackInsideItsWindow()
    {
        World.Reset();
        GunData d = Data(Shot<Projectile>(Foe));
        AttackInfo next = Data(Shot<Projectile>(Foe), 30).Attack;
        d.Attack.CoolDown = 1;
        // Pressing Fire1 between 0.2 s and 0.5 s after the attack starts switches CurrentAttack to
        // next, whose speed is 30.
        d.Attack.ComboBranches.Add(new ComboWindow { WindowStart = 0.2f, WindowEnd = 0.5f, InputButton = "Fire1", NextAttack = next });
        Gun g = Arm<Gun>(Body<Character>("Player", Vector3.zero, Me), d);
        StandIn.Step(F);
        // Each round: attack, press Fire1 after about 0.12 s, too early, so the attack stays the
        // base one, then again after 0.2 s more, about 0.33 s in, inside the window, so it
        // switches to next. The second round's early press still sees the base attack, so each
        // Attack begins from it again.
        for (int round = 0; round < 2; round++)
        {
            g.Attack(Vector3.forward);
            foreach (float wait in new[] { 0.1f, 0.2f })
            {
                StandIn.Run(wait);
                Input.SetButton("Fire1", true);
                StandIn.Step(F);
                Input.SetButton("Fire1", false);
                Assert.Same(wait > 0.1f ? next : d.Attack, g.CurrentAttack);
            }
            StandIn.Run(0.1f);
        }
        // Both rounds fire a base shot and a combo shot, giving speeds 10, 10, 30, 30 once sorted.
        Assert.Equal(new[] { 10f, 10f, 30f, 30f }, Shots().Select(x => x.Trajectory.magnitude).OrderBy(x => x));
    }

    /// <summary>
    /// A GunData whose GunObject is a named prefab, the model shown in hand, and whose first
    /// pattern has a Source array of one unset slot.
    /// </summary>
    static GunData Model(string name)
    {
        GunData d = Data(Shot<Projectile>(Foe));
        d.GunObject = StandIn.Prefab(() => new GameObject(name)).transform;
        d.Attack.ShotPatterns[0].Source = new Transform[1];
        return d;
    }

    [Fact]
    public void WeaponsAreAddedAndSwitchedInHandAndEnergyBecomesCoinAmmo()
    {
        World.Reset();
        Player p = Body<Player>("Player", Vector3.zero, Me);
        p.gameObject.AddComponent<ShootForward>();
        p.gameObject.AddComponent<AudioSource>();
        Inventory inv = p.gameObject.AddComponent<Inventory>();
        Transform hand = Child(p.gameObject, "Hand", Vector3.forward);
        GunData pistol = Model("Pistol"), coin = Model("Coin");
        coin.AmmoType = AMMOTYPE.COIN;
        WeaponSwitcher ws = Arm<WeaponSwitcher>(p, pistol);
        ws.Weapons = new[] { pistol };
        // The hand is a child one unit ahead; the asserts expect exactly one child there, the
        // clone of the current gun's model.
        ws.GunAttachPoint = hand;
        // Holding the ChargeButton turns energy into ammo for the current gun's type.
        p.gameObject.AddComponent<ConvertEnergyToAmmo>().ChargeButton = "Charge";
        // The HUD's energy bar, whose parent shakes as energy is spent.
        GameObject hud = World.Make("EnergyHUD", Vector3.zero);
        Transform bar = Child(hud, "Energy");
        bar.gameObject.AddComponent<Image>();
        bar.gameObject.AddComponent<EnergyBar>();
        hud.AddComponent<FeedbackEffects>().VisualObject = bar;
        StandIn.Step(F);
        ws.SwitchWeapons(0);
        // Adding the coin gun by message makes it current, as the first check, with a cycle of 0,
        // shows.
        p.gameObject.SendMessage("AddWeapon", (ItemBase)coin);
        // Cycling 0 stays on coin, +1 goes to the pistol, and -1 back to coin, so with two weapons
        // each step alternates between them.
        foreach (int d in new[] { 0, 1, -1 })
        {
            ws.CycleWeapons(d);
            StandIn.Step(F);
            Assert.Same(d == 1 ? pistol : coin, ws.CurrentGun);
            Assert.Equal(new[] { ws.CurrentGun.GunObject.name + "(Clone)" }, hand.Cast<Transform>().Select(x => x.name));
        }
        ReInput.SetButton("Charge", true);
        // 1.3 s of charging yields 2 coin ammo; the energy check ties the cost to the ammo, 0.5
        // each, so 100 - 0.5 × 2 = 99.
        StandIn.Run(1.3f);
        ReInput.SetButton("Charge", false);
        int ammo = inv.Ammo[(int)AMMOTYPE.COIN];
        Assert.Equal(2, ammo);
        Assert.Equal(100 - 0.5f * ammo, p.Energy.currentValue, 3);
        ReInput.SetAxis("Shoot", 1);
        // One frame of Shoot with the coin gun fires once and spends one coin.
        StandIn.Step(F);
        Assert.Equal(ammo - 1, inv.Ammo[(int)AMMOTYPE.COIN]);
        Assert.Single(Shots());
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void BoomerangComesBackToItsSourceAndBeeHomesOnThePlayer()
    {
        World.Reset();
        Character p = Body<Character>("Player", Vector3.zero, Me);
        p.tag = "Player";
        Player.instance = p.transform;
        // ACC and FRIC are set on the prefab; fired at speed 20 from the launcher at z 10, the
        // test expects it to go out more than 5 units and then be gone.
        Boomerang b = Shot<Boomerang>(Me);
        b.ACC = 60;
        b.FRIC = 30;
        BeeGuidance bee = StandIn.Prefab(() => new GameObject("Bee")).AddComponent<BeeGuidance>();
        bee.gameObject.AddComponent<DamageHitbox>();
        Child(bee.gameObject, "Visual").gameObject.AddComponent<Animator>();
        // Both set to zero; the bee, fired from the launcher at z 20 turned to face +x, must point
        // within about 25° of the player at the origin after 0.6 s, a dot product above 0.9.
        bee.LOOP_TIME = bee.rotationDecay = 0;
        Gun g = Launcher(new Vector3(0, 0, 10), b, 20), h = Launcher(new Vector3(0, 0, 20), bee);
        h.transform.rotation = Quaternion.Euler(0, 90, 0);
        h.CurrentGun.Attack.ShotPatterns[0].RestrictDirectionCharacter = true;
        StandIn.Run(0.6f);
        bee = Object.FindObjectOfType<BeeGuidance>();
        Assert.True(Vector3.Dot(bee.transform.forward, -bee.transform.position.normalized) > 0.9f);
        b = Object.FindObjectOfType<Boomerang>();
        float far = 0;
        // Steps up to 300 frames (5 s) while the boomerang exists, keeping its greatest distance
        // from the launcher; it must pass 5 units and then be destroyed.
        for (int i = 0; i < 300 && b; i++, StandIn.Step(F))
            far = Mathf.Max(far, Vector3.Distance(b.transform.position, g.transform.position));
        Assert.False(b);
        Assert.True(far > 5);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void BeeLoopsOnItsOwnAxisShotsOutliveAMissingVisualOrThrowerAndPushesRunOut()
    {
        World.Reset();
        Character p = Body<Character>("Player", Vector3.zero, Me), a = Body<Character>("A", new Vector3(0, 0, 6));
        p.tag = "Player";
        Player.instance = p.transform;
        // A bee placed directly rather than fired, facing +x; one frame later its right axis
        // points along -z.
        BeeGuidance bee = World.Make("Bee", new Vector3(0, 0, 5)).AddComponent<BeeGuidance>();
        Child(bee.gameObject, "Visual").gameObject.AddComponent<Animator>();
        bee.transform.rotation = Quaternion.Euler(0, 90, 0);
        // This homing shot has no VisualObject; it must still reach A at z 6 and take 1 HP without
        // logging errors.
        Projectile s = Object.Instantiate(Shot<Projectile>(Foe), new Vector3(2, 0, 0), Quaternion.identity);
        s.HomingSpeed = 90;
        s.HomingRange = 20;
        s.HomingAngleRange = 0.5f;
        s.setTrajectory(new Vector3(0, 0, 10));
        Boomerang b = Object.Instantiate(Shot<Boomerang>(Me));
        // The boomerang's source is destroyed right after it is set; the boomerang must still be
        // gone by the end of the run.
        b.SetSource(World.Make("Thrower", new Vector3(0, 0, 10)));
        Object.Destroy(b.Source);
        // A push to the left on the player, starting at force 10 and decaying at 10; over 1.5 s it
        // leaves the player at about x -5 and then stops acting.
        p.AddEnvelope(new MovementEnvelope(Vector3.left, new MovementEnvelope { StartForce = 10, Decay = 10 }));
        StandIn.Step(F);
        Assert.True(Near(bee.transform.right, Vector3.back));
        StandIn.Run(1.5f);
        Assert.Equal(4, a.HP.currentValue);
        Assert.False(b);
        Assert.InRange(p.transform.position.x, -5.2f, -4.9f);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void BombExplodesAfterItsFuseAndBeamHurtsAfterItsTelegraph()
    {
        World.Reset();
        Character p = Body<Character>("Player", new Vector3(0, 0, 10), Me);
        Player.instance = p.transform;
        // A floor 1 unit thick at y -1.5, so its top is at y -1.
        World.Make("Floor", new Vector3(0, -1.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
        EnemyBomb bomb = Shot<EnemyBomb>(Me);
        bomb.gameObject.AddComponent<BoxCollider>();
        // The bomb has its own collider and falls under gravity.
        bomb.gameObject.AddComponent<Rigidbody>().useGravity = true;
        bomb.VisualObject = Child(bomb.gameObject, "Visual");
        bomb.explosion = StandIn.Prefab(() => new GameObject("Boom")).transform;
        DamageBeam beam = Shot<DamageBeam>(Me);
        beam.gameObject.AddComponent<LineRenderer>();
        beam.startSphere = Child(beam.gameObject, "Start");
        beam.endSphere = Child(beam.gameObject, "End");
        // With a 0.3 s telegraph the beam has not hurt the player at 0.25 s.
        beam.TelegraphTime = 0.3f;
        // The bomb launcher at (20, 5, 0) fires at speed 2 from a muzzle 2.5 below it, so the bomb
        // starts at y 2.5.
        Gun g = Launcher(new Vector3(20, 5, 0), bomb, 2);
        g.DefaultSource = Child(g.gameObject, "Muzzle", new Vector3(0, -2.5f, 0));
        Launcher(Vector3.zero, beam);
        StandIn.Run(0.25f);
        Assert.Equal(5, p.HP.currentValue);
        bomb = Object.FindObjectOfType<EnemyBomb>();
        // At 0.25 s the bomb's destructionTimer is below zero and no explosion has happened yet.
        Assert.True(bomb.destructionTimer < 0);
        StandIn.Run(2f);
        Assert.True(p.HP.currentValue < 5);
        Assert.False(bomb);
        // The explosion is below y 0, under the bomb's start height, so it went off after the bomb
        // had fallen.
        Assert.True(GameObject.Find("Boom(Clone)").transform.position.y < 0);
    }

    [Fact]
    public void BossShowsItsHealthAndItsDeathExplodesUnlocksAndMovesOn()
    {
        World.Reset();
        // The loading screen holds the LevelLoader that carries a level change on to its target
        // scene.
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        // Empty scenes L1 to L6, and Next below, are registered alongside the boss scene.
        for (int i = 1; i < 7; i++) StandIn.AddScene("L" + i, () => { });
        Character boss = null;
        // Built when Boss loads: a GameManager, the camera, a HUD with the boss bar, label and
        // victory text, the player, and the boss with a compound death effect.
        StandIn.AddScene("Boss", () =>
        {
            World.Make("GM", Vector3.zero).AddComponent<GameManager>();
            Cam();
            GameObject hud = World.Make("HUD", Vector3.zero);
            BossHealthManager bh = hud.AddComponent<BossHealthManager>();
            bh.Bar = Child(hud, "Bar").gameObject.AddComponent<Image>();
            bh.Label = Child(hud, "Label").gameObject.AddComponent<Text>();
            Transform v = Child(hud, "Victory");
            v.gameObject.AddComponent<RectTransform>();
            v.gameObject.AddComponent<VictoryText>();
            Body<Player>("Player", Vector3.zero, Me).gameObject.AddComponent<ShootForward>();
            boss = Body<Character>("Boss", new Vector3(0, 0, 10));
            boss.isBoss = true;
            boss.DisplayName = "Big Bot";
            boss.gameObject.AddComponent<FeedbackEffects>().VisualObject = boss.VisualObject;
            CompoundExplosion ce = StandIn.Prefab(() => new GameObject("Death")).AddComponent<CompoundExplosion>();
            ce.Explosions = new[] { StandIn.Prefab(() => new GameObject("Pop")).transform };
            ce.FinalExplosion = StandIn.Prefab(() => new GameObject("Final")).transform;
            // A pop every 0.1 s and the final explosion after 1 s.
            ce.rate = 0.1f;
            ce.FinalTimer = 1;
            boss.DeathEffect = ce.transform;
        });
        StandIn.AddScene("Next", () => { });
        StandIn.LoadScene("Boss");
        StandIn.Step(F);
        // 2 of 5 HP taken leaves 3/5, a fill of 0.6.
        boss.TakeDamage(2f);
        StandIn.Run(0.3f);
        Assert.Equal(0.6f, BossHealthManager.instance.Bar.fillAmount, 3);
        Assert.Equal("Big Bot", BossHealthManager.instance.Label.text);
        // The last 3 HP kill the boss; the victory text, one unlocked level and the player's
        // VictoryLong animation already show on this call, before any frame runs.
        boss.TakeDamage(3f);
        Assert.True(VictoryText.Instance.enabled);
        Assert.Equal(1, GameManager.LevelsUnlocked);
        Assert.Equal("VictoryLong", Player.instance.GetComponentInChildren<Animator>().CurrentState);
        // After 1.05 s the boss and the CompoundExplosion are gone, more than five pops have
        // spawned at the 0.1 s rate, and the final one exists.
        StandIn.Run(1.05f);
        Assert.False(boss);
        Assert.Null(Object.FindObjectOfType<CompoundExplosion>());
        Assert.True(Object.FindObjectsOfType<Transform>().Count(x => x.name == "Pop(Clone)") > 5);
        Assert.NotNull(GameObject.Find("Final(Clone)"));
        // 3.1 s later the game has moved on to the Next scene.
        StandIn.Run(3.1f);
        Assert.Equal("Next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.StandInErrors);
    }
}
