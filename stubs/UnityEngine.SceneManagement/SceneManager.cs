// Stand-in for UnityEngine.SceneManagement (Unity engine): a build list of scene names; loads destroy what is not DontDestroyOnLoad, set the active scene and raise sceneLoaded. A loaded scene is empty until the host fills it (StandIn.Host.SceneLoading).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal string m_name;
        internal int m_buildIndex;

        internal Scene(int handle, string name, int buildIndex)
        {
            this.handle = handle;
            m_name = name;
            m_buildIndex = buildIndex;
        }

        public string name { get { return m_name; } }
        public int buildIndex { get { return m_buildIndex; } }
        public bool isLoaded { get { return SceneManager.loaded.Contains(this); } }
        public bool IsValid() { return handle != 0; }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static string[] buildScenes = new string[0];
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static readonly Scene dontDestroyScene = new Scene(-1, "DontDestroyOnLoad", -1);
        internal static Scene? loadingScene;
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static Scene active;
        static int handles;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            buildScenes = new string[0];
            operations.Clear();
            loaded.Clear();
            sceneLoaded = null;
            active = new Scene(++handles, "", -1);
            loaded.Add(active);
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(IndexOf(sceneName), mode, false); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode, false); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(IndexOf(sceneName), mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(sceneBuildIndex, mode, true); }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(loaded.FirstOrDefault(s => s.name == sceneName));
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // This stub refuses only invalid or not-loaded scenes, and it raises no sceneUnloaded
            // event. Unity also refuses to unload the last loaded scene and returns null for it.
            if (!scene.IsValid() || !loaded.Contains(scene)) return null;
            var op = new AsyncOperation();
            op.advance = o =>
            {
                World.DestroyScene(scene, false);
                loaded.Remove(scene);
                o.progress = 1f;
                o.isDone = true;
            };
            operations.Add(op);
            return op;
        }

        static int IndexOf(string name)
        {
            int i = Array.IndexOf(buildScenes, name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i < 0 ? -1 : i;
        }

        static AsyncOperation Queue(int index, LoadSceneMode mode, bool async)
        {
            if (index < 0 || index >= buildScenes.Length)
            {
                if (index >= 0) Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + index);
                return null;
            }
            var op = new AsyncOperation();
            op.advance = o =>
            {
                if (async && o.progress < 0.9f)
                {
                    o.progress = 0.9f;
                    return;
                }
                if (!o.allowSceneActivation) return;
                Load(index, mode);
                o.progress = 1f;
                o.isDone = true;
            };
            operations.Add(op);
            return op;
        }

        // at the start of each frame: pending loads go on, in order; one not finished holds those after it
        internal static void Advance()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                op.advance(op);
                if (!op.isDone) break;
                operations.Remove(op);
            }
        }

        static void Load(int index, LoadSceneMode mode)
        {
            var scene = new Scene(++handles, buildScenes[index], index);
            // Only sceneLoaded is raised here. Unity's Single mode also raises sceneUnloaded for
            // each replaced scene and activeSceneChanged for the new active scene.
            if (mode == LoadSceneMode.Single)
            {
                World.DestroyScene(active, true);
                loaded.Clear();
                active = scene;
                Time.m_levelLoadTime = Time.m_time;
            }
            loaded.Add(scene);
            loadingScene = scene;
            try
            {
                World.Build(() => StandIn.Host.RaiseSceneLoading(scene));
            }
            finally
            {
                loadingScene = null;
            }
            try
            {
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
