// Stand-in for NGUI (Tasharen's UI package): TypewriterEffect, which reveals its label's text a
// character at a time. Nothing animates over frames: the whole text shows at once, so the effect
// ends (and runs onFinished) as soon as it starts.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mActive = false;

    /// <summary>Whether the text is still being typed.</summary>
    public bool isActive => mActive;

    void OnEnable() { mActive = true; }

    void Update()
    {
        if (mActive) Finish();
    }

    /// <summary>Types the text again from its start.</summary>
    public void ResetToBeginning()
    {
        Finish();
        mActive = true;
        Update();
    }

    /// <summary>Shows the whole text at once and runs onFinished.</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        EventDelegate.Execute(onFinished);
    }
}
