// Stand-in for NGUI (Tasharen's UI package): UIPanel (alpha, clipping, clip region and offset),
// UIDrawCall (its clipping modes), UIScrollView, UICenterOnChild and SpringPanel. Nothing is drawn;
// a scroll view's content moves by the panel's transform and clip offset, straight to its target.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }
}

public class UIPanel : UIRect
{
    [HideInInspector][SerializeField] float mAlpha = 1f;
    [HideInInspector][SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [HideInInspector][SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [HideInInspector][SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }

    public UIDrawCall.Clipping clipping { get => mClipping; set => mClipping = value; }

    /// <summary>Centre (x, y) and size (z, w) of the clipped area, before the clip offset.</summary>
    public Vector4 baseClipRegion { get => mClipRange; set => mClipRange = value; }

    public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }

    /// <summary>The size of the clipped area, or of the screen when the panel does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>Rebuilds the panel's draw calls; nothing is drawn.</summary>
    public void Refresh() { }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;
    Vector3 mStartPosition;
    Vector2 mStartOffset;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) Init();
            return mPanel;
        }
    }

    public bool canMoveHorizontally => movement == Movement.Horizontal || movement == Movement.Unrestricted;

    public bool canMoveVertically => movement == Movement.Vertical || movement == Movement.Unrestricted;

    /// <summary>The panel this scroll view moves (added as NGUI's RequireComponent would), and where
    /// its content starts.</summary>
    void Init()
    {
        mPanel = GetComponent<UIPanel>();
        if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
        mStartPosition = transform.localPosition;
        mStartOffset = mPanel.clipOffset;
    }

    void Awake()
    {
        if (mPanel == null) Init();
    }

    /// <summary>Scrolls back to the start: NGUI brings the content's top-left to the view's top-left,
    /// which is where the content sat when the scroll view awoke.</summary>
    public void ResetPosition()
    {
        if (!isActiveAndEnabled) return;
        if (mPanel == null) Init();
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        transform.localPosition = mStartPosition;
        mPanel.clipOffset = mStartOffset;
    }
}

/// <summary>Moves a panel's content to a target: in NGUI by a spring over frames; here straight to the
/// target when it begins. onFinished runs on the next frame's Update, so a caller can set it after
/// Begin as NGUI's callers do.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;

    /// <summary>Moves the panel's transform to the target and its clip offset the opposite way, so
    /// that the clipped area stays where it is on screen.</summary>
    void MoveToTarget()
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        Transform trans = transform;
        Vector3 before = trans.localPosition;
        trans.localPosition = target;
        Vector3 offset = target - before;
        if (mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None)
            mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - offset.x, mPanel.clipOffset.y - offset.y);
    }

    void Update()
    {
        MoveToTarget();
        enabled = false;
        if (onFinished != null) onFinished();
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.MoveToTarget();
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Centres the scroll view's content on one of the children of this object (the grid).</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    GameObject mCenteredObject;

    /// <summary>The panel of the scroll view above, or else the nearest panel above.</summary>
    UIPanel FindPanel()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        return sv != null ? sv.panel : NGUITools.FindInParents<UIPanel>(gameObject);
    }

    /// <summary>Centres on the active child nearest to the centre of the view.</summary>
    public void Recenter()
    {
        UIPanel panel = FindPanel();
        Transform trans = transform;
        if (panel == null || trans.childCount == 0) return;
        Vector3 center = ViewCenter(panel);
        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float sqrDist = (t.position - center).sqrMagnitude;
            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
            }
        }
        CenterOn(closest, panel, center);
    }

    public void CenterOn(Transform target)
    {
        UIPanel panel = FindPanel();
        if (panel != null) CenterOn(target, panel, ViewCenter(panel));
    }

    /// <summary>The world position of the middle of the panel's view.</summary>
    static Vector3 ViewCenter(UIPanel panel)
    {
        Vector4 cr = panel.baseClipRegion;
        Vector2 co = panel.clipOffset;
        Vector3 local = panel.clipping != UIDrawCall.Clipping.None ? new Vector3(cr.x + co.x, cr.y + co.y, 0f) : Vector3.zero;
        return panel.cachedTransform.TransformPoint(local);
    }

    void CenterOn(Transform target, UIPanel panel, Vector3 panelCenter)
    {
        if (target != null)
        {
            mCenteredObject = target.gameObject;
            UIScrollView sv = panel.GetComponent<UIScrollView>();
            Transform panelTrans = panel.cachedTransform;
            Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
            if (sv != null && !sv.canMoveHorizontally) localOffset.x = 0f;
            if (sv != null && !sv.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;
            SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else mCenteredObject = null;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
