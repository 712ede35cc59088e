// Stand-in for NGUI (Tasharen's UI package): the button family (UIButtonColor, UIButton,
// UIButtonScale), UIPlaySound and UIToggle. A button keeps its state and sprites and runs its
// onClick list on NGUI's OnClick message; a toggle keeps its value, switches its group and runs its
// onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    /// <summary>The object whose widget shows the state. NGUI's editor sets it to the button's own
    /// object; a prefab here is not made in the editor, so it is hidden from the filling of fields
    /// and an empty one means the button's own object.</summary>
    [HideInInspector] public GameObject tweenTarget;

    protected State mState = State.Normal;
    protected bool mInitDone = false;
    protected UIWidget mWidget;

    public virtual bool isEnabled
    {
        get => enabled;
        set => enabled = value;
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
    }

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [System.NonSerialized] UISprite mSprite;
    [System.NonSerialized] string mNormalSprite;

    /// <summary>Off when the button (or its collider) is off. A button without a collider counts as
    /// enabled while the component is.</summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                SetState(value ? State.Normal : State.Disabled, false);
            }
            else enabled = value;
        }
    }

    /// <summary>The sprite shown in the normal state; the tween target's sprite name at start.</summary>
    public string normalSprite
    {
        get
        {
            if (!mInitDone) OnInit();
            return mNormalSprite;
        }
        set
        {
            if (!mInitDone) OnInit();
            if (mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == mSprite.spriteName)
            {
                mNormalSprite = value;
                SetSprite(value);
            }
            else
            {
                mNormalSprite = value;
                if (mState == State.Normal) SetSprite(value);
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null) mNormalSprite = mSprite.spriteName;
    }

    /// <summary>NGUI's click message: runs onClick with UIButton.current set, when enabled.</summary>
    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
        }
    }

    protected void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp) mSprite.spriteName = sp;
    }
}

/// <summary>Scales its target on hover and press; there is no pointer, so it has nothing to do.</summary>
public class UIButtonScale : MonoBehaviour { }

/// <summary>Plays its clip on NGUI's click message (silently, through NGUITools).</summary>
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;

    void OnClick()
    {
        if (enabled) NGUITools.PlaySound(audioClip);
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>Every enabled toggle.</summary>
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles of the same non-zero group act as radio buttons.</summary>
    public int group = 0;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    /// <summary>Setting false on a grouped toggle is ignored unless the group may have none on, as
    /// in NGUI.</summary>
    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    /// <summary>Takes its starting value, running onChange when that turns it on or off.</summary>
    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    /// <summary>Sets the state; turning on switches off the others of its group; a change runs
    /// onChange with UIToggle.current set.</summary>
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
        }
        else if (mIsActive != state)
        {
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.size; i < imax; )
                {
                    UIToggle cb = list[i];
                    if (cb != this && cb.group == group) cb.Set(false);
                    if (list.size != imax)
                    {
                        imax = list.size;
                        i = 0;
                    }
                    else ++i;
                }
            }
            mIsActive = state;
            if (notify && current == null)
            {
                UIToggle tog = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = tog;
            }
        }
    }
}
