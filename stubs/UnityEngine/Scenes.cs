// Stand-in for Unity's engine (UnityEngine.SceneManagement and Resources): scenes are built from
// the Player's scene table, and Resources.Load gives blank placeholder prefabs and assets.
using System;
using System.Collections.Generic;
using System.IO;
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
        public int handle => m_Data?.handle ?? 0;

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetSceneByName(string name)
            => new Scene(StandIn.s_Scenes.FirstOrDefault(s => s.isLoaded && (s.name == name || s.path == name)));

        /// <summary>Loads in the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.QueueLoad(sceneName, mode, new AsyncOperation());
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
        static readonly string[] s_TextExtensions = { ".bytes", ".txt", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };

        /// <summary>The placeholder for a path: a prefab named after the path's last part carrying the
        /// script of that name when one exists, a TextAsset holding the file of that path under
        /// Assets/Resources (blank when there is none), or a blank asset of the asked type.</summary>
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            return Cached(path, systemTypeInstance, () =>
            {
                string file = null;
                if (systemTypeInstance == typeof(TextAsset))
                {
                    string full = Path.Combine(Application.dataPath, "Resources", path);
                    if (Directory.Exists(Path.GetDirectoryName(full)))
                        file = Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*")
                            .FirstOrDefault(f => s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
                }
                return StandIn.Asset(path.Substring(path.LastIndexOf('/') + 1), systemTypeInstance, file);
            });
        }

        /// <summary>An asset by its path in the project, as an asset bundle names it: under
        /// Assets/Resources/ it is what Load gives for that path; elsewhere the same kind of
        /// placeholder, and a text file of the project ("Assets/Table/x.bytes") is a TextAsset
        /// holding that file.</summary>
        internal static Object LoadAt(string assetPath, Type type)
        {
            string ext = Path.GetExtension(assetPath).ToLowerInvariant();
            if (type == typeof(Object) && s_TextExtensions.Contains(ext)) type = typeof(TextAsset);
            string noExt = assetPath.Substring(0, assetPath.Length - ext.Length);
            const string resources = "Assets/Resources/";
            if (noExt.StartsWith(resources, StringComparison.OrdinalIgnoreCase)) return Load(noExt.Substring(resources.Length), type);
            return Cached(assetPath, type, () =>
            {
                string file = null;
                if (assetPath.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase))
                    file = Path.Combine(Path.GetDirectoryName(Application.dataPath), assetPath);
                return StandIn.Asset(noExt.Substring(noExt.LastIndexOf('/') + 1), type, file);
            });
        }

        static Object Cached(string path, Type type, Func<Object> make)
        {
            var key = (path, type);
            if (s_Loaded.TryGetValue(key, out var cached) && cached) return cached;
            return s_Loaded[key] = make();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { m_Asset = Load(path, type) };
            req.Complete();
            return req;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
