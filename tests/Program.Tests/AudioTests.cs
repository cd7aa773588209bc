/*
 * Plays the game's audio in a simulated engine host and checks the results. It covers named items
 * that an audio manager plays as AudioObject instances, logic nodes that play, stop or change
 * audio on a signal, and volume sliders that drive the mixer and are saved with the profile. It
 * also covers objects that sound when they move, turn or are hit by particles, and a starter that
 * keeps music going. Each scene is built by hand, and every GameObject stays inactive until its
 * fields are set so that its components wake with them. Host.Frame and Host.RunFor advance time,
 * so most checks follow a frame that lets queued starts, stops and removals take effect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class AudioTests : EngineTest
{
    // ---- scene building ----

    /// <summary>Adds an audio item made from a clip, as the manager's editor does, and gives it back (the item the editor selects).</summary>
    static AudioItem AddItem(AudioManager manager, string clipName, float length)
    {
        // The clip the host makes has the given length in seconds, and the tests time one-shot
        // removal and music changes from it.
        manager.AddAudioItem(false, Host.CreateAudioClip(clipName, length));
        return manager.GetCurrentSelectedAudioItem();
    }

    /// <summary>
    /// Collects every AudioObject in the scene with a matching item name, so a test can count the
    /// instances of one item or check that none remain.
    /// </summary>
    static AudioObject[] Playing(string itemName)
    {
        return Object.FindObjectsOfType<AudioObject>().Where(a => a.AudioItemName == itemName).ToArray();
    }

    /// <summary>An object the logic finds by its ID, with the given components, awake (the components manager made first if the scene has none).</summary>
    static new GameObject Identified(string name, params System.Type[] components)
    {
        // The InstanceExistsInScene check keeps this to a single ComponentsManager when one test
        // creates several identified objects.
        if (!ComponentsManager.InstanceExistsInScene()) new GameObject("Components", typeof(ComponentsManager));
        return EngineTest.Identified(name, components);
    }

    /// <summary>
    /// Routes the signal through LogicHandler by the handler's CompID. Some tests assert right
    /// after the signal without a frame, so the handler's nodes act within this call.
    /// </summary>
    static void Signal(GraphicalLogicHandler handler, string signal) { LogicHandler.SendSignalToLogicHandler(handler.CompID, signal); }

    /// <summary>The pause menu with its animated pause panel, awake.</summary>
    static PauseMenuManager NewPauseMenu()
    {
        // The panel is inactive while the private _panelAnimator field gets its Animator, so
        // nothing on the panel wakes before the field is set.
        var pausePanel = new GameObject("PausePanel");
        pausePanel.SetActive(false);
        SetField(pausePanel.AddComponent<BaseAnimationUI>(), "_panelAnimator", pausePanel.AddComponent<Animator>());
        // The menu is inactive while pausePanel is assigned, and activating it afterwards runs
        // PauseMenuManager's Awake and OnEnable with the panel already in place.
        var go = new GameObject("PauseMenu");
        go.SetActive(false);
        PauseMenuManager pause = go.AddComponent<PauseMenuManager>();
        SetField(pause, "pausePanel", pausePanel.GetComponent<BaseAnimationUI>());
        go.SetActive(true);
        return pause;
    }

    static AudioMixerManager NewMixerManager()
    {
        var go = new GameObject("AudioMixer");
        // The object is kept inactive while AddMixerManager builds the manager, so the manager
        // wakes only once it is fully made.
        go.SetActive(false);
        AudioMixerManager audio = AddMixerManager(go, true);
        go.SetActive(true);
        return audio;
    }

    static float MixerValue(AudioMixerManager audio, string parameter)
    {
        // GetFloat returns false for a name the mixer does not expose, so the assertion fails
        // there instead of passing on the default 0.
        Assert.True(audio.masterMixer.GetFloat(parameter, out float value));
        return value;
    }

    // ---- job 1: named audio ----

    [Fact]
    public void NamedItemsPlayAsAudioObjectsMusicReplacesMusicAndFinishedSoundsAreRemoved()
    {
        AudioManager manager = NewAudioManager();
        AudioItem door = AddItem(manager, "door", 1f);
        // Worked volume: the item's 0.5 times the sub-item's 0.8 gives the 0.4 expected on the
        // door's AudioSource.
        door.audioItemVolume = 0.5f;
        door.audioSubItems[0].subItemVolume = 0.8f;
        AddItem(manager, "theme", 10f);
        AddItem(manager, "rain", 12f);
        AddItem(manager, "wind", 6f).loop = true;
        var started = new List<float>();
        // MusicStarted passes a float, and the expectations below match it to the clip lengths: 10
        // for theme and 12 for rain.
        manager.MusicStarted += started.Add;
        var room = new GameObject("Room").transform;
        room.position = new Vector3(5f, 0f, 0f);

        // The sound goes under room, which sits at x 5. The position check expects (1, 2, 3) as a
        // world position, not offset by the parent.
        manager.PlayAudioSound("door", new Vector3(1f, 2f, 3f), room);
        manager.PlayAudioMusic("theme");
        manager.PlayAudioAmbient("wind");
        // One frame lets the three starts take effect before the objects are looked up.
        Host.Frame();

        AudioObject doorSound = Playing("door").Single();
        Assert.Equal("AudioObject: I: door , SI: door", doorSound.name);
        Assert.Same(room, doorSound.transform.parent);
        Assert.Equal(new Vector3(1f, 2f, 3f), doorSound.transform.position);
        Assert.Equal("door", doorSound.ObjectAudioSource.clip.name);
        Assert.Equal(0.4f, doorSound.ObjectAudioSource.volume, 4);
        Assert.False(doorSound.ObjectAudioSource.loop);
        Assert.True(doorSound.ObjectAudioSource.isPlaying);
        Assert.True(manager.CurrentAmbientAudioObject.ObjectAudioSource.loop);
        Assert.Equal(new List<float> { 10f }, started);

        // the next music ends the one before
        AudioObject first = manager.CurrentMusicAudioObject;
        manager.PlayAudioMusic("rain");
        Host.Frame();
        // The == here is Unity's overload, which is true for a destroyed object, so it checks that
        // the earlier music object was destroyed.
        Assert.True(first == null);
        Assert.Equal("rain", manager.CurrentMusicAudioObject.ObjectAudioSource.clip.name);
        Assert.Equal(new List<float> { 10f, 12f }, started);

        // the one-shot sound goes away once its clip has played; the looping ambient stays
        Host.RunFor(1.1f);
        // 1.1 seconds is just past the end of the door's 1 second clip.
        Assert.Empty(Playing("door"));
        Assert.True(manager.CurrentAmbientAudioObject.ObjectAudioSource.isPlaying);
        // A childCount of 0 shows the finished sound was destroyed, not only stopped, because it
        // had been parented to room.
        Assert.Equal(0, room.childCount);
    }

    [Fact]
    public void InstanceLimitsHoldAndSoundsStopByNameAndPauseAndUnpauseAll()
    {
        AudioManager manager = NewAudioManager();
        AudioItem step = AddItem(manager, "step_a", 5f);
        // The item is renamed after it is added, so it now plays under the name step and picks
        // between its two sub-item clips. maxInstances 2 caps the three requests below at two live
        // objects.
        step.audioItemName = "step";
        step.AddAudioSubItem(false, Host.CreateAudioClip("step_b", 5f));
        step.maxInstances = 2;
        AddItem(manager, "clock", 5f);
        AddItem(manager, "theme", 10f);
        AddItem(manager, "wind", 6f).loop = true;

        for (int i = 0; i < 3; i++) manager.PlayAudioSound("step");
        manager.PlayAudioSound("clock");
        manager.PlayAudioMusic("theme");
        manager.PlayAudioAmbient("wind");
        Host.Frame();
        AudioObject[] steps = Playing("step");
        Assert.Equal(2, steps.Length);
        // Either clip may be picked for each instance, so the check only tests membership in the
        // two names.
        Assert.All(steps, s => Assert.Contains(s.ObjectAudioSource.clip.name, new[] { "step_a", "step_b" }));

        // the pause menu pauses all but the ambient
        manager.PauseAll(true);
        Assert.False(manager.CurrentMusicAudioObject.ObjectAudioSource.isPlaying);
        Assert.All(steps, s => Assert.False(s.ObjectAudioSource.isPlaying));
        Assert.True(manager.CurrentAmbientAudioObject.ObjectAudioSource.isPlaying);
        manager.UnPauseAll(true);
        Assert.True(manager.CurrentMusicAudioObject.ObjectAudioSource.isPlaying);
        Assert.All(steps, s => Assert.True(s.ObjectAudioSource.isPlaying));

        // Stopping by name removes every step instance and leaves clock alone. Music and ambient
        // have their own stop calls, which also clear the manager's current references.
        manager.StopAudioSound("step");
        manager.StopAudioMusic();
        manager.StopAmbientAudio();
        Host.Frame();
        Assert.Empty(Playing("step"));
        Assert.Single(Playing("clock"));
        Assert.Null(manager.CurrentMusicAudioObject);
        Assert.Null(manager.CurrentAmbientAudioObject);
        Assert.Empty(Playing("wind"));
        // With no step instances left, a new request plays again.
        manager.PlayAudioSound("step");
        Host.Frame();
        Assert.Single(Playing("step"));
    }

    // ---- job 2: audio nodes ----

    [Fact]
    public void AudioNodesPlayAndStopNamedAudioChangeASourcesClipAndSwitchAnAudibleObjectOff()
    {
        // The pause menu and mixer manager are present so the nodes run in a scene laid out as in
        // the game.
        NewPauseMenu();
        NewMixerManager();
        AudioManager manager = NewAudioManager();
        AddItem(manager, "door", 5f);
        AddItem(manager, "theme", 10f);
        GameObject spot = Identified("Spot");
        spot.transform.position = new Vector3(1f, 0f, 2f);
        GameObject room = Identified("Room");
        GameObject radio = Identified("Radio", typeof(AudioSource));
        GameObject fan = Identified("Fan", typeof(AudibleObject));
        var playDoor = Node<PlayAudioLogicNode>();
        // PositionID and ParentID name identified objects, so the door sound goes to Spot's world
        // position and under Room.
        playDoor.AudioItemName = "door";
        playDoor.PositionID = ID(spot);
        playDoor.ParentID = ID(room);
        var playTheme = Node<PlayAudioLogicNode>();
        // AudioType picks the kind of audio. The stop node set to Music needs no item name and
        // ends whatever music is current.
        playTheme.AudioType = AudioTypeEnum.Music;
        playTheme.AudioItemName = "theme";
        var stopDoor = Node<StopAudioLogicNode>();
        stopDoor.AudioItemName = "door";
        var stopTheme = Node<StopAudioLogicNode>();
        stopTheme.AudioType = AudioTypeEnum.Music;
        var changeClip = Node<AudioSourceClipChangeNode>();
        // The clip node and the enable node find their targets through UnityAnimatorObjectID,
        // using the same identified-object IDs.
        changeClip.UnityAnimatorObjectID = ID(radio);
        changeClip.ClipToPlay = Host.CreateAudioClip("jingle", 3f);
        var fanOff = Node<EnabledAudioLogicNode>();
        fanOff.UnityAnimatorObjectID = ID(fan);
        fanOff.IsEnabled = false;
        // Three handlers, each answering one signal by running its two nodes.
        GraphicalLogicHandler play = Logic("play", playDoor, playTheme), stop = Logic("stop", stopDoor, stopTheme), change = Logic("change", changeClip, fanOff);

        Signal(play, "play");
        Host.Frame();
        AudioObject door = Playing("door").Single();
        Assert.Equal(new Vector3(1f, 0f, 2f), door.transform.position);
        Assert.Same(room.transform, door.transform.parent);
        Assert.Equal("theme", manager.CurrentMusicAudioObject.AudioItemName);

        Signal(stop, "stop");
        Host.Frame();
        Assert.Empty(Playing("door"));
        Assert.Null(manager.CurrentMusicAudioObject);

        Signal(change, "change");
        // No frame passes between the signal and these checks, so the clip change and the
        // switch-off happen within the signal.
        Assert.Equal("jingle", radio.GetComponent<AudioSource>().clip.name);
        Assert.False(fan.GetComponent<AudibleObject>().AudibleObjectEnabled);
    }

    // ---- job 3: mixer volumes ----

    [Fact]
    public void SlidersSetTheMixerVolumesThroughTheCurveAndSaveThemAndThePauseMenuSwitchesTheSnapshot()
    {
        PauseMenuManager pause = NewPauseMenu();
        // Registers a one-key English language pack under the localisation directory plus EN,
        // where the localisation manager looks it up.
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "EN", new TextAsset("<language name=\"English\" title=\"EN\"><item key=\"ON\">On</item></language>"));
        var managers = new GameObject("Managers");
        // The mixer, localisation and profile managers share one inactive object, so all of them
        // are added and the curve is set before any wakes.
        managers.SetActive(false);
        AudioMixerManager audio = AddMixerManager(managers, true);
        // Curve points map 0 to 0, 0.5 to 0.75 and 1 to 1. The mixer gets -80 + 80 *
        // curve(slider), so music at 0.5 gives -80 + 80 * 0.75 = -20, and ambient at 0 gives -80.
        audio.SoundIntensityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.75f), new Keyframe(1f, 1f));
        AddLocalisation(managers);
        managers.AddComponent<ProfileManager>();
        managers.SetActive(true);

        // the settings panel: its sliders call the mixer manager, as the scene wires them
        var ui = new GameObject("SoundSettings");
        ui.SetActive(false);
        var sound = new GameObject("Sound").AddComponent<UISwitcher>();
        sound.textForSwitching = new GameObject("SoundText", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).AddComponent<UISetterLanguage>();
        // The switcher's states are the localisation keys OFF and ON, in that order.
        foreach (string key in new[] { "OFF", "ON" }) { var k = ScriptableObject.CreateInstance<LocalisationKey>(); k.LocalKey = key; sound.possibleQuality.Add(k); }
        var handler = ui.AddComponent<UISwitchersSoundHandler>();
        handler.switcherSoundEnable = sound;
        // Each slider forwards its value to one mixer setter through onValueChanged, so assigning
        // value below writes the mixer at once.
        Slider NewSlider(string name, UnityEngine.Events.UnityAction<float> set)
        {
            Slider slider = new GameObject(name, typeof(Slider)).GetComponent<Slider>();
            slider.onValueChanged.AddListener(set);
            return slider;
        }
        handler.sliderMusic = NewSlider("Music", audio.setMusicVol);
        handler.sliderSFX = NewSlider("SFX", audio.setSFXVol);
        handler.sliderAmbient = NewSlider("Ambient", audio.setAmbientVol);
        ui.SetActive(true);
        // After the first frame the game snapshot is current and the music slider starts at 1.
        Host.Frame();
        Assert.Same(audio.GameAudioSnapshot, Host.CurrentSnapshot(audio.masterMixer));
        Assert.Equal(1f, handler.sliderMusic.value);

        handler.sliderMusic.value = 0.5f;
        handler.sliderSFX.value = 0.25f;
        handler.sliderAmbient.value = 0f;
        Assert.Equal(-20f, MixerValue(audio, "musicVol"), 3);
        Assert.Equal(-80f + 80f * audio.SoundIntensityCurve.Evaluate(0.25f), MixerValue(audio, "sfxVol"), 3);
        Assert.Equal(-80f, MixerValue(audio, "ambientVol"), 3);
        // Master stays at 0 because only the three group sliders moved.
        Assert.Equal(0f, MixerValue(audio, "masterVol"), 3);

        // saved with the profile list: master on, ambient, music, SFX
        Host.RunFor(0.3f);
        // The profile list is read with Encoding.Unicode and split on the platform line break,
        // which lets the SOUND marker line be found by exact match.
        string[] saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "Profiles", "plist"), System.Text.Encoding.Unicode).Split(System.Environment.NewLine);
        int sound0 = System.Array.IndexOf(saved, "-------------- SOUND --------------");
        Assert.Equal(new[] { "True", "0", "0.5", "0.25" }, saved.Skip(sound0 + 1).Take(4));

        // Showing the pause menu switches the mixer to the paused snapshot.
        pause.PauseMenu();
        Assert.Same(audio.GamePausedAudioSnapshot, Host.CurrentSnapshot(audio.masterMixer));
    }

    // ---- job 4: object sounds ----

    [Fact]
    public void AnAudibleObjectsLoopFollowsItsMovementFadesAndStopsAfterItAndIsSilentWhilePaused()
    {
        PauseMenuManager pause = NewPauseMenu();
        AudioMixerManager mixer = NewMixerManager();
        var go = new GameObject("Drawer");
        go.SetActive(false);
        AudibleObject audible = go.AddComponent<AudibleObject>();
        // Clip is a private field, set by reflection before the object wakes.
        SetField(audible, "Clip", Host.CreateAudioClip("slide", 2f));
        audible.AudioOnPositionChange = true;
        audible.PositionVolumeCurve = new NormalizedXYCurve(0.1f, 1f);
        go.SetActive(true);
        AudioSource source = audible.ASource;
        // With no movement in the first 0.1 seconds the source stays silent, yet it is already
        // routed to the sound effects group.
        Host.RunFor(0.1f);
        Assert.False(source.isPlaying);
        Assert.Same(mixer.soundEffectsMixerGroup, source.outputAudioMixerGroup);

        // moving 0.05 a frame asks for half the volume; it rises at 2 a second
        for (int i = 0; i < 6; i++) { go.transform.localPosition += new Vector3(0.05f, 0f, 0f); Host.Frame(0.1f); }
        // Worked number: six frames of 0.1 seconds. Rising at 2 a second, the volume reaches the
        // requested 0.5 after 0.25 seconds and holds there through 0.6.
        Assert.True(source.isPlaying);
        Assert.True(source.loop);
        Assert.Equal(0.5f, source.volume, 3);

        // at rest it falls to nothing and stops a second later
        Host.RunFor(0.5f, 0.1f);
        // Half a second at rest, falling at 2 a second, takes 0.5 down to 0 while the source keeps
        // playing. A further 1.1 seconds at 0 stops it.
        Assert.Equal(0f, source.volume);
        Assert.True(source.isPlaying);
        Host.RunFor(1.1f, 0.1f);
        Assert.False(source.isPlaying);

        // moving again sounds again, but nothing is heard while the pause menu shows
        go.transform.localPosition += new Vector3(0.05f, 0f, 0f);
        Host.Frame(0.1f);
        Assert.True(source.isPlaying);
        // Once the pause menu shows, a move still happens but the volume stays at 0.
        pause.PauseMenu();
        go.transform.localPosition += new Vector3(0.05f, 0f, 0f);
        Host.Frame(0.1f);
        Assert.Equal(0f, source.volume);
    }

    [Fact]
    public void ObjectsPlayTheirItemWhenTurnedOrMovedOrHitByParticlesAndMusicFollowsMusic()
    {
        AudioManager manager = NewAudioManager();
        AddItem(manager, "creak", 5f);
        AddItem(manager, "hiss", 5f);
        AddItem(manager, "song_a", 3f);
        AddItem(manager, "song_b", 3f);
        // GameManagers adds the scene's other managers. The two 3 second song clips set the music
        // timing checked at the end.
        GameManagers();
        var room = new GameObject("Room").transform;

        var door = new GameObject("Door");
        door.SetActive(false);
        AudibleObjectSingleSound single = door.AddComponent<AudibleObjectSingleSound>();
        // Both position and rotation changes play the item. itemName and parentPosition are
        // private fields, set before the door wakes.
        single.AudioOnPositionChange = single.AudioOnRotationChange = true;
        SetField(single, "itemName", "creak");
        SetField(single, "parentPosition", room);
        door.SetActive(true);

        var starterObject = new GameObject("Music");
        starterObject.SetActive(false);
        MusicAutomaticStarter starter = starterObject.AddComponent<MusicAutomaticStarter>();
        starter.MusicAudioItems.AddRange(new[] { "song_a", "song_b" });
        // Min and max are both 2, so the wait after each song is exactly 2 seconds.
        starter.MinWaitAfterLastMusic = starter.MaxWaitAfterLastMusic = 2f;
        starterObject.SetActive(true);
        var started = new List<float>();
        manager.MusicStarted += started.Add;
        Host.RunFor(0.1f);

        // a turn under the minimum angle is quiet; past it the item plays at the door, under its parent; again only after the delay
        door.transform.localRotation = Quaternion.Euler(0f, 0.5f, 0f);
        // 0.5 degrees stays under the minimum turn; the 20 degrees that follows passes it.
        Host.Frame();
        Assert.Empty(Playing("creak"));
        door.transform.localRotation = Quaternion.Euler(0f, 20f, 0f);
        Host.Frame();
        AudioObject creak = Playing("creak").Single();
        Assert.Same(room, creak.transform.parent);
        // This move comes right after the turn, inside the delay, so there is still only one
        // creak.
        door.transform.localPosition = new Vector3(0f, 0f, 1f);
        Host.Frame();
        Assert.Single(Playing("creak"));
        // After 1 second a new move plays a second creak. The door has no parent, so its local
        // position is also where that sound is placed.
        Host.RunFor(1f);
        door.transform.localPosition = new Vector3(0f, 0f, 2f);
        Host.Frame();
        Assert.Equal(2, Playing("creak").Length);
        Assert.Equal(new Vector3(0f, 0f, 2f), Playing("creak").Last().transform.position);

        // particles that hit something play the item at the parent
        var steam = new GameObject("Steam", typeof(ParticleSystem));
        steam.SetActive(false);
        SoundOnParticleCollision hiss = steam.AddComponent<SoundOnParticleCollision>();
        hiss.AudioItem = "hiss";
        hiss.parent = new GameObject("Pipe").transform;
        hiss.parent.position = new Vector3(3f, 1f, 0f);
        steam.SetActive(true);
        // SendMessage calls the component's OnParticleCollision as a particle hit would, passing a
        // wall object.
        steam.SendMessage("OnParticleCollision", new GameObject("Wall"));
        Assert.Equal(new Vector3(3f, 1f, 0f), Playing("hiss").Single().transform.position);

        // the first music starts after the wait, the next one the clip's length and the wait later
        Host.RunFor(1f);
        // Worked timeline: the first song starts at the 2 second wait, before this check at about
        // 2.2 seconds. The 3 second song ends near 5, so nothing plays at about 6.7. The next
        // starts at 7, before the check near 7.3.
        Assert.Single(started);
        Assert.Contains(manager.CurrentMusicAudioObject.AudioItemName, new[] { "song_a", "song_b" });
        Host.RunFor(4.5f);
        Assert.Null(manager.CurrentMusicAudioObject);
        Host.RunFor(0.6f);
        Assert.Equal(new List<float> { 3f, 3f }, started);
        Assert.NotNull(manager.CurrentMusicAudioObject);
    }
}
