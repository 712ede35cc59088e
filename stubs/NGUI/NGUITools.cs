// Stand-in for NGUI (Tasharen's UI package): NGUITools (children, parents, sounds) and NGUIMath
// (placing a UI element over a world position).
using UnityEngine;

public static class NGUITools
{
    static float mGlobalVolume = 1f;
    static bool mLoaded = false;
    static AudioSource mSource;

    /// <summary>The volume of NGUI's UI sounds, kept in PlayerPrefs under "Sound".</summary>
    public static float soundVolume
    {
        get
        {
            if (!mLoaded)
            {
                mLoaded = true;
                mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return mGlobalVolume;
        }
        set
        {
            if (mGlobalVolume != value)
            {
                mLoaded = true;
                mGlobalVolume = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }

    /// <summary>Plays a UI sound at the global volume; gives the source that plays it, or null when
    /// there is no clip or the volume is off.</summary>
    public static AudioSource PlaySound(AudioClip clip)
    {
        float volume = soundVolume;
        if (clip == null || volume <= 0.01f) return null;
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.PlayOneShot(clip, volume);
        return mSource;
    }

    /// <summary>A copy of the prefab under the parent, at the parent's origin with no rotation and unit
    /// scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The component on the object or on the nearest parent that has one.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return comp;
    }
}

public static class NGUIMath
{
    /// <summary>Moves the UI element so that, seen through the UI camera, it overlays the world
    /// position seen through the world camera.</summary>
    public static void OverlayPosition(this Transform trans, Vector3 worldPos, Camera worldCam, Camera myCam)
    {
        worldPos = worldCam.WorldToViewportPoint(worldPos);
        worldPos = myCam.ViewportToWorldPoint(worldPos);
        Transform parent = trans.parent;
        trans.localPosition = (parent != null) ? parent.InverseTransformPoint(worldPos) : worldPos;
    }
}
