// Stand-in for Unity's engine (UnityEngine): ScriptableObject, TextAsset, asset bundles, the
// bundle cache and Hash128. A bundle holds no real assets: it gives, by name, the placeholder that
// Resources gives (see Resources.LoadAt); only two kinds of bundle read their downloaded bytes, as
// plain text in UTF-8, one entry a line, blank lines and lines starting with '#' skipped:
//
//   the manifest bundle (the one a script asks for an AssetBundleManifest):  <bundle name> <hash>
//       e.g.  vb_table.dat 0123456789abcdef0123456789abcdef
//       (the hash as Hash128 writes it: 32 hex digits)
//   a scene bundle: the paths of the scenes it holds, each ending in ".unity"
//       e.g.  Assets/Scenes/TutorialScene.unity
//       A bundle that lists no scene holds one named after the bundle:
//       vb_scene_tutorial_field.unity3d holds Assets/Scenes/vb_scene_tutorial_field.unity.
//
// The bundle cache keeps a downloaded bundle in Application.persistentDataPath/Cache/<bundle
// name>/<hash>/__data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>A new instance, with Awake and OnEnable called as Unity does.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                var m = StandIn.FindMethod(type, message, 0);
                if (m == null || m.GetParameters().Length != 0) continue;
                try { m.Invoke(so, null); }
                catch (System.Reflection.TargetInvocationException e) { StandIn.Report(e.InnerException, so, message); }
            }
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes => (byte[])m_Bytes.Clone();
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        ulong m_Low, m_High;

        /// <summary>32 hex digits, as ToString writes them; a shorter or invalid string gives the
        /// digits it has, the rest zero.</summary>
        public static Hash128 Parse(string hashString)
        {
            var bytes = new byte[16];
            for (int i = 0; i < 16 && hashString != null && 2 * i + 1 < hashString.Length; i++)
                if (!byte.TryParse(hashString.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i])) break;
            return new Hash128 { m_Low = BitConverter.ToUInt64(bytes, 0), m_High = BitConverter.ToUInt64(bytes, 8) };
        }
        public override string ToString()
        {
            var bytes = BitConverter.GetBytes(m_Low).Concat(BitConverter.GetBytes(m_High));
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        public bool Equals(Hash128 other) => m_Low == other.m_Low && m_High == other.m_High;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => HashCode.Combine(m_Low, m_High);
    }

    public static class Caching
    {
        public static bool ready => true;

        internal static string BundleName(string url)
        {
            string path = url ?? "";
            int q = path.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) path = path.Substring(0, q);
            return path.Substring(path.LastIndexOf('/') + 1);
        }
        static string Folder(string bundleName) => Path.Combine(Application.persistentDataPath, "Cache", bundleName);
        internal static string FilePath(string bundleName, Hash128 hash) => Path.Combine(Folder(bundleName), hash.ToString(), "__data");

        internal static void Store(string bundleName, Hash128 hash, byte[] bytes)
        {
            string file = FilePath(bundleName, hash);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }

        public static bool IsVersionCached(string url, Hash128 hash) => File.Exists(FilePath(BundleName(url), hash));

        /// <summary>Removes the cached versions of the bundle other than the given one.</summary>
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            string folder = Folder(assetBundleName);
            if (!Directory.Exists(folder)) return true;
            foreach (var dir in Directory.GetDirectories(folder))
                if (Path.GetFileName(dir) != hash.ToString()) Directory.Delete(dir, true);
            return true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public sealed class AssetBundleManifest : Object
    {
        internal readonly List<(string name, Hash128 hash)> m_Bundles = new List<(string, Hash128)>();
        public string[] GetAllAssetBundles() => m_Bundles.Select(b => b.name).ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) => m_Bundles.FirstOrDefault(b => b.name == assetBundleName).hash;
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
        readonly string[] m_Lines;
        readonly Dictionary<(string, Type), Object> m_Assets = new Dictionary<(string, Type), Object>();

        AssetBundle(string bundleName, byte[] bytes)
        {
            name = bundleName;
            m_Lines = Encoding.UTF8.GetString(bytes ?? new byte[0]).Split('\n')
                .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
        }

        /// <summary>Opens a bundle; null (with Unity's error) when one of that name is open already.</summary>
        internal static AssetBundle Open(string bundleName, byte[] bytes)
        {
            if (s_Loaded.ContainsKey(bundleName))
            {
                Debug.LogError($"The AssetBundle '{bundleName}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            return s_Loaded[bundleName] = new AssetBundle(bundleName, bytes);
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.Values.ToArray();

        public bool Contains(string name) => !string.IsNullOrEmpty(name);

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var key = (name, type);
            if (m_Assets.TryGetValue(key, out var done) && done) return done;
            Object asset;
            if (type == typeof(AssetBundleManifest))
            {
                var manifest = new AssetBundleManifest { name = name };
                foreach (var line in m_Lines)
                {
                    var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length >= 2) manifest.m_Bundles.Add((parts[0], Hash128.Parse(parts[1])));
                }
                asset = manifest;
            }
            else asset = Resources.LoadAt(name, type);
            return m_Assets[key] = asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest { m_Asset = LoadAsset(name, type) };
            req.Complete();
            return req;
        }

        public string[] GetAllScenePaths()
        {
            var scenes = m_Lines.Where(l => l.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)).ToArray();
            return scenes.Length > 0 ? scenes : new[] { "Assets/Scenes/" + Path.GetFileNameWithoutExtension(name) + ".unity" };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(name);
            if (unloadAllLoadedObjects)
                foreach (var asset in m_Assets.Values) if (asset) DestroyImmediate(asset);
            m_Assets.Clear();
            m_Destroyed = true;
        }
    }
}
