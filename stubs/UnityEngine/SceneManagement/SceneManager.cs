// Stand-in for the Unity engine (not Unity's code): scenes and their loading. A scene loads when the build's scene list (src/ProjectSettings/EditorBuildSettings.asset) names it; the host's part builds its objects.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads are queued on Runtime.SceneLoads and run by ProcessLoads at the end of a frame; a
    /// Single load clears the scene objects, makes the new scene active and tells Time a level
    /// loaded, then Host.BuildScene creates its objects and sceneLoaded fires.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad", -1);

        readonly string _name;
        readonly int _buildIndex;

        internal Scene(string name, int buildIndex) { _name = name; _buildIndex = buildIndex; }

        public string name { get { return _name; } }
        public int buildIndex { get { return _buildIndex; } }
        public bool IsValid() { return _name != null; }
        /// <summary>
        /// True for any scene with a name, even the empty-named starting active scene, unlike
        /// Unity, where it tells whether that scene is currently loaded.
        /// </summary>
        public bool isLoaded { get { return _name != null; } }

        public static bool operator ==(Scene a, Scene b) { return a._name == b._name && a._buildIndex == b._buildIndex; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return (_name ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        static Scene _active = new Scene("", -1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return ProjectSettings.Scenes.Count; } }

        public static Scene GetActiveScene() { return _active; }

        internal static void ResetActiveScene() { _active = new Scene("", -1); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, 0); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(NameOf(sceneBuildIndex), mode, 0); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode, 1); }

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < ProjectSettings.Scenes.Count ? Path.GetFileNameWithoutExtension(ProjectSettings.Scenes[buildIndex]) : "#" + buildIndex;
        }

        /// <summary>LoadScene loads at the end of this frame; LoadSceneAsync is ready a frame later.</summary>
        static AsyncOperation Queue(string sceneName, LoadSceneMode mode, int frames)
        {
            int index = ProjectSettings.Scenes.FindIndex(p => Path.GetFileNameWithoutExtension(p) == sceneName || p == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { ReadyFrame = Time.frameCount + frames };
            var scene = new Scene(NameOf(index), index);
            op.Activate = () =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    Runtime.UnloadSceneObjects();
                    _active = scene;
                    Time.LevelLoaded();
                }
                Host.BuildScene(scene.name, scene);
                sceneLoaded?.Invoke(scene, mode);
            };
            Runtime.SceneLoads.Add(op);
            return op;
        }

        /// <summary>End of frame: a load is ready (0.9) the frame after it was asked for, and activates once it is allowed to.</summary>
        internal static void ProcessLoads()
        {
            foreach (AsyncOperation op in Runtime.SceneLoads.ToList())
            {
                if (Time.frameCount < op.ReadyFrame) continue;
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                Runtime.SceneLoads.Remove(op);
                op.Activate();
                op.Finish();
            }
        }
    }
}
