// Stand-in for NGUI (Tasharen's UI package): UISprite, the atlas (UIAtlas) it draws from and the
// atlas's sprite data (UISpriteData). A sprite keeps its atlas and sprite name; an atlas knows only
// the sprites it holds, so a blank atlas answers null for every name.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [HideInInspector][SerializeField] UIAtlas mAtlas;
    [HideInInspector][SerializeField] string mSpriteName = "";

    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }

    public string spriteName { get => mSpriteName; set => mSpriteName = value; }

    /// <summary>The atlas's data for the current sprite name, or null when the atlas lacks it.</summary>
    public UISpriteData GetAtlasSprite()
    {
        if (mAtlas == null || string.IsNullOrEmpty(mSpriteName)) return null;
        return mAtlas.GetSprite(mSpriteName);
    }

    /// <summary>Gives the widget the size of its sprite in the atlas, padding included.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        SetDimensions(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width = 0;
    public int height = 0;
    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
    [HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    /// <summary>The sprite of that name in this atlas, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0, imax = mSprites.Count; i < imax; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == name) return s;
        }
        return null;
    }
}
