/*
 * Drives the detail panel of a floor-based challenge dungeon in two modes, an endless tower and an
 * honor tower, chosen by eTowerType. A floor arrives through OnRecvChallengeFloor, which looks the
 * floor up in the game data table. It fills the required and current power, the entry level and
 * the reward icons, and in honor mode also the monster list and the opposing character. A floor
 * that is found is kept in _currentFloor. The enter and mop-up buttons then check that floor
 * against the player's progress floor, level, daily entry count and ticket count before sending a
 * request. Awake sets the static instance so other UI, such as UITowerItem, can read the mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LantaRex;

public class UIChallengeTown : MonoBehaviour
{
    /// <summary>
    /// Selects which data tables, progress floor and entry counters the handlers below read.
    /// </summary>
    public enum E_TOWER_TYPE
    {
            E_INFINITY,
            E_FREEFIGHT,
            E_COUNT
    }

    public E_TOWER_TYPE eTowerType = E_TOWER_TYPE.E_INFINITY;

    public UILabel dungeonCount = null;

    public UILabel floorNameLabel = null;
    public UILabel floorPowerLabel = null;
    public UILabel currentPowerLabel = null;
    public UILabel levelLabel = null;
    /// <summary>
    /// Entry level of the shown floor; it is written through limitLevel so the label is redrawn
    /// with it.
    /// </summary>
    private int _limitLevel = 0;

    public UILabel clearItemNameLabel = null;
    public UISprite clearItemSpr = null;

    public UILabel mopupItemNameLabel = null;

    public UILabel charNameLabel = null;
    public UISprite charClassSpr = null;
    public Transform monsterListRoot = null;

    public GameObject rewardObj = null;
    public GameObject moRewardObj = null;

    public UIPopupItemIcon clearItem = null;
    public UIPopupItemIcon moItem = null;
    public GameObject moEffect = null;

    public UIButton EnterBtn = null;
    public UIButton clearBtn = null;

    #region Mopup Ticket
    public UILabel ticketCountLabel = null;
    /// <summary>
    /// Sum of mop-up tickets held, rebuilt by OnRecvInfinitytowerTicketData and checked by
    /// OnClickMopup.
    /// </summary>
    public int TicketCount = 0;
    /// <summary>
    /// Floor whose data is on screen, or -1 when no table entry was found; entry returns at -1, and
    /// mop-up needs a value above 0.
    /// </summary>
    int _currentFloor = -1;
    #endregion

    /// <summary>
    /// The panel that woke last; a second panel would replace the first as the one returned by
    /// instance.
    /// </summary>
    static UIChallengeTown _instance = null;
    public static UIChallengeTown instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Setting the level also writes the entry label with an NGUI color tag that compares it to the
    /// player's level. For example, entry 30 shows red against player level 25, white against 30
    /// and green against 35.
    /// </summary>
    public int limitLevel
    {
        get { return _limitLevel; }
        set
        {
            _limitLevel = value;
            if (levelLabel != null)
            {
                string untOpenColor = null;
                

                    // Int32.CompareTo yields -1, 0 or 1, so the branch testing for 1 means the
                    // entry level is above the player's level.
                    if (_limitLevel.CompareTo(ObjectManager.instance.playerData.objectData.status.level) == 0)
                    {
                        untOpenColor = "[FFFFFFFF]";
                    }
                    // 캐릭터 레벨이 던전입장레벨보다 낮음
                    else if (_limitLevel.CompareTo(ObjectManager.instance.playerData.objectData.status.level) == 1)
                    {
                        untOpenColor = "[FF0000FF]";
                    }
                    // 캐릭터 레벨이 던전입장레벨보다 높음
                    else
                    {
                        untOpenColor = "[00FF00FF]";
                    }

                // The closing [-] ends the color tag, so only the level text is tinted.
                levelLabel.text = "입장 " + untOpenColor + "Lv." + _limitLevel + "[-]";
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        // In honor mode the opponent list is requested only while it is empty; when it arrives,
        // OnRecvPlayerListByHONOR redraws the shown floor.
        if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
        {
            if (ObjectManager.instance.playerData.playerListByHonor.Count == 0)
                MiroZa.Network_Send.Instance.C2G_PlayerList_InfityHoner();
        }

        // Both modes refresh the mop-up ticket count at start.
        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
            OnRecvInfinitytowerTicketData();

        if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
            OnRecvInfinitytowerTicketData();

        // The item icon prefab is loaded once and cloned under each reward slot. The mop-up slot
        // is filled only when moRewardObj is assigned; otherwise moItem keeps its inspector value.
        UnityEngine.GameObject res = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as UnityEngine.GameObject;

        GameObject obj = GameObject.Instantiate(res) as GameObject;
        obj.transform.parent = rewardObj.transform;
        CommonUtil.InitTransform(obj.transform);

        clearItem = obj.GetComponent<UIPopupItemIcon>();

        if (moRewardObj != null)
        {
            obj = GameObject.Instantiate(res) as GameObject;
            obj.transform.parent = moRewardObj.transform;
            CommonUtil.InitTransform(obj.transform);

            moItem = obj.GetComponent<UIPopupItemIcon>();
        }
	}

    /// <summary>
    /// Called when the honor opponent list arrives, so the opponent for the current floor can be
    /// filled in. With no floor shown, the -1 passed on matches no table entry and nothing is
    /// drawn.
    /// </summary>
    public void OnRecvPlayerListByHONOR()
    {
        if(eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
            OnRecvChallengeFloor(_currentFloor);
    }
    /// <summary>
    /// Receives the floor that UITowerList centers on, which that class sends under this method's
    /// name through CommonUtil.SendMSG. _currentFloor is cleared first and restored only when the
    /// floor is found in the table. An unknown floor therefore disables entry and mop-up, while the
    /// labels keep the previous floor's text.
    /// </summary>
    void OnRecvChallengeFloor(int floor)
    {
        _currentFloor = -1;
        // Without the table manager no data can be read, so the floor stays unset at -1.
        if (MonoSingleton<TableManager>.isInstance == null)
            return;

        XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
        XML_Item _item = null;

        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
        {
            XML_GameData_Table GameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_infinityTower_dungeonData dungeonData = GameDataTable.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon.Find(s => s.index == floor);
            if (dungeonData != null)
            {
                _currentFloor = floor;

                int serverFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
                // The effect marks a floor below the progress floor, the range OnClickMopup
                // accepts; for example, progress 5 lights it for floors 1 to 4.
                if (_currentFloor < serverFloor)
                {
                    moEffect.SetActive(true);
                }
                else
                {
                    moEffect.SetActive(false);
                }

                #region 추천 전투력/ 현재 플레이어 전투력
                floorPowerLabel.text = string.Format("{0:N0}", dungeonData.power);
                limitLevel = dungeonData.Level;

                string playerBattlePower = null;
                ulong playerPower = CommonUtil.GetPlayerBattlePoint();
                // The player's power, cast to int, is compared with the required power. A
                // requirement above it tints the player's value red, otherwise green; for example,
                // required 12,000 against 10,500 shows red.
                if (dungeonData.power.CompareTo((int)playerPower) > 0)
                {
                    playerBattlePower = "[FF0000FF]";
                }
                else
                {
                    playerBattlePower = "[00FF00FF]";
                }
                // {0:n0} groups thousands with no decimals, matching the required-power label.
                currentPowerLabel.text = playerBattlePower + string.Format("{0:n0}", playerPower) + "[-]";
                #endregion 추천 전투력/ 현재 플레이어 전투력

                // 던전층 표기
                floorNameLabel.text = string.Format("차원의 틈새 {0:D}층", floor);

                //소탕 아이템 이미지
                if (itemTable.mapItem.TryGetValue(dungeonData.mopup_item_index_1, out _item))
                {
                    if(_item.main_type == "ic_money")
                        mopupItemNameLabel.text = string.Format("{0}", _item.name);
                    else
                        mopupItemNameLabel.text = string.Format("{0}", _item.name);

                    // The mop-up icon shows the table item with this floor's mop-up count; if the
                    // item is missing from the table, the previous icon and name stay.
                    ItemData data = new ItemData();
                    data.index = _item.index;
                    data.itemCount = dungeonData.mopup_item_num_1;
                    moItem.SetIcon(data);
                }

                //클리어 아이템 이미지
                if (itemTable.mapItem.TryGetValue(dungeonData.clear_item_index_1, out _item))
                {
                    if (_item.main_type == "ic_money")
                        clearItemNameLabel.text = string.Format("{0}", _item.name);
                    else
                        clearItemNameLabel.text = string.Format("{0}", _item.name);

                    ItemData data = new ItemData();
                    data.index = _item.index;
                    data.itemCount = dungeonData.clear_item_num_1;
                    clearItem.SetIcon(data);
                }
            }
        }
        else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
        {
            XML_GameData_Table GameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_infinity_honor_dungeonData dungeonData = GameDataTable.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon.Find(s => s.index == floor);
            if (dungeonData != null)
            {
                _currentFloor = floor;

                int serverFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;

                #region 추천 전투력/ 현재 플레이어 전투력
                floorPowerLabel.text = string.Format("{0:N0}", dungeonData.combat_point);
                limitLevel = dungeonData.Level;

                string playerBattlePower = null;
                ulong playerPower = CommonUtil.GetPlayerBattlePoint();
                if (dungeonData.combat_point.CompareTo((int)playerPower) > 0)
                {
                    playerBattlePower = "[FF0000FF]";
                }
                else
                {
                    playerBattlePower = "[00FF00FF]";
                }
                currentPowerLabel.text = playerBattlePower + string.Format("{0:n0}", playerPower) + "[-]";
                #endregion 추천 전투력/ 현재 플레이어 전투력

                floorNameLabel.text = string.Format("명예의 탑 {0:D}층", floor);

                {
                    // The monster list is rebuilt from scratch: old rows are removed, the NPC ids
                    // spawning on this floor are gathered from the respawn table and sorted, and
                    // each id gets a cloned label row.
                    GameObject itemRes = ResourceManager.instance.LoadUI("UI/UIItem/MonsterLabelItem") as GameObject;

                    XML_Single_Dungeon_Table SingleDungeonTable = MonoSingleton<TableManager>.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;

                    // The child count is read once and the first child is destroyed on each pass.
                    // DestroyImmediate detaches it at once, so index 0 always holds the next
                    // remaining row.
                    int childCount = monsterListRoot.childCount;
                    for (int i = 0; i < childCount; i++){
                        GameObject.DestroyImmediate(monsterListRoot.GetChild(0).gameObject);
                    }

                    // Only respawn entries for map 106 count, and each NPC id is added once even
                    // if it spawns several times on the floor.
                    List<int> arrNpc = new List<int>();
                    for (int i = 0; i < SingleDungeonTable.respawn.Count; i++)
                    {
                        if (SingleDungeonTable.respawn[i].map == 106)
                        {
                            for (int n = 0; n < SingleDungeonTable.respawn[i].resp.Count; n++)
                            {
                                if (SingleDungeonTable.respawn[i].resp[n].floor == floor)
                                {
                                    if (!arrNpc.Contains(SingleDungeonTable.respawn[i].resp[n].npc))
                                    {
                                        arrNpc.Add(SingleDungeonTable.respawn[i].resp[n].npc);
                                    }
                                }
                            }
                        }
                    }

                    XML_Npc_Table npcTable = (XML_Npc_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>();
                    // Sort order is boss value descending, then higher level first, then the first
                    // name_index element ascending. An id missing from the NPC table compares as
                    // smaller when it is the first argument.
                    arrNpc.Sort((npcA, npcB) =>
                    {
                        XML_Npc npcA_data;
                        if(!npcTable.mapNpc.TryGetValue(npcA, out npcA_data))
                            return -1;
                        XML_Npc npcB_data;
                        if(!npcTable.mapNpc.TryGetValue(npcB, out npcB_data))
                            return 1;

                        if (npcB_data.boss.CompareTo(npcA_data.boss) != 0)
                            return npcB_data.boss.CompareTo(npcA_data.boss);

                        if(npcB_data.level.CompareTo(npcA_data.level) != 0)
                            return npcB_data.level.CompareTo(npcA_data.level);

                        return npcA_data.name_index[0].CompareTo(npcB_data.name_index[0]);
                    });

                    XML_Npc monsterdata = null;
                    foreach (int npcid in arrNpc)
                    {
                        // Ids are looked up again by a search of the npc list, and an id not found
                        // there gets no row.
                        monsterdata = npcTable.npc.Find(s => s.index == npcid);

                        if (monsterdata != null)
                        {
                            itemRes = GameObject.Instantiate(itemRes) as GameObject;
                            itemRes.transform.parent = monsterListRoot;

                            itemRes.transform.localPosition = Vector3.zero;
                            itemRes.transform.localScale = Vector3.one;
                            itemRes.transform.localRotation = Quaternion.identity;

                            itemRes.GetComponentInChildren<UILabel>().text = "Lv." + monsterdata.level.ToString() + " " + monsterdata.name_index;
                        }
                    }

                    // The grid is laid out again and the scroll view returned to its start, so the
                    // new rows line up.
                    monsterListRoot.GetComponent<UIGrid>().Reposition();
                    monsterListRoot.GetComponentInParent<UIScrollView>().ResetPosition();
                }

                #region 캐릭터정보
                // Opponents are indexed by floor minus one, so floor 3 needs at least three
                // entries and shows element 2; otherwise the name and class icon are hidden.
                if (ObjectManager.instance.playerData.playerListByHonor.Count > floor - 1)
                {
                    charNameLabel.enabled = true;
                    charClassSpr.enabled = true;

                    charNameLabel.text = "Lv." + ObjectManager.instance.playerData.playerListByHonor[floor - 1].objectData.status.level.ToString() + " " + ObjectManager.instance.playerData.playerListByHonor[floor - 1].szName;

                    // A class outside the five listed keeps whatever sprite the previous floor
                    // set.
                    byte classType = ObjectManager.instance.playerData.playerListByHonor[floor - 1].charType.byClass;
                    if (classType == (byte)AI_CLASS.AI_CLASS_EXIRESS)
                    {
                        charClassSpr.spriteName = "honor_EXILESS";
                    }
                    else if (classType == (byte)AI_CLASS.AI_CLASS_LANCER)
                    {
                        charClassSpr.spriteName = "honor_LANCER";
                    }
                    else if (classType == (byte)AI_CLASS.AI_CLASS_EDGEWORKER)
                    {
                        charClassSpr.spriteName = "honor_EDGEWORKER";
                    }
                    else if (classType == (byte)AI_CLASS.AI_CLASS_GUNNER)
                    {
                        charClassSpr.spriteName = "honor_GUNNER";
                    }
                    else if (classType == (byte)AI_CLASS.AI_CLASS_MYSTIC)
                    {
                        charClassSpr.spriteName = "honor_MYSTIC";
                    }
                }
                else
                {
                    charNameLabel.enabled = false;
                    charClassSpr.enabled = false;
                }
                #endregion 캐릭터정보

                // 클리어 아이템 이미지
                if (itemTable.mapItem.TryGetValue(dungeonData.clear_item_index_1, out _item))
                {
                    if (_item.main_type == "ic_money")
                        clearItemNameLabel.text = string.Format("{0}", _item.name);
                    else
                        clearItemNameLabel.text = string.Format("{0}", _item.name);

                    // Honor floors fill only the clear reward; the mop-up icon is not updated
                    // here.
                    ItemData data = new ItemData();
                    data.index = _item.index;
                    data.itemCount = dungeonData.clear_item_num_1;
                    clearItem.SetIcon(data);
                }
            }
        }
    }

    /// <summary>
    /// Checks run in this order: the server state flag, the entry level, a shown floor, the
    /// remaining daily entries, and finally whether the shown floor equals the progress floor. The
    /// first check that fails shows its message and stops.
    /// </summary>
    public void OnClickEnter()
    {
        if (ObjectManager.instance != null && ObjectManager.instance.playerObject != null)
        {
            // When the lowest bit of serverState is set, message 20084 is shown and entry is
            // blocked.
            if ((ObjectManager.instance.playerObject.serverState & 1L) > 0)
            {
                CommonUtil.OpenWarningMsg(20084, false);
                return;
            }
        }

        if (limitLevel > ObjectManager.instance.playerData.objectData.status.level)
        {
            XML_SystemString_Table SystemStringTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
            // System string 10001 is a template: #n becomes a line break and {0} becomes the entry
            // level, and the result goes to a button-less message box.
            XML_SystemString Data_OpenLevel = SystemStringTable.str.Find(s => s.index == 10001);

            string _OpenLevelMsgStr = Data_OpenLevel.path;
            _OpenLevelMsgStr = _OpenLevelMsgStr.Replace("#n", "\n");
            _OpenLevelMsgStr = _OpenLevelMsgStr.Replace("{0}", limitLevel.ToString());

            UIMessageBox_NonBtn.Open(_OpenLevelMsgStr, 1.5f, false, null);
            return;
        }
    
        if (_currentFloor == -1)
            return;

        // Remaining entries are the daily limit minus the entries already used; for example, limit
        // 3 with 3 used gives 0, which shows message 5502.
        int dungeonEnterCount = 0;
        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
            dungeonEnterCount = StarGateManager.instance.gameData.infinitytower_dungeon_count - ObjectManager.instance.playerObject.status.infinity_tower_dungeon_entrance_times;
        else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
            dungeonEnterCount = StarGateManager.instance.gameData.infinity_honor_dungeon_count - ObjectManager.instance.playerObject.status.infinity_honor_dungeon_entrance_times;

        //일일 입장횟수 제한
        if (dungeonEnterCount < 1)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        int serverFloor = 0;
        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
            serverFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
        else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
            serverFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;

        // 충분한 입장레벨이 되면서 진행층과 같을 경우 입장 가능
        if (_currentFloor == serverFloor)
        {
            {
                // The game menu closes before the enter request is sent.
                UIGameMenu.instance.Close_Window();
                if (eTowerType == E_TOWER_TYPE.E_INFINITY)
                    MiroZa.Network_Send.Instance.C2G_Enter_InfinityTower_Packet(_currentFloor);
                else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
                    MiroZa.Network_Send.Instance.C2G_Enter_InfinityHonor_Packet(_currentFloor);
            }
        }
        // 충분한 입장레벨이 되면서 진행층과 다를 경우 입장 불가능
        else
        {
            CommonUtil.OpenWarningMsg(5505, false);
        }
    }

    /// <summary>
    /// Mop-up is offered only for a floor already passed, above 0 and below the progress floor; for
    /// example, progress 7 allows floors 1 to 6. A floor outside that range shows 5504 without
    /// checking tickets.
    /// </summary>
    public void OnClickMopup()
    {
        int serverFloor = 0;
        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
            serverFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
        else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
            serverFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;

        if (_currentFloor > 0 && _currentFloor < serverFloor)
        {
            // TicketCount holds the result of the last OnRecvInfinitytowerTicketData call, so it
            // must be refreshed whenever tickets change.
            if (TicketCount <= 0)
            {
                CommonUtil.OpenWarningMsg(5503, false);
                return;
            }

            if (eTowerType == E_TOWER_TYPE.E_INFINITY)
            {
                MiroZa.Network_Send.Instance.C2G_MopUp_InfinityTower_Packet(_currentFloor);
            }
        }
        else
        {
            CommonUtil.OpenWarningMsg(5504, false);
        }
    }

    /// <summary>
    /// Sends the name OnRecvResetFloor, which UITowerList defines to center the list on the
    /// progress floor again.
    /// </summary>
    public void OnClickCurrenFloor()
    {
        CommonUtil.SendMSG("OnRecvResetFloor", new System.Object[] { });
    }

    /// <summary>
    /// Runs each time the panel is shown, so the entry count is redrawn from the current status.
    /// </summary>
    void OnEnable()
    {
        OnRecvDungeonInfo();
    }

    // 정보창이 출력될때 던전 횟수를 구하기 위해서 호출
    public void OnRecvDungeonInfo()
    {
        // Shows remaining entries over the daily limit; for example, limit 5 with 2 used gives
        // (3/5). The remaining value is the same one OnClickEnter checks.
        if (eTowerType == E_TOWER_TYPE.E_INFINITY)
        {
            dungeonCount.text = string.Format("던전 입장 ({0}/{1})"
                                            , (StarGateManager.instance.gameData.infinitytower_dungeon_count - ObjectManager.instance.playerObject.status.infinity_tower_dungeon_entrance_times)
                                            , StarGateManager.instance.gameData.infinitytower_dungeon_count);
        }
        else if (eTowerType == E_TOWER_TYPE.E_FREEFIGHT)
        {
            dungeonCount.text = string.Format("던전 입장 ({0}/{1})"
                                            , (StarGateManager.instance.gameData.infinity_honor_dungeon_count - ObjectManager.instance.playerObject.status.infinity_honor_dungeon_entrance_times)
                                            , StarGateManager.instance.gameData.infinity_honor_dungeon_count);
        }
    }

    #region Mopup Ticket
    // Mopue Ticket 카운트 설정용
    public void OnRecvInfinitytowerTicketData()
    {
        // Without a label the method returns before the reset, so TicketCount keeps its old value.
        if (ticketCountLabel == null)
            return;

        // The count is rebuilt from zero by summing the stack counts of every held item whose
        // sub_type is the mop-up ticket type.
        TicketCount = 0;

        // 아이템 리스트에서 카운트 최신화
        foreach (KeyValuePair<long, ItemData> item_data in ObjectManager.instance.playerData.itemList)
        {
            if (item_data.Value.sub_type == "isc_infinity_tower_dungeon_mop_up_ticket")
            {
                TicketCount += item_data.Value.itemCount;
            }
        }

        // 카운트 갯수 표시
        ticketCountLabel.text = "x" + TicketCount;
    }
    #endregion
}
