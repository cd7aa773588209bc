/*
 * Tests the UI and its managers: the panel stack, settings switchers, citations, the rate box and
 * links, the tutorial panel and hand, hints, achievements, the pause menu and the inventory. The
 * builders create objects inactive, fill private serialized fields by name with SetField, and
 * activate them last, so each component wakes fully configured. Host.Frame and Host.RunFor advance
 * time. Logic nodes are run from a custom signal named after the node, and markers deactivated by
 * their out slots, read through WentOut, tell which slot they took. The order in which managers
 * wake matters: the persistence object is switched on only after GameManagers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Xunit;

public class UITests : EngineTest
{
    // ---- scene building ----

    /// <summary>The managers a scene holds for profiles (audio mixer, localisation with its English pack, profiles), awake, with the given profile active (none if null).</summary>
    static ProfileManager StartProfiles(string profile = null)
    {
        // The inline English pack serves every text the tests read. Texts fetched through Key(...)
        // match the D_ entries, for example Key("key") showing "Old key", while
        // LocalisationManager.Item("hello") reads the plain "hello" entry.
        return StartProfiles(ProfileManagers("<language name=\"English\" title=\"EN\"><item key=\"hello\">Hello</item><item key=\"D_hello\">Hello</item><item key=\"D_tip\">Look under the rug</item><item key=\"D_tip2\">Lift the rug</item><item key=\"D_key\">Old key</item><item key=\"D_lamp\">Oil lamp</item><item key=\"D_new\">New item</item><item key=\"D_done\">Item completed</item></language>"), profile);
    }

    /// <summary>A logic handler whose graph runs the nodes one after another (each one's O1 to the next) on the custom signal; started (the components manager made first if the scene has none).</summary>
    static new GraphicalLogicHandler Logic(string signal, params BaseGUILogicNode[] chain)
    {
        // Declared with `new` to hide EngineTest.Logic, so every chain built in this class first
        // makes sure a ComponentsManager exists.
        if (!ComponentsManager.InstanceExistsInScene()) new GameObject("Components", typeof(ComponentsManager));
        return EngineTest.Logic(signal, chain);
    }

    /// <summary>A UI text (TextMeshPro) with its language setter.</summary>
    static UISetterLanguage TextSetter(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
        // Passing false keeps the local layout instead of the world position when the text is
        // parented.
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<UISetterLanguage>();
    }

    static BaseAnimationUI AnimatedPanel(string name, Transform parent = null)
    {
        Animator animator = Panel(name, parent, "ChangeState");
        // Panel leaves the object inactive, so BaseAnimationUI does not wake until its private
        // animator is set and the object is activated.
        BaseAnimationUI ui = animator.gameObject.AddComponent<BaseAnimationUI>();
        SetField(ui, "_panelAnimator", animator);
        animator.gameObject.SetActive(true);
        return ui;
    }

    static RectTransform UIChild(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (System.Type type in components) go.AddComponent(type);
        return (RectTransform)go.transform;
    }

    /// <summary>The prefab of a hint level's button: animated, with its hour glass, wheels, arrow and the button itself.</summary>
    static GameObject HintButtonPrefab()
    {
        var prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the template and its hour glass from waking or running. The
        // hint manager works from it through the _button field, and the test later finds its
        // children by index and by name.
        prefabs.SetActive(false);
        BaseAnimationUI button = AnimatedPanel("HintButton", prefabs.transform);
        RotatingHourGlass glass = button.gameObject.AddComponent<RotatingHourGlass>();
        glass.sandTop = UIChild("SandTop", button.transform);
        glass.sandMiddle = UIChild("SandMiddle", button.transform);
        glass.sandBottom = UIChild("SandBottom", button.transform);
        UIChild("TopMediumWheel", button.transform, typeof(UnityEngine.UI.Image), typeof(RotatingSpriteGame));
        UIChild("BottomMediumWheel", button.transform, typeof(UnityEngine.UI.Image), typeof(RotatingSpriteGame));
        glass.helpArrow = UIChild("HelpArrow", button.transform, typeof(UnityEngine.UI.Image));
        // The second level's button is taken from this child with GetComponentInChildren.
        UIChild("Button", button.transform, typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Text), typeof(HintButtonHolder));
        return button.gameObject;
    }

    static ValueNode Value(ValueGraph graph, float value)
    {
        ValueNode node = ScriptableObject.CreateInstance<ValueNode>();
        // The node is linked to its graph and listed in it, so a hint pointing at it reads its
        // value from the same graph the hint manager holds.
        node.ParentGraph = graph;
        node.Value = value;
        graph.ValueNodes.Add(node);
        return node;
    }

    static Hint NewHint(ValueNode done, params string[] keys)
    {
        Hint hint = ScriptableObject.CreateInstance<Hint>();
        // The value node decides whether the hint is already done; each key is one hint level's
        // text, in order.
        hint.valueNodes.Add(done);
        foreach (string key in keys) hint.localizationKeys.Add(Key(key));
        return hint;
    }

    static void Tap(Vector2 at)
    {
        TapAt(at);
        // One frame is enough for the input manager to pass the tap to a waiting panel.
        Host.Frame();
    }

    /// <summary>A chapter's pause menu: the pause panel with its init panel (holding the main pause buttons), the modal panel prefab, the
    /// panels manager, the tutorial hand's root beside the pause panel, and the profile, persistence and game managers; started.</summary>
    static PauseMenuMainPanel StartPauseMenu(out PauseMenuManager pause, out BaseAnimationUI pausePanel, out PersistentStageInfo progress)
    {
        // Chapter1 is loaded first; the restart test expects the profile's scene to be set to it.
        Host.LoadFirstScene("Chapter1");
        StartProfiles("Ann");
        progress = ScriptableObject.CreateInstance<PersistentStageInfo>();
        GameObject persistenceObject = PersistenceObject(progress);
        GameManagers();
        // The persistence object is activated after GameManagers, as the note on PersistenceObject
        // requires.
        persistenceObject.SetActive(true);
        StartPanels(null, null);

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // The canvas stays inactive until the pause manager is configured, and the pause panel
        // itself stays hidden until PauseMenu shows it.
        canvas.SetActive(false);
        pausePanel = AnimatedPanel("PausePanel", canvas.transform);
        pausePanel.gameObject.SetActive(false);
        Animator init = Panel("PauseMain", pausePanel.transform);
        PauseMenuMainPanel main = init.gameObject.AddComponent<PauseMenuMainPanel>();
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The modal template carries the ModalPanel tag and sits under an inactive parent, so only
        // the copies made by restartChapter run.
        var modalObject = new GameObject("ModalPanel", typeof(RectTransform)) { tag = "ModalPanel" };
        modalObject.transform.SetParent(prefabs.transform, false);
        ModalPanel modal = modalObject.AddComponent<ModalPanel>();
        // The Animator is read back after AddComponent<ModalPanel>, so it comes with the panel;
        // its controller uses the "Open" bool, like the panels manager's panels.
        modalObject.GetComponent<Animator>().runtimeAnimatorController = PanelController("Open");
        modal.modalPanelQuestionButtons = UIChild("QuestionButtons", modalObject.transform).gameObject;
        modal.modalPanelInformationButtons = UIChild("InformationButtons", modalObject.transform).gameObject;
        modal.TitleSetter = TextSetter("Title", modalObject.transform);
        modal.TextSetter = TextSetter("Text", modalObject.transform);
        SetField(main, "ModalPanelPrefab", modal);
        SetField(main, "MP_RestartCHSuccess_HeaderKey", Key("hello"));
        // The restart test expects this key's text, "Look under the rug", to appear in the
        // confirmation modal.
        SetField(main, "MP_RestartSuccess_TextKey", Key("tip"));
        // The tutorial hand's root is added after the pause panel, so it starts as the canvas's
        // second child; the pause test checks its index moving from 0 to 1.
        UIChild("TutorialHandAnims", canvas.transform, typeof(TutorialHandAnimsRoot));

        var go = new GameObject("PauseMenu");
        go.SetActive(false);
        pause = go.AddComponent<PauseMenuManager>();
        SetField(pause, "initPanel", init);
        SetField(pause, "pausePanel", pausePanel);
        SetField(pause, "exclusionZonePanel", (RectTransform)pausePanel.transform);
        go.SetActive(true);
        canvas.SetActive(true);
        Host.Frame();
        return main;
    }

    static bool Playing(string sound)
    {
        // Looks for a spawned AudioObject playing the named item; the audio objects the sounds
        // play on are what the search finds.
        return System.Linq.Enumerable.Any(Object.FindObjectsOfType<AudioObject>(), a => a.AudioItemName == sound);
    }

    /// <summary>The chapter's persistence manager (empty blocks but the given progress), not yet woken: it wakes after the stage manager.</summary>
    static GameObject PersistenceObject(PersistentScriptableObject progress = null, PersistentScriptableObject achievements = null)
    {
        var go = new GameObject("Persistence");
        go.SetActive(false);
        var persistence = go.AddComponent<PersistenceManager>();
        // Only the progress and achievements blocks can carry given data; the stage and
        // previous-stages blocks start empty.
        persistence.ProgressBlock = progress == null ? Block("Progress") : Block("Progress", progress);
        persistence.StageBlock = Block("Stage");
        persistence.StagePreviousBlock = Block("PreviousStages");
        persistence.AchievementsBlock = achievements == null ? Block("Achievements") : Block("Achievements", achievements);
        return go;
    }

    static InventoryObject Item(string key)
    {
        InventoryObject item = ScriptableObject.CreateInstance<InventoryObject>();
        item.LocalizationKey = Key(key);
        // A 2x2 texture is enough for a sprite whose identity the tests compare.
        item.SlotTexture = Sprite.Create(new Texture2D(2, 2, TextureFormat.RGBA32, false), new Rect(0, 0, 2, 2), Vector2.zero);
        return item;
    }

    /// <summary>The inventory's pick-up panel (item name, new/completed label, item picture) and manager with the items the chapter allows; awake.</summary>
    static InventoryManager NewInventory(Transform canvas, params InventoryObject[] available)
    {
        Animator panel = Panel("InventoryPanel", canvas, "ChangeState");
        // The panel is active but not yet open; on waking, the inventory moves it under the
        // out-of-render parent until an item is shown.
        panel.gameObject.SetActive(true);
        var go = new GameObject("Inventory");
        go.SetActive(false);
        InventoryManager inventory = go.AddComponent<InventoryManager>();
        SetField(inventory, "_panelAnimator", panel);
        SetField(inventory, "outOfRenderPanel", new GameObject("OutOfRender", typeof(RectTransform)).transform);
        inventory.UIText = TextSetter("ItemName", panel.transform);
        inventory.UITexts.Add(TextSetter("ItemLabel", panel.transform));
        inventory.imageUI = UIChild("ItemPicture", panel.transform, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        inventory.UIWithGreyScale = new Material((Shader)null);
        inventory.LocalisationKeyForNewItem = Key("new");
        inventory.LocalisationKeyForCompletedItem = Key("done");
        // Only these items may be added; an add of any other item is refused, as the pick-up test
        // shows with a separate item that has the same key.
        inventory.AvailableItems.AddRange(available);
        go.SetActive(true);
        return inventory;
    }

    /// <summary>Markers that the node's out slots deactivate: [0] on O1, [1] on O2.</summary>
    static GameObject[] Outs(BaseGUILogicNode node)
    {
        // Names come from the node, so each node's markers are told apart in the hierarchy.
        GameObject[] markers = { Marker(node.name + " O1"), Marker(node.name + " O2") };
        for (int i = 0; i < 2; i++)
        {
            (i == 0 ? node.SlotOut1 : node.SlotOut2).Add(new LogicTransition(Deactivate(markers[i]), NodeSlotEnum.S1));
        }
        return markers;
    }

    static InventoryItemsLogicNode InventoryNode(string name, InventoryItemsOperationEnum operation, InventoryObject item, InventoryObject second = null)
    {
        // The node's name is also the signal that Run sends to start it.
        var node = Node<InventoryItemsLogicNode>();
        node.name = name;
        node.Operation = operation;
        node.InventoryItem = item;
        node.SecondInventoryItem = second;
        return node;
    }

    /// <summary>Runs the node from a custom signal of its name; gives its out markers.</summary>
    static GameObject[] Run(BaseGUILogicNode node)
    {
        // The markers are wired before the signal is sent, so the node already has its transitions
        // when it runs. Each call builds a new handler for the node.
        GameObject[] outs = Outs(node);
        LogicHandler.SendSignalToLogicHandler(Logic(node.name, node).CompID, node.name);
        return outs;
    }

    /// <summary>
    /// True only when exactly the named slot fired. For slot 2, outs[1] must be inactive while
    /// outs[2 - 2], which is outs[0], stays active; a node that fired neither slot or both gives
    /// false.
    /// </summary>
    static bool WentOut(GameObject[] outs, int slot) { return !outs[slot - 1].activeSelf && outs[2 - slot].activeSelf; }

    static StageControl NewStageControl(StagesGraph graph, string name) { return NewStageControl(NewStage(graph, name)); }

    /// <summary>An inactive panel whose animator's controller follows the bool: "Open" for the panels manager, "ChangeState" for an animated UI.</summary>
    static Animator Panel(string name, Transform parent = null, string boolParameter = "Open")
    {
        var go = new GameObject(name, typeof(RectTransform));
        // The panel is kept inactive; the panels manager or the caller decides when it shows.
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = PanelController(boolParameter);
        return animator;
    }

    /// <summary>The UI's panels manager with its event system, the init and first-run panels (inactive), started.</summary>
    static UIPanelsManager StartPanels(Animator init, Animator firstRun)
    {
        var events = new GameObject("EventSystem", typeof(EventSystem));
        var go = new GameObject("UIPanels");
        go.SetActive(false);
        UIPanelsManager panels = go.AddComponent<UIPanelsManager>();
        panels.UIOpenOnInit = init;
        panels.UIOpenFirstRunApllication = firstRun;
        // The private event system field is set before activation, so the manager wakes with it.
        SetField(panels, "eventsSystem", events.GetComponent<EventSystem>());
        go.SetActive(true);
        // One frame lets the manager start and open its first panel.
        Host.Frame();
        return panels;
    }

    /// <summary>Runs a frame in which the panel's controller, its "Open" off, goes back to "Closed", then the frames the manager takes to move on.</summary>
    static void Closes(Animator panel)
    {
        // The bool must already be off; the frame then takes the controller into "Closed".
        Assert.False(panel.GetBool("Open"));
        Host.Frame();
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
        // Two more 60 fps frames give the manager time to hide the panel and move on to the next
        // one.
        Host.RunFor(2f / 60f);
    }

    // ---- job 1: animated panels ----

    [Fact]
    public void PanelsOpenTheFirstRunPanelAndThePushedPanelWaitsForThePreviousToClose()
    {
        StartProfiles();
        Animator init = Panel("MainPanel"), firstRun = Panel("FirstRun"), options = Panel("Options");
        UIPanelsManager panels = StartPanels(init, firstRun);
        // In this setup the first-run panel is opened and the init panel stays hidden.
        Assert.True(firstRun.gameObject.activeSelf && firstRun.GetBool("Open"));
        Assert.False(init.gameObject.activeSelf);

        Host.Frame();
        Assert.True(firstRun.GetCurrentAnimatorStateInfo(0).IsName("Opened"));

        // The pushed panel is activated at once, but its Open waits until the panel below it has
        // closed.
        panels.OpenPanel_PUSH(options);
        Assert.True(firstRun.gameObject.activeSelf && options.gameObject.activeSelf);
        Assert.False(options.GetBool("Open"));
        Closes(firstRun);
        Assert.False(firstRun.gameObject.activeSelf);
        Assert.True(options.GetBool("Open"));
        // Both panels stay on the stack: pushing hides the lower one without removing it.
        Assert.Equal(2, panels.countStack());
        Host.Frame();
        Assert.True(options.GetCurrentAnimatorStateInfo(0).IsName("Opened"));

        // Popping closes Options and reopens the first-run panel below it, which becomes the top
        // of the stack again.
        panels.ClosePanel_POP();
        Closes(options);
        Assert.False(options.gameObject.activeSelf);
        Assert.True(firstRun.gameObject.activeSelf && firstRun.GetBool("Open"));
        Assert.Same(firstRun, panels.StackPeek());
        Host.Frame();
        Assert.True(firstRun.GetCurrentAnimatorStateInfo(0).IsName("Opened"));

        // the last panel on the stack is closed and hidden too
        panels.ClosePanel_POP();
        Host.Frame();
        Assert.Equal(0, panels.countStack());
        Assert.False(firstRun.gameObject.activeSelf || firstRun.GetBool("Open"));
    }

    // ---- job 7: settings switchers ----

    [Fact]
    public void SwitchersWrapAroundAndApplyLanguageHintsAndSoundAndTheSliderShowsItsPercentage()
    {
        // Adds a Hindi pack to the resources, so the wrap-around below lands on a language that
        // can actually load.
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "HI", new TextAsset("<language name=\"Hindi\" title=\"HI\"><item key=\"hello\">Namaste</item></language>"));
        ProfileManager profiles = StartProfiles("Ann");
        var ui = new GameObject("Settings");
        ui.SetActive(false);
        UISwitcher language = ui.AddComponent<UISwitcher>(), hints = new GameObject("Hints").AddComponent<UISwitcher>(), sound = new GameObject("Sound").AddComponent<UISwitcher>();
        // Sixteen language marks, with EN first and HI last; a switch stepping past either end
        // wraps to the other.
        foreach (string mark in new[] { "EN", "FR", "DE", "ES", "PT", "CZ", "SK", "PL", "RU", "ZH", "IT", "TR", "KO", "JA", "MS", "HI" }) language.possibleQuality.Add(Key(mark));
        hints.possibleQuality.AddRange(new[] { Key("ON"), Key("OFF") });
        sound.possibleQuality.AddRange(new[] { Key("OFF"), Key("ON") });
        language.textForSwitching = TextSetter("Language");
        hints.textForSwitching = TextSetter("HintsText");
        sound.textForSwitching = TextSetter("SoundText");
        var gameplay = ui.AddComponent<UISwitchersGamePlayHandler>();
        gameplay.switcherChangeLanguage = language;
        gameplay.switcherChangeHintEnable = hints;
        var soundHandler = ui.AddComponent<UISwitchersSoundHandler>();
        soundHandler.switcherSoundEnable = sound;
        soundHandler.sliderAmbient = new GameObject("Ambient", typeof(UnityEngine.UI.Slider)).GetComponent<UnityEngine.UI.Slider>();
        soundHandler.sliderMusic = new GameObject("Music", typeof(UnityEngine.UI.Slider)).GetComponent<UnityEngine.UI.Slider>();
        soundHandler.sliderSFX = new GameObject("SFX", typeof(UnityEngine.UI.Slider)).GetComponent<UnityEngine.UI.Slider>();
        var percent = new GameObject("MusicPercent", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
        percent.SetActive(false);
        var changer = percent.AddComponent<UISliderTextChanger>();
        changer.componentSlider = soundHandler.sliderMusic;
        changer.direction = 1f;
        changer.wheelLeft = new GameObject("WheelL").transform;
        changer.wheelRight = new GameObject("WheelR").transform;
        soundHandler.sliderMusic.onValueChanged.AddListener(changer.changeTextByValue);
        ui.SetActive(true);
        percent.SetActive(true);
        Host.Frame();
        // The music slider starts full, so its label reads 100.
        Assert.Equal("100", percent.GetComponent<TMPro.TextMeshProUGUI>().text);

        // One step left from EN wraps to the last entry, HI, which changes both the localisation
        // and the profile's language.
        language.switchGraphicQualityLeft();
        Assert.Equal("HI", MonoSingleton<LocalisationManager>.Instance.LanguageTitle());
        Assert.Equal("HI", profiles.CurrentProfile.ProfileLanguage);
        // One step right from HI wraps back to EN, and the English texts return.
        language.switchGraphicQualityRight();
        Assert.Equal("EN", profiles.CurrentProfile.ProfileLanguage);
        Assert.Equal("Hello", MonoSingleton<LocalisationManager>.Instance.Item("hello"));

        // Hints step from ON to OFF, and one more step wraps back to ON.
        hints.switchGraphicQualityRight();
        Assert.False(profiles.CurrentProfile.HintsEnable);
        hints.switchGraphicQualityRight();
        Assert.True(profiles.CurrentProfile.HintsEnable);

        AudioMixer mixer = MonoSingleton<AudioMixerManager>.Instance.masterMixer;
        // The list is ordered OFF then ON and the sound starts on; one step right wraps to OFF,
        // muting the master volume down to -80 on the mixer.
        sound.switchGraphicQualityRight();
        Assert.False(MonoSingleton<AudioMixerManager>.Instance.getMasterVol());
        Assert.True(mixer.GetFloat("masterVol", out float volume) && volume == -80f);

        // Setting the value fires onValueChanged, which the changer listens to; 0.5 reads as 50,
        // and the left wheel is expected at 180 degrees to three decimals.
        soundHandler.sliderMusic.value = 0.5f;
        Assert.Equal("50", percent.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(180f, changer.wheelLeft.rotation.eulerAngles.z, 3);
    }

    // ---- job 8: citations ----

    [Fact]
    public void CitationNodesChangeFadeEnableAndDisableTheCitationParts()
    {
        StartProfiles();
        var go = new GameObject("Citations");
        go.SetActive(false);
        CitationsManager citations = go.AddComponent<CitationsManager>();
        CitationTextController Part(string name)
        {
            var part = new GameObject(name, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            part.transform.SetParent(go.transform, false);
            return part.AddComponent<CitationTextController>();
        }
        citations.CitationLocation = Part("Location");
        citations.CitationMainText = Part("MainText");
        citations.CitationAuthor = Part("Author");
        // Location starts hidden, so the Enable node has a visible effect.
        citations.CitationLocation.gameObject.SetActive(false);
        go.SetActive(true);

        var enable = Node<CitationTextPartLogicNode>();
        enable.CitationPart = CitationsManager.CitationPartEnum.Location;
        enable.Operation = CitationsManager.CitationPartOperationEnum.Enable;
        var text = Node<CitationTextPartLogicNode>();
        text.CitationPart = CitationsManager.CitationPartEnum.MainText;
        text.Operation = CitationsManager.CitationPartOperationEnum.Changetext;
        text.TextKey = Key("hello");
        var fade = Node<CitationTextPartLogicNode>();
        fade.CitationPart = CitationsManager.CitationPartEnum.Author;
        fade.Operation = CitationsManager.CitationPartOperationEnum.Fading;
        fade.Duration = 2f;
        fade.FadeFinalColor = new Color(1f, 1f, 1f, 0f);
        var disable = Node<CitationTextPartLogicNode>();
        disable.CitationPart = CitationsManager.CitationPartEnum.Location;
        disable.Operation = CitationsManager.CitationPartOperationEnum.Disable;
        // The nodes run in this order, each passing to the next through its O1.
        GraphicalLogicHandler logic = Logic("cite", enable, text, fade, disable);

        LogicHandler.SendSignalToLogicHandler(logic.CompID, "cite");
        // At 1 s of the 2 s fade the author's alpha is partway down, and Location is already on,
        // so the first two nodes ran at once.
        Host.RunFor(1f);
        Assert.True(citations.CitationLocation.gameObject.activeSelf);
        Assert.Equal("Hello", citations.CitationMainText.TextMeshPro.text);
        Assert.InRange(citations.CitationAuthor.TextMeshPro.color.a, 0.3f, 0.7f);
        // At 2.5 s the fade is done at alpha 0, and Location has been turned off. The Disable node
        // therefore runs only after the fade node has waited out its duration.
        Host.RunFor(1.5f);
        Assert.Equal(0f, citations.CitationAuthor.TextMeshPro.color.a);
        Assert.False(citations.CitationLocation.gameObject.activeSelf);
    }

    // ---- job 9: rate box, links, advertising id ----

    [Fact]
    public void RateBoxIsShownLinksOpenTheirPagesAndNoAdvertisingIdIsPostedWithoutOne()
    {
        // The rate box instance is shared between tests, so the request count is taken first and
        // only the new entry is checked.
        int asked = PaperPlaneTools.RateBox.Instance.ShowRequests.Count;
        GraphicalLogicHandler logic = Logic("rate", Node<RateBoxLogicNode>());
        LogicHandler.SendSignalToLogicHandler(logic.CompID, "rate");
        Host.Frame();
        Assert.Equal(asked + 1, PaperPlaneTools.RateBox.Instance.ShowRequests.Count);
        Assert.Equal(PaperPlaneTools.RateBox.ShowType.InGame, PaperPlaneTools.RateBox.Instance.ShowRequests[asked]);

        var menu = new GameObject("MoreFromUs");
        MoreFromUs links = menu.AddComponent<MoreFromUs>();
        links.OpenMoreFromUs();
        // The links open their pages through the host; the social page link opens its app address
        // first, and about a second later the web address.
        Assert.Equal("http://games.example/more-games/", Host.OpenedURL);
        links.OpenFacebook();
        Assert.Equal("fb://page/FACEBOOK_PAGE_ID", Host.OpenedURL);
        Host.RunFor(1.1f);
        Assert.Equal("https://www.facebook.com/examplestudio", Host.OpenedURL);

        // No advertising service here: the request is refused, its callback never runs, so nothing is posted and nothing fails.
        List<string> errors = LoggedErrors(() =>
        {
            new GameObject("AdvID").AddComponent<AdvID>();
            Host.RunFor(0.5f);
        });
        Assert.Empty(errors);
    }

    // ---- job 4: tutorial ----

    [Fact]
    public void TutorialNodesShowTheTextOnItsPanelAndHideItOutOfRenderAfterClosing()
    {
        StartProfiles();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        Animator panel = Panel("TutorialPanel", canvas.transform, "ChangeState");
        panel.gameObject.SetActive(true);
        UISetterLanguage text = TextSetter("TutorialText", panel.transform);
        var outOfRender = new GameObject("OutOfRender", typeof(RectTransform));
        var go = new GameObject("Tutorial");
        go.SetActive(false);
        TutorialManager tutorial = go.AddComponent<TutorialManager>();
        SetField(tutorial, "_panelAnimator", panel);
        SetField(tutorial, "outOfRenderPanel", outOfRender.transform);
        tutorial.UIText = text;
        go.SetActive(true);
        // On waking, the tutorial panel is parked under the out-of-render parent.
        Assert.Same(outOfRender.transform, panel.transform.parent);

        var show = Node<TutorialLogicNode>();
        show.Operation = TutorialOperationEnum.Show;
        show.TutorialItem = Key("hello");
        var hide = Node<TutorialLogicNode>();
        hide.Operation = TutorialOperationEnum.Hide;
        GraphicalLogicHandler showLogic = Logic("show", show), hideLogic = Logic("hide", hide);

        LogicHandler.SendSignalToLogicHandler(showLogic.CompID, "show");
        Host.Frame();
        // Showing moves the panel back under the canvas, opens it and sets the localised text, all
        // within one frame.
        Assert.Same(canvas.transform, panel.transform.parent);
        Assert.True(panel.GetBool("ChangeState"));
        Assert.Equal("Hello", text.GetComponent<TMPro.TextMeshProUGUI>().text);
        Host.Frame();
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("Opened"));

        LogicHandler.SendSignalToLogicHandler(hideLogic.CompID, "hide");
        // Hiding closes the panel within a frame; two more frames later it is parked out of render
        // again. It stays active, hidden by where it sits rather than by deactivation.
        Host.Frame();
        Assert.False(panel.GetBool("ChangeState"));
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
        Host.RunFor(2f / 60f);
        Assert.Same(outOfRender.transform, panel.transform.parent);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void TutorialHandPlaysItsAnimationAndPlacesRingsAndPrintOverTheObjectsScreenPoint()
    {
        GameManagers();
        var cameraObject = new GameObject("Main Camera");
        cameraObject.SetActive(false);
        CameraPrimary camera = cameraObject.AddComponent<CameraPrimary>();
        cameraObject.SetActive(true);
        Host.Frame();

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        // With a scale factor of 2, positions are half the screen point, as the expected value
        // below shows.
        canvas.GetComponent<Canvas>().scaleFactor = 2f;
        var handObject = new GameObject("TutorialHand", typeof(RectTransform));
        handObject.SetActive(false);
        handObject.transform.SetParent(canvas.transform, false);
        TutorialHandControll hand = handObject.AddComponent<TutorialHandControll>();
        // The Animation component is read back after AddComponent<TutorialHandControll>, so it
        // comes with the hand.
        hand.GetComponent<Animation>().AddClip(Host.CreateAnimationClip("Tap", 1f), "Tap");
        hand.OurCanvas = canvas.GetComponent<Canvas>();
        TutorialRingAnimation Ring(string name)
        {
            var ring = new GameObject(name, typeof(RectTransform));
            ring.transform.SetParent(handObject.transform, false);
            TutorialRingAnimation anim = ring.AddComponent<TutorialRingAnimation>();
            // Four frames per ring; the ring is expected to end on the last one, index 3.
            for (int i = 0; i < 4; i++) anim.SpriteList.Add(Sprite.Create(new Texture2D(2, 2, TextureFormat.RGBA32, false), new Rect(0, 0, 2, 2), Vector2.zero));
            return anim;
        }
        hand.RingAnim1 = Ring("Ring1");
        hand.RingAnim2 = Ring("Ring2");
        hand.FingerPrint = (RectTransform)new GameObject("Print", typeof(RectTransform)).transform;
        hand.FingerPrint2 = (RectTransform)new GameObject("Print2", typeof(RectTransform)).transform;
        var lever = new GameObject("Lever");
        // Five units ahead of the camera and one to the right, so the lever projects to a point on
        // screen.
        lever.transform.position = camera.CameraComponent.transform.position + camera.CameraComponent.transform.forward * 5f + Vector3.right;
        hand.GameobjectList.Add(lever.transform);

        // Playing activates the hand object and starts the clip.
        hand.REFLNODE_PlayAnimation("Tap");
        Assert.True(handObject.activeSelf && hand.GetComponent<Animation>().isPlaying);
        hand.MoveRingsOnGameObject(0);
        hand.MoveFingerPrintOnGameObject(0);
        hand.StartRing1Anim();
        Host.Frame();
        UnityEngine.UI.Image ringImage = hand.RingAnim1.GetComponent<UnityEngine.UI.Image>();
        Assert.True(ringImage.enabled);
        Vector3 screen = camera.CameraComponent.WorldToScreenPoint(lever.transform.position);
        // The screen point divided by the canvas scale factor is where the second ring and the
        // fingerprint are expected.
        Vector2 expected = new Vector2(screen.x, screen.y) / 2f;
        Assert.Equal(expected, ((RectTransform)hand.RingAnim2.transform).anchoredPosition);
        Assert.Equal(expected, hand.FingerPrint.anchoredPosition);
        Host.RunFor(0.2f);
        // By 0.2 s the first ring has run its frames, hidden its image and stopped on the last
        // sprite.
        Assert.False(ringImage.enabled);
        Assert.Same(hand.RingAnim1.SpriteList[3], ringImage.sprite);

        // Stopping deactivates the hand and ends the animation.
        hand.REFLNODE_StopAnimation();
        Assert.False(handObject.activeSelf);
        Assert.False(hand.GetComponent<Animation>().isPlaying);

        var orientation = new GameObject("Orientation").AddComponent<DeviceOrientationManager>();
        ScreenOrientation turned = ScreenOrientation.Unknown;
        // The event reports the landscape side the screen turned to.
        orientation.landScapeOrientation += o => turned = o;
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Host.Frame();
        // No frame runs after this change, so the event still holds LandscapeRight from the frame
        // before.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Assert.Equal(ScreenOrientation.LandscapeRight, turned);
    }

    // ---- job 3: hints ----

    [Fact]
    public void HintButtonAppearsAfterItsTimeAndPressingShowsTheHintThenTheHourGlassOpensTheNextLevel()
    {
        StartProfiles("Ann");
        GameManagers();
        var graph = ScriptableObject.CreateInstance<ValueGraph>();
        // The door's value is 1 and the rug's is 0; the current hint is expected to be the rug's,
        // so a hint whose node reads 1 is passed over.
        ValueNode doorOpen = Value(graph, 1f), rugLifted = Value(graph, 0f);
        ProgressHint progress = ScriptableObject.CreateInstance<ProgressHint>();
        Hint doorHint = NewHint(doorOpen, "hello"), rugHint = NewHint(rugLifted, "tip", "tip2");
        progress.progressHints.AddRange(new[] { doorHint, rugHint });

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        Animator textPanel = Panel("HintPanel", canvas.transform, "ChangeState");
        textPanel.gameObject.SetActive(true);
        UISetterLanguage text = TextSetter("HintText", textPanel.transform);
        var go = new GameObject("Hints");
        go.SetActive(false);
        HintManager hints = go.AddComponent<HintManager>();
        SetField(hints, "_panelAnimator", textPanel);
        SetField(hints, "outOfRenderPanel", new GameObject("OutOfRender", typeof(RectTransform)).transform);
        hints.UIText = text;
        hints.UITexts.Add(text);
        hints.ProgressHints = progress;
        hints.ValueProgressGraph = graph;
        // The button is due 5 s after start, and the second level 10 s after the first hint is
        // shown.
        hints.HintTimeForNextHint = 5f;
        hints.HintSecondLevelTime = 10f;
        SetField(hints, "_button", HintButtonPrefab());
        SetField(hints, "_panelButton", UIChild("HintButtons", canvas.transform).gameObject);
        BaseAnimationUI hintButton = AnimatedPanel("HintButtonPanel", canvas.transform), magic = AnimatedPanel("MagicColor", canvas.transform);
        SetField(hints, "_panelHintButton", hintButton);
        SetField(hints, "_panelMagicColor", magic);
        go.SetActive(true);
        Host.Frame();
        Assert.Same(rugHint, hints.CurrentHint);

        // At 4.5 s the button is still closed; by 5.1 s it has opened.
        Host.RunFor(4.5f);
        Assert.False(hintButton.GetComponent<Animator>().GetBool("ChangeState"));
        Host.RunFor(0.6f);
        Assert.True(hintButton.GetComponent<Animator>().GetBool("ChangeState"));

        // The first press shows the first level's text and opens the text panel.
        hints.HintPressed();
        Assert.Equal("Look under the rug", text.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(textPanel.GetBool("ChangeState"));
        Transform buttons = canvas.transform.Find("HintButtons");
        // The second child of the button row is the second level's button, and its hour glass and
        // wheels are running.
        UnityEngine.UI.Button secondLevel = buttons.GetChild(1).GetComponentInChildren<UnityEngine.UI.Button>();
        RotatingHourGlass glass = buttons.GetChild(1).GetComponent<RotatingHourGlass>();
        Transform wheel = buttons.GetChild(1).Find("TopMediumWheel");
        Assert.True(glass.enabled && wheel.GetComponent<RotatingSpriteGame>().enabled);
        // Halfway through the 10 s wait, the top sand is at about half scale. The wheel is sampled
        // one second apart and turns 60 degrees in that second, with DeltaAngle taking care of
        // wrap-around.
        Host.RunFor(4f);
        float turned = wheel.eulerAngles.z;
        Host.RunFor(1f);
        Assert.InRange(glass.sandTop.localScale.y, 0.45f, 0.55f);
        Assert.Equal(60f, Mathf.DeltaAngle(turned, wheel.eulerAngles.z), 0);
        Assert.False(secondLevel.interactable);
        // Just past 10 s the second level is active and its button can be pressed, and the hour
        // glass stops.
        Host.RunFor(5.1f);
        Assert.Equal(2, hints.CurrentHintLevel);
        Assert.True(secondLevel.interactable);
        Assert.False(glass.enabled);

        // The second press shows the second key's text.
        hints.HintPressed();
        Assert.Equal("Lift the rug", text.GetComponent<TMPro.TextMeshProUGUI>().text);

        ProgressHint minigame = ScriptableObject.CreateInstance<ProgressHint>();
        Hint minigameHint = NewHint(Value(graph, 0f), "hello");
        minigame.progressHints.Add(minigameHint);
        // After prepareGUI the override's hints take the place of the chapter's, so the current
        // hint comes from the override.
        hints.ProgressHintOverrride = minigame;
        hints.prepareGUI();
        Assert.Same(minigameHint, hints.CurrentHint);

        // Disabling hides both the button panel and the text panel.
        hints.panelHintButtonEnabled(false);
        Assert.False(hintButton.gameObject.activeSelf);
        Assert.False(textPanel.gameObject.activeSelf);
    }

    // ---- job 5: achievements ----

    [Fact]
    public void AnAchievementShowsItsPanelUnlocksAfterATapAndACheckpointSavesTheAchievementsAndPlayTime()
    {
        ProfileManager profiles = StartProfiles("Ann");
        var achievementsGraph = ScriptableObject.CreateInstance<ValueGraph>();
        var checkpoint = ScriptableObject.CreateInstance<ProgressValueNode>();
        checkpoint.NodeName = "AllClocks";
        // Marking it as a checkpoint is what makes a change to its value save the achievements, as
        // tested at the end.
        checkpoint.IsCheckPoint = true;
        checkpoint.ParentGraph = achievementsGraph;
        achievementsGraph.ValueNodes.Add(checkpoint);
        var chapterTime = ScriptableObject.CreateInstance<PersistentChapterTimeCounter>();

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        Animator panel = Panel("AchievementPanel", canvas.transform, "ChangeState");
        panel.gameObject.SetActive(true);
        UISetterLanguage text = TextSetter("AchievementText", panel.transform);
        GameObject go = PersistenceObject(achievements: achievementsGraph);
        go.GetComponent<PersistenceManager>().PersistenceBlocks.Add(Block("Chapter1_TIME", chapterTime));
        // The checkpoint manager gets an empty graph of its own; the checkpoint node is in the
        // achievements graph instead.
        go.AddComponent<CheckPointManager>().ValueProgressGraph = ScriptableObject.CreateInstance<ValueGraph>();
        SetField(go.AddComponent<TimeManager>(), "persistentTimeCounter", chapterTime);
        AchievementManager achievements = go.AddComponent<AchievementManager>();
        SetField(achievements, "_panelAnimator", panel);
        SetField(achievements, "outOfRenderPanel", new GameObject("OutOfRender", typeof(RectTransform)).transform);
        SetField(achievements, "imageUI", UIChild("Picture", panel.transform, typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
        achievements.UIText = text;
        achievements.AchievementsValueGraph = achievementsGraph;
        GameManagers(); // after the chapter's blocks: they load before the stages finish loading
        go.SetActive(true);
        Host.Frame();
        // With no other login, the user name is the Android achievement system's local player.
        Assert.Equal(AndroidAchievementSystem.LocalPlayerName, achievements.LoggedUserName());

        var holder = ScriptableObject.CreateInstance<AchievementIDHolder>();
        holder.AchievementID = "ACH_DOOR";
        holder.LocalKey = Key("hello");
        holder.Picture = Sprite.Create(new Texture2D(2, 2, TextureFormat.RGBA32, false), new Rect(0, 0, 2, 2), Vector2.zero);
        var unlock = Node<UnlockAchievementLogicNode>();
        unlock.AchievementInfoHolder = holder;
        GraphicalLogicHandler logic = Logic("door", unlock);
        LogicHandler.SendSignalToLogicHandler(logic.CompID, "door");
        // One frame after the signal, the panel shows the holder's picture and text.
        Host.Frame();
        Assert.Same(holder.Picture, canvas.GetComponentInChildren<UnityEngine.UI.Image>().sprite);
        Assert.Equal("Hello", text.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(panel.GetBool("ChangeState"));
        // After a second with no tap, the achievement is still not unlocked: it waits for the tap
        // on the panel.
        Host.RunFor(1f);
        Assert.False(AndroidAchievementSystem.Unlocked.ContainsKey("ACH_DOOR"));
        // The tap closes the panel and unlocks the achievement at 100.
        Tap(new Vector2(500, 500));
        Assert.False(panel.GetBool("ChangeState"));
        Assert.Equal(100d, AndroidAchievementSystem.Unlocked["ACH_DOOR"]);
        // shown again while the panel is still closing: the pending close does not take it away
        achievements.showText(holder.LocalKey);
        // Show, hide, then show again one frame apart; half a second later the panel is still open
        // under the canvas.
        Host.Frame();
        achievements.hideText();
        Host.Frame();
        achievements.showText(holder.LocalKey);
        Host.RunFor(0.5f);
        Assert.True(panel.GetBool("ChangeState") && panel.transform.parent == canvas.transform);
        var field = new GameObject("AchievementID", typeof(RectTransform), typeof(UnityEngine.UI.InputField)).GetComponent<UnityEngine.UI.InputField>();
        field.text = "ACH_TEST";
        var debugPanel = new GameObject("AchieTest").AddComponent<UIAchieTest>();
        SetField(debugPanel, "inputField", field);
        // The debug panel unlocks whatever ID its input field holds.
        debugPanel.UnlockAchie();
        Assert.True(AndroidAchievementSystem.Unlocked.ContainsKey("ACH_TEST"));

        Host.RunFor(5f);
        // Five seconds later nothing has been saved for achievements yet.
        Assert.Null(profiles.LoadObjectData("Achievements"));
        // Setting the checkpoint value saves the achievements data, which names the node, and the
        // chapter time. Roughly the elapsed 5 to 8 s of play is expected in that time.
        checkpoint.Value = 1f;
        Assert.Contains("AllClocks", profiles.LoadObjectData("Achievements")[0]);
        Assert.InRange(float.Parse(profiles.LoadObjectData("Chapter1_TIME")[0]), 5f, 8f);
    }

    // ---- job 6: pause menu ----

    [Fact]
    public void PauseMenuContinuesAndRestartsTheChapterOnlyAfterTheModalIsConfirmed()
    {
        PauseMenuMainPanel main = StartPauseMenu(out PauseMenuManager pause, out BaseAnimationUI pausePanel, out PersistentStageInfo progress);
        ProfileData profile = ProfileManager.Instance.CurrentProfile;
        Animator init = main.GetComponent<Animator>();
        Transform hand = Object.FindObjectOfType<TutorialHandAnimsRoot>().transform;
        // A stored stage that must survive a cancelled restart and be cleared by a confirmed one.
        progress.StoredStageName = "Hall";

        RotatingSpriteMainMenu wheel = UIChild("Wheel", init.transform, typeof(RotatingSpriteMainMenu)).GetComponent<RotatingSpriteMainMenu>();
        // While paused the time scale is 0, so the wheel only turns on unscaled time; it is
        // expected to cover 30 degrees per second.
        wheel.UseUnscaledDeltaTime = true;

        pause.PauseMenu();
        Assert.True(pause.PauseMenuShowed && pausePanel.gameObject.activeSelf && init.GetBool("Open"));
        Assert.Equal(0f, Time.timeScale);
        // During the pause the tutorial hand's root moves to index 0, which puts it before the
        // pause panel.
        Assert.Equal(0, hand.GetSiblingIndex());
        Host.Frame();
        float turned = wheel.transform.eulerAngles.z;
        Host.RunFor(1f);
        Assert.Equal(30f, Mathf.DeltaAngle(turned, wheel.transform.eulerAngles.z), 0);

        // The restart copies the modal under the pause panel. The init panel closes first, and
        // then the modal opens with its question buttons.
        main.restartChapter();
        ModalPanel modal = Object.FindObjectOfType<ModalPanel>();
        Assert.Same(pausePanel.transform, modal.transform.parent);
        Closes(init);
        Assert.True(modal.GetComponent<Animator>().GetBool("Open") && modal.modalPanelQuestionButtons.activeSelf);
        Assert.Equal("Look under the rug", modal.TextSetter.GetComponent<TMPro.TextMeshProUGUI>().text);
        Host.Frame();
        Assert.True(modal.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Opened"));
        // Cancelling closes the modal and reopens the init panel; by 0.6 s later the modal copy is
        // destroyed and the stored stage is unchanged.
        modal.cancelClick();
        Closes(modal.GetComponent<Animator>());
        Assert.True(init.gameObject.activeSelf && init.GetBool("Open"));
        Host.RunFor(0.6f);
        Assert.True(modal == null);
        Assert.Equal("Hall", progress.StoredStageName);

        // Continuing restores the time scale and hides the init panel at once; within three frames
        // the pause panel is gone and the hand's root is back at index 1.
        main.continueGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(init.gameObject.activeSelf);
        Host.RunFor(3f / 60f);
        Assert.False(pause.PauseMenuShowed || pausePanel.gameObject.activeSelf);
        Assert.Equal(1, hand.GetSiblingIndex());

        pause.PauseMenu();
        main.restartChapter();
        // Confirming clears the stored stage, sets the profile's scene to the active Chapter1, and
        // the next frame opens the Loading scene.
        Object.FindObjectOfType<ModalPanel>().confirmClick();
        Assert.Equal("", progress.StoredStageName);
        Assert.Equal("Chapter1", profile.UnityScene);
        Host.Frame();
        Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackToTheMainMenuFlagsTheProfileAndLoadsTheLoadingScene()
    {
        PauseMenuMainPanel main = StartPauseMenu(out PauseMenuManager pause, out BaseAnimationUI pausePanel, out PersistentStageInfo progress);
        ProfileManager profiles = ProfileManager.Instance;
        pause.PauseMenu();
        main.backToMainMenu();
        Host.Frame();
        Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The profiles are rebuilt from scratch after the reset, so reading LoadMainMenu as true
        // shows the flag was saved with the profile.
        Host.Reset();
        Assert.True(StartProfiles().CurrentProfile.LoadMainMenu);
    }

    // ---- job 2: inventory ----

    [Fact]
    public void PickingUpAnItemShowsItsPanelWithSoundAndWaitsForATapThenSwapsAndRemoves()
    {
        StartProfiles("Ann");
        NewAudioManager("ui_item_take_S", "ui_item_combine_S");
        GameObject persistence = PersistenceObject();
        GameManagers();
        persistence.SetActive(true);
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // The second item reuses the lamp's key but is not among the chapter's available items, so
        // adding it is refused.
        InventoryObject key = Item("key"), lamp = Item("lamp"), ghost = Item("lamp");
        InventoryManager inventory = NewInventory(canvas.transform, key, lamp);
        Animator panel = inventory.imageUI.GetComponentInParent<Animator>();
        Host.Frame();

        GameObject[] taken = Run(InventoryNode("take", InventoryItemsOperationEnum.AddItem, key));
        Assert.Equal(new[] { key }, inventory.CurrentItems);
        Assert.Same(key.SlotTexture, inventory.imageUI.sprite);
        Assert.Equal("Old key", inventory.UIText.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("New item", inventory.UITexts[0].GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(panel.GetBool("ChangeState") && panel.transform.parent == canvas.transform);
        Assert.True(Playing("ui_item_take_S"));
        // A second after the pick-up, O1 has still not fired: the node waits for a tap on the
        // panel.
        Host.RunFor(1f);
        Assert.True(taken[0].activeSelf);
        // The tap closes the panel and lets the node leave by O1.
        Tap(new Vector2(500, 500));
        Assert.False(panel.GetBool("ChangeState"));
        Assert.True(WentOut(taken, 1));

        // refused: the item held already, one the chapter does not allow, one not held; an add waits for the tap even so
        GameObject[] again = Run(InventoryNode("again", InventoryItemsOperationEnum.AddItem, key));
        GameObject[] notAllowed = Run(InventoryNode("ghost", InventoryItemsOperationEnum.AddItem, ghost));
        GameObject[] missing = Run(InventoryNode("drop lamp", InventoryItemsOperationEnum.RemoveItem, lamp));
        // Removing an item that is not held is refused at once, by O2.
        Assert.True(WentOut(missing, 2));
        // The 5.5 s wait shows that a refused add does not time out; it leaves by O2 only after
        // the tap.
        Host.RunFor(5.5f);
        Tap(new Vector2(500, 500));
        Assert.True(WentOut(again, 2) && WentOut(notAllowed, 2));
        Assert.Equal(new[] { key }, inventory.CurrentItems);

        // The swap replaces the key with the lamp, shows the lamp under the completed label and
        // plays the combine sound.
        GameObject[] combined = Run(InventoryNode("light", InventoryItemsOperationEnum.SwapItem, key, lamp));
        Assert.Equal(new[] { lamp }, inventory.CurrentItems);
        Assert.Equal("Oil lamp", inventory.UIText.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Item completed", inventory.UITexts[0].GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(Playing("ui_item_combine_S"));
        Host.RunFor(2f / 60f);
        Tap(new Vector2(500, 500));
        Assert.True(WentOut(combined, 1));

        // Removing a held item leaves by O1 with no tap needed, and the inventory ends empty.
        Assert.True(WentOut(Run(InventoryNode("drop", InventoryItemsOperationEnum.RemoveItem, lamp)), 1));
        Assert.Empty(inventory.CurrentItems);
    }

    [Fact]
    public void AnItemIsShownInItsStageAndBackUsedOnItsPlaceSignalsItsHandlerAndGreysWhenItemsCannotBeUsed()
    {
        StartProfiles("Ann");
        new GameObject("Components", typeof(ComponentsManager));
        var stages = ScriptableObject.CreateInstance<StagesGraph>();
        StageControl hall = NewStageControl(stages, "Hall"), keyView = NewStageControl(stages, "KeyView");
        // The greying at the end needs the hall to allow grey-out of items.
        hall.ControledStage.DoNotGreyOutItems = false;
        keyView.IsInventoryItemStage = true;
        GameObject persistence = PersistenceObject();
        GameManagers(hall);
        persistence.SetActive(true);
        NewCamera();
        InventoryObject key = Item("key");
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The model sits under an inactive parent, so only the instance made when the item is
        // shown is active; Unity names that instance with "(Clone)".
        key.ObjectPrefab = new GameObject("Key model").transform;
        key.ObjectPrefab.SetParent(prefabs.transform);
        key.InitStageControlID = keyView.CompID;
        GameObject unlocked = Marker("Door unlocked");
        var unlock = Node<GameObjectManipulationLogicNode>();
        unlock.Operation = GameObjectManipulationOperationEnum.Deactivate;
        unlock.ListOfIDObjects.List.Add(unlocked.GetComponent<IdentifiableComponent>().CompID);
        // A correct use sends keyUsed to this handler, whose node deactivates the door marker.
        key.CorrectUseLogicHandlerID = Logic("keyUsed", unlock).CompID;
        key.CorrectUseCustomSignalValue = "keyUsed";
        InventoryManager inventory = NewInventory(new GameObject("Canvas", typeof(RectTransform)).transform, key);
        Host.RunFor(0.1f);
        inventory.AddToInventory(key, false, true);

        // Showing the item enters its stage and the inventory view; stopping returns to the hall
        // and the play view, and the shown instance is destroyed a frame later.
        Assert.True(inventory.ShowItem(key, false));
        Assert.Same(keyView, StageManager.Instance.CurrentStageControl);
        Assert.Equal(InGameViewEnum.InventoryView, GameViewManager.Instance.CurrentGameViewState);
        Assert.Equal("Key model(Clone)", inventory.InstanceOfShowingObject.name);
        Transform shown = inventory.InstanceOfShowingObject;
        inventory.StopShowItem();
        Host.Frame();
        Assert.Same(hall, StageManager.Instance.CurrentStageControl);
        Assert.Equal(InGameViewEnum.GamePlayView, GameViewManager.Instance.CurrentGameViewState);
        Assert.True(shown == null && inventory.CurrentlyShowing == null);

        // The layer comes from InvItemPlace's own layer name, so touches on the keyhole's collider
        // can find the place.
        var place = new GameObject("Keyhole", typeof(BoxCollider)) { layer = LayerMask.NameToLayer(InvItemPlace.InvItemPlaceLayerName) };
        place.transform.position = hall.SingleObject.position;
        place.AddComponent<InvItemPlace>().ItemToPlace = key;
        Host.Frame();
        Vector3 keyhole = Camera.main.WorldToScreenPoint(place.transform.position);
        Assert.True(inventory.HandlingItem_Show(key));
        // A touch that begins and then stays on the keyhole's screen point for a frame each marks
        // the item as correctly used.
        Host.SetTouches(new Touch { fingerId = 0, position = keyhole, phase = TouchPhase.Began });
        Host.Frame();
        Host.SetTouches(new Touch { fingerId = 0, position = keyhole, phase = TouchPhase.Stationary });
        Host.Frame();
        Assert.True(ItemInHandManager.Instance.HandlingItemCorrectUse);
        Assert.True(inventory.HandlingItem_StopShow(true));
        // Releasing the touch after StopShow lets the correct use go through, and the handler
        // deactivates the door marker.
        Host.SetTouches();
        Host.Frame();
        Assert.False(unlocked.activeSelf);

        int greyness = Shader.PropertyToID("_Greyness");
        // Blocking item use greys the inventory material over about two seconds: near 0.5 after 1
        // s and 1 after 2.1 s. Showing an item is refused meanwhile.
        inventory.CanShowAndUseItem = false;
        Host.RunFor(1f);
        Assert.InRange(inventory.UIWithGreyScale.GetFloat(greyness), 0.4f, 0.6f);
        Host.RunFor(1.1f);
        Assert.Equal(1f, inventory.UIWithGreyScale.GetFloat(greyness));
        Assert.False(inventory.ShowItem(key, false));
        // Allowing use again brings the greyness back to 0 within 2.1 s.
        inventory.CanShowAndUseItem = true;
        Host.RunFor(2.1f);
        Assert.Equal(0f, inventory.UIWithGreyScale.GetFloat(greyness));
    }
}
