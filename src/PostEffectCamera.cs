using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Screen fade of the game camera: fadeValue goes from 0 (picture shown) to 1 (black) in FadeOut and
/// back in FadeIn, over the given seconds of real time, and then the callback runs. instance is the
/// camera that woke last and stays null while no game camera exists.
/// </summary>
public class PostEffectCamera : MonoBehaviour
{
    static PostEffectCamera _instance = null;
    public static PostEffectCamera instance
    {
        get { return _instance; }
    }

    public float fadeValue = 0f;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void FadeOut(float time, Action onComplete)
    {
        StopAllCoroutines();
        StartCoroutine(RunFade(1f, time, onComplete));
    }

    public void FadeIn(float time, Action onComplete)
    {
        StopAllCoroutines();
        StartCoroutine(RunFade(0f, time, onComplete));
    }

    IEnumerator RunFade(float to, float time, Action onComplete)
    {
        float from = fadeValue;
        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.unscaledDeltaTime;
            fadeValue = Mathf.Lerp(from, to, elapsed / time);
            yield return null;
        }
        fadeValue = to;

        if (onComplete != null)
            onComplete();
    }
}
