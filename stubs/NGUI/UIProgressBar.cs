// Stand-in for NGUI (Tasharen's UI package): UIProgressBar and UISlider, keeping their value
// between 0 and 1 and running their onChange list when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector][SerializeField] protected float mValue = 1f;

    public float value
    {
        get => mValue;
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            if (current == null && isActiveAndEnabled && EventDelegate.IsValid(onChange))
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}

public class UISlider : UIProgressBar { }
