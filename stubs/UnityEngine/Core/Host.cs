// NOT Unity API: the host side of the Unity stand-in, for the example and the tests only. It does the engine's part: scenes built in code, frames run with a given delta time, input, screen size and the persistent data path set.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();

        /// <summary>The URL the game last asked to open (nothing is opened here).</summary>
        public static string OpenedURL { get; internal set; }
        /// <summary>Set when the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers the code that builds a scene's objects when that scene loads.</summary>
        public static void RegisterScene(string name, Action<Scene> build) { SceneBuilders[name] = build; }

        internal static void BuildScene(string name, Scene scene) { if (SceneBuilders.TryGetValue(name, out Action<Scene> build)) build(scene); }

        /// <summary>Loads a scene of the build at once, as the player does with the first scene.</summary>
        public static void LoadFirstScene(string name)
        {
            SceneManager.LoadScene(name);
            SceneManager.ProcessLoads();
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame(float deltaTime = 1f / 60f) { Runtime.Frame(deltaTime); }

        /// <summary>Runs frames of the given delta time until the given (scaled or not) time has passed or the condition holds.</summary>
        public static int RunFor(float seconds, float deltaTime = 1f / 60f, Func<bool> until = null)
        {
            int frames = 0;
            for (float t = 0; t < seconds - 1e-5f; t += deltaTime)
            {
                Runtime.Frame(deltaTime);
                frames++;
                if (until != null && until()) break;
            }
            return frames;
        }

        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
        public static void SetMouseButton(int button, bool pressed) { if (pressed) Input.Buttons.Add(button); else Input.Buttons.Remove(button); }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) Input.Keys.Add(key); else Input.Keys.Remove(key); }
        public static void SetTouches(params Touch[] touches) { Input.Touches = touches; }
        public static void SetScreenSize(int width, int height) { Screen.SetSize(width, height); }
        public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }
        /// <summary>Runs the game as on the given platform (Application.platform), until Reset.</summary>
        public static void SetPlatform(RuntimePlatform platform) { Application.PlatformOverride = platform; }

        // ---- assets (the project's assets are not here: the host makes the ones a run needs) ----

        /// <summary>Makes an asset loadable with Resources.Load at the path (relative to a Resources folder, without extension).</summary>
        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }
        public static AnimationClip CreateAnimationClip(string name, float length) { return new AnimationClip(name, length); }
        public static RuntimeAnimatorController CreateAnimatorController(string name, params AnimationClip[] clips) { return new RuntimeAnimatorController(name, clips); }
        /// <summary>The state an animator running the controller enters when it is enabled.</summary>
        public static void SetDefaultState(RuntimeAnimatorController controller, string state) { controller.DefaultState = state; }
        /// <summary>A transition of the controller (instant): from the state to the other one in the first frame the bool parameter has the value.</summary>
        public static void AddTransition(RuntimeAnimatorController controller, string from, string to, string boolParameter, bool value)
        {
            controller.Transitions.Add((Animator.StringToHash(from), to, Animator.StringToHash(boolParameter), value));
        }
        public static AudioClip CreateAudioClip(string name, float length) { return new AudioClip(name, length); }
        public static AudioMixer CreateAudioMixer(string name, IDictionary<string, float> exposedParameters) { return new AudioMixer(name, exposedParameters); }
        public static AudioMixerGroup CreateAudioMixerGroup(AudioMixer mixer, string name) { return new AudioMixerGroup(mixer, name); }
        public static AudioMixerSnapshot CreateAudioMixerSnapshot(AudioMixer mixer, string name) { return new AudioMixerSnapshot(mixer, name); }
        /// <summary>The snapshot the mixer last transitioned to (null before any).</summary>
        public static AudioMixerSnapshot CurrentSnapshot(AudioMixer mixer) { return mixer.CurrentSnapshot; }
        /// <summary>The emissive colour DynamicGI.SetEmissive last gave the renderer (nothing is lit).</summary>
        public static Color EmissiveGI(Renderer renderer) { return renderer.EmissiveGI; }
        /// <summary>The analytics events the game sent (nothing leaves the machine), oldest first.</summary>
        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents { get { return Analytics.Analytics.Sent; } }

        /// <summary>Ends a run: every object, scene builder, input and time is reset, as a fresh start of the player.</summary>
        public static void Reset()
        {
            Runtime.Clear();
            SceneBuilders.Clear();
            Input.Reset();
            Time.Reset();
            Screen.Reset();
            SceneManager.ResetActiveScene();
            Resources.Clear();
            Analytics.Analytics.Sent.Clear();
            Physics.ResetState(); Shader.ResetState(); QualitySettings.ResetState(); LightmapSettings.ResetState(); Cursor.visible = true;
            OpenedURL = null;
            QuitRequested = false;
            Application.PlatformOverride = null;
        }
    }
}
