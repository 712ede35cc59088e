/*
 * Shows the shadow dungeon panel on top of UIDungeonBase, where the monster set depends on both
 * difficulty and a chosen class index. Init picks the map whose filename is "ShadowDundeon", shows
 * remaining entries and marks the level button. It then groups respawn rows by difficulty and
 * class into ShadowMonsterList entries in the shared monsterList, sorts them and draws the panel.
 * ChangeClass switches tabs and redraws the monster list, rewards, portrait and title.
 * EnterDungeon stores the class on StarGateManager, checks the entry count and sends currLevel
 * with the request.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using LantaRex;

public class UIShadowDungeon : UIDungeonBase
{
	public int distanceSize;
	/// <summary>
	/// Selected class index; it indexes ClassTabs and has titles for 0 to 3.
	/// </summary>
	public int currClassType;
	public UITabBase[] ClassTabs;
	public UISprite chBgSpr;
	public UILabel TitleLabel;

	#region 클래스 선택부.
	public void ChangeClass(string name)
	{
		// name is the tab number as text; class 4 is refused before any state changes.
		int cNum = int.Parse(name);
		if(cNum == 4)
		{
			CommonUtil.OpenWarningMsg(6101); // 출시준비중입니다.
			return;
		}
		
		// Clicking the current tab returns without redrawing; otherwise CheckTab runs on the old
		// tab and then the new one, so both change state.
		if(cNum != currClassType)
		{
			ClassTabs[currClassType].CheckTab();
			currClassType = cNum;
			ClassTabs[currClassType].CheckTab();
			
			ClearList();
		}
		else
			return;
		
		SetDungeonInfo();
		RewardItemSeting();
		
		chBgSpr.spriteName = CommonUtil.GetClassPortraitName(currClassType);
		chBgSpr.MakePixelPerfect();
		
		// Class indexes without a case leave TitleLabel unchanged.
		switch(currClassType)
		{
		case 0:
			TitleLabel.text = "어둠의 기운을 숭배하는 다른 차원의 성전사";
			break;
		case 1:
			TitleLabel.text = "흑마법에 잠식당한 다른 차원의 랜서";
			break;
		case 2:
			TitleLabel.text = "저주받은 마검에 의해 타락한 다른 차원의 엣지 워커";
			break;
		case 3:
			TitleLabel.text = "분노에 사로잡혀 이성을 잃은 다른 차원의 거너";
			break;
		}
	}
	#endregion
	public override void EnterDungeon()
	{
		if(isCheckDead())
		{
			CommonUtil.OpenWarningMsg(20084);
			return;
		}

		if(!isCheckLevel())
			return;
		
		// 현재 그림자 던전 입장횟수가 얼마나 남았는지 체크
		CharacterStatus cs = ObjectManager.instance.playerData.objectData.status;
		int remainder = StarGateManager.instance.gameData.shadow_dungeon_count - cs.shadow_dungeon_entrance_times;
		// shadowClassType is written before the count check, so it changes even when entry is
		// refused.
		StarGateManager.instance.shadowClassType = this.currClassType;
		if( remainder <= 0 )
		{
			CommonUtil.OpenWarningMsg(5502);
			return;
        }
		
		base.EnterDungeon();
		// Unlike the elite panel, this request carries currLevel, and the menu closes after
		// sending.
		MiroZa.Network_Send.Instance.C2G_Enter_Shadow_Packet((byte)currLevel);
		UIGameMenu.instance.Close_Window();
	}
	
    public override void Init()
	{
		XML_Table mapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>();
		// If no map row matches, mapID keeps its prior value.
		XML_Map mapData = (mapTable as XML_Map_Table).smap.Find(s => s.filename == "ShadowDundeon");
		if (mapData != null)
			mapID = mapData.index;
		
		CharacterStatus cs = ObjectManager.instance.playerData.objectData.status;
        this.DungeonCountLabel.text = "던전 입장 ( " +
     		(StarGateManager.instance.gameData.shadow_dungeon_count - cs.shadow_dungeon_entrance_times) + " / " +
         	 StarGateManager.instance.gameData.shadow_dungeon_count + " )";

		for (int i = 0; i < LevelBtns.Length; i++)
            LevelBtns[i].AlphaActive(false);

        // currLevel also indexes LevelBtns, so currentDundeonLevel must lie within its range.
        currLevel = StarGateManager.instance.currentDundeonLevel;
        LevelBtns[currLevel].AlphaActive(true);

        ulong myPower = CommonUtil.GetPlayerBattlePoint();

        currBattlePower.text = string.Format("{0:n0}", myPower);

		// All tabs are deactivated, and the tab at the current currClassType is activated before
		// currClassType becomes 0; the portrait below uses class 0.
		for (int i = 0; i < ClassTabs.Length; i++)
			ClassTabs[i].NonActive();

		ClassTabs[currClassType].Active();
		currClassType = 0;
		chBgSpr.spriteName = CommonUtil.GetClassPortraitName(currClassType);

		XML_Table respawnTable = MonoSingleton<TableManager>.instance.GetTable<XML_Single_Dungeon_Table>();
		List<XML_Respawn_Data> respawnList = null;

		XML_Respawn_mapData rd = (respawnTable as XML_Single_Dungeon_Table).respawn.Find(s => s.map == mapID);
		// Monster entries are built only when both the map and its respawn entry exist.
		if(mapData != null && rd != null)
		{
			respawnList = rd.resp;

			for(int i = 0; i < respawnList.Count; i++ )
			{
				ShadowMonsterList npcs = null;
				
				// Rows are grouped by difficulty and class, with duplicate NPCs dropped. For
				// example, rows (0,1,A), (0,1,A) and (0,1,B) yield one entry holding [A, B].
				npcs = GetDayMonList(respawnList[i].difficulty, respawnList[i].classtype);
				if(npcs != null)
				{
					bool check = false;
					
					for(int ncpCount = 0; ncpCount < npcs.npcList.Count; ncpCount++)
					{
						if(npcs.npcList[ncpCount] == respawnList[i].npc)
						{
							check = true;
							break;
						}
					}
					if(check == false)
					{
						npcs.npcList.Add(respawnList[i].npc);
					}
				}
				else
				{
					npcs = new ShadowMonsterList();
					npcs.difficulty = respawnList[i].difficulty;
					npcs.classtype = respawnList[i].classtype;
					
					npcs.npcList.Add(respawnList[i].npc);
					(monsterList as List<MonsterList>).Add(npcs);
				}
			}
		}

        // Sorting runs once, after every entry is built and before the first draw.
        MonsterListSorting();
        SetDungeonInfo();
		RewardItemSeting();
		
	}

	#region 몬스터 리스트 표기 창.
	protected override void SetDungeonInfo()
	{
		if(this.monsterListLabel == null)
			return;
		// Returns without rebuilding rewards when there is no label or no entry for the current
		// level and class.
		ShadowMonsterList nowMonList = GetDayMonList(currLevel, currClassType);
		if(nowMonList == null)
			return;
		List<int> npcList = nowMonList.npcList;
		
		XML_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>();
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < npcList.Count; i++)
		{
			XML_Npc nPCData;
			// NPCs missing from mapNpc are skipped; each found NPC adds one "Lv.<level>
			// <name_index>" line.
			if ((npcTable as XML_Npc_Table).mapNpc.TryGetValue(npcList[i], out nPCData))
				sb.Append("Lv."+nPCData.level +" "+nPCData.name_index+"\n");
		}
		this.monsterListLabel.text = sb.ToString();
		
		RewardItemSeting();
	}
	#endregion

    private void RewardItemSeting()
    {
        ClearList();
        XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;

        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        GameObject icon = null;
        UIPopupItemIcon popupIcon = null;

        int dungeonIndex = currLevel + 1;

        XML_GameData_shadow_dungeonData currDungeonData = null;
        for (int i = 0; i < gameDataTable.tabledata[0].shadow_dungeon_info[0].shadow_dungeon.Count; i++)
        {
            // currLevel plus one is matched against the row's index field here, where the elite
            // panel matches difficulty.
            if(gameDataTable.tabledata[0].shadow_dungeon_info[0].shadow_dungeon[i].index == dungeonIndex)
            {
                currDungeonData = gameDataTable.tabledata[0].shadow_dungeon_info[0].shadow_dungeon[i];
                break;
            }
        }

        if(currDungeonData == null) return;

		if(this.dungeonBattlePower != null)
			this.dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(currDungeonData.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

		ulong myPower = CommonUtil.GetPlayerBattlePoint();
		string myPowercolor = null;

		// Same color rule as the elite panel: red when the dungeon's power is higher, green
		// otherwise.
		if(currDungeonData.power.CompareTo((int)myPower) == 1)
			myPowercolor = "[FF0000FF]";
		else
			myPowercolor = "[00FF00FF]";

        this.currBattlePower.text = myPowercolor + string.Format("{0:n0}", myPower) + "[-]";

        this.limitLevel = currDungeonData.Level;
        for (int i = 1; i <= 5; i++)
        {
            // Same five-slot reflection read: reward_item_index_N with reward_item_num_N, where 0
            // marks an empty slot.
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

                if (this.itemNameArr[i - 1] != null)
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
    }
	
	private ShadowMonsterList GetDayMonList(int difficulty, int classtype)
	{
		// Linear search that returns the first entry matching both difficulty and class, or null.
		// Each monsterList element is read as a ShadowMonsterList.
		for(int i = 0; i < monsterList.Count; i++)
		{
			ShadowMonsterList temp = monsterList[i] as ShadowMonsterList;
			if(temp.difficulty == difficulty && temp.classtype == classtype)
				return temp;
		}
		return null;
	}

	public void BtnEffectTab(GameObject obj)
	{
		// Reuses one effect object named "UI_Tab_EFF" from the menu's list. It moves the effect
		// onto the clicked tab, sets the offsets and scales of its first two children, then
		// switches it off and on so its enable logic runs again even if it was already active.
		GameObject effPrefab = UIGameMenu.instance.uiEffectList.Find(s=>s.name=="UI_Tab_EFF");
		if(effPrefab != null)
		{
			effPrefab.transform.position = obj.transform.position;
			effPrefab.transform.GetChild(0).transform.localPosition = new Vector3(0f,32f,0f);
			effPrefab.transform.GetChild(0).transform.localScale = new Vector3(0.8f, 1f, 1f);
			
			effPrefab.transform.GetChild(1).transform.localPosition = new Vector3(0f,0f,0f);
			effPrefab.transform.GetChild(1).transform.localScale = new Vector3(1f, 1f, 1f);
			
			effPrefab.SetActive(false);
			effPrefab.SetActive(true);
		}
	}

	/// <summary>
	/// Adds a class index to the base grouping, so entries are keyed by difficulty and class
	/// together.
	/// </summary>
	protected class ShadowMonsterList : MonsterList	
	{
		public int classtype;
	}
}
