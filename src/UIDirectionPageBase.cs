/*
 * Base for timeline-driven effect pages. InitDirction resets the director and hides the page,
 * PlayDirection shows it and plays from the start, and OpenResult ends it. clickSkilp sets isSkip;
 * the next Update on an active page then stops the director and calls OpenResult, which stops
 * audioSound only in the skip case. The static instance points to the most recently awakened page
 * and is cleared when any page is destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;

public class UIDirectionPageBase : MonoBehaviour {
    private static UIDirectionPageBase _instance = null;
    public static UIDirectionPageBase instance
    {
        get {
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        // Only one page is remembered; the last one to wake replaces any earlier one.
        _instance = this;
    }

    public GameObject centerObj;
    public GameObject Back;
    public PlayableDirector timelineDirector;
    public bool isSkip = false;

    protected AudioSource audioSound;

    public virtual void InitDirction()
    {
        timelineDirector.time = 0;
        if (centerObj != null)
            centerObj.SetActive(false);

        if (Back != null)
            Back.SetActive(false);

        gameObject.SetActive(false);
        isSkip = false;
    }

    void Update()
    {
        // This repeats every frame while skipped and active. The shown OpenResult overrides all
        // hide the object, which ends the repeat; isSkip itself is reset only by InitDirction.
        if (isSkip == false || !gameObject.activeSelf)
            return;

        timelineDirector.Stop();
        OpenResult();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void Close()
    {
        // Destroys the whole page object, not just this component.
        DestroyImmediate(this.gameObject);
    }

    public virtual void OpenResult()
    {
        if (isSkip && audioSound != null)
            audioSound.Stop();

        gameObject.SetActive(false);
    }

    public virtual void PlayDirection()
    {
        gameObject.SetActive(true);
        // The time is rewound so a replay starts from the beginning.
        timelineDirector.time = 0;
        timelineDirector.Play();
        Debug.Log("Play!");
    }

    public void clickSkilp()
    {
        isSkip = true;
    }

    public virtual void PlayDirectionSound()
    {
    }
}
