/*
 * Plays the start-of-dungeon countdown overlay and, when it ends, starts the dungeon timer through
 * UITimeCounter; isComplete marks whether the sequence has finished. PlayCounting runs the full
 * countdown with joystick input turned off, while PlayStart shows only the start icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDungeonCount : MonoBehaviour
{
    static UIDungeonCount _instance = null;
    public static UIDungeonCount instance
    {
        get
        {
            return _instance;
        }
    }

    public bool isComplete;

    public GameObject[] numberObj;
    public GameObject StartIcon;

    public GameObject WaveObj;
    public UISprite WaveNumberSpr;

    private void Awake()
    {
        _instance = this;
    }

    public void PlayCounting()
    {
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("StartCounting");
    }

    public void PlayStart()
    {
        StartCoroutine("StartStarting");
    }

    IEnumerator StartCounting()
    {
        isComplete = false;
        UIGameStick.instance.enabled = false;

        yield return new WaitForSeconds(1f);
        // Shows each number object one second apart without hiding the earlier ones; with three
        // numbers, five seconds pass before input returns.
        for( int i = 0 ; i < numberObj.Length ; ++i )
        {
            numberObj[i].SetActive(true);
            yield return new WaitForSeconds(1f);
        }

        StartIcon.SetActive(true);
        yield return new WaitForSeconds(1f);

        isComplete = true;
        if (null != UITimeCounter.instance)
        {
            UITimeCounter.instance.StartDungeonCount();
        }
        UIGameStick.instance.enabled = true;

        yield break;
    }

    IEnumerator StartStarting()
    {
        isComplete = false;
        StartIcon.SetActive(true);
        yield return new WaitForSeconds(1f);

        isComplete = true;

        if (null != UITimeCounter.instance)
        {
            UITimeCounter.instance.StartDungeonCount();
        }

        yield break;
    }

    /// <summary>
    /// Clears the singleton and turns joystick and pad input back on before destroying itself, so
    /// input comes back even if a countdown was still running.
    /// </summary>
    public void Close()
    {
        _instance = null;

        if (null != UIGameStick.instance)
        {
            UIGameStick.instance.enabled = true;
        }

        if (ObjectManager.instance.playerObject != null)
        {
            if (ObjectManager.instance.playerObject.animator != null)
            {
                ObjectManager.instance.playerObject.animator.isUsePad = true;
            }
        }

        Destroy(this.gameObject);
    }
}
