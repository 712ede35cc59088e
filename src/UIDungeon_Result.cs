/*
 * Shows the end-of-run result panel for a single-player dungeon, and when the panel closes it
 * tears the run down and hands a return menu path to UIGameMenu. Start hides both the success and
 * fail panels, then picks one Set method from DungeonBase.instance.dungeonType. Each Set method
 * reads clearType, realPlayerTime and StarGateManager data to fill labels and turn on one child of
 * SuccessObjArray or FailObjArray. Item-reward dungeons find a row of the XML game-data table by
 * index and build icon instances under SuccessObjArray[2]. Start also stores three UI_TYPE entries
 * in uiTypeList, and OnDisable copies them into UIGameMenu.instance.uiTypeList before destroying
 * this object; ClickOkBtn only deactivates, so all cleanup happens in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using LantaRex;

public class UIDungeon_Result : MonoBehaviour
{
    /// <summary>
    /// Root of the clear outcome; Start hides it, and a Set method turns it on only for a clear
    /// result.
    /// </summary>
    public GameObject SuccessInfo;
    /// <summary>
    /// Root of the fail outcome; Start hides it, and a Set method turns it on only for FAIL.
    /// </summary>
    public GameObject FailInfo;
    /// <summary>
    /// By the code's use, index 0 holds the gold result, 1 the exp result, and 2 is the parent for
    /// reward item icons, so the array needs at least three entries.
    /// </summary>
    public GameObject[] SuccessObjArray;
    public UILabel SuccessInfoClearTimeLabel;
    public UILabel SuccessInfoGoldResultLabel;
    public UILabel SuccessInfoExpResultLabel;
    /// <summary>
    /// Index 0 is shown for a failed gold run and 1 for a failed exp run; the other dungeon types
    /// turn on neither entry.
    /// </summary>
    public GameObject[] FailObjArray;
    public UILabel DungeonName;
    /// <summary>
    /// Shows the configured entry limit minus the entrance times stored on the player's status.
    /// </summary>
    public UILabel FailInfoRestCountLabel;
    public UILabel FailInfoGoldResultLabel;
    public UILabel FailInfoExpResultLabel;
    /// <summary>
    /// Turned on only for a gold BONUSCLEAR; Start never turns it off, so its saved scene state
    /// decides what shows in every other case.
    /// </summary>
    public GameObject GoldBonusObj;

    /// <summary>
    /// Menu path chosen in Start and kept until OnDisable copies it into UIGameMenu; it holds three
    /// entries for each handled type other than NONE, and stays empty when DungeonBase.instance is
    /// null.
    /// </summary>
    List<UIGameMenu.UI_TYPE> uiTypeList = new List<UIGameMenu.UI_TYPE>();

    /// <summary>
    /// Runs once when the component is first enabled; the Set methods read the DungeonBase and
    /// StarGateManager singletons, and ObjectManager on failure, so these must already hold the
    /// finished run's data.
    /// </summary>
    void Start()
    {
        // Both panels start hidden, so only the panel chosen by clearType ends up visible.
        SuccessInfo.SetActive(false);
        FailInfo.SetActive(false);

        // Without a live DungeonBase nothing is shown and uiTypeList stays empty, so OnDisable
        // then leaves UIGameMenu's list cleared.
        if (DungeonBase.instance != null)
        {
            uiTypeList.Clear();

            switch (DungeonBase.instance.dungeonType)
            {
                // NONE shows no result and records no menu path.
                case DungeonBase.DUNGEONTYPE.NONE:
                    break;
                case DungeonBase.DUNGEONTYPE.GOLD:
                    {
                        SetGoldDungeonResult();
                        // Each case records MENU, then a category, then the specific dungeon
                        // screen, and OnDisable copies them in this order.
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.TRAINING);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.GOLDDUNGEON);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.EXP:
                    {
                        SetExpDungeonResult();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.TRAINING);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.EXPDUNGEON);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.EQUIP:
                    {
                        SetEquipDungeonResult();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.TRAINING);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.EQUIPDUNGEON);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.DAY:
                    {
                        SetDayDungeonResult();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.TRAINING);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.DAYDUNGEON);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.INFINITYTOWER:
                    {
                        // Tower, elite and shadow dungeons use CHALLENGE as the middle step
                        // instead of TRAINING.
                        SetInfinitytower();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.CHALLENGE);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.INFINITYTOWER);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.HONORTOWER:
                    {
                        SetHonorTower();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.CHALLENGE);
                        // HONORTOWER records the FREEFIGHTTOWER screen, not a screen with a
                        // matching name.
                        uiTypeList.Add(UIGameMenu.UI_TYPE.FREEFIGHTTOWER);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.ELITE:
                    {
                        SetEliteDungeon();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.CHALLENGE);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.ELITEDUNGEON);
                    }
                    break;
                case DungeonBase.DUNGEONTYPE.SHADOW:
                    {
                        SetShadowDungeon();
                        uiTypeList.Add(UIGameMenu.UI_TYPE.MENU);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.CHALLENGE);
                        uiTypeList.Add(UIGameMenu.UI_TYPE.SHADOWDUNGEON);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only hides the panel; the deactivation triggers OnDisable, which does the teardown and
    /// destroys this object.
    /// </summary>
    public void ClickOkBtn()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The gold amount comes from gold_dungeon_reward indexed directly by currentDundeonLevel. Fail
    /// pays startValue, clear pays startValue + endValue, and BONUSCLEAR also adds
    /// gold_dungeon_clear_bonus. For example, startValue 1000, endValue 500 and bonus 300 show
    /// 1,000 on fail, 1,500 on clear and 1,800 on bonus clear.
    /// </summary>
    void SetGoldDungeonResult()
    {
        DungeonName.text = "골드 던전";
        int dungeonLevel = StarGateManager.instance.currentDundeonLevel;

        // bonusGold stays 0 except in BONUSCLEAR, so the CLEAR sum adds nothing.
        int bonusGold = 0;
        int playerGold = 0;
        // Integer division and remainder split the time into whole minutes and leftover seconds;
        // 135 gives 2 and 15.
        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    // Remaining entries are the configured limit minus the times already entered;
                    // a limit of 3 with 1 entry shows 2.
                    int restCount = StarGateManager.instance.gameData.gold_dungeon_defalut_count - status.gold_dungeon_entrance_times;
                    playerGold = StarGateManager.instance.gameData.gold_dungeon_reward[dungeonLevel].startValue;
                    // The n0 format adds group separators for the current culture and no decimals,
                    // so 12500 shows as 12,500 under English settings.
                    FailInfoGoldResultLabel.text = string.Format("{0:n0}", playerGold);
                    FailObjArray[0].SetActive(true);
                    
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);
                    // A plain clear hides the third child of the gold result object; BONUSCLEAR
                    // does not touch that child.
                    SuccessObjArray[0].transform.GetChild(2).gameObject.SetActive(false);
                    playerGold = StarGateManager.instance.gameData.gold_dungeon_reward[dungeonLevel].startValue + StarGateManager.instance.gameData.gold_dungeon_reward[dungeonLevel].endValue + bonusGold;
                    SuccessInfoGoldResultLabel.text = string.Format("{0:n0}", playerGold);
                    SuccessObjArray[0].SetActive(true);

                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.BONUSCLEAR:
                {
                    SuccessInfo.SetActive(true);

                    bonusGold = StarGateManager.instance.gameData.gold_dungeon_clear_bonus;
                    playerGold = StarGateManager.instance.gameData.gold_dungeon_reward[dungeonLevel].startValue + StarGateManager.instance.gameData.gold_dungeon_reward[dungeonLevel].endValue + bonusGold;
                    SuccessInfoGoldResultLabel.text = string.Format("{0:n0}", playerGold);
                    SuccessObjArray[0].SetActive(true);

                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";

                    // This is the only place that shows the bonus marker.
                    GoldBonusObj.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Experience is the kill count times the per-kill amount for the level, and it is computed
    /// before the switch, so fail and clear show the same figure. For example, 40 kills at 25 each
    /// shows 1,000.
    /// </summary>
    void SetExpDungeonResult()
    {
        DungeonName.text = "경험치 던전";
        int dungeonLevel = StarGateManager.instance.currentDundeonLevel;

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        int playerExp = 0;

        // exp_dungeon_KillPerExp is indexed directly by currentDundeonLevel, without the + 1 that
        // the item dungeons use for row lookup.
        playerExp = DungeonBase.instance.GetKillCount() * StarGateManager.instance.gameData.exp_dungeon_KillPerExp[dungeonLevel];
        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.exp_dungeon_defalut_count - status.exp_dungeon_entrance_times;
                    
                    FailInfoExpResultLabel.text = string.Format("{0:n0}", playerExp);
                    FailObjArray[1].SetActive(true);

                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);
                    SuccessInfoExpResultLabel.text = string.Format("{0:n0}", playerExp);
                    SuccessObjArray[1].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }

    /// <summary>
    /// A failed run shows only the remaining entry count. A cleared run first builds the reward
    /// icons under SuccessObjArray[2], then turns that parent on with the clear time.
    /// </summary>
    void SetEquipDungeonResult()
    {
        DungeonName.text = "장비 던전";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.equip_dungeon_defalut_count - status.equip_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    EquipDungeonItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }
    /// <summary>
    /// Finds the equip_dungeon row whose index equals currentDundeonLevel + 1, so level 0 matches
    /// index 1, and makes one icon for each non-zero reward slot. The slots are read by reflection
    /// from fields named reward_item_index_1 to _10 and reward_item_num_1 to _10. If a field is
    /// missing, GetField returns null and the GetValue call throws.
    /// </summary>
    public void EquipDungeonItemSet()
    {
        // The table and the icon prefab are fetched again on each call; nothing is cached on this
        // component.
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;

        GameObject invent = null;
        UIPopupItemIcon slotScript = null;
        XML_GameData_equip_dungeonData equip_dungeon;

        int dungeonlevel = StarGateManager.instance.currentDundeonLevel + 1;
        equip_dungeon = null;
        // Linear search through the first entry of tabledata and the first equip_dungeon_info; the
        // first matching index wins.
        for (int i = 0; i < gameData.tabledata[0].equip_dungeon_info[0].equip_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].equip_dungeon_info[0].equip_dungeon[i].index == dungeonlevel)
            {
                equip_dungeon = gameData.tabledata[0].equip_dungeon_info[0].equip_dungeon[i];
                break;
            }

        }

        // With no matching row no icons are made, but the caller still turns on the parent and
        // fills the clear time.
        if (equip_dungeon == null)
        {
            return;
        }

        for (int i = 1; i <= 10; i++)
        {
            // The unboxing cast needs each field to be declared exactly as int, or it throws
            // InvalidCastException.
            int _itemID = (int)equip_dungeon.GetType().GetField("reward_item_index_" + i.ToString()).GetValue(equip_dungeon);

            // An item id of 0 marks an empty slot and is skipped, so filled slots need not be
            // contiguous.
            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)equip_dungeon.GetType().GetField("reward_item_num_" + i.ToString()).GetValue(equip_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                // Setting transform.parent keeps the world transform, so local position, scale and
                // rotation are reset afterwards to put each icon at the parent's origin.
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                // The icon gets a new ItemData holding only the item index and count read from the
                // row.
                slotScript.SetIcon(_item);

                // The instance is turned on explicitly, whatever active state the prefab was saved
                // with.
                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same flow as the equip dungeon, but the reward row depends on the server day as well as the
    /// level.
    /// </summary>
    void SetDayDungeonResult()
    {
        DungeonName.text = "요일 던전";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.day_dungeon_defalut_count - status.day_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    DaydungeonItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }

    /// <summary>
    /// The row index is serverDay * 5 + currentDundeonLevel + 1, which gives five consecutive
    /// indices per server day; serverDay 2 at level 3 looks up index 14. Only two reward slots are
    /// read.
    /// </summary>
    private void DaydungeonItemSet()
    {
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        int day_dungeon_index = StarGateManager.instance.serverDay * 5 + StarGateManager.instance.currentDundeonLevel + 1;
        XML_GameData_day_dungeonData day_dungeon = null;
        for (int i = 0; i < gameData.tabledata[0].day_dungeon_info[0].day_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].day_dungeon_info[0].day_dungeon[i].index == day_dungeon_index)
            {
                day_dungeon = gameData.tabledata[0].day_dungeon_info[0].day_dungeon[i];
                break;
            }

        }

        // The row is looked up before the prefab is loaded, so a missing row returns without
        // loading anything.
        if (day_dungeon == null)
        {
            return;
        }
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        GameObject invent = null;
        UIPopupItemIcon slotScript = null;

        // Only reward_item_index_1/2 and reward_item_num_1/2 are read, and each must exist as an
        // int field on the row type.
        for (int i = 1; i <= 2; i++)
        {
            int _itemID = (int)day_dungeon.GetType().GetField("reward_item_index_" + i.ToString()).GetValue(day_dungeon);

            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)day_dungeon.GetType().GetField("reward_item_num_" + i.ToString()).GetValue(day_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                slotScript.SetIcon(_item);

                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The title adds the floor number from getfloor, and the remaining count uses
    /// infinitytower_dungeon_count; otherwise the flow matches the other item dungeons.
    /// </summary>
    void SetInfinitytower()
    {
        int floor = DungeonBase.instance.getfloor();
        DungeonName.text = "차원의 틈새 "+ floor + "층";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.infinitytower_dungeon_count - status.infinity_tower_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    InfinitytowerItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }

    /// <summary>
    /// Matches the row whose index equals the floor itself, with no + 1 offset. It reads only
    /// clear_item_index_1 and clear_item_num_1, so at most one icon is created.
    /// </summary>
    private void InfinitytowerItemSet()
    {
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;

        GameObject invent = null;
        UIPopupItemIcon slotScript = null;
        XML_GameData_infinityTower_dungeonData infinitytower_dungeon;

        int floor = DungeonBase.instance.getfloor();
        infinitytower_dungeon = null;
        for (int i = 0; i < gameData.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon[i].index == floor)
            {
                infinitytower_dungeon = gameData.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon[i];
                break;
            }

        }

        if (infinitytower_dungeon == null)
        {
            return;
        }

        // The loop runs exactly once, with i = 1.
        for (int i = 1; i <= 1; i++)
        {
            int _itemID = (int)infinitytower_dungeon.GetType().GetField("clear_item_index_" + i.ToString()).GetValue(infinitytower_dungeon);

            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)infinitytower_dungeon.GetType().GetField("clear_item_num_" + i.ToString()).GetValue(infinitytower_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                slotScript.SetIcon(_item);

                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same flow as the infinity tower, but the title and remaining-count fields come from the
    /// honor tower data.
    /// </summary>
    void SetHonorTower()
    {
        int floor = DungeonBase.instance.getfloor();
        DungeonName.text = "명예의 탑 "+ floor + "층";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.infinity_honor_dungeon_count - status.infinity_honor_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    HonortowerItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }
    /// <summary>
    /// Matches the honor tower row by floor, like the infinity tower, and creates at most one icon
    /// from clear_item_index_1 and clear_item_num_1.
    /// </summary>
    private void HonortowerItemSet()
    {
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;

        GameObject invent = null;
        UIPopupItemIcon slotScript = null;
        XML_GameData_infinity_honor_dungeonData infinity_honor_dungeon;

        int floor = DungeonBase.instance.getfloor();
        infinity_honor_dungeon = null;
        for (int i = 0; i < gameData.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon[i].index == floor)
            {
                infinity_honor_dungeon = gameData.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon[i];
                break;
            }
        }

        if (infinity_honor_dungeon == null)
        {
            return;
        }

        for (int i = 1; i <= 1; i++)
        {
            int _itemID = (int)infinity_honor_dungeon.GetType().GetField("clear_item_index_" + i.ToString()).GetValue(infinity_honor_dungeon);

            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)infinity_honor_dungeon.GetType().GetField("clear_item_num_" + i.ToString()).GetValue(infinity_honor_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                slotScript.SetIcon(_item);

                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The remaining count comes from elite_dungeon_count and the rewards from
    /// EliteDungeionItemSet; otherwise the flow matches the equip dungeon.
    /// </summary>
    void SetEliteDungeon()
    {
        DungeonName.text = "정예 던전";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.elite_dungeon_count - status.elite_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    EliteDungeionItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }
    /// <summary>
    /// Finds the elite_dungeon row at index currentDundeonLevel + 1 and creates icons for up to ten
    /// reward slots read by reflection, skipping item id 0.
    /// </summary>
    public void EliteDungeionItemSet()
    {
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;

        GameObject invent = null;
        UIPopupItemIcon slotScript = null;
        XML_GameData_elite_dungeonData elite_dungeon;

        int dungeonlevel = StarGateManager.instance.currentDundeonLevel + 1;
        elite_dungeon = null;
        for (int i = 0; i < gameData.tabledata[0].elite_dungeon_info[0].elite_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].elite_dungeon_info[0].elite_dungeon[i].index == dungeonlevel)
            {
                elite_dungeon = gameData.tabledata[0].elite_dungeon_info[0].elite_dungeon[i];
                break;
            }

        }

        if (elite_dungeon == null)
        {
            return;
        }

        for (int i = 1; i <= 10; i++)
        {
            int _itemID = (int)elite_dungeon.GetType().GetField("reward_item_index_" + i.ToString()).GetValue(elite_dungeon);

            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)elite_dungeon.GetType().GetField("reward_item_num_" + i.ToString()).GetValue(elite_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                slotScript.SetIcon(_item);

                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The remaining count comes from shadow_dungeon_count and the rewards from
    /// ShadowDungeonItemSet; otherwise the flow matches the equip dungeon.
    /// </summary>
    void SetShadowDungeon()
    {
        DungeonName.text = "그림자 던전";

        int clearTimeMin = DungeonBase.instance.realPlayerTime / 60;
        int clearTimeSec = DungeonBase.instance.realPlayerTime % 60;

        switch (DungeonBase.instance.clearType)
        {
            case DungeonBase.DUNGEONCLEARTYPE.FAIL:
                {
                    FailInfo.SetActive(true);
                    CharacterStatus status = ObjectManager.instance.playerData.objectData.status;
                    int restCount = StarGateManager.instance.gameData.shadow_dungeon_count - status.shadow_dungeon_entrance_times;
                    FailInfoRestCountLabel.text = "남은 횟수 : " + restCount;
                }
                break;
            case DungeonBase.DUNGEONCLEARTYPE.CLEAR:
                {
                    SuccessInfo.SetActive(true);

                    ShadowDungeonItemSet();

                    SuccessObjArray[2].SetActive(true);
                    SuccessInfoClearTimeLabel.text = "클리어 시간: " + clearTimeMin + "분 " + clearTimeSec + "초";
                }
                break;
        }
    }
    /// <summary>
    /// Finds the shadow_dungeon row at index currentDundeonLevel + 1 and creates icons for up to
    /// ten reward slots read by reflection, skipping item id 0.
    /// </summary>
    public void ShadowDungeonItemSet()
    {
        XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject obj = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;

        GameObject invent = null;
        UIPopupItemIcon slotScript = null;
        XML_GameData_shadow_dungeonData shadow_dungeon;

        int dungeonlevel = StarGateManager.instance.currentDundeonLevel + 1;
        shadow_dungeon = null;
        for (int i = 0; i < gameData.tabledata[0].shadow_dungeon_info[0].shadow_dungeon.Count; i++)
        {
            if (gameData.tabledata[0].shadow_dungeon_info[0].shadow_dungeon[i].index == dungeonlevel)
            {
                shadow_dungeon = gameData.tabledata[0].shadow_dungeon_info[0].shadow_dungeon[i];
                break;
            }

        }

        if (shadow_dungeon == null)
        {
            return;
        }

        for (int i = 1; i <= 10; i++)
        {
            int _itemID = (int)shadow_dungeon.GetType().GetField("reward_item_index_" + i.ToString()).GetValue(shadow_dungeon);

            if (_itemID != 0)
            {
                ItemData _item = new ItemData();
                _item.index = _itemID;
                _item.itemCount = (int)shadow_dungeon.GetType().GetField("reward_item_num_" + i.ToString()).GetValue(shadow_dungeon);

                invent = GameObject.Instantiate(obj) as GameObject;
                invent.transform.parent = SuccessObjArray[2].transform;
                invent.transform.localPosition = Vector3.zero;
                invent.transform.localScale = Vector3.one;
                invent.transform.localRotation = Quaternion.identity;
                slotScript = invent.GetComponent<UIPopupItemIcon>();
                slotScript.SetIcon(_item);

                invent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs whenever the object is disabled, such as through ClickOkBtn. The order is: clear
    /// objects, close single mode, hand over the menu path, stop the timer, send the exit packet,
    /// then destroy itself. Because it ends with Destroy, each panel instance serves a single
    /// result.
    /// </summary>
    private void OnDisable()
    {
        // Removes ObjectManager ids 0 through monsterCount - 1, then resets the static counter so
        // the next run starts counting from zero.
        for (int i = 0; i < MonsterAI.monsterCount; i++)
        {
            ObjectManager.instance.RemoveObject(i);
        }
        MonsterAI.monsterCount = 0;
        StarGateManager.instance.CloseSingleMode();

        // Replaces the menu's list instead of appending to it; an empty uiTypeList leaves it
        // empty.
        UIGameMenu.instance.uiTypeList.Clear();
        for(int i = 0; i < uiTypeList.Count; i++)
        {
            UIGameMenu.instance.uiTypeList.Add(uiTypeList[i]);
        }
        // Cleared after copying, so the path is kept only in UIGameMenu's list.
        uiTypeList.Clear();

        // The timer may not exist, so CloseCount is called only when an instance is present.
        if (UITimeCounter.instance != null)
        {
            UITimeCounter.instance.CloseCount();
        }
        // The exit packet is sent after the local cleanup, just before the object is destroyed.
        MiroZa.Network_Send.Instance.C2G_Exit_Dungeon_Packet();

        Destroy(gameObject);
    }

    /// <summary>
    /// Plays the named touch effect on the object passed in, so one handler can serve several
    /// buttons.
    /// </summary>
    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }
}
