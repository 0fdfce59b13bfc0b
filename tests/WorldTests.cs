using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// One frame at 60 fps, about 0.0167 s; the step size for most runs.
    /// </summary>
    const float F = 1 / 60f;

    // The main camera, with the level music on its AudioSource.
    static T Cam<T>(Transform target, Vector3 at) where T : CameraBase => (T)Cam(typeof(T), target, at);
    /// <summary>
    /// Tagged "MainCamera" so Camera.main finds it, which the hallucination test reads. Every
    /// camera gets FollowDistance 10 and "LevelMusic" on its AudioSource, the clip name the music
    /// tests expect to return to.
    /// </summary>
    static CameraBase Cam(Type t, Transform target, Vector3 at)
    {
        GameObject g = World.Make("Main Camera", at, "MainCamera");
        g.AddComponent<Camera>();
        g.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("LevelMusic");
        CameraBase c = (CameraBase)g.AddComponent(t);
        c.Target = target;
        c.FollowDistance = 10;
        return c;
    }

    // A character; a negative layer means one that floats (layer 0, no gravity).
    static Character Body(string name, Vector3 at, int layer = 0)
    {
        GameObject g = World.Make(name, at);
        // Math.Max keeps a negative layer from reaching the GameObject; layer 11 is the one Lift
        // reacts to.
        g.layer = Math.Max(layer, 0);
        g.AddComponent<CharacterController>();
        g.AddComponent<Animator>();
        Character c = g.AddComponent<Character>();
        c.MOVE_MAX_SPEED = 8;
        c.hasGravity = layer >= 0;
        return c;
    }

    [Fact]
    public void FixedCameraSitsBetweenCentreAndTargetAndMovesInIndoors()
    {
        // Worked numbers: the centre is the origin and the target is (10,2,5). With OffsetRatio.x
        // 0.5, x is halfway, 5. Then y is centre 0 plus Height 6, and z is 5 minus FollowDistance
        // 10, giving -5.
        World.Reset();
        Transform p = World.Make("Player", new Vector3(10, 2, 5)).transform;
        FixedRelativeCamera cam = Cam<FixedRelativeCamera>(p, Vector3.zero);
        cam.OffsetRatio = new Vector2(0.5f, 0);
        cam.Height = 6;
        StandIn.Step(F);
        Assert.Equal(new Vector3(5, 6, -5), cam.transform.position);

        cam.SendMessage("SetCenterY", 4f);  // as Player sends it
        StandIn.Step(F);
        // The centre moves to 4, so the goal is y 4 + 6 = 10; one step only eases part of the way
        // there, and a further second reaches it.
        Assert.InRange(cam.transform.position.y, 6.01f, 9.9f);  // eased
        StandIn.Run(1, F);
        Assert.Equal(10, cam.transform.position.y, 3);

        cam.SendMessage("SetDistance", 16f);  // entering "Indoors"
        StandIn.Step(F);
        // The distance is now 16, so z is 5 - 16 = -11; ResetDistance brings back 5 - 10 = -5.
        Assert.Equal(-11, cam.transform.position.z, 3);
        cam.SendMessage("ResetDistance");
        StandIn.Step(F);
        Assert.Equal(-5, cam.transform.position.z, 3);
        Assert.Empty(Debug.StandInErrors);
    }

    [Theory]
    [InlineData(typeof(FollowCamera), false)]
    [InlineData(typeof(BehindTheShoulder), false)]
    [InlineData(typeof(MultiCamera), true)]
    [InlineData(typeof(RunNGunCamera), false)]
    [InlineData(typeof(RunNGunCamera), false, true)]
    public void OrbitCamerasTurnWithTheirAimAxisAndStayInFrontOfWalls(Type kind, bool rewired, bool shoulder = false)
    {
        World.Reset();
        Character p = Body("Player", Vector3.zero);
        Block("Wall", new Vector3(0, 0, -5), new Vector3(100, 100, 1)).layer = 8;
        CameraBase cam = Cam(kind, p.transform, new Vector3(0, 0, -10));
        // The last case runs RunNGunCamera in shoulder mode and stops it following the player's
        // rotation.
        if (shoulder) { ((RunNGunCamera)cam).SetMode(CameraMode.SHOULDER); ((RunNGunCamera)cam).followPlayerRotation = false; }
        if (rewired) Rewired.ReInput.SetAxis("Aim Horizontal", 1); else Input.SetAxis("Aim Horizontal", 1);
        StandIn.Run(1, F);
        Assert.InRange(cam.transform.eulerAngles.y, 30, 50);  // sweepSpeed 40 a second
        Vector3 d = cam.transform.position - p.transform.position;
        // The wall's near face is 4.5 from the player, so a horizontal distance of at most 5.5
        // means the camera was pulled in rather than left at 10 behind it.
        Assert.InRange(new Vector2(d.x, d.z).magnitude, 1, 5.5f);  // in front of the wall
        Assert.True(d.x < 0 && d.z < 0);
    }

    [Theory]
    [InlineData(typeof(FixedRelativeCamera), true)]
    [InlineData(typeof(MultiCamera), true)]
    [InlineData(typeof(RunNGunCamera), true)]
    [InlineData(typeof(SideView), false)]
    public void EveryCameraFreezesForSomeUpdatesShakesAndFadesTheMusic(Type kind, bool shakes)
    {
        World.Reset();
        // A floating player, so nothing falls without ground; the 2 s run lets the camera settle
        // first.
        Character p = Body("Player", Vector3.zero, -1);
        CameraBase cam = Cam(kind, p.transform, new Vector3(0, 0, -10));
        AudioSource music = cam.GetComponent<AudioSource>();
        StandIn.Run(2, F);

        cam.SendMessage("Freeze", 3f);  // a hit pause
        // The argument counts updates: after two steps time is still stopped, and the third step
        // restores a time scale of 1.
        StandIn.Run(2 * F, F);
        Assert.Equal(0, Time.timeScale);
        StandIn.Step(F);
        Assert.Equal(1, Time.timeScale);

        Vector3 still = cam.transform.position;
        cam.SendMessage("PositionShake", 1f);
        StandIn.Step(F);
        // SideView is the one kind expected not to move on a shake; every kind must be back at
        // exactly the same place after 0.5 s.
        Assert.Equal(shakes, Vector3.Distance(still, cam.transform.position) > 0.01f);
        StandIn.Run(0.5f, F);
        Assert.Equal(still, cam.transform.position);

        Character boss = Body("Boss", new Vector3(0, 0, 20));
        boss.FightMusic = Resources.Load<AudioClip>("FightMusic");
        boss.triggered = false;
        // triggered is cleared first so TriggerActivate acts; the music fades below full volume
        // before the clip changes to the boss's FightMusic.
        boss.TriggerActivate();
        StandIn.Step(F);
        Assert.InRange(music.volume, 0, 0.99f);  // fading out first
        StandIn.Run(1, F);
        Assert.Equal(boss.FightMusic, music.clip);
        boss.TakeDamage(100f);  // its Destruction reverts the music
        StandIn.Run(1, F);
        Assert.Equal("LevelMusic", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void SideViewKeepsItsOffsetSnappedToPixels()
    {
        World.Reset();
        Transform p = World.Make("Player", new Vector3(1.3f, 0.2f, 4)).transform;
        // Worked numbers: on a 0.5 grid x 1.3 snaps to 1.5 and y 0.2 snaps to 0, plus offset 2.
        // Then z is 4 - FollowDistance 10 + PreRotationOffset 1 = -5.
        SideView cam = Cam<SideView>(p, Vector3.zero);
        cam.offset = new Vector3(0, 2, 0);
        cam.PreRotationOffset = new Vector3(0, 0, 1);
        GConsts.PixelSnap = 0.5f;
        // PixelSnap is a static that World.Reset does not touch, so it is put back even if the
        // step throws.
        try { StandIn.Step(F); } finally { GConsts.PixelSnap = -1; }
        Assert.Equal(new Vector3(1.5f, 2, -5), cam.transform.position);
    }

    /// <summary>
    /// Records the last animation that ended and, when then is set, starts that animation from
    /// AnimEnd, so a chain of animations can be tested.
    /// </summary>
    class Ender : SpriteAnimator
    {
        public string ended, then;
        public override void AnimEnd(string anim) { ended = anim; if (then != null) setAnim(then); }
    }

    static Ender Sprites(GameObject g, Color mark, params Anim[] anims)
    {
        // Four 32x32 cells; a palette pixel and another one in the top-left cell.
        Texture2D sheet = new Texture2D(64, 64, TextureFormat.ARGB32, false);
        // The first standard palette colour at (0,63) is the pixel a palette swap should recolour;
        // the mark beside it should come through unchanged.
        sheet.SetPixel(0, 63, SpriteAnimator.StandardPalette.list[0]);
        sheet.SetPixel(1, 63, mark);
        g.AddComponent<SpriteRenderer>();
        Ender a = g.AddComponent<Ender>();
        a.spriteSource = sheet;
        // At 10 frames a second each frame lasts 0.1 s, which the chain test steps by exactly.
        a.frameRate = 10;
        a.animations = anims;
        // A heading within 45 degrees of 0 uses east with no offset; within 45 of 90 it uses
        // north, which adds 1 to each frame index.
        a.directions = new[] {
            new AnimDirection { name = "east", CenterAngle = 0, AngleRange = 45 },
            new AnimDirection { name = "north", CenterAngle = 90, AngleRange = 45, frameOffset = 1 } };
        return a;
    }

    [Fact]
    public void WalkingCharacterPlaysItsHeadingsFramesFromTheRecolouredSheet()
    {
        World.Reset();
        Character c = Body("Walker", Vector3.zero, -1);
        Color mark = new Color(0.1f, 0.2f, 0.3f, 1), red = new Color(1, 0, 0, 1);
        Ender a = Sprites(World.Make("Visual", Vector3.zero), mark,
            new Anim { name = "stand", frames = new[] { 0 } }, new Anim { name = "walk", frames = new[] { 0, 2 } });
        a.transform.SetParent(c.transform);
        // Palette entry 0 becomes light red and dark blue; the assertions below expect the light
        // colour on the cut sprite's texture.
        a.hasPaletteSwap = true;
        a.SwapPalette.setColor(0, new ColorSet { light = red, dark = Color.blue });
        c.WalkMovement = new Vector3(0, 0, 5);  // heading north: 90 degrees
        var seen = new HashSet<Rect>();
        // Sixty steps are one second, enough at 10 fps to show both walk frames; a set keeps each
        // distinct rect once.
        for (int i = 0; i < 60; i++) { StandIn.Step(F); if (a.spriteRenderer.sprite) seen.Add(a.spriteRenderer.sprite.rect); }
        // Cells count left to right from the top row, and rect y counts from the bottom: cell 0 is
        // (0,32), 1 is (32,32), 2 is (0,0), 3 is (32,0). North adds 1, so walk frames 0 and 2
        // become cells 1 and 3.
        Assert.Equal(new[] { new Rect(32, 0, 32, 32), new Rect(32, 32, 32, 32) }, seen);  // frames 3 and 1
        Texture2D cut = a.spriteRenderer.sprite.texture;
        Assert.Equal(red, cut.GetPixel(0, 63));
        Assert.Equal(mark, cut.GetPixel(1, 63));

        Ender once = Sprites(World.Make("Effect", Vector3.zero), mark, new Anim { name = "burst", frames = new[] { 0, 1 }, loops = false });
        // One step before setAnim lets the new component start first.
        StandIn.Step(F);
        once.setAnim("burst", "east");
        StandIn.Run(1, F);
        // A non-looping animation reports its end through AnimEnd and stays on its last frame;
        // east has no offset, so frame 1 is cell 1.
        Assert.Equal("burst", once.ended);
        Assert.Equal(new Rect(32, 32, 32, 32), once.spriteRenderer.sprite.rect);  // held on frame 1

        Ender chain = Sprites(World.Make("Chain", Vector3.zero), mark, once.animations[0], new Anim { name = "idle", frames = new[] { 2, 3 } });
        chain.then = "idle";
        StandIn.Step(0.1f);
        // Without any setAnim, the test expects the first listed animation, burst, to play. After
        // two 0.1 s steps burst is done, AnimEnd switches to idle, and idle's first frame 2 is
        // cell 2 at (0,0).
        StandIn.Step(0.1f);  // burst ends on its frame 1: idle starts on its first frame
        Assert.Equal(new Rect(0, 0, 32, 32), chain.spriteRenderer.sprite.rect);
    }

    static GameObject Vision(int level, bool inPlace)
    {
        // The visual child is returned because the assertions check its active state, not the
        // HallucinationObject's own object.
        GameObject g = World.Make("Vision" + level, Vector3.zero);
        HallucinationObject h = g.AddComponent<HallucinationObject>();
        h.HallucinationLevel = level;
        h.ActiveInMysteriousPlace = inPlace;
        h.VisualObject = World.Make("Visual", Vector3.zero).transform;
        return h.VisualObject.gameObject;
    }

    [Fact]
    public void HallucinatingPlayerSeesVisionsAndWarpedViewUntilItWearsOff()
    {
        World.Reset();
        // Placed at x 50 so the move back to MysteriousPlaceResetLocation can be seen.
        Character p = Body("Player", new Vector3(50, 0, 0), -1);
        p.isPlayer = true;
        Cam<FixedRelativeCamera>(p.transform, Vector3.zero);
        HallucinationManager m = World.Make("Hallucinations", Vector3.zero).AddComponent<HallucinationManager>();
        m.SkyboxChange = new Material();
        m.ColorChange = new Color(0.5f, 0, 0);
        // At level 2 inside the place, the level-2 vision shows, the level-3 one stays hidden, and
        // the level-1 one that is not active in the place is hidden too.
        GameObject seen = Vision(2, true), low = Vision(3, true), outside = Vision(1, false);
        Color fog = RenderSettings.fogColor;
        // The effect's level 2 is the HallucinationLevel asserted after half a second.
        p.StatusEffects.Add(new StatusEffect(EffectType.HALLUCINATION, 2, 1));
        p.MysteriousPlaceResetLocation = new Vector3(0, 0, 7);
        HallucinationManager.InMysteriousPlace = true;
        StandIn.Run(0.5f, F);
        Assert.Equal(2, HallucinationManager.HallucinationLevel);
        Assert.True(seen.activeSelf);
        Assert.False(low.activeSelf || outside.activeSelf);
        Assert.NotEqual(fog, RenderSettings.fogColor);
        // The view starts at a field of view of 60, the value expected back once the effect ends.
        Assert.NotEqual(60, Camera.main.fieldOfView);
        Assert.Same(m.SkyboxChange, RenderSettings.skybox);

        StandIn.Run(1, F);  // worn off: back to where the place was entered
        Assert.Equal(new Vector3(0, 0, 7), p.transform.position);
        Assert.False(HallucinationManager.InMysteriousPlace || seen.activeSelf);
        Assert.Equal(fog, RenderSettings.fogColor);
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.Null(RenderSettings.skybox);
        Assert.Empty(Debug.StandInErrors);
    }

    static GameObject Block(string name, Vector3 at, Vector3 size, string tag = null)
    {
        GameObject g = World.Make(name, at, tag);
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    // A lift from x 20 to 40 at 2 a second; its trigger notices layer 11.
    static ButtonActivatedPlatform Lift()
    {
        GameObject g = Block("Lift", new Vector3(20, -0.5f, 0), new Vector3(4, 1, 4), "MovingPlatform");
        BoxCollider zone = g.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(4, 3, 4);
        zone.center = new Vector3(0, 1.5f, 0);
        g.AddComponent<WaypointSystem>().WaypointPositions = new List<Vector3> { g.transform.position, new Vector3(40, -0.5f, 0) };
        ButtonActivatedPlatform lift = g.AddComponent<ButtonActivatedPlatform>();
        lift.Speed = 2;
        lift.ActivateLayers = 1 << 11;
        return lift;
    }

    [Fact]
    public void ConveyorAndLiftCarryWhoeverStandsOnThem()
    {
        World.Reset();
        ConveyorBelt belt = Block("Belt", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10), "MovingPlatform").AddComponent<ConveyorBelt>();
        belt.gameObject.AddComponent<MeshRenderer>();
        belt.Speed = 4;
        // A crate with gravity dropped on the belt; at Speed 4 one second should carry it from z
        // -2 to about 2.
        Character box = Body("Crate", new Vector3(0, 1, -2));
        StandIn.Run(1, F);
        Assert.InRange(box.transform.position.z, 1.8f, 2.2f);
        Assert.InRange(belt.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, -0.7f, -0.6f);

        // Ground far off at z 50 gives a place to step off the lift.
        Block("Ground", new Vector3(0, -0.5f, 50), new Vector3(10, 1, 10));
        ButtonActivatedPlatform lift = Lift();
        Character p = Body("Player", new Vector3(20, 1, 0), 11);
        StandIn.Run(0.4f, 0.05f);
        // Not moved yet after 0.4 s; by 10.9 s in total it has covered the 20 units and carried
        // the rider to about x 40.
        Assert.Equal(20, lift.transform.position.x);
        StandIn.Run(10.5f, 0.05f);
        Assert.Equal(40, lift.transform.position.x);
        Assert.InRange(p.transform.position.x, 39.5f, 40.5f);

        p.transform.position = new Vector3(0, 1, 50);  // steps off: after 5 s it goes back
        // 15.5 s covers the wait before returning plus the 10 s trip back.
        StandIn.Run(15.5f, 0.05f);
        Assert.Equal(20, lift.transform.position.x);
        p.transform.position = new Vector3(20, 1, 0);  // a second trip, left mid-way
        StandIn.Run(2.5f, 0.05f);
        p.transform.position = new Vector3(0, 1, 50);
        StandIn.Run(5.5f, 0.05f);
        // Eight seconds after boarding, the lift is expected still between the ends; 20 s more
        // bring it home to 20.
        Assert.InRange(lift.transform.position.x, 30, 33.9f);
        StandIn.Run(20, 0.05f);
        Assert.Equal(20, lift.transform.position.x);
        Assert.Empty(Debug.StandInErrors);
    }

    static T Shown<T>(string name, Vector3 at) where T : Component
    {
        GameObject g = World.Make(name, at);
        // The MeshRenderer is added before the component, so the renderer is already there when
        // the component is added.
        g.AddComponent<MeshRenderer>();
        return g.AddComponent<T>();
    }

    [Fact]
    public void SceneryPiecesDoTheirSmallJobs()
    {
        World.Reset();
        // The player instance is the camera's transform here, so the sign at z 10 is expected to
        // turn to face the origin, forward (0,0,-1).
        Player.instance = World.Make("Camera", Vector3.zero, "MainCamera").transform;
        Player.instance.gameObject.AddComponent<Camera>();
        // The grass trigger is a 2-unit cube at z 20 and the floating walker starts inside it, so
        // the grass squashes and its blades shift.
        GrassEffect grass = Block("Grass", new Vector3(0, 0, 20), Vector3.one * 2).AddComponent<GrassEffect>();
        grass.GetComponent<BoxCollider>().isTrigger = true;
        grass.VisualObject = World.Make("Blades", Vector3.zero).transform;
        Billboard sign = Shown<Billboard>("Sign", new Vector3(0, 0, 10));
        Marquee marquee = Shown<Marquee>("Marquee", Vector3.zero);
        FadeTexture fade = Shown<FadeTexture>("Fade", Vector3.zero);
        fade.Delay = 0.5f;
        InvisibleOnStart hidden = Shown<InvisibleOnStart>("Trigger zone", Vector3.zero);
        TestModeObject debugOnly = Shown<TestModeObject>("Debug marker", Vector3.zero);
        transparencyManager glass = Shown<transparencyManager>("Glass", Vector3.zero);
        DestroyOnAnimEnd puff = Shown<DestroyOnAnimEnd>("Puff", Vector3.zero);
        puff.animationTime = 0.5f;
        ComponentManager switcher = Shown<ComponentManager>("Switch", Vector3.zero);
        switcher.collider = switcher.gameObject.AddComponent<BoxCollider>();
        switcher.collider.enabled = sign.enabled = false;
        switcher.ComponentsToActivate = new MonoBehaviour[] { sign };
        Character walker = Body("Walker", new Vector3(0, 1, 20), -1);

        StandIn.Run(0.25f, F);
        Assert.InRange(grass.transform.localScale.y, 0.8f, 0.99f);
        Assert.NotEqual(Vector3.zero, grass.VisualObject.localPosition);
        Assert.False(hidden.GetComponent<Renderer>().enabled);
        // Unity's overloaded == reports a destroyed object as null, so these use == rather than
        // Assert.Null on the reference.
        Assert.True(debugOnly == null && puff != null);
        // With Delay 0.5 the fade has not begun at 0.25 s; at 1 s the alpha is expected to be 0.5.
        // The puff with animationTime 0.5 is still there at 0.25 s and gone by 1 s.
        Assert.Equal(Color.white, fade.GetComponent<Renderer>().material.color);
        glass.SendMessage("makeInvisible");
        Assert.False(glass.GetComponent<Renderer>().enabled);
        glass.SendMessage("makeVisible");
        Assert.True(glass.GetComponent<Renderer>().enabled);
        switcher.SendMessage("ActivateComponents");
        Assert.True(sign.enabled && switcher.collider.enabled);

        walker.transform.position = new Vector3(0, 1, -20);
        StandIn.Run(0.75f, F);
        Assert.InRange(grass.transform.localScale.y, 0.98f, 1);  // sprung back
        Assert.Equal(new Vector3(0, 0, -1), sign.transform.forward);
        // After one second in total the marquee's texture offset is expected to be 10 along x.
        Assert.Equal(10, marquee.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
        Assert.Equal(0.5f, fade.GetComponent<Renderer>().material.color.a, 2);
        Assert.True(puff == null);
        Assert.Empty(Debug.StandInErrors);
    }

    /// <summary>
    /// Counts Warn calls so the test can see warnings without their normal effect.
    /// </summary>
    class Stalker : MapMover
    {
        public int warnings;
        public override void Warn(float time) { warnings++; }
    }

    /// <summary>
    /// The mover is made with new rather than as a component, so this behaviour calls its Update
    /// each frame.
    /// </summary>
    class MapOwner : MonoBehaviour
    {
        public MapMover mover;
        void Update() { mover.Update(); }
    }

    [Fact]
    public void MapMonsterIsReleasedWalksTheMapAndComesIntoThePlayersRoom()
    {
        World.Reset();
        LevelManager.CurrentMapLocation = Vector2.zero;
        Player.instance = World.Make("Player", new Vector3(5, 0, 5)).transform;
        UnityEngine.UI.Text banner = World.Make("Banner", Vector3.zero).AddComponent<UnityEngine.UI.Text>();
        banner.gameObject.AddComponent<MessageEffect>();
        World.Make("Spawner", Vector3.zero).AddComponent<SpawnManager>();
        // StartTimer 1 makes the release banner appear by 1.1 s; with MoveRate 2 the first step
        // comes at about 3 s, with warnings in the second before.
        Stalker m = new Stalker { Location = new Vector2(2, 0), StartTimer = 1, MoveRate = 2 };
        m.SpawnObject = StandIn.Prefab(() => new GameObject("Monster")).transform;
        m.SpawnEffect = StandIn.Prefab(() => new GameObject("Smoke")).transform;
        World.Make("Level", Vector3.zero).AddComponent<MapOwner>().mover = m;

        StandIn.Run(1.1f, F);
        Assert.True(banner.enabled);
        Assert.Equal("The Monster Has\nBeen Released", banner.text);
        StandIn.Run(1.5f, F);  // warned in the last second before its step
        Assert.True(m.warnings > 0);
        Assert.Equal(new Vector2(2, 0), m.Location);
        StandIn.Run(0.5f, F);
        Assert.Equal(1, Vector2.Distance(m.Location, new Vector2(2, 0)), 3);
        // No monster is spawned while it walks cells the player is not in.
        Assert.Null(GameObject.Find("Monster(Clone)"));

        LevelManager.CurrentMapLocation = m.Location + Vector2.up; // the player walks next to it
        StandIn.Run(2, F);
        Assert.Equal(LevelManager.CurrentMapLocation, m.Location);
        // The spawned monster and its smoke both appear 10 units from the player along z; the
        // banner is off again by then.
        Assert.Equal(new Vector3(5, 0, 15), GameObject.Find("Monster(Clone)").transform.position);  // from the north
        Assert.Equal(new Vector3(5, 0, 15), GameObject.Find("Smoke(Clone)").transform.position);
        Assert.False(banner.enabled);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void FreezeIsNotStretchedWaitsOutPausesCutscenesEndItAndAFallMovesTheCentre()
    {
        World.Reset();
        Transform p = World.Make("Player", Vector3.zero).transform;
        FixedRelativeCamera cam = Cam<FixedRelativeCamera>(p, Vector3.zero);
        cam.Height = 3;
        StandIn.Step(F);
        // A second Freeze during the first does not extend it: three updates after the first call,
        // time runs again.
        cam.Freeze(3);
        StandIn.Step(F);
        cam.Freeze(10);  // not stretched
        StandIn.Run(2 * F, F);
        Assert.Equal(1, Time.timeScale);
        cam.Freeze(5);
        StandIn.Step(F);
        // TurnOffFreezeTime ends the 5-update freeze early.
        cam.TurnOffFreezeTime();
        StandIn.Step(F);
        Assert.Equal(1, Time.timeScale);
        cam.Freeze(2);
        GameManager.InMenu = true; // paused: the count waits
        StandIn.Run(0.5f, F);
        Assert.Equal(0, Time.timeScale);
        GameManager.InMenu = false;
        GameManager.InCutscene = true;
        // A cutscene ends a pending freeze at once, unlike the menu, which only holds the count.
        StandIn.Step(F);
        Assert.Equal(1, Time.timeScale);

        GameManager.InCutscene = false;
        cam.ChangeMusic(cam.GetComponent<AudioSource>().clip, 1);  // the clip already playing: no fade
        StandIn.Step(F);
        Assert.Equal(1, cam.GetComponent<AudioSource>().volume);
        p.position = new Vector3(0, -10, 0);  // over 2 below the centre: it follows down
        StandIn.Run(2, F);
        // The centre drops to the player's -10, so with Height 3 the camera settles at -10 + 3 =
        // -7.
        Assert.Equal(-7, cam.transform.position.y, 3);
    }

    [Fact]
    public void HeadingsWrapAroundUnmatchedOnesTakeNoOffsetAndFrameMinusOneIsBlank()
    {
        World.Reset();
        Ender a = Sprites(World.Make("Visual", Vector3.zero), Color.black,
            new Anim { name = "walk", frames = new[] { 0 } }, new Anim { name = "gone", frames = new[] { -1 } });
        StandIn.Step(F);
        a.setAnim("walk", 440f);  // 80 degrees: north
        StandIn.Run(0.2f, F);
        Assert.Equal(new Rect(32, 32, 32, 32), a.spriteRenderer.sprite.rect);
        // 200 degrees is outside both east (-45 to 45) and north (45 to 135), so no offset applies
        // and frame 0 is cell 0, (0,32).
        a.setAnim("walk", 200f);
        StandIn.Run(0.2f, F);
        Assert.Equal(new Rect(0, 32, 32, 32), a.spriteRenderer.sprite.rect);
        // Frame -1 means no sprite: the renderer is turned off.
        a.setAnim("gone");
        StandIn.Run(0.2f, F);
        Assert.False(a.spriteRenderer.enabled);
    }

    [Fact]
    public void LiftIgnoresOtherLayersAndTheMonsterWaitsInThePlayersCell()
    {
        World.Reset();
        ButtonActivatedPlatform lift = Lift();
        // The crate is on layer 0, outside the lift's ActivateLayers (1 << 11), so the lift stays
        // put.
        Body("Crate", new Vector3(20, 1, 0));
        LevelManager.CurrentMapLocation = new Vector2(3, 3);
        Stalker m = new Stalker { Location = new Vector2(3, 3), MoveRate = 2 };
        World.Make("Level", Vector3.zero).AddComponent<MapOwner>().mover = m;
        // The monster already shares the player's cell, so it stays and never warns.
        StandIn.Run(3, 0.05f);
        Assert.Equal(20, lift.transform.position.x);
        Assert.Equal(0, m.warnings);
        LevelManager.CurrentMapLocation = new Vector2(5, 3);  // the player leaves: a full wait first
        StandIn.Run(0.5f, 0.05f);
        // After the player moves two cells away, the monster still has not moved half a second
        // later; it waits a full MoveRate before stepping.
        Assert.Equal(new Vector2(3, 3), m.Location);
        Assert.Empty(Debug.StandInErrors);
    }
}
