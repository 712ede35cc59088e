/*
 * Checks server status and app version, then brings the local asset bundle cache in line with the
 * bundle manifest before loading the first scene. Start launches the VersionCheck coroutine, which
 * carries the whole flow. It asks the web server for maintenance and version data, points url and
 * AssetBundleManager.assetURI at the versioned bundle folder, and registers every bundle listed in
 * the manifest with AssetBundleManager. It then downloads only the uncached bundles. The button
 * handlers talk to the coroutine through _continueDownLoad, by hiding message boxes, or by
 * stopping it outright.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class PatchLuncher : MonoBehaviour
{
    /// <summary>
    /// Base bundle address: taken from AssetBundleManager.assetURI in Start and replaced by the
    /// versioned folder after the server check; manifest and bundle addresses are built from it.
    /// </summary>
    private string url;
    public UILabel fileNameLabel;               // 현재 다운로드중인 파일 이름
    public UILabel fileCountLabel;              // 전체 다운로드할 파일 수
    public UILabel fileDownloadingLabel;        // 현재 다운중인 파일 프로그력스 표시
    public UISlider fileDownloadingSlider;      // 현재 다운중인 To 프로그력스
    public UILabel versionLabel;
    public UILabel patchStep;
    public UILabel msgLabel;
    public GameObject msgBox;
    public GameObject versionMsgBox;            // 버젼 업데이트
    public GameObject serverCheckBox;
    public UILabel serverCheckDec;

    /// <summary>
    /// Set only by OnClickDownload; the coroutine waits on it after showing the download size
    /// prompt.
    /// </summary>
    private bool _continueDownLoad;

    void Start()
    {
        // Keeps the screen from sleeping while the patch runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep; // Never PowerSaving
        url = AssetBundleManager.assetURI;
        versionMsgBox.SetActive(false);
        StartCoroutine("VersionCheck");
    }

    /// <summary>
    /// Builds an HTTP Basic authorization value, e.g. "a" and "b" become "a:b", then "YTpi", then
    /// "Basic YTpi".
    /// </summary>
    private string authenticate(string username, string password)
    {
        string auth = username + ":" + password;
        auth = System.Convert.ToBase64String(System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(auth));
        auth = "Basic " + auth;
        return auth;
    }

    private string UriToLocal(string uri)
    {
        string fileNameWithExtension = uri.Replace(AssetBundleManager.assetURI, string.Empty);
        return "file://" + Application.persistentDataPath + "/" + fileNameWithExtension;
    }

    /// <summary>
    /// Filled by LitJson by field name; status 1 is treated as maintenance, and app_and_version and
    /// file_and_version drive the update check and the bundle folder.
    /// </summary>
    public class inspectInfoResult
    {
        public int Idx;
        public string description;
        public int status;
        public string st_date;
        public string ed_date;
        public string app_and_version;
        public string app_ios_version;
        public string file_and_version;
        public string file_ios_version;
    }

    public class ServerInfoResult
    {
        public int Idx;
        public int ServerIdx;
        public string Name;
        public int Status;
    }

    /// <summary>
    /// Top-level shape of the server check JSON; only inspectInfo is read here.
    /// </summary>
    public class ServerCheckResult
    {
        public inspectInfoResult inspectInfo;
        public ServerInfoResult[] serverInfo;
    }


    IEnumerator VersionCheck()
    {
        versionLabel.text = "Ver " + Application.version;

        UnityWebRequest www;
        string protocolMsg = string.Format("http://now.velmevia.example:8080/shop/servercheck");

        // When true, both the maintenance stop and the update prompt are skipped.
        bool isDevConnect = false;
        patchStep.text = "버젼 체크 중";
        using(www = UnityWebRequest.Get(protocolMsg))
        {
            yield return www.SendWebRequest();
            // A failed check ends the coroutine with no download and no scene change.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("[Error]Version Check Protocol:" + www.error);
                yield break;
            }
            else if (null != www.downloadHandler)
            {
                // With an empty body the checks are skipped and patching continues with the url
                // set in Start.
                if (!string.IsNullOrEmpty(www.downloadHandler.text))
                {
                    Debug.Log(www.downloadHandler.text);
                    ServerCheckResult ret = LitJson.JsonMapper.ToObject<ServerCheckResult>(www.downloadHandler.text);

                    // Every manifest and bundle address below uses this versioned folder, and
                    // UriToLocal strips it as the prefix.
                    url = "http://nowcdn.velmevia.example/NOW/Release/Android/Ver." + ret.inspectInfo.file_and_version + "/";
                    AssetBundleManager.assetURI = url;
                    // The comparison below reads parts 2 and 3, so both version strings need at
                    // least four dot-separated parts.
                    string[] vers1 = ret.inspectInfo.app_and_version.Split('.');
                    string[] vers2 = UnityEngine.Application.version.Split('.');

                    // The environment variable overrides the built-in lobby address when set.
                    MiroZa.ConnectInfo.s_szLobbyServerIP = Environment.GetEnvironmentVariable("LOBBY_SERVER_IP") ?? "203.0.113.10";
                    StoreManager.FileServerIP = url;                    // 파일 서버 주소
                    StoreManager.WebServerIP = "now.velmevia.example:8080"; // 웹 서버 주소

                    string ip = string.Empty;
                    // Public IP lookup; on a network error ip stays empty and the connection
                    // counts as not dev.
                    using (UnityWebRequest ipWww = UnityWebRequest.Get("http://ipinfo.io/ip"))
                    {
                        yield return ipWww.SendWebRequest();
                        if (!ipWww.isNetworkError)
                            ip = ipWww.downloadHandler.text;
                    }
                    // Removes tabs and line breaks so the substring match below is not thrown off
                    // by trailing whitespace.
                    ip = System.Text.RegularExpressions.Regex.Replace(ip, @"\t|\n|\r", "");

                    // 개발망
                    if (ip.Contains("203.0.113.20"))
                    {
                        isDevConnect = true;
                    }

                    if (!isDevConnect)
                    {
                        if (ret.inspectInfo.status == 1)
                        {
                            // DateTime.Parse uses the current culture and throws FormatException
                            // on text it cannot read.
                            DateTime st_date = DateTime.Parse(ret.inspectInfo.st_date);
                            DateTime ed_date = DateTime.Parse(ret.inspectInfo.ed_date);
                            serverCheckDec.text = ret.inspectInfo.description + "\n" + st_date.ToString("yyyy/MM/dd HH:mm") + "~" + ed_date.ToString("yyyy/MM/dd HH:mm");
                            serverCheckBox.SetActive(true);
                            yield break;
                        }


                        if (int.Parse(vers1[3]) > int.Parse(vers2[3]) || int.Parse(vers1[2]) != int.Parse(vers2[2]))
                        {
                            versionMsgBox.SetActive(true);
                            while (versionMsgBox.activeSelf)
                            {
                                yield return null;
                            }
                            yield break;
                        }

                    }


                }
            }

        }


        // Wait for the Caching system to be ready.
        while (!Caching.ready)
            yield return null;

        // The manifest bundle is named "Android" and sits at the root of url.
        string manifestFile = url + "Android";

        manifestFile = url + "Android";

        // Parallel lists: the same index describes one bundle to download.
        List<string> downLoadAsset = new List<string>();
        List<string> downLoadFile = new List<string>();
        List<Hash128> downLoadFileHash = new List<Hash128>();
        patchStep.text = "파일 체크 중";
        long totalSize = 0;
        // Download the asset bundle manifest
        using (www = UnityWebRequest.GetAssetBundle(manifestFile))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                fileDownloadingLabel.text = "www error: " + www.error;
                Debug.LogError("www error: " + www.error);
                yield break;
            }

            // The main bundle carries the AssetBundleManifest that lists every bundle and its
            // hash.
            AssetBundle bundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;//Main Asset Bundle를 가지고 옴
            AssetBundleManifest manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");//Bundle에서 Manifest 파일을 가지고 옴 
            string[] assets = manifest.GetAllAssetBundles();//가지고 있는 모든 Bundle을 문자열로 배열에 저장함.

            for (int i = 0; i < assets.Length; i++)
            {
                Hash128 hash = manifest.GetAssetBundleHash(assets[i]);
                var asset = new AssetBundleManager.AssetInfo();
                asset.uri = url + assets[i];
                asset.bundleName = assets[i];
                asset.localPath = UriToLocal(asset.uri);
                asset.hash = hash;
                // Registered before the cache test, so cached bundles are known to
                // AssetBundleManager too.
                AssetBundleManager.bundles.Add(assets[i], asset);

                // Cache lookup is keyed by address and hash; both branches call
                // ClearOtherCachedVersions so only this hash stays cached.
                if (!Caching.IsVersionCached(url + assets[i], hash))//로컬에 캐시하고 비교함
                {
                    Caching.ClearOtherCachedVersions(assets[i], hash);

                    downLoadAsset.Add(assets[i]);
                    downLoadFile.Add(url + assets[i]);
                    downLoadFileHash.Add(hash);
                    // HEAD fetches headers only; a missing or unparsable Content-Length adds
                    // nothing to totalSize.
                    using (UnityWebRequest webRequest = UnityWebRequest.Head(url + assets[i]))
                    {
                        webRequest.SendWebRequest();
                        while (!webRequest.isDone)
                        {
                            yield return null;
                        }
                        long size;
                        if (long.TryParse(webRequest.GetResponseHeader("Content-Length"), out size))
                            totalSize += size;
                    }


                }
                else
                {
                    Caching.ClearOtherCachedVersions(assets[i], hash);
                }
            }
        }

        // Integer division truncates: 5,500,000 bytes / 1,048,576 gives "5MB", and under 1 MB
        // shows "0MB"; at zero, downloads start without a prompt.
        if (totalSize > 0)
        {
            msgLabel.text = (totalSize / (1024 * 1024)).ToString() + "MB";
            msgBox.SetActive(true);
            while (!_continueDownLoad)
            {
                yield return null;
            }
        }

        patchStep.text = "다운로드중";

        for (int i = 0; i < downLoadFile.Count; i++)
        {
            fileCountLabel.text = string.Format("{0:N0}/{1:N0}", i + 1, downLoadFile.Count);
            // Passing the hash stores the bundle in Unity's cache, so the next run's
            // IsVersionCached finds it; a CRC of 0 skips CRC checking.
            using (www = UnityWebRequest.GetAssetBundle(downLoadFile[i], downLoadFileHash[i], 0))
            {
                // UnityWebRequest.timeout is in seconds.
                www.timeout = 1000;
                UnityWebRequestAsyncOperation ret = www.SendWebRequest();

                while (!ret.isDone)
                {
                    // progress runs from 0 to 1, so 0.374 shows "37%".
                    fileDownloadingLabel.text = string.Format("{0:N0}%", (int)(ret.progress * 100));
                    fileDownloadingSlider.value = ret.progress;
                    yield return null;
                }
                fileDownloadingLabel.text = "100%";
                fileDownloadingSlider.value = 1;

                // Only network errors stop the loop; the remaining files are then skipped.
                if (www.isNetworkError)
                {
                    Debug.LogError("www error: " + www.error);
                    yield break;
                }
                else
                {
                    yield return null;
                }
            }
        }

        // Tables load once; an existing TableManager instance is reused.
        if (TableManager.isInstance == null)
        {
            TableManager.CreateInstance();
            TableManager.instance.StartLoad();
            while (!TableManager.instance.isComplete)
            {
                yield return null;
            }
        }

        // If the scene bundle cannot be opened, the coroutine ends with no scene change; otherwise
        // it waits for the bundle before loading the scene by path.
        AssetBundleManager.AssetInfo assetScene = AssetBundleManager.instance.OpenAsssetBundle("vb_scene_now.unity3d");
        if (assetScene != null)
        {
            while (assetScene.bundle == null)
            {
                yield return null;
            }
            SceneManager.LoadScene("Assets/Scenes/StarGate");
        }
    }

    /// <summary>
    /// Releases the wait on _continueDownLoad and hides the size prompt.
    /// </summary>
    public void OnClickDownload()
    {
        _continueDownLoad = true;
        msgBox.SetActive(false);
    }

    public void OnClickQuit()
    {
        // Stopping the coroutine first keeps any further patch step from running while the app
        // quits.
        this.StopAllCoroutines();
        msgBox.SetActive(false);
        serverCheckBox.SetActive(false);

        Application.Quit();
    }

    public void OnClickMoveStore()
    {
        // Hiding versionMsgBox would also end the update wait loop, but the coroutine is already
        // stopped here.
        this.StopAllCoroutines();
        versionMsgBox.SetActive(false);

        Application.Quit();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.velmevia.now");
    }
}
