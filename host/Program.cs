/*
 * Builds one playable level in code and drives it from standard input. Main fills StandIn's static
 * settings and registers the LoadingScreen and Level scenes. It requests "Level" from GameManager,
 * which goes through LevelLoader in the loading scene. It then turns each input line into
 * Rewired.ReInput axis or button state, or into time advanced by StandIn, until "quit" or end of
 * input. Show only reads the live objects, so it can be called between any two commands without
 * changing the game.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part on the stand-ins. It registers the scenes the game loads, builds one small level
/// from the game's own components, loads it through GameManager.GoToLevel (so the LoadingScreen path runs), then runs
/// frames while it reads commands from standard input: hold ACTION [value], release ACTION, press ACTION,
/// wait SECONDS, show, quit. Usage: dotnet run --project host [-- DATA_FOLDER]
/// </summary>
public static class Program
{
    /// <summary>
    /// The time step handed to every StandIn.Run and StandIn.Step call, so all commands advance
    /// time in the same increments.
    /// </summary>
    const float Frame = 1 / 60f;
    /// <summary>
    /// Layer 9 is the layer AutoTarget searches, so the turret can be auto-aimed. Layer 11 is the
    /// one the turret's shots are set to damage.
    /// </summary>
    const int EnemyLayer = 9, PlayerLayer = 11;

    public static int Main(string[] args)
    {
        // With no argument the data lives under the temp folder in "game-host", with save and data
        // subfolders below.
        string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-host");
        StandIn.Reset();
        // Echo is on only when GAME_LOG is exactly "1"; unset or any other value leaves it off.
        StandIn.Echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        StandIn.PersistentDataPath = Path.Combine(data, "save");
        StandIn.DataPath = Path.Combine(data, "data");
        // The LoadingScreen scene holds a single LevelLoader, whose Start loads GameManager's
        // requested level by name or by index.
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        StandIn.AddScene("Level", BuildLevel);

        // The name must match the AddScene key above, or there is no builder for it.
        GameManager.GoToLevel("Level");
        // Runs a tenth of a second before the first command is read, so the loading scene and
        // level get frames to come up.
        StandIn.Run(0.1f, Frame);

        string line;
        // Stops at end of input, where ReadLine gives null, and falls through to the final Show.
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so "hold  Move   -1" still gives the three words hold,
            // Move, -1.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are ignored.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            // The action is every word after the command, rejoined with single spaces, so action
            // names may contain spaces.
            string action = string.Join(" ", w, 1, w.Length - 1);
            float value = 1;
            // A number is split off only for hold with at least three words. "hold Move X -1"
            // gives action "Move X" and value -1, while "hold Fire" gives action "Fire" and value
            // 1. The else is needed because a failed TryParse writes 0 into value, so "hold Move
            // X" would otherwise hold at 0.
            if (w[0] == "hold" && w.Length > 2 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                action = string.Join(" ", w, 1, w.Length - 2);
            else value = 1;
            switch (w[0])
            {
                // The axis keeps this value across later waits until a release sets it back.
                case "hold": Rewired.ReInput.SetAxis(action, value); break;
                case "release": Rewired.ReInput.SetAxis(action, 0); break;
                // The button is true for exactly one step of Frame, then false again, giving a
                // single-frame press.
                case "press": Rewired.ReInput.SetButton(action, true); StandIn.Step(Frame); Rewired.ReInput.SetButton(action, false); break;
                // When the seconds don't parse, the guard fails and the line reaches default, so
                // "wait abc" is reported as unknown.
                case "wait" when float.TryParse(action, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): StandIn.Run(seconds, Frame); break;
                case "show": Show(); break;
                // Prints the state once more and exits with 0, ignoring any remaining input.
                case "quit": Show(); return 0;
                default: Console.WriteLine("unknown command: " + line.Trim()); break;
            }
        }
        Show();
        return 0;
    }

    /// <summary>Prints what the screen would show.</summary>
    static void Show()
    {
        GameUIController ui = GameUIController.instance;
        // The prompt line is printed only while the HUD exists and its PromptBox is enabled.
        if (ui != null && ui.PromptBox.enabled) Console.WriteLine("prompt: " + ui.PromptBox.text);
        DialogueHandler dh = UnityEngine.Object.FindObjectOfType<DialogueHandler>();
        // The dialogue line appears only while the handler's UI object is active. BuildLevel
        // starts that object inactive.
        if (dh != null && dh.UI != null && dh.UI.activeSelf) Console.WriteLine("dialogue: " + dh.NameBox.text + ": " + dh.DialogueBox.text);
        if (Player.instance != null)
        {
            Player p = Player.instance.GetComponent<Player>();
            Vector3 pos = p.transform.position;
            // Invariant culture keeps the decimal point fixed, e.g. "position (0.00, 1.00, 0.00)".
            // Ammo is read from the PISTOL slot, index 0, which COIN shares.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: position ({0:0.00}, {1:0.00}, {2:0.00}) HP {3}/{4} energy {5} ammo {6}",
                pos.x, pos.y, pos.z, p.HP.currentValue, p.HP.baseValue, p.Energy.currentValue, p.GetComponent<Inventory>().Ammo[(int)AMMOTYPE.PISTOL]));
        }
        // One line is printed per AIController, in the order FindObjectsOfType returns them.
        foreach (AIController e in UnityEngine.Object.FindObjectsOfType<AIController>())
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "enemy: {0} at ({1:0.00}, {2:0.00}, {3:0.00}) HP {4}/{5}", e.name,
                e.transform.position.x, e.transform.position.y, e.transform.position.z, e.character.HP.currentValue, e.character.HP.baseValue));
    }

    /// <summary>
    /// Gives a gun whose shots damage only the one layer passed as targets.
    /// </summary>
    static GunData Weapon(string name, int targets)
    {
        // What the inspector holds for one gun: a projectile prefab that hurts the target layer, one shot pattern.
        GameObject shot = StandIn.Prefab(() => new GameObject(name + " shot"));
        Projectile bullet = shot.AddComponent<Projectile>();
        bullet.Damage = 1;
        // A one-bit mask: EnemyLayer 9 gives 512, so pistol shots damage layer 9 alone.
        bullet.damageLayers = 1 << targets;
        // Mask 1 is layer 0, which every object here keeps unless a layer is set, the floor
        // included.
        bullet.destroyLayers = 1;
        GunData gun = new GunData { Name = name };
        gun.Attack.CoolDown = 0.25f;
        gun.Attack.ChargeSoundRate = new Meter(0);
        gun.Attack.AttackMovement = new MovementEnvelope();
        gun.Attack.TelegraphMovement = new MovementEnvelope();
        // Writing index 0 needs AttackInfo's ShotPatterns to already hold at least one slot.
        gun.Attack.ShotPatterns[0] = new ShotPattern { ProjectileType = shot.transform, ProjectileSpeed = 30 };
        return gun;
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        // Roots start inactive so BuildLevel can fill them before they wake. Children are left
        // active but stay asleep under their inactive root.
        g.SetActive(parent != null);
        // Passing false keeps the position local to the parent, so the muzzle offset is measured
        // from its owner.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    static void Box(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = size;
        // Pickups pass true so they register overlaps instead of blocking movement.
        b.isTrigger = trigger;
    }

    static T Text<T>(string name, Transform canvas) where T : Component
    {
        // A new child at the canvas origin; it is used for both Text and Image parts.
        return Make(name, Vector3.zero, canvas).AddComponent<T>();
    }

    /// <summary>The level: objects are built inactive, filled in as a scene would hold them, then woken in order.</summary>
    static void BuildLevel()
    {
        GameObject managers = Make("GameManager", Vector3.zero);
        managers.AddComponent<GameManager>();
        managers.AddComponent<LevelManager>();

        // A 1-unit-thick box centred at y -0.5, so its top lies at y 0 and the player at y 1
        // starts just above it.
        GameObject floor = Make("Floor", new Vector3(0, -0.5f, 0));
        Box(floor, new Vector3(60, 1, 60));

        GunData pistol = Weapon("Pistol", EnemyLayer);
        pistol.AmmoType = AMMOTYPE.PISTOL;

        GameObject player = Make("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<CharacterController>();
        Player pc = player.AddComponent<Player>();
        pc.isPlayer = true;
        pc.MOVE_MAX_SPEED = pc.AIR_MAX_SPEED = 8;
        pc.MOV_ACC = pc.AIR_ACC = 80;
        pc.MOV_FRIC = pc.AIR_FRIC = 40;
        // Mask 1 is layer 0 only, the floor's layer.
        pc.SolidLayers = 1;
        player.AddComponent<Inventory>().Ammo[(int)AMMOTYPE.PISTOL] = 20;
        // Sits 0.8 ahead and 0.5 up; it serves as both the shot source and the gun attach point.
        GameObject muzzle = Make("Muzzle", new Vector3(0, 0.5f, 0.8f), player.transform);
        WeaponSwitcher gun = player.AddComponent<WeaponSwitcher>();
        gun.Weapons = new[] { pistol };
        gun.CurrentGun = pistol;
        gun.CurrentAttack = pistol.Attack;
        gun.DefaultSource = muzzle.transform;
        gun.GunAttachPoint = muzzle.transform;
        player.AddComponent<ShootForward>();
        pc.DashEffect = Make("DashEffect", Vector3.zero, player.transform);
        pc.DashEffect.SetActive(false);
        GameObject visual = Make("Visual", Vector3.zero, player.transform);
        visual.AddComponent<SpriteRenderer>();
        visual.AddComponent<Animator>();
        SpriteAnimator sprite = visual.AddComponent<SpriteAnimator>();
        // Both animations show only frame 0. The empty directions array means no facing offset is
        // added.
        sprite.animations = new[] { new Anim { name = "stand", frames = new[] { 0 } }, new Anim { name = "walk", frames = new[] { 0 } } };
        sprite.directions = new AnimDirection[0];
        player.AddComponent<FeedbackEffects>().VisualObject = visual.transform;
        player.AddComponent<LockOnTarget>();
        player.AddComponent<AutoTarget>();
        // ControlSwitcher looks up PlayerControl and ShootForward on its own object, so both must
        // be added here for DeactivateAll to find them.
        player.AddComponent<ControlSwitcher>();
        player.AddComponent<PlayerControl>();
        player.AddComponent<AudioSource>();

        // Placed 6 up and 10 back, the same Height and FollowDistance the follow script is given
        // below.
        GameObject cam = Make("Main Camera", new Vector3(0, 6, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // Resources.Load gives null when no "LevelMusic" asset exists, leaving the source without
        // a clip.
        cam.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("LevelMusic");
        FixedRelativeCamera follow = cam.AddComponent<FixedRelativeCamera>();
        follow.Target = player.transform;
        follow.OffsetRatio = new Vector2(1, 0);
        follow.Height = 6;
        follow.FollowDistance = 10;

        GameObject canvas = Make("HUD", Vector3.zero);
        canvas.AddComponent<Canvas>();
        // The same pause object is handed to both GameUIController and DialogueHandler.
        GameObject pause = Make("PauseMenu", Vector3.zero, canvas.transform);
        pause.SetActive(false);
        GameUIController hud = canvas.AddComponent<GameUIController>();
        hud.PromptBox = Text<Text>("Prompt", canvas.transform);
        hud.PauseMenuObject = pause;
        GameObject pip = StandIn.Prefab(() => new GameObject("Pip"));
        pip.AddComponent<RectTransform>();
        pip.AddComponent<Image>();
        HealthBar health = Make("HealthBar", Vector3.zero, canvas.transform).AddComponent<HealthBar>();
        health.PipObject = pip.transform;
        GameObject box = Make("DialogueBox", Vector3.zero, canvas.transform);
        box.SetActive(false);
        DialogueHandler talk = canvas.AddComponent<DialogueHandler>();
        talk.UI = box;
        talk.NameBox = Text<Text>("Name", box.transform);
        talk.DialogueBox = Text<Text>("Text", box.transform);
        talk.PortraitBox = Text<Image>("Portrait", box.transform);
        talk.BossName = Text<Text>("BossName", canvas.transform);
        talk.PauseMenuObject = pause;

        // Twelve units down +z from the player, inside AutoTarget's default Range of 20.
        GameObject enemy = Make("Turret", new Vector3(0, 1, 12));
        enemy.layer = EnemyLayer;
        enemy.AddComponent<CharacterController>();
        Character body = enemy.AddComponent<Character>();
        // HP 5 set against the pistol projectile's Damage of 1.
        body.HP = new Meter(5);
        Make("Visual", Vector3.zero, enemy.transform).AddComponent<Animator>();
        Gun turretGun = enemy.AddComponent<Gun>();
        turretGun.CurrentGun = Weapon("Turret gun", PlayerLayer);
        turretGun.CurrentAttack = turretGun.CurrentGun.Attack;
        // The turret's shots damage PlayerLayer, and it fires from its own muzzle child.
        turretGun.DefaultSource = Make("Muzzle", new Vector3(0, 0.5f, 0.8f), enemy.transform).transform;
        enemy.AddComponent<StaticShooter>();
        // A half turn about y points its forward toward -z, where the player stands.
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);

        GameObject pickup = Make("HealthPickup", new Vector3(4, 1, 0));
        pickup.tag = "PowerUp";
        Box(pickup, Vector3.one, true);
        pickup.AddComponent<PowerUp>().Type = POWERUPTYPE.HEALTH;

        // Managers wake first, so their components are awake before any later object looks them
        // up.
        foreach (GameObject g in new[] { managers, floor, cam, player, canvas, enemy, pickup })
            g.SetActive(true);
    }
}
