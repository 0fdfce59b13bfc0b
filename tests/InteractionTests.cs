/*
 * Tests the player's interactions, from doors, dialogue trees, pickups, throwing and pushing to
 * the shop and cutscenes, by building each scene in code and driving it with input. Obj creates
 * root objects inactive so every component can be set up first. Level then wakes floor, player,
 * camera and HUD, then the test's own objects, and stores the player, UI controller and dialogue
 * handler in the static fields the assertions read. Press gives each input a pressed frame and a
 * released frame, so each call counts as one new press. Tests that change level register scenes
 * with StandIn.AddScene and load them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DT = DialogueType;
using EV = CutsceneEventType;
using CE = CutsceneEvent;
using CT = CameraCommandType;

public class InteractionTests
{
    /// <summary>
    /// Set by each Level call and read by the tests afterwards; a test must call Level before using
    /// them.
    /// </summary>
    static Player pl;
    static GameUIController ui;
    static DialogueHandler dh;

    /// <summary>A scene object: a root is built inactive (Level wakes it), a child active.</summary>
    static GameObject Obj(string n, float x = 0, float z = 0, Transform parent = null)
    {
        GameObject g = new GameObject(n);
        g.SetActive(parent != null);
        if (parent != null) g.transform.SetParent(parent, false);
        // A root starts one unit above the floor's top at y 0; a child sits level with its parent.
        g.transform.localPosition = new Vector3(x, parent != null ? 0 : 1, z);
        return g;
    }

    static void Box(GameObject g, float size, bool trigger)
    {
        // A cube of the given edge, trigger or solid.
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = Vector3.one * size;
        b.isTrigger = trigger;
    }

    /// <summary>
    /// A child of t with one component, for UI pieces and visuals.
    /// </summary>
    static T Ui<T>(string n, Transform t) where T : Component => Obj(n, 0, 0, t).AddComponent<T>();

    /// <summary>Floor, the player at the origin, camera, HUD (prompt, dialogue box), then the extra objects, woken in that order.</summary>
    static void Level(bool follow, params GameObject[] extra)
    {
        GameObject floor = Obj("Floor");
        // The floor is 1 thick at y -0.5, so its top is at y 0, and it spans 60 each way.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
        GameObject p = Obj("Player");
        p.tag = "Player";
        p.AddComponent<CharacterController>();
        pl = p.AddComponent<Player>();
        // The player's top speed, acceleration and friction are set here, so the walking and
        // pushing distances in the tests follow from them.
        pl.MOVE_MAX_SPEED = 8;
        pl.MOV_ACC = 80;
        pl.MOV_FRIC = 40;
        p.AddComponent<Inventory>();
        p.AddComponent<ShootForward>();
        p.AddComponent<ControlSwitcher>();
        p.AddComponent<PlayerControl>();
        p.AddComponent<AudioSource>();
        Ui<Animator>("Visual", p.transform);
        // GrabPoint sits one unit ahead of the player; a lifted object is moved there and parented
        // to it.
        pl.GrabPoint = Obj("Grab", 0, 1, p.transform).transform;
        GameObject cam = Obj("Camera", 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // LevelMusic is the clip the cutscene tests expect the camera to play again once a
        // cutscene ends.
        cam.AddComponent<AudioSource>().clip = Clip("LevelMusic");
        (follow ? cam.AddComponent<FixedRelativeCamera>() : cam.AddComponent<CameraBase>()).Target = p.transform;
        // The HUD holds the prompt, the pause menu object, the dialogue box and the boss name; the
        // dialogue pieces live under Box, which the shop test expects hidden.
        GameObject hud = Obj("HUD");
        hud.AddComponent<Canvas>();
        ui = hud.AddComponent<GameUIController>();
        ui.PromptBox = Ui<Text>("Prompt", hud.transform);
        ui.PauseMenuObject = Obj("Pause", 0, 0, hud.transform);
        dh = hud.AddComponent<DialogueHandler>();
        dh.CurrentText = "";   // as Unity's serializer leaves a string field
        dh.UI = Obj("Box", 0, 0, hud.transform);
        dh.NameBox = Ui<Text>("Name", dh.UI.transform);
        dh.DialogueBox = Ui<Text>("Text", dh.UI.transform);
        dh.PortraitBox = Ui<Image>("Portrait", dh.UI.transform);
        dh.BossName = Ui<Text>("Boss", hud.transform);
        // Waking order: the test's extras start only after the player, camera and HUD already
        // exist.
        foreach (GameObject g in new[] { floor, p, cam, hud }) g.SetActive(true);
        foreach (GameObject g in extra) g.SetActive(true);
    }

    /// <summary>
    /// Loads an AudioClip by name; tests compare clips by that name.
    /// </summary>
    static AudioClip Clip(string n) => Resources.Load<AudioClip>(n);

    /// <summary>A fresh run with the scenes a level change goes through.</summary>
    static void Scenes()
    {
        World.Reset();
        // The loading screen holds a LevelLoader, and Next is the empty target scene.
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        StandIn.AddScene("Next", () => { });
    }

    /// <summary>Holds the button or axis at v for one frame, n times.</summary>
    static void Press(string action, int n = 1, float v = 1)
    {
        // Each press takes two frames, about 1/30 s: the value for one frame, 0 for the next.
        for (; n > 0; n--)
        {
            Rewired.ReInput.SetAxis(action, v);
            StandIn.Step(1 / 60f);
            Rewired.ReInput.SetAxis(action, 0);
            StandIn.Step(1 / 60f);
        }
    }

    static DialogueNode Node(int id, DT t, string text, params DialogueNext[] next)
    {
        // Every node is spoken by Sage; the Next links keep the given order.
        DialogueNode n = new DialogueNode(t, "Sage", text) { ID = id };
        n.Next.AddRange(next);
        return n;
    }

    /// <summary>
    /// A link to node next, taken when flag is set, or when it is not set if invert is true; NONE
    /// places no condition.
    /// </summary>
    static DialogueNext To(int next, DialogueFlag f = DialogueFlag.NONE, bool invert = false) => new DialogueNext { next = next, flag = f, InvertFlag = invert };

    static NPC Npc(params DialogueNode[] nodes)
    {
        // A 1.5 trigger one unit ahead of the player at the origin, so its prompt shows as soon as
        // Level wakes it.
        GameObject g = Obj("Sage", 0, 1);
        Box(g, 1.5f, true);
        NPC n = g.AddComponent<NPC>();
        n.list = nodes;
        return n;
    }

    static GameObject Door()
    {
        // Same reach as the NPC; the tests watch the collider, renderer and Animator state as the
        // door opens.
        GameObject d = Obj("Door", 0, 1);
        Box(d, 1.5f, true);
        d.AddComponent<MeshRenderer>();
        Ui<Animator>("Visual", d.transform);
        return d;
    }

    [Fact]
    public void TouchingADoorPromptsAndInteractOpensIt()
    {
        World.Reset();
        GameObject d = Door();
        d.AddComponent<Door>().hoverText = "Open";
        Level(true, d);
        // 0.1 s lets the player register the overlap and show the door's hoverText.
        StandIn.Run(0.1f);
        Assert.True(ui.PromptBox.enabled);
        Assert.Equal("Open", ui.PromptBox.text);
        // Interact opens it: the collider is switched off and the visual plays OpenIn.
        Press("Interact");
        Assert.False(d.GetComponent<Collider>().enabled);
        Assert.Equal("OpenIn", d.GetComponentInChildren<Animator>().CurrentState);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void TalkingRunsTheTreeWithTimeStopped()
    {
        Scenes();
        // The first node links to missing node 9 under FLAG_2 and to node 1 under FLAG_1, and sets
        // FLAG_1 itself, so the talk moves on to node 1.
        DialogueNode first = Node(0, DT.TEXT, "Hello there", To(9, DialogueFlag.FLAG_2), To(1, DialogueFlag.FLAG_1));
        // A second page, so the node takes more than one Select.
        first.Text.Add("Well");
        first.SetFlag = DialogueFlag.FLAG_1;
        first.Trigger = DialogueTriggers.STUN_ACHIEVEMENT;
        // Choice options: Stay ends (-1), Heal leads to node 2.
        DialogueNode choice = Node(1, DT.CHOICE, "Stay", To(-1), To(2));
        choice.Text.Add("Heal");
        DialogueNode heal = Node(2, DT.TEXT, "Take", To(3));
        heal.Trigger = DialogueTriggers.INCREASE_HEALTH;
        heal.ItemGiven = new ItemBase { Name = "Herb" };
        DialogueNode end = Node(3, DT.END, "");
        end.ItemGiven = new GunData();
        NPC npc = Npc(first, choice, heal, end);
        // Ending the tree loads NextLevel through the loading screen.
        npc.LevelTransitionOnEnd = true;
        npc.NextLevel = "Next";
        Level(true, npc.gameObject);
        StandIn.Run(0.1f);
        WeaponSwitcher ws = pl.gameObject.AddComponent<WeaponSwitcher>();
        ws.enabled = false;   // holds no guns to run; only receives the gift
        Assert.Equal("Talk", ui.PromptBox.text);
        Press("Interact");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Sage", dh.NameBox.text);
        // Text types in one letter a frame: after one more frame it holds one more letter of the
        // line.
        int typed = dh.DialogueBox.text.Length;
        StandIn.Step(1 / 60f);
        Assert.Equal("Hello there".Substring(0, typed + 1), dh.DialogueBox.text);
        // Select while typing completes the page at once.
        Press("Select");
        Assert.Equal("Hello there", dh.DialogueBox.text);
        // Three more Selects finish the first node's pages and reach the choice, shown under the
        // name Choice with the highlighted option wrapped in --.
        Press("Select", 3);
        Assert.Equal("Choice", dh.NameBox.text);
        Assert.Equal("--Stay--\nHeal\n", dh.DialogueBox.text);
        // UIVertical at -1 moves the highlight down to Heal.
        Press("UIVertical", 1, -1);
        Assert.Equal("Stay\n--Heal--\n", dh.DialogueBox.text);
        // Choosing Heal runs node 2: INCREASE_HEALTH takes HP to 8, the Herb goes to the
        // inventory, and the first node's STUN_ACHIEVEMENT trigger has set the STUN achievement.
        Press("Select");
        Assert.Equal(8, pl.HP.currentValue);
        Assert.Same(heal.ItemGiven, pl.GetComponent<Inventory>().ItemList[0].Item);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("STUN", out bool got) && got);
        // Two more Selects pass node 2 and the END node, whose GunData becomes the
        // WeaponSwitcher's current gun; time runs again and the dialogue is over.
        Press("Select", 2);
        Assert.Same(end.ItemGiven, ws.CurrentGun);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameManager.InDialogue);
        // 0.1 s later the transition has reached Next.
        StandIn.Run(0.1f);
        Assert.Equal("Next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void ChoicesWrapAndLinksTestFlagsOrEndOrReachAnErrorNode()
    {
        World.Reset();
        // Two options: A leads to node 1, B to node 42, which does not exist.
        DialogueNode choice = Node(0, DT.CHOICE, "A", To(1), To(42));
        choice.Text.Add("B");
        NPC npc = Npc(choice, Node(1, DT.TEXT, "Yes", To(9, DialogueFlag.FLAG_3), To(2, DialogueFlag.FLAG_3, true)), Node(2, DT.TEXT, "No", To(9, DialogueFlag.FLAG_4)));
        // ActivateOnStart opens the tree as the level wakes, without Interact.
        npc.ActivateOnStart = true;
        Level(true, npc.gameObject);
        StandIn.Run(0.1f);
        Assert.Equal("--A--\nB\n", dh.DialogueBox.text);
        // UIVertical at +1 from the first option wraps to the last, B.
        Press("UIVertical");
        Assert.Equal("A\n--B--\n", dh.DialogueBox.text);
        // Choosing B reaches the missing node, which shows this error text with its id.
        Press("Select", 2);
        Assert.Equal("I am error. \n Can't find node 42", dh.DialogueBox.text);
        Press("Select");
        Assert.False(GameManager.InDialogue);
        // Talking again and choosing A: node 1's first link needs FLAG_3, which nothing set, so
        // its inverted link to node 2 is taken and shows No.
        Press("Interact");
        Press("Select", 3);
        Assert.Equal("No", dh.DialogueBox.text);
        // Node 2's only link needs FLAG_4, also unset, so Select ends the conversation and
        // restores time.
        Press("Select");
        Assert.False(GameManager.InDialogue);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AnExportedTreeLoadsAndTalksTheSame()
    {
        World.Reset();
        System.IO.Directory.CreateDirectory(Application.dataPath + "/Dialogue");
        // Exports a two-node tree to Dialogue/sage.xml under Application.dataPath; the NPC has no
        // nodes of its own and reads the file by name because load is set.
        new DialogueTree(new[] { Node(4, DT.TEXT, "One", To(7)), Node(7, DT.TEXT, "Two") }).ExportDialogue(Application.dataPath + "/Dialogue/sage.xml");
        NPC npc = Npc();
        npc.load = true;
        npc.sourceXML = "sage.xml";
        Level(true, npc.gameObject);
        StandIn.Run(0.1f);
        Press("Interact");
        // Three Selects pass One and reach Two.
        Press("Select", 3);
        Assert.Equal("Sage", dh.NameBox.text);
        Assert.Equal("Two", dh.DialogueBox.text);

        World.Reset();
        npc = Npc();   // both on: the loaded tree is the one that begins
        npc.load = npc.ActivateOnStart = true;
        npc.sourceXML = "sage.xml";
        System.IO.Directory.CreateDirectory(Application.dataPath + "/Dialogue");
        // The file is rewritten with a single node before this second NPC wakes.
        new DialogueTree(new[] { Node(4, DT.TEXT, "One") }).ExportDialogue(Application.dataPath + "/Dialogue/sage.xml");
        Level(true, npc.gameObject);
        StandIn.Run(0.1f);
        Assert.Equal("One", dh.DialogueBox.text);
    }

    /// <summary>The level as a scene: a door, a herb to pick up, the rest of Level.</summary>
    static void Rooms()
    {
        StandIn.AddScene("Level", () =>
        {
            // The builder runs on every LoadScene of Level, and the reload tests check what
            // survives it.
            GameObject d = Door();
            d.AddComponent<Door>();
            GameObject h = Obj("Herb", 4, 0);
            Box(h, 1.5f, true);
            // PersistantObject on the herb keeps its picked-up state across reloads, as the pickup
            // test checks.
            h.AddComponent<PersistantObject>();
            h.AddComponent<ItemPickup>().ItemInfo = new ItemBase { Name = "Herb" };
            Level(true, d, h);
        });
        StandIn.LoadScene("Level");
        StandIn.Run(0.1f);
    }

    [Fact]
    public void AnOpenedDoorStaysOpenWhenTheLevelIsLoadedAgain()
    {
        World.Reset();
        Rooms();
        Press("Interact");
        // Reloading rebuilds the door; one frame later it is already open again, with its renderer
        // hidden too.
        StandIn.LoadScene("Level");
        StandIn.Step(1 / 60f);
        Door d = Object.FindObjectOfType<Door>();
        Assert.False(d.GetComponent<Collider>().enabled);
        Assert.False(d.GetComponent<Renderer>().enabled);
        Assert.Equal("OpenIn", d.GetComponentInChildren<Animator>().CurrentState);
    }

    [Fact]
    public void AKeyDoorOpensOnlyWithItsKeysAndUsesThemUp()
    {
        World.Reset();
        GameObject d = Door();
        d.AddComponent<AudioSource>();
        KeyDoor k = d.AddComponent<KeyDoor>();
        // Two keys of index 1 are needed, and ConsumeKeys spends them on opening.
        k.keyCount = 2;
        k.KeyIndex = 1;
        k.ConsumeKeys = true;
        k.OpenAnimation = "Unlock";
        PowerUp key = new GameObject("Key").AddComponent<PowerUp>();
        key.Type = POWERUPTYPE.KEY;
        Level(true, d);
        // With one key the prompt reads Locked and Interact leaves the collider on.
        pl.ApplyPowerup(key);
        StandIn.Run(0.1f);
        Assert.Equal("Locked", ui.PromptBox.text);
        Press("Interact");
        Assert.True(d.GetComponent<Collider>().enabled);
        // A second key unlocks it: the prompt changes, and Interact opens it with the Unlock
        // animation and spends both keys, back to 0.
        pl.ApplyPowerup(key);
        StandIn.Run(0.1f);
        Assert.Equal("Press E to Unlock", ui.PromptBox.text);
        Press("Interact");
        Assert.False(d.GetComponent<Collider>().enabled);
        Assert.Equal("Unlock", d.GetComponentInChildren<Animator>().CurrentState);
        Assert.Equal(0, pl.keys[1]);
    }

    [Fact]
    public void APickedUpItemGoesToTheInventoryAndStaysGone()
    {
        World.Reset();
        Rooms();
        Inventory inv = pl.GetComponent<Inventory>();
        // MaxItems 0 makes the inventory full from the start, so the herb's prompt says so;
        // raising it to 1 gives the pick-up prompt.
        inv.MaxItems = 0;
        // (4, 1, 0) puts the player on the herb's trigger.
        pl.transform.position = new Vector3(4, 1, 0);
        StandIn.Run(0.1f);
        Assert.Equal("-Inventory Full-", ui.PromptBox.text);
        inv.MaxItems = 1;
        StandIn.Run(0.1f);
        Assert.Equal("Pick Up Herb", ui.PromptBox.text);
        Press("Interact");
        Assert.Equal("Herb", inv.ItemList[0].Item.Name);
        Assert.Null(Object.FindObjectOfType<ItemPickup>());
        // After the reload the herb stays gone while the door is rebuilt.
        StandIn.LoadScene("Level");
        StandIn.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<ItemPickup>());
        Assert.NotNull(Object.FindObjectOfType<Door>());
    }

    /// <summary>
    /// A pot one unit ahead: a 0.5 solid box, a 1.5 trigger child as its reach, a Rigidbody, a
    /// DamageHitbox hurting layer 9 and a ThrowableObject with a Trails child.
    /// </summary>
    static GameObject Pot()
    {
        GameObject pot = Obj("Pot", 0, 1);
        Box(pot, 0.5f, false);
        Box(Obj("Reach", 0, 0, pot.transform), 1.5f, true);
        pot.AddComponent<Rigidbody>();
        pot.AddComponent<DamageHitbox>().damageLayers = 1 << 9;
        pot.AddComponent<ThrowableObject>().Trails = Obj("Trails", 0, 0, pot.transform).transform;
        return pot;
    }

    [Fact]
    public void AThrownObjectHurtsUntilItRestsThenCanBeLiftedAgain()
    {
        World.Reset();
        GameObject pot = Pot();
        GameObject foe = Obj("Foe", 1, 4);   // beside the throw: the pot's reach grazes it, the pot flies on
        foe.layer = 9;
        foe.AddComponent<CharacterController>();
        Ui<Animator>("Visual", foe.transform);
        Character c = foe.AddComponent<Character>();
        Level(true, pot, foe);
        StandIn.Run(0.1f);
        // The throw force is raised after waking, before the pot is lifted.
        pl.ThrowForce = 400;
        Assert.Equal("Pick Up", ui.PromptBox.text);
        // The first Interact lifts the pot to GrabPoint, the second throws it; while it moves it
        // is Untagged.
        Press("Interact");
        Assert.Equal(pl.GrabPoint.position, pot.transform.position);
        Press("Interact");
        Assert.Equal("Untagged", pot.tag);
        // Within a second it has hit the foe, whose HP is now below 10.
        StandIn.Run(1f);
        Assert.True(c.HP.currentValue < 10);
        Assert.Equal("Untagged", pot.tag);              // sliding on the open floor
        // Two more seconds and it has come to rest, tagged Interactive again, between z 6 and 15.
        StandIn.Run(2f);
        Assert.Equal("Interactive", pot.tag);
        Assert.InRange(pot.transform.position.z, 6, 15);
        // Standing one unit behind it lets the player lift it again.
        pl.transform.position = pot.transform.position - new Vector3(0, 0, 1);
        StandIn.Run(0.1f);
        Press("Interact");
        Assert.Same(pl.GrabPoint, pot.transform.parent);
    }

    [Fact]
    public void AHungryPlayerCannotLiftAHeavyObjectAndNothingIsInReachOnceAway()
    {
        World.Reset();
        GameObject pot = Pot();
        // A heavy pot: at zero energy the prompt refuses, and Interact leaves it unparented.
        pot.GetComponent<ThrowableObject>().Heavy = true;
        Level(true, pot);
        StandIn.Run(0.1f);
        pl.Energy.currentValue = 0;
        StandIn.Run(0.1f);
        Assert.Equal("Too hungry\n to lift heavy objects", ui.PromptBox.text);
        Press("Interact");
        Assert.Null(pot.transform.parent);
        pl.Energy.currentValue = 100;
        // At x 5 the pot is out of reach: no prompt, and Interact lifts nothing.
        pl.transform.position = new Vector3(5, 1, 0);
        StandIn.Run(0.1f);
        Press("Interact");
        Assert.Null(pot.transform.parent);
        Assert.False(ui.PromptBox.enabled);
    }

    [Fact]
    public void WalkingIntoAPushBlockGrabsItAndInteractLetsGo()
    {
        World.Reset();
        GameObject b = Obj("Block");
        // A 1-unit solid block at z 2 tagged Push, kinematic, so only the pushing moves it.
        b.transform.position = new Vector3(0, 0.5f, 2);
        b.tag = "Push";
        Box(b, 1, false);
        b.AddComponent<Rigidbody>().isKinematic = true;
        b.AddComponent<AudioSource>();
        PushBlock pb = b.AddComponent<PushBlock>();
        pb.PushEffect = Ui<ParticleSystem>("Dust", b.transform);
        pb.VisualObject = Obj("Look", 0, 0, b.transform).transform;
        Level(true, b);
        StandIn.Run(0.1f);
        // Walking forward for 1 s grabs it: the player is parented to the block, PlayerControl is
        // off, and the block has moved past z 4.
        Rewired.ReInput.SetAxis("Move Vertical", 1);
        StandIn.Run(1f);
        Assert.Same(b.transform, pl.transform.parent);
        Assert.False(pl.GetComponent<PlayerControl>().enabled);
        Assert.True(b.transform.position.z > 4);
        Rewired.ReInput.SetAxis("Move Vertical", 0);
        // Interact lets go; walking right for 0.5 s then moves the player past x 1 on its own.
        Press("Interact");
        Assert.Null(pl.transform.parent);
        Rewired.ReInput.SetAxis("Move Horizontal", 1);
        StandIn.Run(0.5f);
        Assert.True(pl.transform.position.x > 1);
    }

    [Fact]
    public void AShopNodeOpensTheShopOnThePlayersInventory()
    {
        World.Reset();
        ShopScreen shop = StandIn.Prefab(() => new GameObject("Shop").AddComponent<ShopScreen>());
        NPC npc = Npc(Node(0, DT.SHOP, "Buy", To(1)), Node(1, DT.END, ""));
        Level(true, npc.gameObject);
        StandIn.Run(0.1f);
        // Camera.main exists only once Level has woken the camera, so the shop prefab is given to
        // CameraBase after the run.
        Camera.main.GetComponent<CameraBase>().Shop = shop.transform;
        // Interact starts at the SHOP node, which opens a ShopScreen with the player's Inventory
        // as customer and hides the dialogue box.
        Press("Interact");
        Assert.Same(pl.GetComponent<Inventory>(), Object.FindObjectOfType<ShopScreen>().customer);
        Assert.False(dh.UI.activeSelf);
        Assert.Empty(Debug.StandInErrors);
    }

    /// <summary>
    /// One shot of the given length; the same type drives both the camera's move and its look.
    /// </summary>
    static CutsceneShot Shot(CT type, float time, params CutsceneEvent[] events)
    {
        CutsceneShot s = new CutsceneShot { time = time, cameraCommand = new CameraCommand { MoveType = type, LookType = type } };
        s.CutsceneCommands.AddRange(events);
        return s;
    }

    static Cutscene Film(params GameObject[] actors)
    {
        GameObject g = Obj("Cutscene");
        g.AddComponent<AudioSource>();
        g.AddComponent<PersistantObject>();
        Cutscene cs = g.AddComponent<Cutscene>();
        cs.PlayOnStart = cs.HasMusic = true;
        cs.Music = Clip("Boss");
        foreach (GameObject a in actors) cs.references.Add(new CutsceneObjectReference { tag = a.name, target = a.transform });
        return cs;
    }

    /// <summary>A hero and a rock; a camera move with a line, a shot that follows the hero, a still shot.</summary>
    static Cutscene Film(out Character hero, out GameObject rock)
    {
        GameObject h = Obj("Hero", 2, 0);
        h.AddComponent<CharacterController>();
        Ui<Animator>("Visual", h.transform);
        hero = h.AddComponent<Character>();
        hero.DisplayName = "Big-Boss";
        rock = Obj("Rock", 5, 5);
        rock.AddComponent<PersistantObject>();
        Cutscene cs = Film(h, rock);
        // Shot 0, absolute, 0.5 s: camera to (0, 5, -5) with FOV 40 and fog 30, the hero
        // teleported to (3, 1, 3), a Rumble sound and one dialogue line.
        cs.Shots.Add(Shot(CT.ABSOLUTE, 0.5f, new CE { command = EV.TELEPORT, target = new Vector3(3, 1, 3) }, new CE { command = EV.SOUND_EFFECT, Sfx = Clip("Rumble") }));
        CameraCommand c = cs.Shots[0].cameraCommand;
        c.EndPosition = new Vector3(0, 5, -5);
        c.FOV = 40;
        c.FogDistance = 30;
        cs.Shots[0].Dialogue.Add(new CutsceneDialogue { Name = "Hero", Text = "Look", Image = Sprite.Create(null, new Rect(), Vector2.zero) });
        // Shot 1, relative to Hero, 0.3 s: Wave animation, the hero's name on the boss banner, and
        // the rock (actor 1) destroyed 0.1 s in.
        cs.Shots.Add(Shot(CT.RELATIVE, 0.3f, new CE { command = EV.ANIMATION, AnimationName = "Wave" }, new CE { command = EV.DISPLAY_NAME }, new CE { command = EV.DESTROY, actor = 1, Delay = 0.1f }));
        c = cs.Shots[1].cameraCommand;
        c.targetCueMove = c.targetCueLook = "Hero";
        // An offset from the hero: (3, 1, 3) + (0, 2, -4) puts the camera at (3, 3, -1), looking
        // along (0, -2, 4) at the hero.
        c.EndPosition = new Vector3(0, 2, -4);
        // Shot 2, still, 0.2 s.
        cs.Shots.Add(Shot(CT.STATIC, 0.2f));
        return cs;
    }

    [Fact]
    public void ACutscenePlaysItsShotsAndRestoresTheLevel()
    {
        World.Reset();
        Cutscene cs = null; Character hero = null; GameObject rock = null;
        // The level is a scene so it can be loaded a second time.
        StandIn.AddScene("Level", () => { cs = Film(out hero, out rock); Level(false, hero.gameObject, rock, cs.gameObject); });
        StandIn.LoadScene("Level");
        StandIn.Run(0.1f);
        Camera cam = Camera.main;
        Assert.True(GameManager.InCutscene);
        Assert.Equal(40, cam.fieldOfView);
        Assert.Equal(30, RenderSettings.fogEndDistance);
        Assert.Same(cs.Music, cam.GetComponent<AudioSource>().clip);
        Assert.Equal(new Vector3(3, 1, 3), hero.transform.position);
        Assert.Equal("Rumble", cs.GetComponent<AudioSource>().LastOneShot.name);
        Assert.Equal("Hero", dh.NameBox.text);
        Assert.NotNull(dh.PortraitBox.sprite);
        // The shot's time is up, but its line is still shown; Select dismisses it and the next
        // shot starts.
        StandIn.Run(0.5f);
        Assert.Equal("Look", dh.DialogueBox.text);
        Press("Select");
        Assert.Equal(new Vector3(3, 3, -1), cam.transform.position);
        StandIn.Run(0.3f);
        Assert.InRange(Vector3.Angle(cam.transform.forward, new Vector3(0, -2, 4)), 0, 1);
        Assert.Equal("Wave", hero.GetComponentInChildren<Animator>().CurrentState);
        // DISPLAY_NAME splits Big-Boss at the hyphen into two lines.
        Assert.Equal("Big\nBoss", dh.BossName.text);
        Assert.True(rock == null);
        // After the last shot the camera stays where shot 1 left it, while FOV 60, fog 300 and
        // LevelMusic come back.
        StandIn.Run(0.5f);
        Assert.False(GameManager.InCutscene);
        Assert.Equal(new Vector3(3, 3, -1), cam.transform.position);
        Assert.Equal(60, cam.fieldOfView);
        Assert.Equal(300, RenderSettings.fogEndDistance);
        Assert.Equal("LevelMusic", cam.GetComponent<AudioSource>().clip.name);
        // After a reload the cutscene does not play again, and the rock stays gone.
        StandIn.LoadScene("Level");
        StandIn.Run(0.1f);
        Assert.False(GameManager.InCutscene);
        Assert.True(rock == null);
        // The test's camera is a plain CameraBase, which the player on the ground still tells its height.
        Assert.DoesNotContain(Debug.StandInErrors, e => !e.Contains("SetCenterY"));
    }

    [Fact]
    public void SkipFromThePauseMenuGivesTheSameEndState()
    {
        World.Reset();
        Cutscene cs = Film(out Character hero, out GameObject rock);
        GameObject menu = Obj("PauseMenu"), events = Obj("EventSystem");
        events.AddComponent<UnityEngine.EventSystems.EventSystem>();
        PauseMenu pm = menu.AddComponent<PauseMenu>();
        pm.ResumeButton = Obj("Resume", 0, 0, menu.transform);
        Level(true, hero.gameObject, rock, cs.gameObject, menu, events);
        StandIn.Run(0.1f);
        // Skipping from the pause menu gives the same end as playing through: hero position and
        // animation, rock and cutscene destroyed, camera and music restored, and no menu left
        // open.
        pm.SkipCutscene();
        StandIn.Run(0.5f);
        Assert.False(GameManager.InCutscene || GameManager.InMenu);
        Assert.Equal(new Vector3(3, 1, 3), hero.transform.position);
        Assert.Equal("Wave", hero.GetComponentInChildren<Animator>().CurrentState);
        Assert.True(rock == null && cs == null);
        Assert.Equal(60, Camera.main.fieldOfView);
        Assert.Equal("LevelMusic", Camera.main.GetComponent<AudioSource>().clip.name);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void AnEasedShotHoldsItsEndWhileReadAndSkippingToTheNextSceneKeepsTheVictoryMenu()
    {
        World.Reset();
        Cutscene cs = Film();
        // A second shot whose NEXT_SCENE waits 9 s, longer than the test runs.
        cs.Shots.Add(Shot(CT.ABSOLUTE, 0.2f, new CE { command = EV.NEXT_SCENE, Delay = 9 }));
        // The eased first shot lasts 0.2 s; at 0.4 s its unread line keeps the camera held at the
        // end point.
        cs.Shots[0].cameraCommand.CosMovementCurve = true;
        cs.Shots[0].cameraCommand.EndPosition = new Vector3(0, 5, -5);
        cs.Shots[0].Dialogue.Add(new CutsceneDialogue { Name = "Hero", Text = "Look" });
        Transform won = cs.VictoryScreen = Obj("Victory").transform;
        Level(false, cs.gameObject);
        StandIn.Run(0.4f);
        Assert.Equal(new Vector3(0, 5, -5), Camera.main.transform.position);
        // Skipping reaches NEXT_SCENE, which one frame later shows VictoryScreen with the game in
        // a menu.
        cs.SkipCutscene();
        StandIn.Step(1 / 60f);
        Assert.True(won.gameObject.activeSelf && GameManager.InMenu);
    }

    [Fact]
    public void CutsceneEventsRunAtTheirDelay()
    {
        Scenes();
        GameObject walker = Obj("Walker", 3, 0);
        walker.AddComponent<CharacterController>();
        walker.AddComponent<Character>();
        Ui<Animator>("Visual", walker.transform);
        UnityEngine.AI.NavMeshAgent agent = walker.AddComponent<UnityEngine.AI.NavMeshAgent>();
        GameObject crate = Obj("Crate", -3, 0);
        GameObject spark = StandIn.Prefab(() => new GameObject("Spark"));
        Cutscene cs = Film(walker, crate, spark);
        // The spark is a prefab reference, so INSTANTIATE and CLONE make copies whose names start
        // with Spark.
        cs.references[2].IsPrefab = true;
        // Shot 0, 0.5 s: the walker (actor 0, the default) walks by NavMeshAgent toward (3, 1, 5),
        // the crate slides to (-3, 1, 4), a spark is made at once and cloned 0.2 s in, the screen
        // shakes and the music becomes Theme.
        cs.Shots.Add(Shot(CT.STATIC, 0.5f,
            new CE { command = EV.MOVE, target = new Vector3(3, 1, 5) },
            new CE { command = EV.DIRECT_MOVE, actor = 1, target = new Vector3(-3, 1, 4) },
            new CE { command = EV.INSTANTIATE, actor = 2 },
            new CE { command = EV.CLONE, actor = 2, Delay = 0.2f },
            new CE { command = EV.SCREEN_SHAKE },
            new CE { command = EV.SET_MUSIC, Sfx = Clip("Theme") }));
        // Shot 1: the walker is teleported to (1, 1, 1), ending its path, and NEXT_SCENE takes its
        // scene name from AnimationName, after 0.3 s.
        cs.Shots.Add(Shot(CT.STATIC, 0.5f, new CE { command = EV.TELEPORT, target = Vector3.one }, new CE { command = EV.NEXT_SCENE, AnimationName = "Next", Delay = 0.3f }));
        Level(true, walker, crate, cs.gameObject);
        StandIn.Run(0.1f);
        Assert.True(agent.hasPath && walker.transform.position.z > 0);
        // A steady move from z 0 to 4 over the 0.5 s shot would be at 0.8 after 0.1 s; the range
        // allows for frame timing.
        Assert.InRange(crate.transform.position.z, 0.4f, 1.2f);
        System.Func<int> sparks = () => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Spark")).Length;
        Assert.Equal(1, sparks());
        Assert.Equal("Theme", Camera.main.GetComponent<AudioSource>().clip.name);
        StandIn.Run(0.2f);
        Assert.Equal(2, sparks());
        // By 0.6 s the first shot is over and the crate sits exactly at its target.
        StandIn.Run(0.3f);
        Assert.Equal(new Vector3(-3, 1, 4), crate.transform.position);
        Assert.False(agent.hasPath);
        Assert.Equal(Vector3.one, walker.transform.position);
        // 0.4 s more passes the 0.3 s delay and the loading screen, reaching Next.
        StandIn.Run(0.4f);
        Assert.Equal("Next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Debug.StandInErrors);
    }
}
