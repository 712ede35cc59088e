using System;
using UnityEngine;
using LantaRex;

/// <summary>
/// HUD clock for timed content: the time left in a solo dungeon (read from DungeonBase), the time
/// spent in a quest instance, and the time left in a raid, which also fills the HUD raid panel.
/// Only one count runs at a time; starting another replaces it.
/// </summary>
public class UITimeCounter : MonoBehaviour
{
    enum COUNT_TYPE
    {
        NONE,
        DUNGEON,
        QUEST,
        RAID,
    }

    static UITimeCounter _instance = null;
    public static UITimeCounter instance
    {
        get { return _instance; }
    }

    public GameObject countRoot;
    public UILabel timeLabel;

    COUNT_TYPE _countType = COUNT_TYPE.NONE;
    bool _isStop = false;

    QuestManager.QuestTaskBase _questTask = null;
    float _questTime = 0f;

    DateTime _raidStartTime;
    int _raidLimitTime = 0;

    void Awake()
    {
        _instance = this;
        countRoot.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void StartDungeonCount()
    {
        _countType = COUNT_TYPE.DUNGEON;
        _isStop = false;
        countRoot.SetActive(true);
    }

    /// <summary>
    /// Counts up from zero while the quest instance of the task is played.
    /// </summary>
    public void StartQuestCount(QuestManager.QuestTaskBase task)
    {
        _countType = COUNT_TYPE.QUEST;
        _isStop = false;
        _questTask = task;
        _questTime = 0f;
        countRoot.SetActive(true);
    }

    /// <summary>
    /// Counts down limitTime seconds from startTime and shows the raid's name and time left on the
    /// HUD raid panel.
    /// </summary>
    public void StartRaidCount(DateTime startTime, int limitTime, byte raidIndex)
    {
        _countType = COUNT_TYPE.RAID;
        _isStop = false;
        _raidStartTime = startTime;
        _raidLimitTime = limitTime;
        countRoot.SetActive(true);

        if (UIGame.instance != null)
        {
            UIGame.instance.RAID_INDEX = raidIndex;
            UIGame.instance.RAID_PLAY_TIME = 0;

            XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_raid_dungeonData raidData = gameDataTable.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(s => s.index == raidIndex);
            UIGame.instance.Raid_Label.text = raidData != null ? raidData.desc : string.Empty;
            UIGame.instance.Raid_Info.SetActive(true);
        }
    }

    /// <summary>
    /// Freezes the shown time, e.g. when the player dies; CloseCount hides it.
    /// </summary>
    public void StopTime()
    {
        _isStop = true;
    }

    public void CloseCount()
    {
        _countType = COUNT_TYPE.NONE;
        _isStop = false;
        _questTask = null;
        countRoot.SetActive(false);

        if (UIGame.instance != null)
        {
            UIGame.instance.Raid_Info.SetActive(false);
        }
    }

    void Update()
    {
        if (_countType == COUNT_TYPE.NONE || _isStop)
        {
            return;
        }

        int seconds = 0;
        switch (_countType)
        {
            case COUNT_TYPE.DUNGEON:
                {
                    if (DungeonBase.instance == null)
                    {
                        return;
                    }
                    // A reverse count runs playTime down to zero; otherwise playTime runs up and
                    // the time left is limitTime minus playTime. A dungeon without a limit shows
                    // the time spent.
                    if (DungeonBase.instance.isReverseCount)
                    {
                        seconds = (int)DungeonBase.instance.playTime;
                    }
                    else if (DungeonBase.instance.limitTime > 0)
                    {
                        seconds = DungeonBase.instance.realPlayerTime;
                    }
                    else
                    {
                        seconds = (int)DungeonBase.instance.playTime;
                    }
                }
                break;
            case COUNT_TYPE.QUEST:
                {
                    // The clock stops once the task is done.
                    if (_questTask != null && _questTask.complete)
                    {
                        _isStop = true;
                    }
                    _questTime += Time.deltaTime;
                    seconds = (int)_questTime;
                }
                break;
            case COUNT_TYPE.RAID:
                {
                    int playTime = (int)(DateTime.Now - _raidStartTime).TotalSeconds;
                    seconds = _raidLimitTime - playTime;
                    if (UIGame.instance != null)
                    {
                        UIGame.instance.RAID_PLAY_TIME = playTime;
                    }
                }
                break;
        }

        if (seconds < 0)
        {
            seconds = 0;
        }

        string text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        timeLabel.text = text;
        if (_countType == COUNT_TYPE.RAID && UIGame.instance != null)
        {
            UIGame.instance.Raid_Label_Time.text = text;
        }
    }
}
