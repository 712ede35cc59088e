/*
 * Coordinates a scene-built single-player dungeon made of child WaveSystem objects. Start orders
 * the waves by startTime and links each to the next, kill reports are forwarded to every wave, and
 * Update accumulates play time until every wave reports complete. On destroy it queues menu
 * screens and opens the one for this dungeon type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingleGameManager : MonoBehaviour
{
    public enum DUNGEON_TYPE
    {
        E_GOLD = 0,
        E_EXP,
        E_DAY,
        E_EQUIP,
        E_NONE,
    }
    public DUNGEON_TYPE dungeonType;
    private static SingleGameManager _instance = null;
    private bool _isStart;
    public float playTime;
    public int killCount;
    /// <summary>
    /// Kept in child hierarchy order; only the sorted copy made in Start is used to link waves.
    /// </summary>
    private WaveSystem[] waveSystems;

    public bool isComplete;

    public static SingleGameManager instance
    {
        set
        {
            _instance = value;
        }
        get
        {
            return _instance;
        }
    }

    public bool isStart
    {
        set
        {
            _isStart = value;
        }
        get
        {
            return _isStart;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        waveSystems = GetComponentsInChildren<WaveSystem>();

        var list = new List<WaveSystem>();

        for(int i = 0; i < waveSystems.Length; i++)
        {
            list.Add(waveSystems[i]);
        }

        // Ascending startTime: waves at 0, 30 and 10 become 0, 10, 30, so the wave at 0 hands off
        // to the one at 10; the last wave keeps whatever nextWave it already had.
        list.Sort((WaveSystem a, WaveSystem b) =>
        {
            if (a.startTime > b.startTime)
                return 1;
            else if (a.startTime < b.startTime)
                return -1;
            return 0;
        });

        for(int i = 0; i < list.Count - 1; i++)
        {
            list[i].nextWave = list[i + 1];
        }
    }

    /// <summary>
    /// Every wave checks the object, and killCount rises once per call even if no wave owned it.
    /// </summary>
    public void SingleModeDeadObject(GameObject obj)
    {
        if(waveSystems != null)
        {
            for(int i = 0; i < waveSystems.Length; i++)
            {
                waveSystems[i].SingleModeDeadObject(obj);
            }

            killCount++;
        }
    }

    public void NextWave()
    {
    }

    void Update()
    {
        if(waveSystems != null)
        {
            bool complete = true;
            // While not complete, playTime grows each frame; once all waves report isComplete the
            // flag is set and playTime stops. With no waves, complete stays true and the dungeon
            // completes on the first frame.
            if (!isComplete)
            {
                for (int i = 0; i < waveSystems.Length; i++)
                {
                    if (!waveSystems[i].isComplete)
                    {
                        complete = false;
                        break;
                    }
                }
                playTime += Time.deltaTime;
            }

            if (complete && !isComplete)
            {              
                isComplete = true;
            }
        }
    }

    void OnDestroy()
    {
        // MENU and TRAINING are queued first; the equip dungeon clears that list again, and E_NONE
        // opens nothing.
        UIGameMenu.instance.uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
        UIGameMenu.instance.uiTypeList.Add(UIGameMenu.UI_TYPE.TRAINING);
        switch (dungeonType)
        {
            case DUNGEON_TYPE.E_GOLD:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.GOLDDUNGEON);
                break;
            case DUNGEON_TYPE.E_EXP:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.EXPDUNGEON);
                break;
            case DUNGEON_TYPE.E_DAY:
                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.DAYDUNGEON);
                break;
            case DUNGEON_TYPE.E_EQUIP:
                UIGameMenu.instance.uiTypeList.Clear();
                break;
        }
       
    }
}
