using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Opens the asset bundles that PatchLuncher lists from the manifest and downloads into the cache.
/// The file server serves the manifest bundle at assetURI + "Android" and every bundle at
/// assetURI + its name (for example assetURI + "vb_ui.dat"); PatchLuncher adds one AssetInfo per
/// bundle to bundles. On creation every listed bundle is loaded from the cache (or downloaded
/// again), and isLoaingComplete turns true once none is loading. OpenAsssetBundle returns null for
/// a bundle that is not listed, which sends its callers to Resources.
/// </summary>
public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    public class AssetInfo
    {
        public string uri;
        public string bundleName;
        public string localPath;
        public Hash128 hash;
        /// <summary>Null until the bundle has loaded; callers wait on it.</summary>
        public AssetBundle bundle;
    }

    public static string assetURI = string.Empty;
    public static Dictionary<string, AssetInfo> bundles = new Dictionary<string, AssetInfo>();

    private HashSet<string> _loading = new HashSet<string>();

    public bool isLoaingComplete
    {
        get { return _loading.Count == 0; }
    }

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);

        foreach (AssetInfo info in new List<AssetInfo>(bundles.Values))
        {
            StartLoad(info);
        }
    }

    /// <summary>
    /// The returned info may still be loading: its bundle is set when the load ends.
    /// </summary>
    public AssetInfo OpenAsssetBundle(string bundleName)
    {
        AssetInfo info = null;
        if (bundles.TryGetValue(bundleName, out info) == false)
            return null;

        if (info.bundle == null)
            StartLoad(info);

        return info;
    }

    /// <summary>
    /// Unloads the bundle but keeps its entry, so a later OpenAsssetBundle loads it again.
    /// </summary>
    public void CloseAsssetBundle(string bundleName)
    {
        AssetInfo info = null;
        if (bundles.TryGetValue(bundleName, out info) == false)
            return;

        if (info.bundle != null)
        {
            info.bundle.Unload(false);
            info.bundle = null;
        }
    }

    void StartLoad(AssetInfo info)
    {
        if (_loading.Contains(info.bundleName))
            return;

        _loading.Add(info.bundleName);
        StartCoroutine(LoadBundle(info));
    }

    IEnumerator LoadBundle(AssetInfo info)
    {
        // PatchLuncher's download has already opened the bundles that it fetched in this run.
        foreach (AssetBundle loaded in AssetBundle.GetAllLoadedAssetBundles())
        {
            if (loaded.name == info.bundleName)
                info.bundle = loaded;
        }

        if (info.bundle == null)
        {
            // Same request as PatchLuncher's download, so a cached version is read from the cache.
            using (UnityWebRequest www = UnityWebRequest.GetAssetBundle(info.uri, info.hash, 0))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError)
                {
                    Debug.LogError("AssetBundle " + info.bundleName + " error: " + www.error);
                }
                else
                {
                    info.bundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
                }
            }
        }

        // A bundle that cannot be opened is dropped from the list, so later callers fall back to
        // Resources.
        if (info.bundle == null)
        {
            Debug.LogError("AssetBundle " + info.bundleName + " could not be opened");
            bundles.Remove(info.bundleName);
        }

        _loading.Remove(info.bundleName);
    }
}
