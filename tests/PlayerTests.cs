/*
 * Drives the player character through real frames on a 60 by 60 floor to check walking, jumps,
 * wall slides, dashes, falls, damage, pick-ups, item effects, trigger zones and pits. Level builds
 * the scene inactive, sets the movement values, then wakes the camera and the player so their
 * components start with every reference in place. Start resets the world and runs 0.2 s, so the
 * player is on the floor before each test sets input on Rewired and measures position, speed, HP
 * and the Animator's state. Most numbers in the checks follow from the speeds set in Level: a top
 * speed of 8, acceleration of 80 and friction of 40.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    const float F = 1 / 60f;

    // The scene: a floor, the player on it with its components and scene values, the main camera following it.
    static Player Level()
    {
        // The floor's top face is at y 0 and its edges are at ±30 on x and z; the coyote-time and
        // pit tests rely on these edges.
        World.Make("Floor", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
        GameObject g = World.Make("Player", new Vector3(0, 1, 0), "Player");
        // The player stays inactive until everything is attached, and is activated last, after the
        // camera.
        g.SetActive(false);
        g.AddComponent<CharacterController>();
        Player p = g.AddComponent<Player>();
        p.isPlayer = true;
        p.MOVE_MAX_SPEED = p.AIR_MAX_SPEED = 8;
        p.MOV_ACC = p.AIR_ACC = 80;
        p.MOV_FRIC = p.AIR_FRIC = 40;
        // SolidLayers 1 is the layer mask of the default layer, the layer the floor and the walls
        // are on.
        p.SolidLayers = 1;
        p.DashEffect = World.Make("DashEffect", Vector3.zero);
        GameObject v = World.Make("Visual", Vector3.zero);
        v.transform.SetParent(g.transform, false);
        v.AddComponent<SpriteRenderer>();
        v.AddComponent<Animator>();
        SpriteAnimator s = v.AddComponent<SpriteAnimator>();
        s.animations = new[] { new Anim { name = "stand", frames = new[] { 0 } }, new Anim { name = "walk", frames = new[] { 0 } } };
        // Two animations give currentAnim 0 for standing and 1 for walking.
        s.directions = new AnimDirection[0];
        g.AddComponent<FeedbackEffects>().VisualObject = v.transform;
        g.AddComponent<ShootForward>();
        g.AddComponent<ControlSwitcher>();
        g.AddComponent<PlayerControl>();
        g.AddComponent<AudioSource>();
        GameObject cam = World.Make("Main Camera", new Vector3(0, 6, -10), "MainCamera");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<FixedRelativeCamera>().Target = g.transform;
        cam.SetActive(true);
        g.SetActive(true);
        return p;
    }

    static Player Start()
    {
        World.Reset();
        Player p = Level();
        // 0.2 s lets the player settle on the floor at y 1 before the test begins.
        StandIn.Run(0.2f, F);
        return p;
    }

    static Animator Anim(Character c) => c.GetComponentInChildren<Animator>();

    static void Press(string action)
    {
        Rewired.ReInput.SetButton(action, true);
        StandIn.Step(F);
        Rewired.ReInput.SetButton(action, false);
        StandIn.Step(F);
    }

    // Runs the frames and gives the highest point the player reached.
    static float Peak(Player p, float seconds)
    {
        float y = p.transform.position.y;
        // The frame count is truncated: 1.2 s gives 72 frames. The highest y over those frames is
        // kept.
        for (int i = (int)(seconds / F); i > 0; i--) { StandIn.Step(F); y = Mathf.Max(y, p.transform.position.y); }
        return y;
    }

    [Fact]
    public void WalkIsCappedStopsByFrictionAndWaitsOutOutsideControl()
    {
        Player p = Start();
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        StandIn.Run(1, F);
        // At acceleration 80 the top speed of 8 is reached in 0.1 s, so after a second the walk is
        // capped at 8 and has covered a little under 8.
        Assert.Equal(8, p.WalkMovement.magnitude, 3);
        Assert.InRange(p.transform.position.x, 6, 8);
        Assert.Equal(1, p.transform.position.y, 2);
        Assert.True(p.isGrounded);
        Assert.Equal(1, p.animator.currentAnim);
        Assert.InRange(Anim(p).Floats["MovementSpeed"], 7, 8);
        Assert.Equal(1, Anim(p).Floats["ForwardMovement"], 2);

        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        // Friction of 40 stops a speed of 8 in 0.2 s, so 0.3 s brings the player to rest and back
        // to the standing animation.
        StandIn.Run(0.3f, F);
        Assert.Equal(0, p.WalkMovement.magnitude);
        Assert.Equal(0, p.animator.currentAnim);

        ControlSwitcher cs = p.GetComponent<ControlSwitcher>();
        cs.OutsideControl = true;
        // With OutsideControl set and all controls deactivated, the held left input moves nothing.
        // Once the flag clears, the same input moves the player more than 1 to the left within 0.3
        // s.
        cs.DeactivateAll();
        Rewired.ReInput.SetAxis("Move Horizontal", -1);
        float x = p.transform.position.x;
        StandIn.Run(0.3f, F);
        Assert.Equal(x, p.transform.position.x);
        cs.OutsideControl = false;
        StandIn.Run(0.3f, F);
        Assert.True(p.transform.position.x < x - 1);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void JumpRisesHigherWhileHeldAndLands()
    {
        Player p = Start();
        Press("Jump");
        float tap = Peak(p, 1.2f);
        Assert.True(p.isGrounded);
        // Holding Jump from the ground starts a second jump that keeps rising longer than the tap.
        Rewired.ReInput.SetButton("Jump", true);
        float held = Peak(p, 1.2f);
        Assert.InRange(tap, 4.5f, 5.5f);   // 1 + 20²/(2·50)
        Assert.InRange(held, 7.5f, 9);     // plus 10 frames at 20 a second
        Assert.Equal(1, p.transform.position.y, 2);
        Assert.False(Anim(p).Bools["HitStun"]);
    }

    [Fact]
    public void OneDoubleJumpPerLandingAndCoyoteTimeOffALedge()
    {
        Player p = Start();
        p.CAN_DOUBLE_JUMP = true;
        for (int i = 0; i < 2; i++)
        {
            Press("Jump");
            // Rising speed is negative here: the jump sets verticalSpeed to about -20 and the
            // double jump to about -30.
            Assert.InRange(p.verticalSpeed, -20, -18);   // JumpForce
            StandIn.Run(0.05f, F);
            Press("Jump");
            Assert.InRange(p.verticalSpeed, -30, -28);   // doubleJumpForce
            StandIn.Run(0.8f, F);
            // After both jumps are spent, a third press in the air does nothing and the player
            // keeps falling (positive speed). The loop runs twice to show that landing gives back
            // the double jump.
            Press("Jump");
            Assert.True(p.verticalSpeed > 0);
            StandIn.Run(1.5f, F);
            Assert.True(p.isGrounded);
        }
        p.transform.position = new Vector3(31, 1, 0);   // just walked off the floor's edge
        StandIn.Run(0.1f, F);
        // 0.1 s after leaving the edge at x 30, a press still counts as a ground jump.
        Press("Jump");
        Assert.InRange(p.verticalSpeed, -20, -18);
        p.transform.position = new Vector3(0, 1, 0);
        StandIn.Run(0.1f, F);
        p.transform.position = new Vector3(31, 1, 0);
        // After 0.3 s off the edge the ground jump is refused, and the same press uses the double
        // jump instead.
        StandIn.Run(0.3f, F);
        Press("Jump");
        Assert.InRange(p.verticalSpeed, -30, -28);       // too late for a jump from the ledge
    }

    [Fact]
    public void WallSlideCapsTheFallAndWallJumpPushesOff()
    {
        Player p = Start();
        // The wall's face is at x 1.5, so holding right from x 1 presses the player against it in
        // the air.
        World.Make("Wall", new Vector3(2, 5, 0)).AddComponent<BoxCollider>().size = new Vector3(1, 20, 20);
        p.WallGrav = 10;
        p.MaxWallFallSpeed = 2;
        p.transform.position = new Vector3(1, 8, 0);
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        StandIn.Run(0.6f, F);
        Assert.True(p.againstWall);
        float y = p.transform.position.y;
        StandIn.Run(0.5f, F);
        // MaxWallFallSpeed 2 caps the slide, so half a second drops about 1.
        Assert.InRange(y - p.transform.position.y, 0.8f, 1.1f);
        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        Press("Jump");
        // The wall jump throws the player away from the wall, past x -2 within 0.2 s, and above
        // the height where the slide ended.
        StandIn.Run(0.2f, F);
        Assert.True(p.transform.position.x < -2);
        Assert.True(p.transform.position.y > y);
    }

    [Fact]
    public void DashRunsAlongInputOrFacingAndLeavesAHungryPlayerTired()
    {
        Player p = Start();
        // With no move input the dash goes along the facing, which is +z here, and isDamaged
        // reports true while it runs.
        Press("Dash");
        Assert.Equal("Dash", Anim(p).CurrentState);
        Assert.True(p.isDamaged());
        StandIn.Run(0.8f, F);
        Assert.False(p.InAction);
        Assert.InRange(p.transform.position.z, 20, 23);   // DashForce 40 for DashTime 0.5, then coasting
        Assert.Equal(0, p.transform.position.x, 3);

        // At an energy of 10 the next dash still runs, this time to the left along the input. It
        // ends in the Tired state with more than 0.5 s of FreezeTime.
        p.Energy.currentValue = 10;
        Rewired.ReInput.SetAxis("Move Horizontal", -1);
        Press("Dash");
        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        StandIn.Run(0.7f, F);
        Assert.InRange(p.transform.position.x, -23, -19);
        Assert.Equal("Tired", Anim(p).CurrentState);
        Assert.True(p.FreezeTime > 0.5f);
    }

    [Fact]
    public void AHardLandingHurtsAndFreezes()
    {
        Player p = Start();
        p.SAFE_FALLING_DISTANCE = 3;
        p.FALLING_DAMAGE_RATE = 2;
        p.FALLING_STOP_DISTANCE = 5;
        p.LAND_STOP_TIME = 1;
        // Falling from y 11 to 1 covers 10, which is 7 past the safe 3, so it costs 1 + floor(7 /
        // 2) = 4 of the starting 10 HP.
        p.transform.position = new Vector3(0, 11, 0);
        StandIn.Run(1, F);
        Assert.True(p.isGrounded);
        Assert.Equal(6, p.HP.currentValue);          // 1 + floor((10 - 3) / 2)
        Assert.Equal("Land", Anim(p).CurrentState);
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        // LAND_STOP_TIME of 1 holds the player in hit stun, so 0.2 s of input moves nothing.
        StandIn.Run(0.2f, F);
        Assert.True(Anim(p).Bools["HitStun"]);
        Assert.Equal(0, p.transform.position.x);
        p.transform.position = new Vector3(0, 3.5f, 0);   // a fall within the safe distance
        // A fall of 2.5 is inside the safe 3, so HP stays at 6 and the player can walk off more
        // than 2.
        StandIn.Run(1, F);
        Assert.Equal(6, p.HP.currentValue);
        Assert.True(p.transform.position.x > 2);
    }

    [Fact]
    public void HitsHurtKnockBackAndDeathResetsTheLevel()
    {
        World.Reset();
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        // The level's player is put on layer 11, the only layer in the hitbox's damageLayers mask
        // 1 << 11.
        StandIn.AddScene("Level", () => Level().gameObject.layer = 11);
        GameManager.GoToLevel("Level");
        StandIn.Run(0.2f, F);
        Player p = Player.instance.GetComponent<Player>();
        // The hitbox overlaps the player's left side. Damage 6 takes 10 to 4, and the knockback
        // pushes the player right to about x 3.
        GameObject box = World.Make("Hitbox", new Vector3(-0.6f, 1, 0));
        box.AddComponent<BoxCollider>().isTrigger = true;
        DamageHitbox hit = box.AddComponent<DamageHitbox>();
        hit.Damage = 6;
        hit.KnockbackAmt = 20;
        hit.damageLayers = 1 << 11;
        StandIn.Step(F);
        Assert.Equal(4, p.HP.currentValue);
        Assert.True(p.isDamaged());
        StandIn.Run(0.5f, F);                       // still inside for the invincible frames, then knocked out
        Assert.Equal(4, p.HP.currentValue);
        Assert.InRange(p.transform.position.x, 2.5f, 4);

        // Moving the box onto the player after the invincible frames deals 6 more, and HP stops at
        // 0.
        box.transform.position = p.transform.position;
        StandIn.Step(F);
        Assert.Equal(0, p.HP.currentValue);
        Assert.Equal("Death", Anim(p).CurrentState);
        Assert.False(p.enabled);
        Vector3 at = p.transform.position;
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        // The dead player ignores dash and move input, stays in Death and does not move.
        Press("Dash");
        StandIn.Run(0.3f, F);
        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        Assert.Equal("Death", Anim(p).CurrentState);
        Assert.Equal(at, p.transform.position);
        // About three seconds after death the level reloads through the loading screen. The old
        // player is destroyed, and the new one starts at 10 HP.
        StandIn.Run(2.9f, F);
        Assert.True(p == null);
        Assert.Equal(10, Player.instance.GetComponent<Player>().HP.currentValue);
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    static GameObject Trigger(string tag, float x, Vector3 size)
    {
        GameObject g = World.Make(tag, new Vector3(x, 1, 0), tag);
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.isTrigger = true;
        b.size = size;
        return g;
    }

    [Fact]
    public void PowerUpsAreTakenOnlyWhenTheyHelp()
    {
        Player p = Start();
        Inventory bag = p.gameObject.AddComponent<Inventory>();
        // Ammo becomes 10 - 4 = 6, so the AMMO pick-up of 3 is wanted and ends at 9.
        bag.Ammo[(int)AMMOTYPE.PISTOL] = 10;
        bag.UseAmmo(AMMOTYPE.PISTOL, 4);                 // as the gun spends it
        PowerUp[] ups = new PowerUp[4];
        for (int i = 0; i < 4; i++)
        {
            ups[i] = Trigger("PowerUp", 2 + 2 * i, Vector3.one).AddComponent<PowerUp>();
            ups[i].Type = (POWERUPTYPE)i;   // HEALTH, AMMO, KEY, MAX_HEALTH
            ups[i].Amount = 3;
        }
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        // Walking right passes all four pick-ups at x 2 to 8. HEALTH is left because HP is full,
        // KEY with Amount 3 sets keys[3] to 1, and MAX_HEALTH raises both the base and current HP
        // from 10 to 13.
        StandIn.Run(1.5f, F);
        Assert.True(ups[0] != null);                     // full HP
        Assert.True(ups[1] == null && ups[2] == null && ups[3] == null);
        Assert.Equal(9, p.GetAmmo(AMMOTYPE.PISTOL));
        Assert.Equal(1, p.keys[3]);
        Assert.Equal(13, p.HP.currentValue);
        Assert.Equal(13, p.HP.baseValue);
        // With HP at 5, walking back picks up the HEALTH power-up left earlier: 5 + 3 = 8.
        p.HP.currentValue = 5;
        Rewired.ReInput.SetAxis("Move Horizontal", -1);
        StandIn.Run(1.5f, F);
        Assert.Equal(8, p.HP.currentValue);
        Assert.True(ups[0] == null);
    }

    [Fact]
    public void ItemEffectsScaleSpeedDamageAndFallThenRunOut()
    {
        Player p = Start();
        p.HP.currentValue = 5;
        p.SAFE_FALLING_DISTANCE = 3;
        p.FALLING_DAMAGE_RATE = 2;
        ItemBase item = new ItemBase();
        item.Properties.Add(new ItemProperty(ItemPropertyType.HEALTH, 2));
        // The third argument is the duration in seconds: speed and hallucinations last 1 s, the
        // damage multiplier and improved fall 3 s.
        item.Properties.Add(new ItemProperty(ItemPropertyType.SPEED, 2, 1));
        item.Properties.Add(new ItemProperty(ItemPropertyType.HALLUCINATIONS, 1, 1));
        item.Properties.Add(new ItemProperty(ItemPropertyType.DAMAGE_MULT, 0.5f, 3));
        item.Properties.Add(new ItemProperty(ItemPropertyType.IMPROVED_FALL, 2, 3));
        p.ApplyItem(item);
        Assert.Equal(7, p.HP.currentValue);
        string status = p.GenerateStatusText();
        Assert.Contains("Speed Multiplier: x2\n   Duration:1s", status);
        Assert.Contains("Damage Multiplier: x0.5", status);
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        StandIn.Run(0.5f, F);
        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        // At twice the speed, half a second covers about 6 instead of about 3.5.
        Assert.InRange(p.transform.position.x, 5, 7);     // twice the plain walk
        Assert.Equal(1, HallucinationManager.HallucinationLevel);
        Steamworks.SteamUserStats.GetAchievement("HALLUCINATE", out bool got);
        Assert.True(got);

        p.transform.position = new Vector3(0, 11, 0);
        StandIn.Run(1, F);
        // IMPROVED_FALL 2 doubles the safe distance to 6 and the rate to 4, and DAMAGE_MULT 0.5
        // halves the result, costing 1 HP.
        Assert.Equal(6, p.HP.currentValue);               // (1 + floor((10 - 3·2) / (2·2))) · 0.5
        // By 1.5 s the two one-second effects have ended; the two three-second ones remain until
        // 3.1 s.
        Assert.Equal(2, p.StatusEffects.Count);
        Assert.Equal(0, HallucinationManager.HallucinationLevel);
        StandIn.Run(1.6f, F);
        Assert.Empty(p.StatusEffects);
    }

    [Fact]
    public void IndoorsPullsTheCameraInAndASwampSlowsTheWalk()
    {
        Player p = Start();
        CameraBase cam = Camera.main.GetComponent<CameraBase>();
        Trigger("Indoors", 3, new Vector3(2, 4, 4));
        Trigger("Swamp", 11, new Vector3(6, 4, 4));
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        // The indoors zone spans x 2 to 4. At 0.4 s the player is inside it and the follow
        // distance is 16; once the player has passed through it, the distance is 8.
        StandIn.Run(0.4f, F);
        Assert.Equal(16, cam.FollowDistance);
        StandIn.Run(0.4f, F);
        Assert.Equal(8, cam.FollowDistance);
        StandIn.Run(0.6f, F);
        float x = p.transform.position.x;
        StandIn.Run(1, F);
        // The swamp spans x 8 to 14; 0.3 of the top speed 8 is 2.4 per second.
        Assert.InRange(p.transform.position.x - x, 1, 3);  // 0.3 of the speed
        Assert.True(p.isGrounded);
    }

    [Fact]
    public void ADashIntoAWallBouncesOff()
    {
        Player p = Start();
        // The wall's face is at x 4.5, and a dash to the right reaches it and bounces back to
        // between 1 and 3.5.
        World.Make("Wall", new Vector3(5, 2, 0)).AddComponent<BoxCollider>().size = new Vector3(1, 4, 10);
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        Press("Dash");
        Rewired.ReInput.SetAxis("Move Horizontal", 0);
        // Within 0.3 s the bounced dash has ended and the player is idle.
        StandIn.Run(0.3f, F);
        Assert.False(p.InAction);
        Assert.Equal("Idle", Anim(p).CurrentState);
        Assert.InRange(p.transform.position.x, 1, 3.5f);
    }

    [Fact]
    public void PitsKillFallingCharactersOnly()
    {
        Player p = Start();
        Character[] c = new Character[2];
        for (int i = 0; i < 2; i++)
        {
            // Both enemies stand at x 4 inside the pit's area, at z 3 and 6; only the first falls.
            GameObject g = World.Make("Enemy", new Vector3(4, 1, 3 * i + 3));
            g.AddComponent<CharacterController>();
            World.Make("Visual", g.transform.position).AddComponent<Animator>().transform.SetParent(g.transform);
            c[i] = g.AddComponent<Character>();
        }
        // Without gravity the second enemy is not falling, so the pit leaves it alone.
        c[1].hasGravity = false;
        // The pit spans x 3 to 5 and z -10 to 10, so it covers both enemies and the player's path
        // to the right.
        Trigger("Pit", 4, new Vector3(2, 4, 20));
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        StandIn.Run(0.6f, F);
        Assert.True(c[0] == null);
        Assert.True(c[1] != null);
        Assert.False(p.enabled);   // the player's own Destruction
    }
}
