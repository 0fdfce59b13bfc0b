/*
 * Exercises the game's level flow from start to end: saving and loading progress, scene changes
 * through the loading screen, victory timing, room portals, resting, save slots, the start menu
 * and achievement unlocks. Most tests register scenes with Scenes and build each level through
 * Room and Hero. They then advance frames with StandIn.Step, StandIn.Run or Go. Each test checks
 * GameManager's static state, the active scene name and the player's position. Every test begins
 * with World.Reset, directly or through Scenes, and many end by requiring Debug.StandInErrors to
 * be empty, so any logged error fails them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests
{
    [Fact]
    public void SaveThenLoadRoundTripsCheckpointAndUnlockedLevels()
    {
        World.Reset();
        Assert.False(GameManager.Load());   // nothing saved yet
        // Ten empty scenes put L9 at build index 9, which Load later reports as CurrentLevel.
        for (int i = 0; i < 10; i++) StandIn.AddScene("L" + i, () => { });
        StandIn.LoadScene("L9");
        GameManager.LevelsUnlocked = 4;
        GameManager.Coins[2] = true;
        GameObject p = World.Make("Player", new Vector3(3, 1, -2));
        p.AddComponent<CharacterController>();
        p.AddComponent<Player>();   // Player.Awake saves at once

        // The Awake save stored 4 unlocks and the player's position (3,1,-2); this Save offers 2,
        // and the later Load still returns 4.
        GameManager.CheckpointActive = true;
        GameManager.LevelsUnlocked = 2;
        GameManager.Save();         // never lowers the saved unlocks
        // Every field is cleared here, so the asserts after Load can only pass if the values came
        // back from the save.
        GameManager.CheckpointLocation = Vector3.zero;
        GameManager.LevelsUnlocked = 0;
        GameManager.CheckpointActive = false;
        GameManager.Coins = new bool[28];

        Assert.True(GameManager.Load());
        Assert.Equal(new Vector3(3, 1, -2), GameManager.CheckpointLocation);
        Assert.Equal(4, GameManager.LevelsUnlocked);
        Assert.True(GameManager.CheckpointActive);
        Assert.True(GameManager.Coins[2]);
        Assert.Equal(9, GameManager.CurrentLevel);
        // The test expects Load to accept this save yet keep the coin array already in memory, so
        // slot 2 stays set.
        GameManager.SaveGameData(new GameData());   // coins of another length
        Assert.True(GameManager.Load());
        Assert.True(GameManager.Coins[2]);
        Assert.Empty(Debug.StandInErrors);
    }

    // The player as a level holds it: built inactive, then woken.
    static Player Hero()
    {
        GameObject g = World.Make("Player", new Vector3(0, 1, 0), "Player");
        // Deactivating first lets every component be added and WeaponSwitcher's fields be set
        // before Unity runs their Awake calls, which happen on SetActive(true).
        g.SetActive(false);
        g.AddComponent<CharacterController>();
        g.AddComponent<Inventory>();
        g.AddComponent<ShootForward>();
        g.AddComponent<AudioSource>();
        // The Animator sits on a child, which is why the victory tests read it with
        // GetComponentInChildren.
        World.Make("Visual", Vector3.zero).AddComponent<Animator>().transform.SetParent(g.transform);
        GunData gun = new GunData();
        gun.Attack.ChargeSoundRate = new Meter(0);
        // Attack and telegraph movement share one envelope instance here.
        gun.Attack.AttackMovement = gun.Attack.TelegraphMovement = new MovementEnvelope();
        WeaponSwitcher w = g.AddComponent<WeaponSwitcher>();
        w.Weapons = new[] { gun };
        w.CurrentGun = gun;
        w.CurrentAttack = gun.Attack;
        Player p = g.AddComponent<Player>();
        g.SetActive(true);
        return p;
    }

    // A level: floor, camera, the player if asked, what else it holds, and the GameManager woken last.
    static System.Action Room(bool player, System.Action more = null) => () =>
    {
        // The floor is 60 by 60 with its top face at y = 0, so a player spawned at y = 1 stands
        // above it.
        World.Make("Floor", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
        // Tagged MainCamera so Camera.main finds it, as the portal test checks.
        GameObject cam = World.Make("Main Camera", new Vector3(0, 6, -10), "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        FixedRelativeCamera f = cam.AddComponent<FixedRelativeCamera>();
        // Rooms built with player false have no Hero, which lets the portal tests check that the
        // arriving player is the one carried over.
        if (player) f.Target = Hero().transform;
        more?.Invoke();
        new GameObject("GameManager").AddComponent<GameManager>();
    };

    // LoadingScreen at build index 0, then the levels in order.
    static void Scenes(params (string, System.Action)[] levels)
    {
        World.Reset();
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        // With levels A, B and C the indices are 1, 2 and 3, which GoToLevel(1),
        // GoToLevelCheckpoint(3) and a saved CurrentLevel of 3 resolve against.
        foreach (var (name, build) in levels) StandIn.AddScene(name, build);
    }

    // Two frames: the LoadingScreen comes, then the level it loads (woken, not yet started).
    static void Go() { StandIn.Step(0.02f); StandIn.Step(0.02f); }
    static string Scene() => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Player.instance is a Transform, so At reads its position directly.
    /// </summary>
    static Vector3 At() => Player.instance.position;
    /// <summary>
    /// Asks Steam's user stats whether the achievement with this id is set and returns the out
    /// flag.
    /// </summary>
    static bool Got(string id) { Steamworks.SteamUserStats.GetAchievement(id, out bool a); return a; }

    [Fact]
    public void LevelChangesGoThroughTheLoadingScreen()
    {
        Scenes(("A", Room(true)), ("B", Room(true)), ("C", Room(true)));
        // Both flags and a zero time scale are set so the later asserts can show that a level
        // change clears them and restores time scale 1.
        GameManager.InMenu = GameManager.GottenCoinThisLevel = true;
        Time.timeScale = 0;
        GameManager.GoToLevel("C");
        // After the first frame only LoadingScreen is active; the target scene is active after the
        // second.
        StandIn.Step(0.02f);
        Assert.Equal("LoadingScreen", Scene());
        StandIn.Step(0.02f);
        Assert.Equal("C", Scene());
        Assert.False(GameManager.InMenu || GameManager.GottenCoinThisLevel);
        Assert.Equal(1, Time.timeScale);
        GameManager.GoToLevel(1);
        Go();
        Assert.Equal("A", Scene());
        GameManager.CheckpointActive = true;
        GameManager.CheckpointLocation = Vector3.one;
        // The spawn assert shows GoToNextLevel ignores the active checkpoint at (1,1,1) and places
        // the player at Hero's (0,1,0) in B.
        GameManager.GoToNextLevel();
        Go();
        Assert.Equal("B", Scene());
        Assert.Equal(new Vector3(0, 1, 0), At());
        GameManager.CheckpointActive = GameManager.GottenCoinThisLevel = true;
        GameManager.CheckpointLocation = new Vector3(4, 1, 2);
        // GoToLevelCheckpoint(3) loads C and moves the player to the checkpoint, and the asserts
        // show it leaves GottenCoinThisLevel set.
        GameManager.GoToLevelCheckpoint(3);
        Go();
        Assert.Equal("C", Scene());
        Assert.Equal(new Vector3(4, 1, 2), At());
        Assert.True(GameManager.GottenCoinThisLevel);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void VictoryPlaysThenLoadsTheNextBuildIndex()
    {
        GameObject doomed = null;
        // The gate is captured from inside A's builder so the test can add DestroyOnVictory after
        // the scene loads.
        Scenes(("A", Room(true, () => doomed = World.Make("Gate", Vector3.zero))), ("B", Room(true)), ("C", Room(true)));
        StandIn.LoadScene("A");
        doomed.AddComponent<DestroyOnVictory>();
        StandIn.Step(0.02f);
        // The gate survives an ordinary frame, so only victory removes it.
        Assert.True(doomed);
        // Trace: the Animator switches at once; the next 0.02 s step enters the cutscene and
        // destroys the gate; at 1.92 s the scene is still A, and after 2.02 s plus Go it is B.
        GameManager.TriggerVictory("X");
        Assert.Equal("Victory", Player.instance.GetComponentInChildren<Animator>().CurrentState);
        StandIn.Step(0.02f);
        Assert.True(GameManager.InCutscene);
        Assert.False(doomed);
        StandIn.Run(1.9f, 0.02f);
        Assert.Equal("A", Scene());
        StandIn.Run(0.1f, 0.02f);
        Go();
        Assert.Equal("B", Scene());
        Assert.False(GameManager.InCutscene);
        StandIn.Step(0.02f);
        // Here Run counts from the trigger: still B at 3.9 s, C after 4.0 s plus Go.
        GameManager.TriggerLongVictory("X");
        Assert.Equal("VictoryLong", Player.instance.GetComponentInChildren<Animator>().CurrentState);
        StandIn.Run(3.9f, 0.02f);
        Assert.Equal("B", Scene());
        StandIn.Run(0.1f, 0.02f);
        Go();
        Assert.Equal("C", Scene());
        Assert.Empty(Debug.StandInErrors);
    }

    static RoomPortal Portal(int index, Vector3 at, string room = null, int door = 0)
    {
        GameObject g = World.Make("Portal", at);
        g.AddComponent<BoxCollider>().isTrigger = true;
        RoomPortal r = g.AddComponent<RoomPortal>();
        r.Index = index;
        r.TargetRoom = room;
        r.TargetDoorIndex = door;
        // The spawn is 1 up and 2 along +Z from the portal, and the 90-degree yaw turns its
        // forward to +X; a door at (7,0,0) therefore puts the player at (7,1,2) facing
        // Vector3.right.
        r.TargetLocation = World.Make("Spawn", at + new Vector3(0, 1, 2)).transform;
        r.TargetLocation.rotation = Quaternion.Euler(0, 90, 0);
        return r;
    }

    [Fact]
    public void RoomPortalCarriesThePlayerToTheTargetDoor()
    {
        Scenes(("R1", Room(true, () => Portal(0, new Vector3(5, 1, 0), "R2", 1))),
               ("R2", Room(false, () => { Portal(0, new Vector3(-8, 0, 0)); Portal(1, new Vector3(7, 0, 0)); })));
        StandIn.LoadScene("R1");
        StandIn.Step(0.02f);
        Player p = Player.instance.GetComponent<Player>();
        // HP is set to 3 so the assert after the move shows the value was carried over.
        p.HP.currentValue = 3;
        // Standing on R1's portal at (5,1,0) sends the player to R2's door 1 within the next two
        // frames.
        p.transform.position = new Vector3(5, 1, 0);
        Go();
        Assert.Equal("R2", Scene());
        // p is the same object and still active, so the player was carried into R2 rather than
        // rebuilt, and R2's camera now targets it.
        Assert.True(p && p.gameObject.activeSelf);
        Assert.Equal(new Vector3(7, 1, 2), p.transform.position);
        Assert.True(Vector3.Distance(Vector3.right, p.transform.forward) < 1e-4f);
        Assert.Equal(3, p.HP.currentValue);
        Assert.Same(p.transform, Camera.main.GetComponent<FixedRelativeCamera>().Target);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void RestSavesAndRespawnsAtTheCheckpoint()
    {
        Scenes(("A", Room(true)));
        StandIn.LoadScene("A");
        StandIn.Step(0.02f);
        Player p = Player.instance.GetComponent<Player>();
        p.transform.position = new Vector3(5, 1, 3);
        p.HP.currentValue = 1;
        p.Energy.currentValue = 0;
        // Rest refills HP and Energy to their base values at once; the reload over Go then
        // rebuilds the player at the saved spot.
        p.Rest();
        Assert.Equal(p.HP.baseValue, p.HP.currentValue);
        Assert.Equal(p.Energy.baseValue, p.Energy.currentValue);
        Go();
        // After the reload Player.instance is a new Transform, yet it stands where Rest was
        // called.
        Assert.NotSame(p.transform, Player.instance);
        Assert.Equal(new Vector3(5, 1, 3), At());
        Assert.False(GameManager.CheckpointActive);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void UnlocksAndCoinsCountPastStartLevel()
    {
        World.Reset();
        for (int i = 0; i < 10; i++) StandIn.AddScene("L" + i, () => { });
        StandIn.LoadScene("L9");
        GameManager.LevelsUnlocked = 4;
        // At build index 9 a count of 4 stays 4 while a count of 1 rises to 3, and this level's
        // coin lands in slot 2, so both count from a start index past zero.
        GameManager.UnlockLevel();
        Assert.Equal(4, GameManager.LevelsUnlocked);
        GameManager.LevelsUnlocked = 1;
        GameManager.UnlockLevel();
        Assert.Equal(3, GameManager.LevelsUnlocked);
        // Slots 0, 1 and 3 to 9 stay false here and COINS is not granted; setting slot 0 as well
        // lets the next SetCoin grant it.
        for (int i = 10; i < 28; i++) GameManager.Coins[i] = true;
        GameManager.SetCoin();
        Assert.True(GameManager.Coins[2] && GameManager.GottenCoinThisLevel);
        Assert.False(Got("COINS"));
        GameManager.Coins[0] = true;
        GameManager.SetCoin();
        Assert.True(Got("COINS"));
    }

    [Fact]
    public void MarksOnNewIDsAreKeptInOneStore()
    {
        World.Reset();
        // Marks written through GameManager and LevelManager land in one store, so each class
        // reads what the other wrote.
        GameManager.SetDestroyed(6);
        GameManager.SetFlag(7, 1, true);
        LevelManager.SetDestroyed(8);
        Assert.True(LevelManager.GetDestroyed(6) && GameManager.GetDestroyed(8));
        Assert.Equal(FLAGSTATE.TRUE, LevelManager.GetFlag(7, 1));
    }

    [Fact]
    public void SaveSlotStartsLoadsAndErasesItsSlot()
    {
        SaveSlot slot = null;
        Scenes(("StartScreen", () =>
        {
            GameObject g = World.Make("Slot", Vector3.zero);
            // Built inactive so Slot and both panels are set before the slot's Awake runs.
            g.SetActive(false);
            slot = g.AddComponent<SaveSlot>();
            slot.Slot = 1;
            slot.EmptyPanel = World.Make("Empty", Vector3.zero).AddComponent<RectTransform>();
            slot.InfoPanel = World.Make("Info", Vector3.zero).AddComponent<RectTransform>();
            g.SetActive(true);
        }), ("CaptainMcCalleryPrototype", Room(true)));
        StandIn.LoadScene("StartScreen");
        StandIn.Step(0.02f);
        Assert.True(slot.SlotEmpty && slot.EmptyPanel.gameObject.activeSelf && !slot.InfoPanel.gameObject.activeSelf);
        // StartNew loads the level scene registered after StartScreen and makes slot 1 the active
        // save slot.
        slot.StartNew();
        Go();
        Assert.Equal("CaptainMcCalleryPrototype", Scene());
        Assert.Equal(1, GameManager.SaveSlot);
        Player.instance.position = new Vector3(4, 1, 2);
        GameManager.CheckpointActive = true;
        GameManager.Save();
        // SaveSlot is set back to 0 before leaving, so the panel state and Load that follow cannot
        // rely on GameManager still pointing at slot 1.
        GameManager.SaveSlot = 0;
        GameManager.GoToLevel("StartScreen");
        Go();
        // The extra step after Go lets the slot on the new start screen run its start logic before
        // its panels are checked.
        StandIn.Step(0.02f);
        Assert.False(slot.SlotEmpty || slot.EmptyPanel.gameObject.activeSelf || !slot.InfoPanel.gameObject.activeSelf);
        slot.Load();
        Go();
        Assert.Equal(new Vector3(4, 1, 2), At());
        GameManager.GoToLevel("StartScreen");
        Go();
        StandIn.Step(0.02f);
        // Erase updates the panels at once, and the reload after it shows the slot stays empty.
        slot.Erase();
        Assert.True(slot.SlotEmpty && slot.EmptyPanel.gameObject.activeSelf);
        GameManager.GoToLevel("StartScreen");
        Go();
        StandIn.Step(0.02f);
        Assert.True(slot.SlotEmpty);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void StartScreenNewContinueGoToSceneAndQuit()
    {
        NavigationMenu menu = null;
        Scenes(("Intro", Room(true)), ("Menu", () => menu = World.Make("Menu", Vector3.zero).AddComponent<NavigationMenu>()), ("Lvl", Room(true)));
        // Only X and Y of the checkpoint are given, so Continue should put the player at (5,1,0);
        // CurrentLevel 3 is Lvl, after LoadingScreen, Intro and Menu.
        GameManager.SaveGameData(new GameData { CurrentLevel = 3, CheckpointActive = true, CheckpointLocationX = 5, CheckpointLocationY = 1 });
        StandIn.LoadScene("Menu");
        StandIn.Step(0.02f);
        menu.Continue();
        Go();
        Assert.Equal("Lvl", Scene());
        Assert.Equal(new Vector3(5, 1, 0), At());
        GameManager.CheckpointActive = true;
        GameManager.Save();
        GameManager.GoToLevel("Menu");
        Go();
        StandIn.Step(0.02f);
        // StartNew goes to Intro, build index 1, at Hero's spawn even though a checkpoint was just
        // saved.
        menu.StartNew();
        Go();
        Assert.Equal("Intro", Scene());
        Assert.Equal(new Vector3(0, 1, 0), At());
        menu.GoToScene("Lvl");
        Go();
        Assert.Equal("Lvl", Scene());
        menu.Quit();
        Assert.True(StandIn.Quitted);
        Assert.Empty(Debug.StandInErrors);
    }

    [Fact]
    public void AchievementsReachSteam()
    {
        World.Reset();
        Player p = Hero();
        ItemBase pill = new ItemBase();
        // Applying an item with a HALLUCINATIONS property is expected to grant HALLUCINATE.
        pill.Properties.Add(new ItemProperty(ItemPropertyType.HALLUCINATIONS, 1, 5));
        p.ApplyItem(pill);
        Character boss = World.Make("Boss", Vector3.zero).AddComponent<Character>();
        boss.hasAchievement = true;
        boss.AchievementTag = "BOSS";
        // 99 damage on a Character with hasAchievement set is expected to grant its
        // AchievementTag, BOSS.
        boss.TakeDamage(99f);
        GameObject talk = World.Make("NPC", Vector3.zero);
        talk.SetActive(false);
        DialogueHandler h = talk.AddComponent<DialogueHandler>();
        h.UI = World.Make("UI", Vector3.zero);
        h.NameBox = h.DialogueBox = h.UI.AddComponent<Text>();
        NPC n = talk.AddComponent<NPC>();
        n.ActivateOnStart = true;
        // The second node, ID 1, carries the STUN_ACHIEVEMENT trigger the dialogue must reach.
        n.list = new[] { new DialogueNode(DialogueType.TEXT, "a", "x", 1), new DialogueNode(DialogueType.TEXT, "b", "y", -1) { ID = 1, Trigger = DialogueTriggers.STUN_ACHIEVEMENT } };
        talk.SetActive(true);
        // Four frames alternate Select down, up, down, up, giving two separate presses to move
        // through the dialogue.
        for (int i = 0; i < 4; i++) { Rewired.ReInput.SetButton("Select", i % 2 == 0); StandIn.Step(0.02f); }
        p.HP.currentValue = 5;
        // With 5 HP and SurvivalMode off, EndGameAchievements grants neither HOW nor SURVIVAL;
        // with 6 HP and SurvivalMode on it grants both.
        World.Make("End", Vector3.zero).AddComponent<EndGameAchievements>();
        StandIn.Step(0.02f);
        Assert.False(Got("HOW") || Got("SURVIVAL"));
        p.HP.currentValue = 6;
        GameManager.SurvivalMode = true;
        World.Make("End", Vector3.zero).AddComponent<EndGameAchievements>();
        StandIn.Step(0.02f);
        // Passing id as the message names whichever achievement is missing.
        foreach (string id in new[] { "HALLUCINATE", "BOSS", "STUN", "HOW", "SURVIVAL" }) Assert.True(Got(id), id);
    }

    [Fact]
    public void PortalTakesOnlyThePlayerAndFallsBackToTheLastDoor()
    {
        Scenes(("R1", Room(true, () => Portal(0, new Vector3(5, 1, 0), "R2", 7))), ("R2", Room(false, () => Portal(0, new Vector3(-8, 0, 0)))));
        StandIn.LoadScene("R1");
        // The crate has a CharacterController and stands on the portal, yet stays active, so the
        // portal moves only the player.
        GameObject crate = World.Make("Crate", new Vector3(5, 1, 0));
        crate.AddComponent<CharacterController>();
        Go();
        Assert.True(crate.activeSelf);
        // R2 has no door 7, only door 0 at (-8,0,0), so the player lands at that door's spawn
        // (-8,1,2) and PortalUsed is cleared afterwards.
        Player.instance.position = new Vector3(5, 1, 0);
        Go();
        Assert.Equal(new Vector3(-8, 1, 2), At());
        Assert.False(GameManager.PortalUsed);
    }
}
