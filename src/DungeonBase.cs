/*
 * Runs the shared lifecycle of a single-player dungeon scene: Start launches a coroutine that
 * announces the start, calls DungeonInitStart, waits until _isGameReady is true and then calls
 * DungeonInitEnd. Once _isGameStart is set, Update counts play time up or down and watches the
 * monsters in _monsterList; when they are all down it calls CheckGameEnd, and the next frame runs
 * DungeonFinishStart, a one-second pause and DungeonFinishEnd. The static instance points at this
 * dungeon from Awake until OnDestroy, which removes the tracked monsters and resets player buffs,
 * cooldowns and single mode. Subclasses change the flow through the virtual hooks.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MiroZa;
using VelveVio;
using LantaRex;

public class DungeonBase : MonoBehaviour
{
    /// <summary>
    /// _isGameStart gates Update, _isGameEnd triggers the finish, _isGameReady is what
    /// RunningGameReady waits on (starting true lets the start sequence pass straight through
    /// unless a subclass clears it), and _isGameLoading pauses the end check and the timer.
    /// </summary>
    protected bool _isGameStart = false;
    protected bool _isGameEnd = false;
    protected bool _isGameReady = true;
    protected bool _isGameLoading = false;

    public enum DUNGEONTYPE
    {
        NONE = 0,
        GOLD = 1,
        EXP = 2,
        DAY = 3,
        EQUIP = 4,
        INFINITYTOWER = 5,
        HONORTOWER = 6,
        ELITE = 7,
        SHADOW = 8,
        BATTLESOLO = 9
    };

    public enum DUNGEONCLEARTYPE
    {
        FAIL = 0,
        CLEAR = 1,
        BONUSCLEAR = 2,
    };

    /// <summary>
    /// With isReverseCount set, playTime is a countdown that calls DungeonTimeOver on reaching
    /// zero; otherwise it counts elapsed seconds upward.
    /// </summary>
    public float    limitTime;
    public float    playTime;
    public bool     isReverseCount;
    public bool     isSend;
    public bool     isTimeout;

    public DUNGEONTYPE dungeonType;
    public DUNGEONCLEARTYPE clearType;

    protected List<ObjectData> _monsterList = new List<ObjectData>();

    public virtual int getfloor()
    {
        return 0;
    }

    public virtual int GetKillCount()
    {
        return 0;
    }

    public bool isGameEnd
    {
        get { return _isGameEnd; }
    }

    public int realPlayerTime
    {
        // The cast truncates toward zero: limitTime 90 and playTime 30.7 give 59.
        get { return (int)(this.limitTime - this.playTime); }
    }

    static DungeonBase _instance = null;
    public static DungeonBase instance {
        get { return _instance; }
        set { _instance = value; }
    }

    protected void Start()
    {
        StartCoroutine("RunningDungeonStart");
        // Single mode is switched on and the player's quest is stopped only when a player object
        // already exists.
        if (ObjectManager.instance.playerObject != null)
        {
            Network_Send.Instance.singleMode = true;
			ObjectManager.instance.playerObject.animator.StopQuest();
        }
    }

    protected void Awake()
    {
        _instance = this;

        isSend = false;
        isTimeout = false;
    }

    protected void OnDestroy()
    {
        // The loop stops once ObjectManager.instance is null, but the list is cleared either way.
        for (int i = 0; i < _monsterList.Count; ++i)
        {
            if (ObjectManager.instance == null)
            {
                break;
            }
            ObjectManager.instance.RemoveObject(_monsterList[i].nOID);
        }
        _monsterList.Clear();

        if (ObjectManager.instance != null && ObjectManager.instance.playerObject != null)
        {
            ObjectManager.instance.playerObject.ClearBuff();
            ObjectManager.instance.playerData.InitCoolTime();
        }
        Network_Send.Instance.singleMode = false;

        if (UITimeCounter.instance != null)
        {
            UITimeCounter.instance.CloseCount();
        }
        _instance = null;
    }

    private void Update()
    {
        if (!_isGameStart)
        {
            return;
        }

        if (_isGameEnd)
        {
            // Clearing _isGameStart first means later frames return at the top, so the finish
            // coroutine is started only once.
            _isGameStart = false;
            StartCoroutine("RunningDungeonFinish");
            return;
        }

        if (!_isGameLoading)
        {
            bool isEndCheck = true;
            for (int i = 0; i < _monsterList.Count; ++i)
            {
                // Monsters without an animator are skipped and never hold the dungeon open.
                if (_monsterList[i].animator == null)
                {
                    continue;
                }

                // A monster keeps the dungeon running while bit 0 of its GState is clear or its
                // object is still active; the end needs the bit set and the object hidden for
                // every monster with an animator, and an empty list ends the dungeon at once.
                if ((_monsterList[i].GState & 1L) == 0L || _monsterList[i].gameObject.activeSelf)
                {
                    isEndCheck = false;
                    break;
                }
            }

            if (isEndCheck)
            {
                CheckGameEnd();
            }
            else
            {
                if (!isReverseCount)
                {
                    playTime += Time.deltaTime;
                }
                else
                {
                    // isTimeout is set by DungeonTimeOver, so the countdown stops and the timeout
                    // fires only once.
                    if (!isTimeout)
                    {
                        playTime -= Time.deltaTime;
                        if (playTime < 0)
                        {
                            playTime = 0;
                            DungeonTimeOver();
                        }
                    }
                }
            }
        }
    }

    protected virtual void CheckGameEnd()
    {
        _isGameEnd = true;
    }

	private IEnumerator RunningGameReady()
	{
		// Polls once per frame until a subclass sets _isGameReady back to true.
		while (!this._isGameReady)
		{
			yield return null;
		}
		yield break;
	}

    private IEnumerator RunningDungeonStart()
    {
        // Order matters: the start message and DungeonInitStart run before the ready wait, and
        // DungeonInitEnd runs only after it.
        CommonUtil.SendMSG("SingleDungeonStart");
		DungeonInitStart();
		yield return StartCoroutine("RunningGameReady");
		DungeonInitEnd();
        yield break;
    }

    private IEnumerator RunningDungeonFinish()
    {
        DungeonFinishStart();
        // One second passes between the finish hooks.
        yield return new WaitForSeconds(1.0f);
        DungeonFinishEnd();
        yield break;
    }

    protected virtual void DungeonInitStart()
    {
    }

    protected virtual void DungeonInitEnd()
    {
    }

    protected virtual void DungeonFinishStart()
    {
    }

    protected virtual void DungeonFinishEnd()
    {
        // Turns off auto play for the player and hides the auto indicator, only when the game UI
        // exists.
        if (UIGame.instance != null)
        {
            CharAnimator charData = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharAnimator>();
            if (charData != null)
            {
                charData.isActiveAuto = false;
            }
            UIGame.instance.autoOn.SetActive(false);
        }
    }

    public virtual void OnRecvPlayerDead()
    {
        // Deaths reported after the dungeon has ended are ignored; otherwise the UI timer stops.
        if (isGameEnd)
        {
            return;
        }

        if (UITimeCounter.instance != null)
        {
            UITimeCounter.instance.StopTime();
        }
    }

    public virtual void OnRecvMonsterDead()
    {
    }

    public virtual void OnRecvMonsterDead(int OID)
    {
    }

    protected virtual void DungeonTimeOver()
    {
        // Marks both end and timeout, then removes all tracked monsters, so the next Update starts
        // the finish coroutine.
        _isGameEnd = true;
        isTimeout = true;

        for (int i = 0; i < _monsterList.Count; ++i)
        {
            if (ObjectManager.instance == null)
            {
                break;
            }
            ObjectManager.instance.RemoveObject(_monsterList[i].nOID);
        }
        _monsterList.Clear();
    }
}
