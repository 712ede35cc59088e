/*
 * Drives one dungeon-entry window, gold, EXP or day depending on type, showing the player's
 * currencies and an enter button whose text and action depend on how many entries and resets
 * remain. getDungeonInfo turns the player's status counters and the game-data limits into one of
 * three states. resetDungeonInfo uses that state to label the button, and EnterDungeon uses it
 * either to start the dungeon or to ask the server to reset the entry count. OnEnable refreshes
 * the label and the currencies, and for the day dungeon it highlights the current weekday.
 * OnRecvDungeonInfo and OnRecvMoney let outside code refresh each part separately.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDungeon_Window : MonoBehaviour
{
    /// <summary>
    /// Chooses which status counters, limits, start call and reset packet every switch below uses;
    /// any other value gives the NONE state, leaves the label unchanged and does nothing on entry.
    /// </summary>
    public UIDungeon.UI_DUNGEON_TYPE type;
    public UILabel                  enterBtnLabel;

    public UILabel redDiamondLabel;
    public UILabel blueDiamondLabel;
    public UILabel goldLabel;

    /// <summary>
    /// Parallel per-weekday objects indexed by System.DayOfWeek, from Sunday at 0 to Saturday at 6,
    /// so each array needs seven entries.
    /// </summary>
    public GameObject[] arrNormalDay;
    public GameObject[] arrSelectDay;

    public UIDungeon_Window()
    {
        
    }
    
    void OnEnable()
    {
        resetDungeonInfo();

        OnRecvMoney();

        if (UIDungeon.UI_DUNGEON_TYPE.DAY == type)
        {
            System.DayOfWeek curDay = StarGateManager.instance.systemTime.DayOfWeek;

            // Runs seven times, since Saturday is 6; only the current day shows its selected
            // object with the normal one hidden, and every other day shows the reverse.
            for (int count = 0; count < ((int)System.DayOfWeek.Saturday + 1); count++)
            {
                if (((int)curDay) == count)
                {
                    arrNormalDay[count].SetActive(false);
                    arrSelectDay[count].SetActive(true);
                }
                else
                {
                    arrNormalDay[count].SetActive(true);
                    arrSelectDay[count].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes only the enter button from the current status; the currency labels are left as
    /// they are.
    /// </summary>
    public void OnRecvDungeonInfo()
    {
        resetDungeonInfo();
    }

    public void OnRecvMoney()
    {
        List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;

        // Only items 14001, 14002 and 14003 update labels; if an index appears more than once the
        // last entry wins, and a missing index leaves its label unchanged.
        for (int count = 0; count < moneyList.Count; count++)
        {
            if (moneyList[count].index == 14002)
            {
                redDiamondLabel.text = moneyList[count].itemCount.ToString();
            }
            else if (moneyList[count].index == 14003)
            {
                blueDiamondLabel.text = moneyList[count].itemCount.ToString();
            }
            else if (moneyList[count].index == 14001)
            {
                goldLabel.text = moneyList[count].itemCount.ToString();
            }
        }
    }

    /// <summary>
    /// NONE means free entries remain, COUNT means the entries are used up but a reset is still
    /// allowed, and INIT_COUNT means both the entries and the resets are used up.
    /// </summary>
    private enum UI_DUNGEON_ENTER_RESULT
    {
        DUNGEON_ENTER_NONE,
        DUNGEON_ENTER_COUNT,
        DUNGEON_ENTER_INIT_COUNT
    }

    private UI_DUNGEON_ENTER_RESULT getDungeonInfo()
    {
        UI_DUNGEON_ENTER_RESULT result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE;

        // Each case first compares entries used with the default entry count, and only once those
        // are exhausted compares resets used with the reset limit. For example, with 3 entries and
        // 2 resets: 2 uses give NONE, 3 uses with 1 reset give COUNT, and 3 uses with 2 resets
        // give INIT_COUNT.
        switch (type)
        {
            case UIDungeon.UI_DUNGEON_TYPE.GOLD:
            {
                if (ObjectManager.instance.playerData.objectData.status.gold_dungeon_entrance_times >= StarGateManager.instance.gameData.gold_dungeon_defalut_count)
                {
                    if (ObjectManager.instance.playerData.objectData.status.gold_dungeon_entrance_init >= StarGateManager.instance.gameData.gold_dungeon_reset_count)
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_INIT_COUNT;
                    }
                    else
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_COUNT;
                    }
                }
                else
                {
                    result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE;
                }
            }
            break;
            case UIDungeon.UI_DUNGEON_TYPE.EXP:
            {
                if (ObjectManager.instance.playerData.objectData.status.exp_dungeon_entrance_times >= StarGateManager.instance.gameData.exp_dungeon_defalut_count)
                {
                    if (ObjectManager.instance.playerData.objectData.status.exp_dungeon_entrance_init >= StarGateManager.instance.gameData.exp_dungeon_reset_count)
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_INIT_COUNT;
                    }
                    else
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_COUNT;
                    }
                }
                else
                {
                    result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE;
                }
            }
            break;
            case UIDungeon.UI_DUNGEON_TYPE.DAY:
            {
                if (ObjectManager.instance.playerData.objectData.status.day_dungeon_entrance_times >= StarGateManager.instance.gameData.day_dungeon_defalut_count)
                {
                    if (ObjectManager.instance.playerData.objectData.status.day_dungeon_entrance_init >= StarGateManager.instance.gameData.day_dungeon_reset_count)
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_INIT_COUNT;
                    }
                    else
                    {
                        result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_COUNT;
                    }
                }
                else
                {
                    result = UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE;
                }
            }
            break;
        }

        return result;
    }

    public void EnterDungeon()
    {
        // INIT_COUNT has no case here, so pressing the button once entries and resets are both
        // used up does nothing.
        switch (getDungeonInfo())
        {
            case UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE:
            {
                switch (type)
                {
                    case UIDungeon.UI_DUNGEON_TYPE.GOLD:
                        StarGateManager.instance.StartGolddeon();
                        break;
                    case UIDungeon.UI_DUNGEON_TYPE.EXP:
                        StarGateManager.instance.StartExpdeon();
                        break;
                    case UIDungeon.UI_DUNGEON_TYPE.DAY:
                        StarGateManager.instance.StartDaydeon();
                        break;
                }
            }
            break;
            case UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_COUNT:
            {
                switch (type)
                {
                    case UIDungeon.UI_DUNGEON_TYPE.GOLD:
                    {
                        // The balance checked against the reset price is the count of money item
                        // 14002; if there is no such entry it stays 0 and the reset is refused.
                        List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;
                        int goldCount = 0;
                        for (int count = 0; count < moneyList.Count; count++)
                        {
                            if (moneyList[count].index == 14002)
                            {
                                goldCount = moneyList[count].itemCount;
                            }
                        }

                        if (goldCount >= StarGateManager.instance.gameData.gold_dungeon_reset_price)
                        {
                            // Only the reset request is sent here; nothing local changes until
                            // resetDungeonInfo runs again against updated status.
                            MiroZa.Network_Send.Instance.C2G_Dungeon_Reset_Packet(DUNGEON_TYPE.DT_GOLD);
                        }
                        else
                        {
                            // A shortfall only writes a log line; this window shows the player no
                            // message.
                            Debug.Log("초기화 비용 부족");
                        }
                    }
                    break;
                    case UIDungeon.UI_DUNGEON_TYPE.EXP:
                    {
                        List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;
                        int goldCount = 0;
                        for (int count = 0; count < moneyList.Count; count++)
                        {
                            if (moneyList[count].index == 14002)
                            {
                                goldCount = moneyList[count].itemCount;
                            }
                        }

                        if (goldCount >= StarGateManager.instance.gameData.exp_dungeon_reset_price)
                        {
                            MiroZa.Network_Send.Instance.C2G_Dungeon_Reset_Packet(DUNGEON_TYPE.DT_EXP);
                        }
                        else
                        {
                            Debug.Log("초기화 비용 부족");
                        }
                    }
                    break;
                    case UIDungeon.UI_DUNGEON_TYPE.DAY:
                    {
                        List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;
                        int goldCount = 0;
                        for (int count = 0; count < moneyList.Count; count++)
                        {
                            if (moneyList[count].index == 14002)
                            {
                                goldCount = moneyList[count].itemCount;
                            }
                        }

                        if (goldCount >= StarGateManager.instance.gameData.day_dungeon_reset_price)
                        {
                            MiroZa.Network_Send.Instance.C2G_Dungeon_Reset_Packet(DUNGEON_TYPE.DT_DAY);
                        }
                        else
                        {
                            Debug.Log("초기화 비용 부족");
                        }
                    }
                    break;
                }
            }
            break;
        };
    }

    void resetDungeonInfo()
    {
        // Without a button label nothing is computed, so windows that have none skip this method
        // entirely.
        if (enterBtnLabel != null)
        {
            UI_DUNGEON_ENTER_RESULT result = getDungeonInfo();

            switch (result)
            {
                case UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_NONE:
                {
                    switch (type)
                    {
                        case UIDungeon.UI_DUNGEON_TYPE.GOLD:
                        {
                            // Gold and EXP show entries used over the limit, for example (1/3)
                            // after one entry.
                            enterBtnLabel.text = "던전입장(" + ObjectManager.instance.playerData.objectData.status.gold_dungeon_entrance_times + "/" + StarGateManager.instance.gameData.gold_dungeon_defalut_count.ToString() + ")";
                        }
                        break;
                        case UIDungeon.UI_DUNGEON_TYPE.EXP:
                        {
                            enterBtnLabel.text = "던전입장(" + ObjectManager.instance.playerData.objectData.status.exp_dungeon_entrance_times + "/" + StarGateManager.instance.gameData.exp_dungeon_defalut_count.ToString() + ")";
                        }
                        break;
                        case UIDungeon.UI_DUNGEON_TYPE.DAY:
                        {
                            // The day dungeon shows entries left instead: a limit of 3 with one
                            // used reads (2/3).
                            enterBtnLabel.text = "던전입장(" + (StarGateManager.instance.gameData.day_dungeon_defalut_count - ObjectManager.instance.playerData.objectData.status.day_dungeon_entrance_times).ToString() + "/" + StarGateManager.instance.gameData.day_dungeon_defalut_count.ToString() + ")";
                        }
                        break;
                    }
                }
                break;
                case UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_COUNT:
                {
                    switch (type)
                    {
                        case UIDungeon.UI_DUNGEON_TYPE.GOLD:
                        {
                            // Gold and EXP show resets used over the reset limit.
                            enterBtnLabel.text = "던전입장초기화(" + ObjectManager.instance.playerData.objectData.status.gold_dungeon_entrance_init + "/" + StarGateManager.instance.gameData.gold_dungeon_reset_count.ToString() + ")";
                        }
                        break;
                        case UIDungeon.UI_DUNGEON_TYPE.EXP:
                        {
                            enterBtnLabel.text = "던전입장초기화(" + ObjectManager.instance.playerData.objectData.status.exp_dungeon_entrance_init + "/" + StarGateManager.instance.gameData.exp_dungeon_reset_count.ToString() + ")";
                        }
                        break;
                        case UIDungeon.UI_DUNGEON_TYPE.DAY:
                        {
                            // The day dungeon shows resets left: a limit of 2 with one used reads
                            // (1/2).
                            enterBtnLabel.text = "던전입장초기화(" + (StarGateManager.instance.gameData.day_dungeon_reset_count - ObjectManager.instance.playerData.objectData.status.day_dungeon_entrance_init).ToString() + "/" + StarGateManager.instance.gameData.day_dungeon_reset_count.ToString() + ")";
                        }
                        break;
                    }
                }
                break;
                case UI_DUNGEON_ENTER_RESULT.DUNGEON_ENTER_INIT_COUNT:
                {
                    // Once both entries and resets are used up, the label shows no counts.
                    enterBtnLabel.text = "던전입장소진";
                }
                break;
            }
        }
    }
}
