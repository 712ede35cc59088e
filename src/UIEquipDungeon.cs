/*
 * Equipment dungeon panel. Init resolves mapID from the map row named "EquipDungeon" before
 * base.Init groups that map's monsters, then shows the remaining entries. Every difficulty change
 * rebuilds up to five reward icons, the required power, the colored player power and the entry
 * level from the equip_dungeon row for that difficulty. Entry checks death, level and remaining
 * count before leaving any party and sending the enter packet with the stored difficulty.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;
public class UIEquipDungeon : UIDungeonBase
{
    public override void EnterDungeon()
    {
        if (isCheckDead())
        {
            CommonUtil.OpenWarningMsg(20084, false);
            return;
        }
        if (!isCheckLevel())
        {
            return;
        }
        //입장횟수 체크

        StarGateManager sgManager = StarGateManager.instance;
        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        // For example, a default of 3 with 3 used gives 0 and shows warning 5502.
        int currCount = sgManager.gameData.equip_dungeon_defalut_count - stat.equip_dungeon_entrance_times;
        if (currCount <= 0)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        UIGameMenu.instance.Close_Window();
        base.EnterDungeon();
        // The stored difficulty is sent as a byte, so it must fit in 0 to 255.
        Network_Send.Instance.C2G_Enter_Equip_Packet((byte)StarGateManager.instance.currentDundeonLevel);
    }

    public override void Init()
    {
        // mapID must be set before base.Init, which filters respawn rows by it; if the row is
        // missing, mapID keeps its previous value.
        XML_Map_Table table = TableManager.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        XML_Map smMapData = table.smap.Find(s => s.filename == "EquipDungeon");
        if(smMapData != null)
        {
            mapID = smMapData.index;
        }
        
        base.Init();

        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        DungeonCountLabel.text = "던전 입장 ( " + (StarGateManager.instance.gameData.equip_dungeon_defalut_count - stat.equip_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.equip_dungeon_defalut_count + " )";

        // base.Init already built the rewards through SetDungeonInfo; ClearList at the start of
        // RewardItemSeting keeps this second pass from duplicating icons.
        RewardItemSeting();
    }
    /// <summary>
    /// 보상 아이템 리스트 Icon생성
    /// </summary>
    protected override void SetDungeonInfo()
    {
        base.SetDungeonInfo();
        
        RewardItemSeting();
    }
    void RewardItemSeting()
    {
        ClearList();

        //컨텐츠 보상 테이블 설정
        XML_GameData_Table gTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        GameObject rewardItem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        GameObject obj = null;
        UIPopupItemIcon itemIconCs = null;

        // Tabs start at 0 and rows are keyed from 1; for example, currLevel 0 selects the row with
        // index 1.
        int difficult = currLevel + 1;

        XML_GameData_equip_dungeonData equipTableData = null;

        for (int i = 0; i < gTable.tabledata[0].equip_dungeon_info[0].equip_dungeon.Count; i++)
        {
            if (gTable.tabledata[0].equip_dungeon_info[0].equip_dungeon[i].index == difficult)
            {
                equipTableData = gTable.tabledata[0].equip_dungeon_info[0].equip_dungeon[i];
                break;
            }
        }

        // Without a matching row, the icons are cleared but the labels keep their previous values.
        if (equipTableData == null)
            return;

        limitLevel = equipTableData.Level;

        //전투력
        if (dungeonBattlePower != null)
            dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(equipTableData.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

        //플레이어 전투력
        ulong point = CommonUtil.GetPlayerBattlePoint();
        string pointColor = null;
        // Red when the dungeon's power exceeds the player's, green otherwise.
        if (equipTableData.power.CompareTo((int)point) == 1)
            pointColor = "[FF0000FF]";
        else
            pointColor = "[00FF00FF]";

        currBattlePower.text = pointColor + string.Format("{0:n0}", point) + "[-]";

        //field filename = value
        for (int itemCount = 1; itemCount <= 5; itemCount++)
        {
            // Reads reward_item_index_1 to _5 and reward_item_num_1 to _5 by reflection, so the
            // row type must declare all ten public fields and itemNameArr needs five entries. An
            // index of 0 blanks that slot's name label.
            int itemIndex = (int)equipTableData.GetType().GetField("reward_item_index_" + itemCount).GetValue(equipTableData);
            if (itemIndex != 0)
            {
                ItemData data = new ItemData();
                data.index = itemIndex;
                data.itemCount = (int)equipTableData.GetType().GetField("reward_item_num_" + itemCount).GetValue(equipTableData);
                obj = GameObject.Instantiate(rewardItem) as GameObject;
                obj.transform.parent = ItemIconList.transform;
                // Resets the icon to zero position, unit scale and no rotation relative to the
                // list.
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                itemIconCs = obj.GetComponent<UIPopupItemIcon>();
                itemIconCs.SetIcon(data);
                obj.gameObject.SetActive(true);
                if (itemNameArr[itemCount - 1] != null)
                    itemNameArr[itemCount - 1].text = data.item_name;
            }
            else
            {
                if(itemNameArr[itemCount-1] != null)
                    itemNameArr[itemCount - 1].text = string.Empty;
            }
        }

        UIGrid iconGrid = ItemIconList.GetComponent<UIGrid>();
        if (iconGrid != null)
            iconGrid.Reposition();
    }
}
