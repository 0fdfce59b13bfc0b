/*
 * Drives the game's menus, HUD and inventory through whole frames. Each test builds its objects in
 * code, sets Rewired or legacy input, advances time with StandIn.Step or StandIn.Run, and then
 * checks component state, Time.timeScale, music and the active scene. The static helpers build the
 * shared pieces: scenes, a camera with looping music, an inactive HUD with a prompt box, a pause
 * menu, a player and item panels. Tests fill the HUD before waking it, so its components have
 * their references when they start. Every test calls World.Reset first, because GameManager flags
 * such as InMenu and InCutscene are static and read across tests.
 */
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// One frame at 60 frames a second; every Step and Run in these tests advances by this amount.
    /// </summary>
    const float F = 1 / 60f;

    static GameObject Child(string name, GameObject parent)
    {
        GameObject g = new GameObject(name);
        // SetParent with false keeps the child's local values as created, rather than keeping its
        // world position.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// A press lasts two frames, down for one and up for the next, so components that read the
    /// button see exactly one down edge. With legacyToo the same action is also held on the Input
    /// Manager in the same frame.
    /// </summary>
    static void Press(string action, bool legacyToo = false)
    {
        ReInput.SetButton(action, true);
        if (legacyToo) Input.SetButton(action, true);
        StandIn.Step(F);
        ReInput.SetButton(action, false);
        // The legacy button is released even when it was never set, so no press leaks into the
        // next call.
        Input.SetButton(action, false);
        StandIn.Step(F);
    }

    static void Scenes(System.Action startScreen = null)
    {
        // Scene loads in these tests go through LoadingScreen, whose LevelLoader then opens the
        // target scene. That is why tests that change level run about 0.1 s afterwards before
        // checking the active scene.
        StandIn.AddScene("LoadingScreen", () => new GameObject("Loader").AddComponent<LevelLoader>());
        // StartScreen is empty unless the test passes a builder, as the options test does to place
        // a LoadOptions there.
        StandIn.AddScene("StartScreen", startScreen ?? (() => { }));
    }

    static AudioSource Camera()
    {
        // The MainCamera tag is given so that lookups of the main camera can find this object.
        GameObject cam = World.Make("Main Camera", Vector3.zero, "MainCamera");
        cam.AddComponent<Camera>();
        AudioSource music = cam.AddComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("LevelMusic");
        music.loop = true;
        music.Play();
        return music;
    }

    // An inactive HUD canvas, as the scene holds it; the caller fills it and wakes it.
    static GameObject Hud()
    {
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        hud.AddComponent<Canvas>();
        // PromptBox is set while the HUD is still inactive, so GameUIController already has it
        // when the caller wakes the HUD.
        hud.AddComponent<GameUIController>().PromptBox = Child("Prompt", hud).AddComponent<Text>();
        return hud;
    }

    static PauseMenu PauseMenu(GameObject hud)
    {
        GameObject m = Child("PauseMenu", hud);
        PauseMenu pm = m.AddComponent<PauseMenu>();
        pm.SkipButton = Child("Skip", m);
        // The skip button starts hidden; the pause test expects it to be shown only while a
        // cutscene runs.
        pm.SkipButton.SetActive(false);
        pm.ResumeButton = Child("Resume", m);
        pm.ResetToCheckpointButton = Child("Reset", m);
        pm.QuitButtonText = Child("Quit", m).AddComponent<Text>();
        return pm;
    }

    static Character Player()
    {
        GameObject p = World.Make("Player", Vector3.zero, "Player");
        p.AddComponent<CharacterController>();
        Child("Visual", p).AddComponent<Animator>();
        Character c = p.AddComponent<Character>();
        p.AddComponent<Inventory>();
        // Inside this class the bare name Player is the helper method, so global:: is needed to
        // reach the Player type's static instance.
        global::Player.instance = p.transform;
        return c;
    }

    [Fact]
    public void PauseStopsTimeAndMusic_ResumeSkipResetAndQuitWork()
    {
        World.Reset();
        PauseMenu pm = null;
        AudioSource music = null;
        int builds = 0;
        Scenes();
        StandIn.AddScene("Level", () =>
        {
            // Counts how many times the level is built, so the reset to checkpoint can be seen as
            // a second build.
            builds++;
            new GameObject("GameManager").AddComponent<GameManager>();
            music = Camera();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject hud = Hud();
            pm = PauseMenu(hud);
            DialogueHandler talk = hud.AddComponent<DialogueHandler>();
            talk.UI = Child("DialogueBox", hud);
            talk.CurrentText = "";
            // The HUD wakes only after the pause menu and the dialogue box are attached.
            hud.SetActive(true);
            GameObject cut = new GameObject("Cutscene");
            cut.SetActive(false);
            Cutscene c = cut.AddComponent<Cutscene>();
            // PlayOnStart is set while the object is inactive, so the cutscene starts when it is
            // activated on the next line. The first frame then leaves GameManager.InCutscene true.
            c.PlayOnStart = true;
            // A single five-second shot keeps the cutscene running long enough for the pause and
            // skip steps that follow.
            c.Shots.Add(new CutsceneShot { cameraCommand = new CameraCommand(), time = 5 });
            cut.SetActive(true);
        });
        StandIn.LoadScene("Level");
        StandIn.Step(F);
        Assert.True(GameManager.InCutscene);

        // One key is "Pause" both in Rewired and in the Input Manager: the press must not open and close at once.
        Press("Pause", true);
        Assert.True(pm.gameObject.activeSelf);
        Assert.True(GameManager.InMenu);
        Assert.Equal(0, Time.timeScale);
        Assert.False(music.isPlaying);
        // The skip button appears because a cutscene is playing; after the skip, the next pause
        // shows it hidden again.
        Assert.True(pm.SkipButton.activeSelf);
        pm.SkipCutscene();
        StandIn.Step(F);
        Assert.Null(Object.FindObjectOfType<Cutscene>());
        Assert.False(GameManager.InCutscene || GameManager.InMenu || pm.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // After the skip, the menu leaves ResumeButton selected in the EventSystem for the next
        // time it opens.
        Assert.Same(pm.ResumeButton, EventSystem.current.currentSelectedGameObject);

        Press("Pause");
        Assert.False(pm.SkipButton.activeSelf);
        pm.Resume();
        StandIn.Step(F);
        Assert.False(pm.gameObject.activeSelf || GameManager.InMenu);
        Assert.Equal(1, Time.timeScale);
        Assert.True(music.isPlaying);

        Press("Pause");
        // The checkpoint reset rebuilds the Level scene, so builds goes from 1 to 2 and the active
        // scene keeps its name.
        pm.ResetToCheckpoint();
        StandIn.Run(0.1f, F);
        Assert.Equal(2, builds);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        pm.Quit();
        StandIn.Run(0.1f, F);
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseButtonTogglesTheMenuAndTheInventoryWaitsUntilItCloses()
    {
        World.Reset();
        AudioSource music = Camera();
        GameObject hud = Hud();
        PauseMenu pm = PauseMenu(hud);
        GameObject inv = Child("Inventory", hud);
        hud.SetActive(true);
        // InventoryPanelObject is set after the HUD wakes, and the panel is hidden before the
        // first frame.
        hud.GetComponent<GameUIController>().InventoryPanelObject = inv;
        inv.SetActive(false);
        StandIn.Step(F);
        Press("Pause");
        // The inventory press while the pause menu is open has no effect.
        Press("Inventory");
        Assert.False(inv.activeSelf);
        Press("Pause");
        Assert.False(pm.gameObject.activeSelf || GameManager.InMenu);
        Assert.Equal(1, Time.timeScale);
        Assert.True(music.isPlaying);
        // With the pause menu closed, the same press opens the inventory, which sets InMenu and
        // stops time.
        Press("Inventory");
        Press("Pause");   // no pause menu is open, so the inventory stays and time stays stopped
        Assert.True(inv.activeSelf && GameManager.InMenu);
        Assert.Equal(0, Time.timeScale);
    }

    static ItemBase Item(string name, bool stack, float hp = 0)
    {
        // The icon is loaded by the item's own name, so each item has its own sprite to compare
        // against the slot images.
        ItemBase i = new ItemBase { Name = name, CanStack = stack, Icon = Resources.Load<Sprite>(name) };
        // Every item gets a HEALTH property, 0 unless given. The potion's 3 produces the info text
        // "Increase health by 3" and heals 4 to 7.
        i.Properties.Add(new ItemProperty(ItemPropertyType.HEALTH, hp));
        return i;
    }

    /// <summary>
    /// Builds a navigable panel with a given number of button entries under one PanelManager. With
    /// items set, each entry also gets an ItemButton with an icon image and a count text, which are
    /// filled from the inventory.
    /// </summary>
    static MenuNavigation Panel(string name, GameObject parent, PanelManager manager, int buttons, bool items)
    {
        GameObject g = Child(name, parent);
        MenuNavigation nav = g.AddComponent<MenuNavigation>();
        nav.Manager = manager;
        nav.Entries = new GameObject[buttons];
        for (int i = 0; i < buttons; i++)
        {
            GameObject b = nav.Entries[i] = Child(name + i, g);
            b.AddComponent<Button>();
            if (!items) continue;
            ItemButton ib = b.AddComponent<ItemButton>();
            ib.Icon = Child("Icon", b).AddComponent<Image>();
            ib.Count = Child("Count", b).AddComponent<Text>();
        }
        return nav;
    }

    [Fact]
    public void InventoryOpensShowsItemsAndUsesAndTrashesThem()
    {
        World.Reset();
        Character player = Player();
        // HP starts at 4 so that using the potion (3) can be seen as 7.
        player.HP.currentValue = 4;
        Inventory bag = player.GetComponent<Inventory>();
        ItemBase sword = Item("Sword", false), potion = Item("Potion", true, 3);
        bag.AddItem(sword);
        bag.AddItem(potion);
        // Adding the stackable potion twice gives one entry with Count 2, so the bag holds two
        // entries: the sword and the potion.
        bag.AddItem(potion);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject hud = Hud();
        GameObject inv = Child("InventoryScreen", hud);
        PanelManager pm = inv.AddComponent<PanelManager>();
        InventoryScreen screen = inv.AddComponent<InventoryScreen>();
        Text info = Child("Info", inv).AddComponent<Text>();
        info.gameObject.AddComponent<InfoBox>();
        screen.ItemSelectPanel = Panel("Items", inv, pm, 3, true);
        screen.ItemSelectPanel.InfoPanel = info.transform;
        screen.ItemUsePanel = Panel("Use", inv, pm, 2, false);
        // Previous links the use panel back to the item list, and the manager starts on the item
        // list; after UseItem the current panel returns there.
        screen.ItemUsePanel.Previous = pm.CurrentPanel = screen.ItemSelectPanel;
        hud.SetActive(true);
        StandIn.Step(F);
        Assert.False(inv.activeSelf);

        Press("Inventory");
        Assert.True(inv.activeSelf && GameManager.InMenu);
        Assert.Equal(0, Time.timeScale);
        ItemButton[] slots = inv.GetComponentsInChildren<ItemButton>();
        Assert.Same(sword.Icon, slots[0].Icon.sprite);
        // The sword is a single unstackable item, so its count text stays empty, while the stacked
        // potion shows "2".
        Assert.Equal("", slots[0].Count.text);
        Assert.Same(potion.Icon, slots[1].Icon.sprite);
        Assert.Equal("2", slots[1].Count.text);
        // The third slot has no item, so its button is not interactable.
        Assert.False(slots[2].GetComponent<Button>().interactable);

        // Holding UIVertical at -1 for one frame moves the selection down by one, from the sword's
        // slot to the potion's slot.
        ReInput.SetAxis("UIVertical", -1);
        StandIn.Step(F);
        ReInput.SetAxis("UIVertical", 0);
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        Assert.Same(slots[1].gameObject, selected);
        selected.GetComponent<ItemButton>().SendInfo();   // the select event of the button
        StandIn.Step(F);
        Assert.Equal("Increase health by 3", info.text);
        // Interact on a filled slot opens ItemUsePanel.
        Press("Interact");
        Assert.Same(screen.ItemUsePanel, pm.CurrentPanel);
        screen.UseItem();
        Assert.Equal(7, player.HP.currentValue);
        // Using the potion spends one of the two in its stack, and the entry remains at index 1.
        Assert.Equal(1, bag.ItemList[1].Count);
        Assert.Same(screen.ItemSelectPanel, pm.CurrentPanel);
        screen.TrashItem();
        // Trashing removes the whole potion entry, not one from its count, leaving only the sword.
        Assert.Single(bag.ItemList);
        StandIn.Step(F);
        // The slot refreshes one frame later, so the button turns non-interactable only after the
        // Step.
        Assert.False(slots[1].GetComponent<Button>().interactable);
        Press("Interact");   // the slot is empty now
        Assert.Same(screen.ItemSelectPanel, pm.CurrentPanel);

        Press("Inventory");
        Assert.False(inv.activeSelf || GameManager.InMenu);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HudShowsHealthPipsPromptEnergyAndSizedText()
    {
        World.Reset();
        Character player = Player();
        // A Meter with 3 and 2 gives three pips, two full and one empty, matching the sprites
        // checked below.
        player.HP = new Meter(3, 2);
        // With energy at 25 the bar's fillAmount is 0.25.
        player.Energy.currentValue = 25;
        // The sign is 0.5 away from the player, close enough that its hover text becomes the
        // prompt.
        GameObject thing = World.Make("Sign", new Vector3(0, 0, 0.5f));
        thing.AddComponent<BoxCollider>().isTrigger = true;
        thing.AddComponent<InteractiveObject>().hoverText = "Read";
        GameObject pip = StandIn.Prefab(() => new GameObject("Pip", typeof(RectTransform), typeof(Image)));
        GameObject hud = Hud();
        hud.AddComponent<RectTransform>();
        HealthBar health = Child("Health", hud).AddComponent<HealthBar>();
        health.PipObject = pip.transform;
        health.FullPip = Resources.Load<Sprite>("Full");
        health.EmptyPip = Resources.Load<Sprite>("Empty");
        Image energy = Child("Energy", hud).AddComponent<Image>();
        energy.gameObject.AddComponent<EnergyBar>();
        GameObject box = Child("Box", hud);
        RectTransform boxRect = box.AddComponent<RectTransform>();
        boxRect.sizeDelta = new Vector2(250, 130);
        box.AddComponent<Text>();
        // With 5 lines in a box 130 high, ScaleText sets a font size of 130 / 5 = 26.
        box.AddComponent<ScaleText>().LineCount = 5;
        GameObject scale = Child("Scale", box);
        scale.AddComponent<RectTransform>();
        // The scale takes a square of whole 40-unit steps that fits the box's smaller side: 130
        // gives 3 × 40 = 120, and after the box shrinks to 90 it gives 2 × 40 = 80.
        scale.AddComponent<GraduatedScale>().ScaleInterval = new Vector2(40, 40);
        Text info = Child("Info", hud).AddComponent<Text>();
        info.gameObject.AddComponent<InfoBox>().SetText("Hello");
        hud.SetActive(true);
        Text prompt = hud.GetComponent<GameUIController>().PromptBox;
        StandIn.Step(F);
        // Two frames are run, so every HUD component has updated at least once before the checks.
        StandIn.Step(F);

        Assert.Equal(new[] { health.FullPip, health.FullPip, health.EmptyPip }, health.Pips.ConvertAll(i => i.sprite));
        Assert.True(prompt.enabled);
        Assert.Equal("Read", prompt.text);
        Assert.Equal(0.25f, energy.fillAmount);
        Assert.Equal(26, box.GetComponent<Text>().fontSize);
        Assert.Equal(new Vector2(120, 120), scale.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal("Hello", info.text);

        // Raising the base HP to 5 adds two pips; the new ones are empty because current HP is
        // still 2.
        player.HP.baseValue = 5;
        thing.transform.position = new Vector3(0, 0, 9);
        boxRect.sizeDelta = new Vector2(250, 90);
        StandIn.Step(F);
        Assert.Equal(new Vector2(80, 80), scale.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(5, health.Pips.Count);
        Assert.Same(health.EmptyPip, health.Pips[4].sprite);
        // Moving the sign 9 away leaves the prompt on for one more frame; it turns off on the
        // following Step.
        Assert.True(prompt.enabled);
        StandIn.Step(F);
        Assert.False(prompt.enabled);
    }

    [Fact]
    public void OptionsApplyAndAreSavedThenLoadOptionsRestoresTheVolumes()
    {
        string dir = World.Reset();
        AudioMixer mixer = new AudioMixer(), next = new AudioMixer();
        // The StartScreen scene creates a LoadOptions bound to the Master group of a second mixer,
        // so the saved volumes can be seen restored into a mixer the menu never touched.
        Scenes(() => new GameObject("Options").AddComponent<LoadOptions>().group = next.FindMatchingGroups("Master")[0]);
        GameObject g = new GameObject("Options");
        g.SetActive(false);
        OptionsMenu menu = g.AddComponent<OptionsMenu>();
        menu.group = mixer;
        menu.dd = Child("Resolution", g).AddComponent<Dropdown>();
        menu.fullScreenToggle = Child("FullScreen", g).AddComponent<Toggle>();
        VolumeBar bar = Child("MusicBar", g).AddComponent<VolumeBar>();
        bar.gameObject.AddComponent<AudioSource>();
        bar.group = mixer;
        bar.GroupName = "Music";
        bar.bar = Child("Fill", bar.gameObject).AddComponent<RectTransform>();
        g.SetActive(true);
        StandIn.Step(F);
        // The dropdown lists the resolutions in ascending order and selects index 2, the 1920 ×
        // 1080 entry, with full screen on.
        Assert.Equal(new[] { "1280 x 720 @ 60Hz", "1600 x 900 @ 60Hz", "1920 x 1080 @ 60Hz" }, menu.dd.options.ConvertAll(o => o.text));
        Assert.Equal(2, menu.dd.value);
        Assert.True(menu.fullScreenToggle.isOn);

        menu.dd.value = 0;
        menu.fullScreenToggle.isOn = false;
        // OnToggle applies the dropdown and the toggle together: index 0 gives a width of 1280 and
        // windowed mode.
        menu.OnToggle(menu.fullScreenToggle);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        mixer.SetFloat("Music", -30);
        StandIn.Step(F);
        // The bar's fill reads the Music level from the mixer on the next frame, so -30 shows as
        // 0.25.
        Assert.Equal(0.25f, bar.bar.anchorMax.x, 3);
        menu.VolumeDown("Music");
        menu.VolumeDown("SoundEffects");
        menu.VolumeDown("SoundEffects");
        menu.VolumeUp("SoundEffects");
        menu.VolumeUp("Music");
        // Each step is 2.5: Music goes -30 - 2.5 + 2.5 + 2.5 = -27.5, and SoundEffects goes 0 -
        // 2.5 - 2.5 + 2.5 = -2.5.
        menu.VolumeUp("Music");
        // BackToStart writes the options file into the directory World.Reset returned and then
        // loads the start screen.
        menu.BackToStart();
        Assert.True(File.Exists(dir + "/ThunderKidOptions.sav"));
        StandIn.Run(0.1f, F);
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        next.GetFloat("Music", out float musicVol);
        next.GetFloat("SoundEffects", out float sfx);
        Assert.Equal(-27.5f, musicVol);
        Assert.Equal(-2.5f, sfx);
    }

    [Fact]
    public void TitlesFadeAndHide_VictoryTextSettles_FadeScreenDarkens_UISlidesIn()
    {
        World.Reset();
        AudioSource music = Camera();
        // The music is stopped so that UIMoveIntoPlace can be seen starting it at its MusicTimer
        // of 1.5 s.
        music.Stop();
        GameObject hud = Hud();
        Text title = Child("Chapter", hud).AddComponent<Text>();
        title.gameObject.AddComponent<ChapterTitle>();
        GameObject won = Child("Victory", hud);
        RectTransform wonRect = won.AddComponent<RectTransform>();
        wonRect.anchorMin = new Vector2(0, 1);
        // The victory text starts with anchors 1 to 1.2, a band 0.2 high, and settles at 0.25 to
        // 0.45, which keeps that height.
        wonRect.anchorMax = new Vector2(1, 1.2f);
        won.AddComponent<Text>();
        VictoryText victory = won.AddComponent<VictoryText>();
        GameObject slide = Child("Logo", hud);
        RectTransform logo = slide.AddComponent<RectTransform>();
        // The logo's resting y is 50; RelativeStartPosition puts it at -150 first, and by 0.5 s it
        // is at -50.
        logo.position = new Vector3(100, 50, 0);
        AudioSource sfx = slide.AddComponent<AudioSource>();
        UIMoveIntoPlace move = slide.AddComponent<UIMoveIntoPlace>();
        move.MoveData = new[] { new UIMoveData { Target = logo, RelativeStartPosition = new Vector3(0, -200, 0), ArrivalRate = 1 } };
        move.SoundEffect = Resources.Load<AudioClip>("Whoosh");
        move.SoundEffectTimer = 0.5f;
        move.Music = music;
        move.MusicTimer = 1.5f;
        hud.SetActive(true);
        // The fade screen is created outside the HUD; the test checks that it ends up parented to
        // the HUD's transform.
        GameObject fade = new GameObject("Fade", typeof(RectTransform), typeof(Image), typeof(FadeScreen));
        victory.enabled = true;

        // At 0.5 s the SoundEffectTimer of 0.5 has passed, so the whoosh has played once, while
        // the music waits for its 1.5 s.
        StandIn.Run(0.5f, F);
        Assert.Equal(1, title.color.a);
        Assert.Equal(-50, logo.position.y, 2);
        Assert.Same(move.SoundEffect, sfx.LastOneShot);
        Assert.False(music.isPlaying);
        Assert.Equal(0.5f, fade.GetComponent<Image>().color.a, 1);
        Assert.Same(hud.transform, fade.transform.parent);
        // At 2 s the logo has reached 50, the music plays and the fade is opaque.
        StandIn.Run(1.5f, F);
        Assert.True(music.isPlaying);
        Assert.Equal(50, logo.position.y, 2);
        Assert.Equal(1, fade.GetComponent<Image>().color.a, 1);
        Assert.Equal(0.45f, wonRect.anchorMax.y, 4);
        Assert.Equal(0.25f, wonRect.anchorMin.y, 4);
        // The chapter title stays at full alpha until past 2 s, is at half alpha by 2.5 s, and is
        // hidden by 3.1 s.
        StandIn.Run(0.5f, F);
        Assert.Equal(0.5f, title.color.a, 1);
        StandIn.Run(0.6f, F);
        Assert.False(title.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsReturnToStartScreenOnSelect_HighScoresPage()
    {
        World.Reset();
        Scenes();
        new GameObject("Credits").AddComponent<CreditsScreen>();
        HighScoreList scores = new GameObject("Scores").AddComponent<HighScoreList>();
        scores.List = new HighScoreElementUI[10];
        // With 40 scores and a page of 10 (the length of List), GoToPlayer centres rank 23 as 23 -
        // 10 / 2 = 18, GoToBottom gives 40 - 10 = 30, and GoUp stops at 0.
        scores.HighScoreCount = 40;
        scores.PlayerIndex = 23;
        scores.GoToPlayer();
        Assert.Equal(18, scores.StartRank);
        scores.GoDown(10);
        Assert.Equal(28, scores.StartRank);
        scores.GoUp(5);
        Assert.Equal(23, scores.StartRank);
        scores.GoToBottom();
        Assert.Equal(30, scores.StartRank);
        scores.GoToTop();
        Assert.Equal(0, scores.StartRank);
        scores.GoDown(100);
        Assert.Equal(45, scores.StartRank);
        scores.GoUp(100);
        Assert.Equal(0, scores.StartRank);
        StandIn.Step(F);
        // The credits screen leaves for StartScreen on Select.
        Press("Select");
        StandIn.Step(F);
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BagStacksOnlyStackableItemsAndTakesNoNewOneWhenFull()
    {
        World.Reset();
        Inventory bag = new GameObject("Bag").AddComponent<Inventory>();
        // Three entries fill the bag: one potion and two separate swords, since swords do not
        // stack.
        bag.MaxItems = 3;
        ItemBase potion = Item("Potion", true), sword = Item("Sword", false);
        bag.AddItem(potion);
        bag.AddItem(sword);
        bag.AddItem(sword);
        Assert.True(bag.IsFull());
        // When the bag is full, the second potion still stacks onto its entry (2), but the third
        // sword is refused, giving 2, 1, 1.
        bag.AddItem(potion);
        bag.AddItem(sword);
        Assert.Equal(new[] { 2, 1, 1 }, bag.ItemList.ConvertAll(i => i.Count));
    }

    [Fact]
    public void VolumeBarStaysInItsRangeAndMuteKeepsTheLevel()
    {
        World.Reset();
        AudioListener.volume = 1;
        GameObject g = new GameObject("Audio", typeof(AudioSource), typeof(Mute));
        VolumeBar bar = g.AddComponent<VolumeBar>();
        bar.group = new AudioMixer();
        bar.GroupName = "Music";
        bar.bar = Child("Fill", g).AddComponent<RectTransform>();
        bar.ButtonSfx = Resources.Load<AudioClip>("Click");
        // Twenty steps down clamp at -40 and thirty steps up clamp at 10. Every one of the 50
        // presses plays the click, including those past a limit.
        for (int i = 0; i < 20; i++) bar.VolumeDown();
        bar.group.GetFloat("Music", out float low);
        for (int i = 0; i < 30; i++) bar.VolumeUp();
        bar.group.GetFloat("Music", out float high);
        Assert.Equal(-40, low);
        Assert.Equal(10, high);
        Assert.Equal(50, g.GetComponent<AudioSource>().OneShots.Count);

        // Mute is held on both input systems in one frame, and the press mutes only once.
        Press("Mute", true);
        Assert.Equal(0, AudioListener.volume);
        Input.SetKey(KeyCode.Minus, true);
        // While muted, holding the minus key lowers the stored level without making the listener
        // audible; the next unmute restores that lowered level, 0.4.
        StandIn.Run(0.5f, F);
        Input.SetKey(KeyCode.Minus, false);
        Assert.Equal(0, AudioListener.volume);
        Press("Mute", true);
        Assert.Equal(0.4f, AudioListener.volume, 2);
        Input.SetKey(KeyCode.Equals, true);
        // Holding the equals key for a second raises the level back to 1 and no higher.
        StandIn.Run(1, F);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void ChapterTitleWaitsWhilePausedAndHoldsThroughACheckpoint()
    {
        World.Reset();
        Text title = new GameObject("Chapter", typeof(Text), typeof(ChapterTitle)).GetComponent<Text>();
        GameManager.InMenu = true;
        // While InMenu is set the title's timer does not advance, so four seconds in the menu
        // leave it unfaded.
        StandIn.Run(4, F);
        GameManager.InMenu = false;
        GameManager.CheckpointActive = true;
        // After 2.5 s outside the menu the title is still at full alpha.
        StandIn.Run(2.5f, F);
        Assert.True(title.gameObject.activeSelf);
        Assert.Equal(1, title.color.a);
        // One more second would pass the point where the title fades, but CheckpointActive holds
        // it at full alpha.
        StandIn.Run(1, F);
        Assert.Equal(1, title.color.a);
        GameManager.CheckpointActive = false;
        // Once the checkpoint flag clears, the title hides within one frame.
        StandIn.Step(F);
        Assert.False(title.gameObject.activeSelf);
    }
}
