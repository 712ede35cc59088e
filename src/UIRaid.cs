using UnityEngine;
using LantaRex;

/// <summary>
/// Raid entry screen: entries left, level limit, party size and rewards of the chosen difficulty.
/// Entering puts the player in raid matching; while a raid is being played the same screen can
/// leave it.
/// </summary>
public class UIRaid : UIDungeonBase
{
    public UILabel raidNameLabel;
    public UILabel memberLabel;
    public UILabel rewardLabel;

    XML_GameData_raid_dungeonData _raidData = null;

    /// <summary>
    /// The raid row of a 0-based difficulty; the table's difficulty is 1-based.
    /// </summary>
    XML_GameData_raid_dungeonData GetRaidData(int level)
    {
        XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        return gameDataTable.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(s => s.difficulty == level + 1);
    }

    public override void Init()
    {
        // The map must be known before base.Init reads its monster list.
        XML_GameData_raid_dungeonData raidData = GetRaidData(StarGateManager.instance.currentDundeonLevel);
        if (raidData != null)
        {
            mapID = raidData.map_index;
        }

        base.Init();

        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        DungeonCountLabel.text = "던전 입장 ( " + (StarGateManager.instance.gameData.raid_dungeon_default_count - stat.raid_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.raid_dungeon_default_count + " )";
    }

    protected override void SetDungeonInfo()
    {
        base.SetDungeonInfo();

        _raidData = GetRaidData(currLevel);
        if (_raidData == null)
        {
            return;
        }

        limitLevel = _raidData.Level;
        raidNameLabel.text = _raidData.desc;
        memberLabel.text = _raidData.max_party_member.ToString();
        rewardLabel.text = string.Format("경험치 {0:n0}\n골드 {1:n0}", _raidData.reward_exp, _raidData.reward_gold);

        ClearList();
        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        for (int i = 1; i <= 10; i++)
        {
            // Reward slots are reward_item_index_N with reward_item_num_N; index 0 is an empty slot.
            int rewardIndex = (int)_raidData.GetType().GetField("reward_item_index_" + i).GetValue(_raidData);
            if (rewardIndex == 0)
            {
                continue;
            }

            ItemData item = new ItemData();
            item.index = rewardIndex;
            item.itemCount = (int)_raidData.GetType().GetField("reward_item_num_" + i).GetValue(_raidData);

            GameObject icon = Instantiate(iconOrigin) as GameObject;
            icon.transform.parent = ItemIconList.transform;
            CommonUtil.InitTransform(icon.transform);
            icon.GetComponent<UIPopupItemIcon>().SetIcon(item);
        }

        UIGrid itemGrid = ItemIconList.GetComponent<UIGrid>();
        if (itemGrid != null)
        {
            itemGrid.Reposition();
        }
    }

    /// <summary>
    /// Asks the server to put the player in matching for the chosen raid. The search button on the
    /// HUD appears when the server answers.
    /// </summary>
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

        // Matching is asked for once; a raid in progress has to be left first.
        if (_raidData == null || UIGame.instance.isPlayRaid)
        {
            return;
        }
        if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
        {
            return;
        }

        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        if (StarGateManager.instance.gameData.raid_dungeon_default_count - stat.raid_dungeon_entrance_times <= 0)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        base.EnterDungeon();
        MiroZa.Network_Send.Instance.C2G_RAID_MATCHING_ENTER((byte)_raidData.index);
    }

    /// <summary>
    /// Gives up the raid being played and leaves its map.
    /// </summary>
    public void ExitRaid()
    {
        if (!UIGame.instance.isPlayRaid)
        {
            return;
        }

        UIGameMenu.instance.Close_Window();
        MiroZa.Network_Send.Instance.C2G_RAID_DUNGEON_EXIT(UIGame.instance.RAID_INDEX);
    }
}
