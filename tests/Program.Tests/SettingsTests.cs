/*
 * Tests for the game's settings and front-end behaviour, driven through a host that fakes the
 * platform, the screen, resources, touches, analytics and opened URLs. The areas covered are
 * localisation, quality and resolution, analytics, bug reports, credits and end screens, front-end
 * animations and pause. Each test wires a small scene from plain GameObjects and then advances
 * frames with Host.Frame or Host.RunFor before checking the results. Objects are usually kept
 * inactive while their fields are set and activated afterwards, because Unity defers Awake on an
 * inactive object until it is activated. The static helpers at the top build the scene pieces that
 * several tests share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest
{
    // ---- scene building ----

    /// <summary>The localisation manager as a scene holds it: English in font group 0, Slovak in group 1; no pack loaded yet.</summary>
    static LocalisationManager StartLocalisation()
    {
        // The object starts inactive so that the manager's Awake, which runs on activation,
        // already sees both font groups: group 0 for English and group 1 for Slovak.
        var go = new GameObject("Localisation");
        go.SetActive(false);
        LocalisationManager localisation = AddLocalisation(go, FontGroup(0, "EN"), FontGroup(1, "SK"));
        go.SetActive(true);
        return localisation;
    }

    static UISetterLanguage Setter<T>(string name, Transform parent, string key) where T : Component
    {
        // Creates a UI child holding a text component of type T and a language setter. Tests that
        // fill the text themselves, such as the modal panel or the play-time label, pass a null
        // key.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.AddComponent<T>();
        UISetterLanguage setter = go.AddComponent<UISetterLanguage>();
        // A null key leaves the setter with no localisation key, so no pack lookup can overwrite
        // the text.
        setter.localKey = key == null ? null : Key(key);
        return setter;
    }

    static Image FadePanel(Transform parent)
    {
        // The returned Image is the fade overlay whose colour alpha the credits and thank-you
        // tests read as fade progress.
        var go = new GameObject("Fade", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<Image>();
    }

    /// <summary>The profile managers (audio mixer, localisation, profiles) started, with the given profile active.</summary>
    static ProfileManager StartProfiles(string profile) { return StartProfiles(ProfileManagers(null, "Managers", FontGroup(0, "EN"), FontGroup(1, "SK")), profile); }

    /// <summary>The main menu's managers (components, input, stages, camera) and its one stage, whose graph deactivates the returned marker on the "credits" signal.</summary>
    static StageControl MenuStage(out GameObject marker)
    {
        // Holds everything the main-menu stage needs, including a ComponentsManager, the stage
        // graph and the camera rig, all created in the current scene.
        new GameObject("Components", typeof(ComponentsManager));
        marker = Marker("CreditsStarted");
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        stage.StageName = "Menu";
        stage.ParentGraph = graph;
        stage.StageType = StageTypeEnum.SingleObject;
        stage.CameraInfo = ScriptableObject.CreateInstance<CameraInfo>();
        stage.CameraConstraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        stage.StageLightData = ScriptableObject.CreateInstance<StageLightData>();
        graph.Stages.Add(stage);
        var stageObject = new GameObject("Menu");
        stageObject.SetActive(false);
        StageControl control = stageObject.AddComponent<StageControl>();
        control.CompID = NewID("Menu");
        control.ControledStage = stage;
        control.SingleObject = new GameObject("Menu view").transform;
        // The logic graph reacts to the "credits" signal by deactivating the marker, so an
        // inactive marker shows that the signal reached the stage.
        LogicGraph logic = Graph(Chain("credits", Deactivate(marker)));
        // The control is activated only after its ID, stage and view are set, so its startup sees
        // a complete configuration.
        stageObject.SetActive(true);
        control.LogicHandler.LogicGraphs.Add(logic);
        GameManagers(control);
        var camera = new GameObject("Main Camera");
        camera.SetActive(false);
        CameraPrimary primary = camera.AddComponent<CameraPrimary>();
        foreach (string name in new[] { "Inventory", "Special", "TimeShift" })
        {
            var secondary = new GameObject(name + " Camera");
            secondary.transform.SetParent(camera.transform);
            secondary.AddComponent<CameraSecondary>();
        }
        // The includeInactive flag is needed because the camera root is still inactive here.
        // Results come back in hierarchy order, so indices 0, 1 and 2 are the Inventory, Special
        // and TimeShift cameras created by the loop above.
        CameraSecondary[] secondaries = camera.GetComponentsInChildren<CameraSecondary>(true);
        primary.CameraForInventoryBck = secondaries[0];
        primary.CameraForSpecialObjects = secondaries[1];
        primary.CameraForTimeShiftedObjects = secondaries[2];
        camera.SetActive(true);
        return control;
    }

    // ---- job 1: localisation ----

    [Fact]
    public void TheSystemLanguagePicksItsPackAndTheSettersSwitchTextAndFontGroupWithEachPack()
    {
        LocalisationManager localisation = StartLocalisation();
        TMP_FontAsset[] groupFonts = new TMP_FontAsset[2];
        for (int group = 0; group < 2; group++)
        {
            // For each group g, a font wrapper and a material named "Regular Material g" are
            // registered under "Languages/MaterialAndFonts/g/". The asserts below check that
            // switching packs picks these up.
            groupFonts[group] = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var wrapper = ScriptableObject.CreateInstance<FontWrapperSwitch>();
            wrapper.FontAsset = groupFonts[group];
            Host.RegisterResource("Languages/MaterialAndFonts/" + group + "/Regular", wrapper);
            Host.RegisterResource("Languages/MaterialAndFonts/" + group + "/Regular Material", new Material((Shader)null) { name = "Regular Material " + group });
        }

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        UISetterLanguage failText = Setter<Text>("FailText", canvas.transform, "MP_BugRepFail_Text");
        UISetterLanguage creditsText = Setter<TextMeshProUGUI>("CreditsText", canvas.transform, "Credits");
        TextMeshProUGUI tmp = creditsText.GetComponent<TextMeshProUGUI>();
        // The credits text starts with a font named "Regular" and a material named "Regular
        // Material", the same names as the registered resources, so the test can observe when a
        // pack switch replaces them.
        tmp.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        tmp.font.name = "Regular";
        tmp.fontSharedMaterial = new Material((Shader)null) { name = "Regular Material" };
        // The canvas is set as its own root broadcaster, and the setters below it are expected to
        // update when the language changes.
        canvas.AddComponent<BroadCastRegisterEventManager>().rootBroadcaster = canvas.transform;
        canvas.SetActive(true);

        // The UI culture is process-wide, so it is set to Slovak only for the resolve call and
        // restored in finally, keeping other tests unaffected even if the call throws.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("sk-SK");
            localisation.CheckResolveLanguageMarkBySystemLanguage();
        }
        finally { CultureInfo.CurrentUICulture = culture; }

        // A Slovak system language selects the SK pack, and that pack's font group 1 provides both
        // the font and the material.
        Assert.Equal("SK", localisation.LanguageTitle());
        Assert.Equal("Hlásenie sa nepodarilo odoslať." + Environment.NewLine + "Skúste to neskôr.", failText.GetComponent<Text>().text);
        Assert.Equal("Ťuknutím preskočíte", tmp.text);
        Assert.Same(groupFonts[1], tmp.font);
        Assert.Equal("Regular Material 1", tmp.fontSharedMaterial.name);

        // Loading English brings back group 0's font and English text. A key missing from the pack
        // returns a readable message and does not throw.
        Assert.True(localisation.LanguagePackLoad(LocalisationManager.English_Mark));
        Assert.Equal("The report could not be sent." + Environment.NewLine + "Please try again later.", failText.GetComponent<Text>().text);
        Assert.Equal("Tap to skip", tmp.text);
        Assert.Same(groupFonts[0], tmp.font);
        Assert.Equal("Credits", localisation.Item("D_Credits"));
        Assert.Equal("Key: Nothing is not in current language pack.", localisation.ItemPlatformSpecific("Nothing"));
    }

    // ---- job 2: quality and resolution ----

    [Fact]
    public void OnAndroidThePresetSetsTheQualityLevelShaderLodAndSavesPixelsAndTheResolutionSidesFollowTheScreen()
    {
        // The Android platform and a 1920x1080 screen are set before the managers wake, so the
        // quality preset and pixel saving are computed from these values.
        Host.SetPlatform(RuntimePlatform.Android);
        Host.SetScreenSize(1920, 1080);
        PixelSavingSetting pixelSaving = ScriptableObject.CreateInstance<PixelSavingSetting>();
        // The saving curve rises linearly from 0 to 0.5, so the saved fraction is half of the
        // curve's input.
        SetField(pixelSaving, "PixelSavingsCurve", AnimationCurve.Linear(0f, 0f, 1f, 0.5f));
        Host.RegisterResource(GeneralPaths.AndroidPixelSavingSetting, pixelSaving);

        var managers = new GameObject("Managers");
        managers.SetActive(false);
        QualitySettingsManager quality = managers.AddComponent<QualitySettingsManager>();
        ResolutionManager resolution = managers.AddComponent<ResolutionManager>();
        var debugPanel = new GameObject("ChangeRes");
        UIChangeRes changeRes = debugPanel.AddComponent<UIChangeRes>();
        changeRes.newWidth = new GameObject("Width").AddComponent<Text>();
        changeRes.newHeight = new GameObject("Height").AddComponent<Text>();
        managers.SetActive(true);

        // The expected preset depends on the test machine's memory: below 1000 MB it is
        // Android_Low, otherwise Android_Default.
        string preset = SystemInfo.systemMemorySize < 1000 ? "Android_Low" : "Android_Default";
        Assert.Equal(preset, quality.CurrentQualitySettingsPreset.UnityQualitySettingsName);
        Assert.Equal(preset, QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.Equal(400, Shader.globalMaximumLOD);
        Assert.False(quality.CurrentQualitySettingsPreset.PostProcessOn);
        // 1920x1080 is 52% of the way from 900k to 3M pixels: half of that is saved, in steps of 240x135
        Assert.InRange(quality.CurrentQualitySettingsPreset.PixelSavings, 0.26f, 0.262f);
        // The resulting resolution is 1680x945, exactly one 240x135 step below 1920x1080. That
        // keeps 1,587,600 of 2,073,600 pixels, and the aspect ratio stays 16:9 (about 1.7778).
        Assert.Equal(new[] { 1680, 945 }, new[] { Screen.width, Screen.height });
        Assert.Equal(1680f / 945f, resolution.aspectRatio, 4);

        // The debug panel gets portrait numbers, 1080 wide and 1920 high. The special resolution
        // still comes out 1920x1080, with the longer side as width to match the landscape screen.
        changeRes.newWidth.text = "1080";
        changeRes.newHeight.text = "1920";
        changeRes.ChangeResolution();
        Assert.Equal(new[] { 1920, 1080 }, new[] { resolution.ScreenWidthSpecial, resolution.ScreenHeightSpecial });
    }

    // ---- job 6: analytics and the ad SDK's callbacks ----

    [Fact]
    public void AFinishedChapterIsSentToAnalyticsAndTheTapjoyCallbacksGiveNoFyberUser()
    {
        // Both components are added at construction, so the analytics singleton exists before it
        // is used on the next line.
        var managers = new GameObject("Managers", typeof(AnalyticsManager), typeof(TapjoyUnity.TapjoyCallbacksSample));
        MonoSingleton<AnalyticsManager>.Instance.sendFinishChapter(3);

        // Exactly one analytics event must be recorded, carrying the chapter index 3 under
        // ChapterIndex. The callback sample returns an empty user ID.
        var sent = Assert.Single(Host.AnalyticsEvents);
        Assert.Equal("finishChapter", sent.Key);
        Assert.Equal(3, sent.Value["ChapterIndex"]);
        Assert.Equal(string.Empty, managers.GetComponent<TapjoyUnity.TapjoyCallbacksSample>().GetFyberUserId());
    }

    // ---- job 3: bug reports ----

    [Fact]
    public void LogLinesGoToTheReportFileWithRoomWithTheirTagsAndThePostedZipHoldsTheReports()
    {
        // An active profile is needed because every report line carries the profile name ("PRO
        // Ann"). The build code 2.3 appears as versionName in the global information report.
        StartProfiles("Ann");
        GlobalBuildSettings build = ScriptableObject.CreateInstance<GlobalBuildSettings>();
        build.buildCode = "2.3";
        Host.RegisterResource(GeneralPaths.CurrentGlobalBuildSettingsPath, build);
        string folder = Path.Combine(Application.persistentDataPath, "BugReports");
        Directory.CreateDirectory(folder);
        // A 500,000-character BugReport-1 already exists. The test expects new log lines to go to
        // BugReport-2 and this file to keep its length unchanged.
        File.WriteAllText(Path.Combine(folder, "BugReport-1.txt"), new string('x', 500000));

        var go = new GameObject("BugReports");
        // The manager must wake only after GlobalSettingsManager is present on the same object, so
        // both are added while it is inactive.
        go.SetActive(false);
        go.AddComponent<GlobalSettingsManager>();
        BugReportManager reports = go.AddComponent<BugReportManager>();
        go.SetActive(true);
        // The text before " | " becomes the report tag (T LOGICNODE), the warning level becomes
        // PRI WARNING, and the newline in the message is written as a space.
        Debug.LogWarning("LOGICNODE | the door\nopened");

        string global = File.ReadAllText(Path.Combine(folder, "GlobalInformationReport.txt"));
        Assert.Contains("| T GLOBALINFORMATION | < PRO Ann > ! PRI INFO ! ): versionName - 2.3", global);
        string report = File.ReadAllText(Path.Combine(folder, "BugReport-2.txt"));
        Assert.Contains("| T LOGICNODE | < PRO Ann > ! PRI WARNING ! ): the door opened", report);
        Assert.Equal(500000, new FileInfo(Path.Combine(folder, "BugReport-1.txt")).Length);

        // the upload server is a listener on this machine
        int port = FreePort();
        SetField(reports, "postFileURL", "http://localhost:" + port + "/uploadlog");
        var server = new HttpListener();
        server.Prefixes.Add("http://localhost:" + port + "/");
        server.Start();
        // This background task accepts exactly one request and reads its body as Latin-1, which
        // maps every byte to one character. That lets the raw zip bytes be compared as a string
        // later.
        Task<string> received = Task.Run(async () =>
        {
            HttpListenerContext context = await server.GetContextAsync();
            string text;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.Latin1)) text = reader.ReadToEnd();
            context.Response.Close();
            return text;
        });
        // The zip sits next to the folder as "BugReports.zip" and can be read right after the
        // call. It holds the old and new reports plus the global information file.
        reports.sendPostRequest();
        using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(folder + ".zip"))
        {
            Assert.Equal(new[] { "BugReport-1.txt", "BugReport-2.txt", "GlobalInformationReport.txt" }, zip.EntryFileNames.OrderBy(n => n).ToArray());
            using (var reader = new StreamReader(zip["BugReport-2.txt"].OpenReader()))
                Assert.Contains("the door opened", reader.ReadToEnd());
        }
        // The game opens its support page once the upload finishes, so running frames until any
        // URL opens also waits for the post to complete.
        WaitForOpenedURL(null);
        Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
        server.Stop();
        string body = received.Result;
        Assert.StartsWith("http://support.bugreports.example/?logID=", Host.OpenedURL);
        // Guid.Parse checks that the URL ends in a GUID, and ToString gives its canonical form to
        // look for in the multipart body.
        string logID = Guid.Parse(Host.OpenedURL.Substring("http://support.bugreports.example/?logID=".Length)).ToString();
        // The body must hold a logID form field carrying that same GUID, and a logDATA part named
        // log.zip with an application/zip type that contains the exact zip bytes.
        Assert.Matches("name=\"?logID\"?\r\n(.+\r\n)*\r\n" + logID + "\r\n", body);
        Assert.Matches("name=\"?logDATA\"?; filename=\"?log.zip\"?", body);
        Assert.Contains("Content-Type: application/zip\r\n", body);
        Assert.Contains(Encoding.Latin1.GetString(File.ReadAllBytes(folder + ".zip")), body);
        // A successful upload writes no upload-failure line to the report.
        Assert.DoesNotContain("Neuploadnuly", File.ReadAllText(Path.Combine(folder, "BugReport-2.txt")));

        // with nothing listening the failure goes to the report and the FAQ page still opens
        reports.sendPostRequest();
        WaitForOpenedURL(Host.OpenedURL);
        Assert.StartsWith("http://support.bugreports.example/?logID=", Host.OpenedURL);
        // The failure is recorded in BugReport-2 under the EXCEPTION tag at ERROR level.
        Assert.Contains("| T EXCEPTION | < PRO Ann > ! PRI ERROR ! ): Neuploadnuly se soubory na server z duvodu: ", File.ReadAllText(Path.Combine(folder, "BugReport-2.txt")));
    }

    /// <summary>
    /// Binding to port 0 lets the OS pick an unused loopback port. The probe is then stopped so the
    /// HttpListener can take that port.
    /// </summary>
    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Runs frames (at most ten seconds) until the game opens a URL other than the previous one.</summary>
    static void WaitForOpenedURL(string previous)
    {
        // At 1/60 s per frame, ten seconds is at most 600 frames. The 15 ms sleep gives background
        // network work real time to finish between frames.
        Host.RunFor(10f, 1f / 60f, () => { Thread.Sleep(15); return Host.OpenedURL != previous; });
        Assert.NotEqual(previous, Host.OpenedURL);
    }

    /// <summary>
    /// Shows that sending a report with an empty body opens the information modal, titled and
    /// worded from the English pack, and pushes it onto the panel stack.
    /// </summary>
    [Fact]
    public void SendingAReportWithAnEmptyFieldShowsTheEmptyFieldModalPanel()
    {
        StartProfiles("Ann");
        LocalisationManager.Instance.LanguagePackLoad(LocalisationManager.English_Mark);
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var init = new GameObject("MainPanel", typeof(RectTransform));
        // The main panel stays inactive and serves as the panels manager's open-on-init animator.
        // Its parent canvas is where the modal is expected to appear.
        init.SetActive(false);
        init.transform.SetParent(canvas.transform, false);
        var panelsObject = new GameObject("UIPanels");
        panelsObject.SetActive(false);
        UIPanelsManager panels = panelsObject.AddComponent<UIPanelsManager>();
        panels.UIOpenOnInit = init.AddComponent<Animator>();
        SetField(panels, "eventsSystem", new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>());
        panelsObject.SetActive(true);

        var prefab = new GameObject("ModalPanel", typeof(RectTransform), typeof(Animator));
        prefab.SetActive(false);
        ModalPanel modal = prefab.AddComponent<ModalPanel>();
        modal.modalPanelQuestionButtons = new GameObject("Question", typeof(RectTransform));
        modal.modalPanelInformationButtons = new GameObject("Information", typeof(RectTransform));
        modal.modalPanelQuestionButtons.transform.SetParent(prefab.transform, false);
        modal.modalPanelInformationButtons.transform.SetParent(prefab.transform, false);
        // Title and text setters get no key, since the form assigns the "MP_BugRepEmpty" keys when
        // it shows the modal.
        modal.TitleSetter = Setter<Text>("Title", prefab.transform, null);
        modal.TextSetter = Setter<Text>("Text", prefab.transform, null);

        var form = new GameObject("SendReport");
        UISendReport send = form.AddComponent<UISendReport>();
        send.subject = new GameObject("Subject").AddComponent<TMP_Dropdown>();
        send.subject.captionText = new GameObject("Caption").AddComponent<TextMeshProUGUI>();
        send.subject.AddOptions(new List<string> { "Crash" });
        send.bodyText = new GameObject("Body").AddComponent<TMP_InputField>();
        send.ModalPanelPrefab = modal;
        send.MP_BugRepEmpty_HeaderKey = Key("MP_BugRepEmpty_Header");
        send.MP_BugRepEmpty_TextKey = Key("MP_BugRepEmpty_Text");
        // One frame runs the components' Start before the send.
        Host.Frame();

        send.sendBugReport();
        Host.Frame();
        // Single() requires that exactly one modal instance exists under the canvas, so the prefab
        // must not have been shown twice.
        ModalPanel shown = init.transform.parent.GetComponentsInChildren<ModalPanel>().Single();
        Assert.True(shown.gameObject.activeInHierarchy && shown.modalPanelInformationButtons.activeSelf && !shown.modalPanelQuestionButtons.activeSelf);
        Assert.Equal("Missing text", shown.TitleSetter.GetComponent<Text>().text);
        Assert.Equal("Choose a subject and describe the problem.", shown.TextSetter.GetComponent<Text>().text);
        Assert.Same(shown.GetComponent<Animator>(), panels.StackPeek());
    }

    // ---- job 4: credits and end screens ----

    [Fact]
    public void CreditsScrollAndFadeInTheMenuButtonSignalsTheStageAndATapFadesThemOutAndCloses()
    {
        var canvas = new GameObject("CreditsCanvas", typeof(RectTransform), typeof(Canvas));
        var panel = new GameObject("Names", typeof(RectTransform));
        panel.transform.SetParent(canvas.transform, false);
        var go = new GameObject("Credits");
        go.SetActive(false);
        CreditsSceneControl credits = go.AddComponent<CreditsSceneControl>();
        credits.CreditsCanvas = canvas.GetComponent<Canvas>();
        credits.AnimatedCreditsPanel = panel.GetComponent<RectTransform>();
        credits.FadePanel = FadePanel(canvas.transform);
        // The panel travels to y = 1000 over 10 s, so after 5 s in total it should be near y =
        // 500. The fade alpha is about 0.5 at 0.5 s and has reached 0 by 5 s.
        credits.EndPosY = 1000f;
        credits.CreditsDuration = 10f;
        go.SetActive(true);

        Host.RunFor(0.5f);
        Assert.InRange(credits.FadePanel.color.a, 0.45f, 0.55f);
        Host.RunFor(4.5f);
        Assert.Equal(0f, credits.FadePanel.color.a);
        Assert.InRange(credits.AnimatedCreditsPanel.anchoredPosition.y, 495f, 505f);

        // the main menu's credits button tells the current stage, whose graph starts the credits
        var menu = new GameObject("CreditsBtn");
        MainMenu_CreditsBtn button = menu.AddComponent<MainMenu_CreditsBtn>();
        // Two frames let the stage managers start before the button signals the current stage.
        MenuStage(out GameObject creditsStarted);
        Host.Frame();
        Host.Frame();
        button.CreditsBtn();
        Assert.False(creditsStarted.activeSelf);

        // The touch lasts a single Began frame and is then cleared. The tap starts a fade-out of
        // about one second: alpha is near 0.5 after 0.5 s, and after 1.1 s both the credits
        // control and its canvas are destroyed.
        Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(10, 10), phase = TouchPhase.Began, tapCount = 1 });
        Host.Frame();
        Host.SetTouches();
        Host.RunFor(0.5f);
        Assert.InRange(credits.FadePanel.color.a, 0.45f, 0.55f);
        Host.RunFor(0.6f);
        // Destroyed Unity objects compare equal to null, which is how destruction is checked here.
        Assert.True(credits == null && canvas == null);
    }

    [Fact]
    public void TheThankYouScreenShowsTheTotalPlayTimeMailsTheLocalisedTextAndCancelLoadsTheExitScene()
    {
        ProfileManager profiles = StartProfiles("Ann");
        // CH1_TIME holds 3725 seconds, which is 1 h 2 min 5 s and is shown as "01:02:05".
        profiles.SaveObjectData("CH1_TIME", new[] { "3725" });
        LocalisationManager.Instance.LanguagePackLoad(LocalisationManager.English_Mark);

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.SetActive(false);
        ThankYouSceneControl thankYou = canvas.AddComponent<ThankYouSceneControl>();
        thankYou.FadePanel = FadePanel(canvas.transform);
        thankYou.TotalPlayTime = Setter<Text>("TotalTime", canvas.transform, null);
        ThankYouSceneSendEmail email = canvas.AddComponent<ThankYouSceneSendEmail>();
        // The email keys live in private fields, so they are set by reflection before the object
        // activates.
        SetField(email, "subjectKey", Key("ThankYou_EmailSubject"));
        SetField(email, "bodyKey", Key("ThankYou_EmailBody"));
        canvas.SetActive(true);
        Host.Frame();

        Assert.Equal("01:02:05", thankYou.TotalPlayTime.GetComponent<Text>().text);
        Host.RunFor(1.1f);
        Assert.Equal(0f, thankYou.FadePanel.color.a);

        email.openDefaultEmailEditor();
        // The mailto link carries the localised subject and body percent-encoded, with spaces as
        // %20 and the body's line break as %0A.
        Assert.Equal("mailto:?subject=A%20game%20worth%20playing&body=I%20have%20just%20finished%20this%20game.%0AGive%20it%20a%20try!", Host.OpenedURL);

        // Cancelling fades out over about a second, then loads the MainMenu scene and destroys the
        // thank-you control.
        thankYou.CancelCredits();
        Host.RunFor(0.5f);
        Assert.InRange(thankYou.FadePanel.color.a, 0.45f, 0.55f);
        Host.RunFor(0.6f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(thankYou == null);
    }

    // ---- job 5: front end ----

    [Fact]
    public void TheCloudsTurnTheLetterFliesAlongItsCurveAndTheBookPagePlaysItsState()
    {
        var clouds = new GameObject("Clouds").AddComponent<Introduction_CloudsAndAmbient>();
        // One revolution takes 8 s, so after 1 s the clouds have turned 360/8 = 45 degrees about
        // z.
        clouds.OneRevolutionTime = 8f;

        var curve = new GameObject("Curve").AddComponent<BezierCurve>();
        // The handles mirror each other along x, so the curve runs straight from x = 0 to x = 10
        // and its midpoint in time is near x = 5.
        curve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(0, 0, 0), handleOut = new Vector3(1, 0, 0) });
        curve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(10, 0, 0), handleIn = new Vector3(-1, 0, 0) });
        var letter = new GameObject("Letter").AddComponent<MoveObjectOnBezierCurve>();
        letter.BezCurve = curve;
        letter.ModelRoot = new GameObject("Model");
        letter.ModelRoot.SetActive(false);
        letter.AnimatonDuration = 2f;
        // Starting the animation activates the hidden model. Halfway through the 2 s run it faces
        // +x along the curve, and once the run ends it rests at x = 10 and is hidden again.
        letter.REFLNODE_StartModelAnimation();

        Host.RunFor(1f);
        Assert.Equal(45f, clouds.transform.localEulerAngles.z, 1);
        Assert.True(letter.ModelRoot.activeSelf);
        Assert.InRange(letter.ModelRoot.transform.position.x, 4.8f, 5.2f);
        Assert.True(Vector3.Distance(Vector3.right, letter.ModelRoot.transform.forward) < 1e-4f);
        Host.RunFor(1.1f);
        Assert.Equal(10f, letter.ModelRoot.transform.position.x, 3);
        Assert.False(letter.ModelRoot.activeSelf);

        var pageObject = new GameObject("Page");
        BookOfBackersPage page = pageObject.AddComponent<BookOfBackersPage>();
        page.PageAnimator = pageObject.AddComponent<Animator>();
        // One frame initialises the animator before the page sets its state.
        Host.Frame();
        // The state is checked in the same frame, so the page must jump straight to TopUp at
        // normalised time 0.25 without any crossfade.
        page.UpdatePageAnim(0.25f, page.IDTopUp);
        AnimatorStateInfo state = page.PageAnimator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("TopUp"));
        Assert.Equal(0.25f, state.normalizedTime, 3);
    }

    [Fact]
    public void PauseStopsTimeAndMusicAndTellsListenersAndUnpauseRestoresThemOnceThePanelHasClosed()
    {
        StartProfiles("Ann");
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var audioPrefab = new GameObject("AudioObject");
        audioPrefab.transform.SetParent(prefabs.transform);
        // The audio object prefab sits under an inactive parent and has playOnAwake turned off, so
        // copies of it only play when the manager starts them.
        audioPrefab.AddComponent<AudioObject>().ObjectAudioSource.playOnAwake = false;
        var audioObject = new GameObject("Audio");
        audioObject.SetActive(false);
        AudioManager audio = audioObject.AddComponent<AudioManager>();
        audio.DefaultAudioObject = audioPrefab.GetComponent<AudioObject>();
        audioObject.SetActive(true);
        // A 60-second "theme" clip is added to the audio manager, so music is still playing when
        // pause is toggled.
        audio.AddAudioItem(false, Host.CreateAudioClip("theme", 60f));

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var panel = new GameObject("PausePanel", typeof(RectTransform));
        panel.SetActive(false);
        panel.transform.SetParent(canvas.transform, false);
        var initPanel = new GameObject("PauseInit", typeof(RectTransform));
        initPanel.SetActive(false);
        initPanel.transform.SetParent(canvas.transform, false);
        // Input, camera and event-system managers share one object, and the panels manager is
        // given that event system by reflection.
        var managers = new GameObject("PauseManagers", typeof(InputManagerAdvanced), typeof(CameraManager), typeof(EventSystem));
        var panelsObject = new GameObject("UIPanels");
        panelsObject.SetActive(false);
        SetField(panelsObject.AddComponent<UIPanelsManager>(), "eventsSystem", managers.GetComponent<EventSystem>());
        panelsObject.SetActive(true);
        var pauseObject = new GameObject("Pause");
        pauseObject.SetActive(false);
        BaseAnimationUI pausePanel = panel.AddComponent<BaseAnimationUI>();
        Animator panelAnimator = panel.AddComponent<Animator>();
        // The panel's animator uses a controller whose ChangeState flag drives opening and
        // closing. The pause manager reaches the animator through BaseAnimationUI.
        panelAnimator.runtimeAnimatorController = PanelController("ChangeState");
        SetField(pausePanel, "_panelAnimator", panelAnimator);
        PauseMenuManager pause = pauseObject.AddComponent<PauseMenuManager>();
        SetField(pause, "pausePanel", pausePanel);
        SetField(pause, "initPanel", initPanel.AddComponent<Animator>());
        SetField(pause, "exclusionZonePanel", panel.GetComponent<RectTransform>());
        pauseObject.SetActive(true);
        Host.Frame();
        audio.PlayAudioMusic("theme");
        Host.Frame();
        var told = new List<bool>();
        // Each change of pause state is recorded, so the test can check that listeners hear
        // exactly one true and then one false.
        pause.PauseMenuChangedEvent += shown => told.Add(shown);

        // Pausing sets timeScale to 0, stops the music, opens the panel and the init panel, and
        // raises ChangeState.
        pause.PauseMenu();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(audio.CurrentMusicAudioObject.ObjectAudioSource.isPlaying);
        Assert.True(pause.PauseMenuShowed && panel.activeSelf && panelAnimator.GetBool("ChangeState") && initPanel.activeSelf);
        Assert.Equal(new List<bool> { true }, told);

        Host.Frame();
        // After one frame the panel is in its Opened state. Only then does the second PauseMenu
        // call unpause.
        Assert.True(panelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Opened"));
        pause.PauseMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(audio.CurrentMusicAudioObject.ObjectAudioSource.isPlaying);
        Assert.False(panelAnimator.GetBool("ChangeState"));
        // Time and music come back at once. The panel stays up until its close animation has run,
        // which takes about three frames at 1/60 s.
        Host.RunFor(3f / 60f);
        Assert.False(pause.PauseMenuShowed || panel.activeSelf);
        Assert.Equal(new List<bool> { true, false }, told);
    }
}
