// Stand-in for Unity's engine (UnityEngine.SceneManagement and Resources): scenes are built from
// the Player's scene table, and Resources.Load gives blank placeholder prefabs and assets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public string path => m_Data?.path;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public int handle => m_Data?.handle ?? 0;
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        public int rootCount => m_Data?.roots.Count ?? 0;
        public bool IsValid() => m_Data != null;
        public GameObject[] GetRootGameObjects() => m_Data?.roots.Where(r => r).ToArray() ?? new GameObject[0];

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => StandIn.s_Scenes.Count(s => s.isLoaded);
        public static Scene GetActiveScene() => new Scene(StandIn.activeScene);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded) return false;
            var old = StandIn.activeScene;
            StandIn.activeScene = scene.m_Data;
            activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(StandIn.s_Scenes.Where(s => s.isLoaded).ElementAt(index));
        public static Scene GetSceneByName(string name)
            => new Scene(StandIn.s_Scenes.FirstOrDefault(s => s.isLoaded && (s.name == name || s.path == name)));

        /// <summary>Loads in the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.QueueLoad(sceneName, mode, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            StandIn.QueueLoad(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null) return null;
            StandIn.UnloadScene(scene.m_Data);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void RaiseLoaded(SceneData s, LoadSceneMode mode) => sceneLoaded?.Invoke(new Scene(s), mode);
        internal static void RaiseUnloaded(SceneData s) => sceneUnloaded?.Invoke(new Scene(s));
    }
}

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int s_NextHandle;
        public string name, path;
        public int buildIndex = -1;
        public readonly int handle = ++s_NextHandle;
        public bool isLoaded = true;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        /// <summary>The placeholder for a path: a prefab named after the path's last part carrying the
        /// script of that name when one exists, or a blank asset of the asked type.</summary>
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var key = (path, systemTypeInstance);
            if (s_Loaded.TryGetValue(key, out var cached) && cached) return cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
                asset = StandIn.Placeholder(name);
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var go = StandIn.Placeholder(name);
                asset = go.GetComponent(systemTypeInstance) ?? go.AddComponent(systemTypeInstance);
            }
            else
                asset = StandIn.BlankAsset(systemTypeInstance, name);
            return s_Loaded[key] = asset;
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { m_Asset = Load(path, type) };
            req.Complete();
            return req;
        }
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
