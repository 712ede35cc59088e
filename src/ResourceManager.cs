/*
 * Loads Unity assets by path. Textures, sounds, UI prefabs and effects each come from their own
 * asset bundle through AssetBundleManager, and only sounds and UI fall back to Resources when that
 * bundle cannot be opened. Load skips bundles and turns an editor-style path into a Resources
 * path.
 */
using UnityEngine;

public class ResourceManager : MonoSingleton<ResourceManager>
{
    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public Object Load(string path)
    {
        // Lowercasing first lets the replacements match any casing, so
        // "Assets/Design/UI/Win.prefab" becomes "temp/ui/win".
        path = path.ToLower();
        path = path.Replace("assets/design", "temp");
        path = path.Replace(".prefab", string.Empty);
        path = path.Replace(".controller", string.Empty);
        return Resources.Load(path);
    }

    public Texture2D LoadTexture(string path)
    {
        AssetBundleManager.AssetInfo ai = AssetBundleManager.instance.OpenAsssetBundle("vb_texture.dat");
        if (ai != null)
        {
            if (ai.bundle.Contains(path))
            {
                return ai.bundle.LoadAsset(path) as Texture2D;
            }
        }
        return null;
    }

    public AudioClip LoadSound(string path)
    {
        AssetBundleManager.AssetInfo ai = AssetBundleManager.instance.OpenAsssetBundle("vb_sound.dat");
        if (ai != null)
        {
            Object o = null;
            // The .wav entry wins and .ogg is tried only when no .wav exists; missing both returns
            // null without trying Resources.
            if (ai.bundle.Contains("Assets/Resources/" + path + ".wav"))
            {
                o = ai.bundle.LoadAsset("Assets/Resources/" + path + ".wav");
            }
            else if (ai.bundle.Contains("Assets/Resources/" + path + ".ogg"))
            {
                o = ai.bundle.LoadAsset("Assets/Resources/" + path + ".ogg");
            }
            if (o != null)
            {
                return o as AudioClip;
            }
            return null;
        }
        else
        {
            Object o = Resources.Load(path);
            if (o != null)
            {
                return o as AudioClip;
            }
            return null;
        }
    }

    public Object LoadUI(string path)
    {
        AssetBundleManager.AssetInfo ai = AssetBundleManager.instance.OpenAsssetBundle("vb_ui.dat");
        if (ai != null)
        {
            // No Contains check guards this lookup.
            return ai.bundle.LoadAsset("Assets/Resources/" + path + ".prefab");
        }
        else
        {
            return Resources.Load(path);
        }
    }
	
	public Object LoadEffect(string path)
    {
        AssetBundleManager.AssetInfo ai = AssetBundleManager.instance.OpenAsssetBundle("vb_fx.dat");
        if (ai != null)
        {
            return ai.bundle.LoadAsset(path);
        }
        // A missing bundle gives null here, as in LoadTexture.
        return null;
    }
}
