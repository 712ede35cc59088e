// Stand-in for NGUI (Tasharen's UI package): UIRect (the base of widgets and panels), the widget
// base, UIBasicSprite and UITexture, keeping their state (colour, alpha, size, depth) in serialized
// fields as NGUI does, so clones keep it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    public Transform cachedTransform => transform;
    public GameObject cachedGameObject => gameObject;

    /// <summary>The nearest rectangle (widget or panel) above this one.</summary>
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
        }
    }

    /// <summary>Anchors follow other rectangles on screen; with no layout there is nothing to follow.</summary>
    public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
    [HideInInspector][SerializeField] protected Color mColor = Color.white;
    [HideInInspector][SerializeField] protected int mWidth = 100;
    [HideInInspector][SerializeField] protected int mHeight = 100;
    [HideInInspector][SerializeField] protected int mDepth = 0;

    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }

    public int width
    {
        get => mWidth;
        set => SetDimensions(value, mHeight);
    }

    public int height
    {
        get => mHeight;
        set => SetDimensions(mWidth, value);
    }

    public int depth { get => mDepth; set => mDepth = value; }

    /// <summary>Width and height, as NGUI's local size (the distance between the corners).</summary>
    public Vector3 localSize => new Vector3(mWidth, mHeight, 0f);

    /// <summary>NGUI keeps a widget at least 2x2 pixels.</summary>
    public void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(w, 2);
        mHeight = Mathf.Max(h, 2);
    }

    /// <summary>Snaps the widget to whole pixels: its local position is rounded.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        transform.localPosition = pos;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [HideInInspector][SerializeField] protected Flip mFlip = Flip.Nothing;
    [HideInInspector][SerializeField] protected float mFillAmount = 1f;

    public Flip flip { get => mFlip; set => mFlip = value; }
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UITexture : UIBasicSprite
{
}
