/*
 * Shows the elite dungeon panel on top of UIDungeonBase. Init picks the map whose filename is
 * "EliteDungeon", lets the base set up, then shows remaining entries out of the allowed count.
 * SetDungeonInfo adds the boss portrait, and RewardItemSeting fills the level limit, the power
 * comparison, the reward icons and the boss name for the difficulty in currLevel. EnterDungeon
 * checks death, level and remaining entries before closing the menu and sending the enter request.
 */
using UnityEngine;
using LantaRex;

public class UIEliteDungeon : UIDungeonBase 
{
	public UILabel BossNameLabel;
	public UILabel LevelLabel;
	public UISprite BossSpr;

	public override void EnterDungeon()
	{
		if(isCheckDead())
		{
			CommonUtil.OpenWarningMsg(20084);
			return;
		}

		if(!isCheckLevel())
			return;

		// 현재 엘리트 던전 입장횟수가 얼마나 남았는지 체크
		CharacterStatus cs = ObjectManager.instance.playerData.objectData.status;
		// Entries left are the allowed count minus entries used; 3 allowed and 3 used gives 0,
		// which blocks entry.
		int remainder = StarGateManager.instance.gameData.elite_dungeon_count - cs.elite_dungeon_entrance_times;
		if( remainder <= 0 )
		{
			CommonUtil.OpenWarningMsg(5502);
			return;
		}

		UIGameMenu.instance.Close_Window();
		base.EnterDungeon();
		// The request carries StarGateManager.currentDundeonLevel cast to byte, sent after the
		// menu closes and the base entry runs.
		MiroZa.Network_Send.Instance.C2G_Enter_Elite_Packet((byte)StarGateManager.instance.currentDundeonLevel);
	}

	public override void Init()
	{
		XML_Table mapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>();
		// If no map row matches, mapID keeps its prior value; either way it is set before
		// base.Init runs.
		XML_Map mapData = (mapTable as XML_Map_Table).smap.Find(s => s.filename == "EliteDungeon");

        if (mapData != null)
            mapID = mapData.index;

		base.Init();

		CharacterStatus cs = ObjectManager.instance.playerData.objectData.status;
        this.DungeonCountLabel.text = "던전 입장 ( " +
			(StarGateManager.instance.gameData.elite_dungeon_count - cs.elite_dungeon_entrance_times) + " / " + 
            StarGateManager.instance.gameData.elite_dungeon_count + " )";
	}
	
	protected override void SetDungeonInfo()
	{
		base.SetDungeonInfo();

		RewardItemSeting();

		XML_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>();
		XML_Npc nPCData;

		// If the boss NPC isn't in mapNpc, BossSpr is left untouched.
		if((npcTable as XML_Npc_Table).mapNpc.TryGetValue(this.BossNpcID, out nPCData))
		{
			if(!string.IsNullOrEmpty(nPCData.portrait))
			{
				// Uses the first GameTalkUI atlas that contains the portrait sprite; if none does,
				// BossSpr keeps its previous atlas and sprite.
				for(int i=0; i<MonoSingleton<GameTalkUI>.instance.arrAtlas.Length; i++)
				{
					if(MonoSingleton<GameTalkUI>.instance.arrAtlas[i].GetSprite(nPCData.portrait)!=null)
					{
						this.BossSpr.atlas = MonoSingleton<GameTalkUI>.instance.arrAtlas[i];
						this.BossSpr.spriteName = nPCData.portrait;
						this.BossSpr.MakePixelPerfect();
						break;
					}
				}
			}
			else
			{
				this.BossSpr.spriteName = null;
			}
		}
	}

    private void RewardItemSeting()
    {
        ClearList();
        XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;

        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        GameObject icon = null;
        UIPopupItemIcon popupIcon = null;

        // currLevel plus one is matched against the row's difficulty, so currLevel 0 selects the
        // row with difficulty 1.
        int dungeonIndex = currLevel + 1;

        XML_GameData_elite_dungeonData currDungeonData = null;
        for (int i = 0; i < gameDataTable.tabledata[0].elite_dungeon_info[0].elite_dungeon.Count; i++)
        {
            if(gameDataTable.tabledata[0].elite_dungeon_info[0].elite_dungeon[i].difficulty == dungeonIndex)
            {
                currDungeonData = gameDataTable.tabledata[0].elite_dungeon_info[0].elite_dungeon[i];
                break;
            }
        }

        // Without a matching row, the list stays cleared and the level limit, power labels and
        // boss name are not updated.
        if(currDungeonData == null) return;

		this.limitLevel = currDungeonData.Level;

		if(this.dungeonBattlePower != null)
			this.dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(currDungeonData.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

		ulong myPower = CommonUtil.GetPlayerBattlePoint();
		string myPowercolor = null;

		// The player's power shows red when CompareTo returns 1, meaning the dungeon's power is
		// higher, and green otherwise, including ties. For example, 50000 against 48000 gives red.
		if(currDungeonData.power.CompareTo((int)myPower) == 1)
			myPowercolor = "[FF0000FF]";
		else
			myPowercolor = "[00FF00FF]";

		this.currBattlePower.text = myPowercolor + string.Format("{0:n0}", myPower) + "[-]";

        for (int i = 1; i <= 5; i++)
        {
            // Reward slots 1 to 5 come by reflection from reward_item_index_N and
            // reward_item_num_N. An index of 0 marks an empty slot, whose name label is cleared,
            // and slot N maps to itemNameArr[N-1].
            int rewardIndex = (int)currDungeonData.GetType().GetField("reward_item_index_" + i).GetValue(currDungeonData);
            if (rewardIndex != 0)
            {
                ItemData item = new ItemData();
                item.index = rewardIndex;
                item.itemCount = (int)currDungeonData.GetType().GetField("reward_item_num_" + i).GetValue(currDungeonData);

                icon = GameObject.Instantiate(iconOrigin) as GameObject;
                icon.transform.parent = this.ItemIconList.transform;
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = Vector3.one;
                icon.transform.localRotation = Quaternion.identity;

                popupIcon = icon.GetComponent<UIPopupItemIcon>();
                popupIcon.SetIcon(item);
                icon.gameObject.SetActive(true);

                if(this.itemNameArr[i - 1] != null)
                    this.itemNameArr[i - 1].text = item.item_name;
            }
            else
            {
                if (this.itemNameArr[i - 1] != null)
                    this.itemNameArr[i - 1].text = string.Empty;
            }
        }

        UIGrid itemGrid = this.ItemIconList.GetComponent<UIGrid>();
        if (itemGrid != null) itemGrid.Reposition();
		
		// 보스리스트 보스 이름 세팅 텍스트
		MonsterList nowMonList = monsterList.Find(s=> s.difficulty==currLevel);
		// The boss entry is found by difficulty equal to currLevel itself, without the +1 used for
		// the reward row, and only its first NPC is named.
		if (nowMonList.npcList.Count > 0)
		{
			int npcID = nowMonList.npcList[0];
			XML_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>();
			XML_Npc nPCData;
			
			if((npcTable as XML_Npc_Table).mapNpc.TryGetValue(npcID, out nPCData))
			{
				this.BossNameLabel.text = "Lv."+nPCData.level + " " + nPCData.name_index;
			}
		}
    }
}
