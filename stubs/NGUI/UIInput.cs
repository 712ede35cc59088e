// Stand-in for NGUI (Tasharen's UI package): UIInput, a text field that keeps its value, shows it on
// its label (or the default text when empty) and runs its onChange list when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange is running.</summary>
    public static UIInput current;

    public UILabel label;
    /// <summary>The most characters the value keeps; 0 for no limit.</summary>
    public int characterLimit = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector][SerializeField] protected string mValue = "";
    [System.NonSerialized] protected string mDefaultText = "";
    [System.NonSerialized] protected bool mDoInit = true;

    /// <summary>The label's text at start: what the empty field shows.</summary>
    public string defaultText
    {
        get
        {
            if (mDoInit) Init();
            return mDefaultText;
        }
        set
        {
            if (mDoInit) Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue;
        }
        set => Set(value, true);
    }

    /// <summary>Once there is a label: its text becomes the default text, and it stops reading colour
    /// codes in what is typed.</summary>
    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
            label.supportEncoding = false;
        }
    }

    void Start()
    {
        if (mDoInit) Init();
    }

    /// <summary>Sets the value, cut to the character limit; a change updates the label and, when
    /// asked, runs onChange with UIInput.current set.</summary>
    public void Set(string value, bool notify)
    {
        if (mDoInit) Init();
        if (value == null) value = "";
        if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
        if (mValue != value)
        {
            mValue = value;
            UpdateLabel();
            if (notify) ExecuteOnChange();
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    /// <summary>The label shows the value, or the default text while the value is empty.</summary>
    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}
