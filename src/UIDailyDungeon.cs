/*
 * Drives the day-of-week dungeon panel. It turns the server day into a Monday-first tab index,
 * builds monster lists keyed by difficulty and day from respawn data, and fills the monster,
 * reward, battle-power and entry-count labels. Init runs from the base Awake and replaces the base
 * grouping with one keyed by both difficulty and day, so every monsterList entry here is a
 * DatilyMonsterList that GetDayMonList can find. Day tabs and level tabs both end in
 * SetDungeonInfo, which rebuilds the reward icons for the selected day and difficulty. Entry is
 * allowed only while the selected tab is today.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;
using System.Collections.Generic;
using System.Text;

public class UIDailyDungeon : UIDungeonBase
{
    /// <summary>
    /// Monday-first index, 0 to 6, of the server's current day.
    /// </summary>
    public int todayIndex;
    /// <summary>
    /// Day tab currently being viewed, on the same Monday-first scale; entry is allowed only when
    /// it equals todayIndex.
    /// </summary>
    public int currDayIndex;
    /// <summary>
    /// Indexed by the Monday-first day; CheckTab is called once to select a tab and once to
    /// deselect it.
    /// </summary>
    public UITabBase[] TabArray;
    public int distanceSize = 0;
    public UILabel dayLabel;
    /// <summary>
    /// Checks run in this order: dead, level, selected day, remaining count. The first failure
    /// shows its warning and stops, so base.EnterDungeon (party leave, window close) runs only when
    /// all of them pass.
    /// </summary>
    public override void EnterDungeon()
    {
        StarGateManager sgManager = StarGateManager.instance;
        if (isCheckDead())
        {
            CommonUtil.OpenWarningMsg(20084, false);
            return;
        }
        if (!isCheckLevel())
        {
            return;
        }
        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        //만약 현재 요일과 선택한 요일이 다를경우 이벤트 안함 
        if (currDayIndex != todayIndex)
        {
            CommonUtil.OpenWarningMsg(5506, false);
            return;
        }
        // Remaining entries are the default count minus entries already used; for example, 2
        // allowed with 2 used gives 0 and shows warning 5502.
        int currCount = sgManager.gameData.day_dungeon_defalut_count - stat.day_dungeon_entrance_times;
        if (currCount <= 0)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        base.EnterDungeon();

        StarGateManager.instance.StartDaydeon();
		UIGameMenu.instance.Close_Window();
    }
    public override void Init()
    {
        gameObject.SetActive(true);
        todayIndex = StarGateManager.instance.serverDay;
        // Shifting by six modulo 7 makes index 0 the Monday label: serverDay 1 gives 0 (월요일) and
        // serverDay 0 gives 6 (일요일).
        todayIndex = (todayIndex + 6) % 7;
        currDayIndex = todayIndex;
        // Selects today's tab; ClickDayTab toggles both the old and the new tab, so exactly one
        // tab must be on at this point.
        TabArray[currDayIndex].CheckTab();
        switch (currDayIndex)
        {
            case 0:
                dayLabel.text = "월요일";
                break;
            case 1:
                dayLabel.text = "화요일";
                break;
            case 2:
                dayLabel.text = "수요일";
                break;
            case 3:
                dayLabel.text = "목요일";
                break;
            case 4:
                dayLabel.text = "금요일";
                break;
            case 5:
                dayLabel.text = "토요일";
                break;
            case 6:
                dayLabel.text = "일요일";
                break;
        }
        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        // Shows remaining over total, for example "( 1 / 3 )" after two of three entries.
        DungeonCountLabel.text = "던전 입장 ( " + (StarGateManager.instance.gameData.day_dungeon_defalut_count - stat.day_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.day_dungeon_defalut_count + " )";

        // Same level-tab reset as the base Init, repeated here because this override does not call
        // base.Init.
        for (int i = 0; i < LevelBtns.Length; i++)
            LevelBtns[i].AlphaActive(false);

        currLevel = StarGateManager.instance.currentDundeonLevel;
        LevelBtns[currLevel].AlphaActive(true);

        ulong point = CommonUtil.GetPlayerBattlePoint();
        currBattlePower.text = string.Format("{0:n0}", point);
        XML_Single_Dungeon_Table table = TableManager.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;       
        List<XML_Respawn_Data> RepawnData = null;
        // Groups this map's respawn rows by difficulty and dayofweek together, dropping repeated
        // NPC ids within a group; for example, two rows (0, day 1, npc 5) and one row (0, day 2,
        // npc 5) give two groups, each holding [5].
        XML_Respawn_mapData smMapData = table.respawn.Find( s=> s.map == mapID);
        if (smMapData != null)
        {
            RepawnData = smMapData.resp;
            for (int i = 0; i < RepawnData.Count; i++)
            {
                DatilyMonsterList diffList = null;
                diffList = GetDayMonList(RepawnData[i].difficulty, RepawnData[i].dayofweek);
                if (diffList != null)
                {
                    //레벨리스트가 있을경우 해당레벨의 리스트를 더해준다 
                    bool npcCheck = false;
                    for (int npcCount = 0; npcCount < diffList.npcList.Count; npcCount++)
                    {
                        if (diffList.npcList[npcCount] == RepawnData[i].npc)
                        {
                            npcCheck = true;
                            break;
                        }
                    }
                    if (!npcCheck)
                        diffList.npcList.Add(RepawnData[i].npc);
                }
                else
                {
                    // New groups are created as DatilyMonsterList so the cast in GetDayMonList
                    // succeeds.
                    diffList = new DatilyMonsterList();
                    diffList.difficulty = RepawnData[i].difficulty;
                    diffList.day = RepawnData[i].dayofweek;
                    diffList.npcList.Add(RepawnData[i].npc);
                    monsterList.Add(diffList);
                }
            }
        }
        MonsterListSorting();
        SetDungeonInfo();

        // For serverDay 0 to 6 this equals the (currDayIndex + 1) % 7 that SetDungeonInfo uses, so
        // the icons it just built are rebuilt the same way; ClearList at the start of
        // RewardItemSeting prevents duplicates.
        RewardItemSeting(StarGateManager.instance.serverDay);
    }
    /// <summary>
    /// Tab object names must be the day digits "0" to "6". Clicking the tab already shown does
    /// nothing, not even a refresh.
    /// </summary>
    public void ClickDayTab(GameObject obj)
    {
        int newDayIndex = int.Parse(obj.name);
        if (newDayIndex != currDayIndex) //현재값과 선택한값이 다를경우만 타겟을 변경한다
        {
            TabArray[currDayIndex].CheckTab();
            TabArray[newDayIndex].CheckTab();
            currDayIndex = newDayIndex;

            switch (currDayIndex)
            {
                case 0:
                    dayLabel.text = "월요일";
                    break;
                case 1:
                    dayLabel.text = "화요일";
                    break;
                case 2:
                    dayLabel.text = "수요일";
                    break;
                case 3:
                    dayLabel.text = "목요일";
                    break;
                case 4:
                    dayLabel.text = "금요일";
                    break;
                case 5:
                    dayLabel.text = "토요일";
                    break;
                case 6:
                    dayLabel.text = "일요일";
                    break;
            }
            // Converts the Monday-first index back to server day numbering; for example, tab 6
            // (Sunday) gives 0.
            int rewardDay = (currDayIndex + 1) % 7;
            // Rewards are cleared and built here, then built again through SetDungeonInfo below;
            // each pass clears first.
            ClearList();            
            RewardItemSeting(rewardDay);
        }
        else
            return;

        SetDungeonInfo();
    }
    /// <summary>
    /// Uses the current difficulty and the selected day in server numbering. It returns early when
    /// there is no label or no group, leaving the old text and icons in place. Unlike the base
    /// version it does not set BossNpcID.
    /// </summary>
    protected override void SetDungeonInfo()
    {
        int indexday = (currDayIndex + 1) %7;
        if (monsterListLabel == null)
            return;

        XML_Npc_Table table = TableManager.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
        DatilyMonsterList dayMonList = GetDayMonList(currLevel, indexday);
        if (dayMonList == null)
            return;

        List<int> monList = dayMonList.npcList;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < monList.Count; i++)
        {
            XML_Npc npcData = null;
            // NPC ids missing from the NPC table are skipped; the rest appear as "Lv.<level>
            // <name_index>" lines.
            if (table.mapNpc.TryGetValue(monList[i], out npcData))
            {
                sb.Append("Lv."+npcData.level + " " + npcData.name_index + "\n");
            }
        }
        monsterListLabel.text = sb.ToString();
        RewardItemSeting(indexday);
    }
    /// <summary>
    /// Picks the reward row whose day matches and whose difficulty is currLevel + 1, because tabs
    /// start at 0 and rows at 1. With no matching row, the icons are cleared and every label keeps
    /// its value.
    /// </summary>
    void RewardItemSeting(int day = 0)
    {
        ClearList();

        XML_GameData_Table gTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_day_dungeonData dayTableData = null;
        for (int i = 0; i < gTable.tabledata[0].day_dungeon_info[0].day_dungeon.Count; i++)
        {
            if (gTable.tabledata[0].day_dungeon_info[0].day_dungeon[i].day == day && gTable.tabledata[0].day_dungeon_info[0].day_dungeon[i].difficulty == currLevel + 1)
            {
                dayTableData = gTable.tabledata[0].day_dungeon_info[0].day_dungeon[i];
                break;
            }
        }
        if (dayTableData == null)
            return;

        //전투력
        if (dungeonBattlePower != null)
            dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(dayTableData.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

        ulong point = CommonUtil.GetPlayerBattlePoint();
        string pointColor = null;
        // CompareTo returns 1 only when the required power exceeds the player's, which colors the
        // player's number red; equal or greater player power shows green.
        if (dayTableData.power.CompareTo((int)point) == 1)
            pointColor = "[FF0000FF]";
        else
            pointColor = "[00FF00FF]";

        currBattlePower.text = pointColor + string.Format("{0:n0}", point) + "[-]";

        // Assigning limitLevel also recolors the entry-level label through the base property
        // setter.
        limitLevel = dayTableData.Level;
        GameObject rewardItem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        GameObject obj = null;
        UIPopupItemIcon itemIconCs = null;
        //field filename = value
        for (int i = 1; i <= 2; i++)
        {
            // Reads public fields reward_item_index_1 and _2, with the matching reward_item_num_
            // fields, by reflection. GetField returns null for a missing field, so the row type
            // must declare both pairs. An index of 0 means an empty slot and blanks its name
            // label; itemNameArr needs at least two entries.
            int itemIndex = (int)dayTableData.GetType().GetField("reward_item_index_" + i).GetValue(dayTableData);
            if (itemIndex != 0)
            {
                ItemData data = new ItemData();
                data.index = itemIndex;
                data.itemCount = (int)dayTableData.GetType().GetField("reward_item_num_" + i).GetValue(dayTableData);
                obj = GameObject.Instantiate(rewardItem) as GameObject;
                obj.transform.parent = ItemIconList.transform;
                CommonUtil.InitTransform(obj.transform);
                itemIconCs = obj.GetComponent<UIPopupItemIcon>();
                itemIconCs.SetIcon(data);
                obj.gameObject.SetActive(true);
                if (itemNameArr[i - 1] != null)
                    itemNameArr[i - 1].text = data.item_name;
            }
            else
            {
                if (itemNameArr[i - 1] != null)
                    itemNameArr[i - 1].text = string.Empty;
            }
        }

        // Lays the freshly created icons out in the grid.
        UIGrid iconGrid = ItemIconList.GetComponent<UIGrid>();
        if (iconGrid != null)
            iconGrid.Reposition();
    }
    /// <summary>
    /// Adds a day key so groups can be told apart by both difficulty and day.
    /// </summary>
    protected class DatilyMonsterList : MonsterList
    {
        public int day;

    }
    /// <summary>
    /// Linear search for the group matching both keys; returns null when none matches. Every entry
    /// must be a DatilyMonsterList, because a failed as-cast yields null.
    /// </summary>
    DatilyMonsterList GetDayMonList(int difficulty, int day)
    {
        for (int i = 0; i < monsterList.Count; i++)
        {
            DatilyMonsterList dailyList = monsterList[i] as DatilyMonsterList;

            if (dailyList.difficulty == difficulty && dailyList.day == day)
                return dailyList;
        }
        return null;
    }
    /// <summary>
    /// Moves the shared "UI_Tab_EFF" object onto the tapped tab and resets its first two children's
    /// position and scale. Turning it off and on again makes its enable-time behavior run once
    /// more. Nothing happens when the effect is not in the list.
    /// </summary>
    public void BtnEffectTab(GameObject obj)
    {
        GameObject Effect = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");
        if (Effect != null)
        {
            Effect.transform.position = obj.transform.position;
            Effect.transform.GetChild(0).transform.localPosition = new Vector3(0, 33f, 0);
            Effect.transform.GetChild(0).transform.localScale = new Vector3(0.5f, 1, 1);
            Effect.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
            Effect.transform.GetChild(1).transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Effect.SetActive(false);
            Effect.SetActive(true);
        }
    }
}
