/*
 * Runs a solo PvP lobby screen. Each time it is enabled, it unchecks the buff boxes, caches the
 * player's red diamond count and builds the buff options from a game-data constant row. It then
 * resets the player's PvP buffs and redraws the opponent list and the player's stat labels. The
 * opponent list lives in playerData.playerListByPVP: Start and OnClickRefreshList request it from
 * the server, and OnRecvPlayerListByPVP redraws the grid from it. OnclickBuff toggles one buff,
 * keeping totalPrice, pvpBuffs, the pick order and the tooltip in step.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LantaRex;

public class UIBattleSolo : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so instance is null until a copy has awoken, and a later-awoken copy
	/// replaces it.
	/// </summary>
	static UIBattleSolo _instance = null;
	public static UIBattleSolo instance { get { return _instance; } }

	public UILabel						classLabel;
	public UILabel						levelLabel;
	public UILabel						powerLabel;
	public UILabel						scoreLabel;
	public UILabel						recordLabel;
	public UILabel						rankLabel;
	public UILabel						straightLabel;
	public UILabel						dailyLabel;
	public UILabel						enterCountLabel;
	public UIGrid						playerList;
	public GameObject					rankPopup;
	public GameObject					rewardPopup;

	public UITabBase[]					BuffCheckBox = null;
	public UILabel						buffTooltipLabel;
	/// <summary>
	/// Price of each buff slot in BuffCheckBox order; rebuilt in OnEnable only when the buff
	/// constant row is found.
	/// </summary>
	private int[]						prices;

	/// <summary>
	/// Buff table index per slot, in the same order as prices; OnclickBuff uses it to find the
	/// tooltip text.
	/// </summary>
	public int[]						buffInex = new int[5];
	/// <summary>
	/// Selected slots in the order they were picked; after a deselect, the last remaining entry
	/// decides which description the tooltip shows.
	/// </summary>
	private List<int>					LastBuffTooltipIndexList = new List<int>();
	public int							totalPrice;
	private int							currRedDiaCount;

	void Awake(){ _instance = this; }
	void OnEnable()
	{		
		totalPrice = 0;
		LastBuffTooltipIndexList.Clear();
		// Toggle is called directly rather than through OnclickBuff, so only the visuals flip
		// here; pvpBuffs is cleared later by ResetPvpBuffs.
		for(int i = 0; i < this.BuffCheckBox.Length; i++)
		{
			if(this.BuffCheckBox[i].CheckImage.gameObject.activeSelf)
				this.BuffCheckBox[i].Toggle();
		}
		// If MoneyList has no "isc_red_diamond" entry, currRedDiaCount keeps the value from the
		// previous visit.
		List<ItemData> itemList = ObjectManager.instance.playerData.MoneyList;
		for(int i = 0; i < itemList.Count; i++)
		{
			if(itemList[i].sub_type == "isc_red_diamond")
			{
				currRedDiaCount = itemList[i].itemCount;
				break;
			}
		}

		XML_GameData_Table gameDataTable	= MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		XML_GameData_general_const_value podBuffData = gameDataTable.tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_pvp_dungeon_buff");

		XML_Buff_Table buffTable = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;

		if(podBuffData != null)
		{
			string fieldNameStr = "value_";
			prices = new int[this.BuffCheckBox.Length];
			for(int i = 0; i < this.BuffCheckBox.Length; i++)
			{
				// Fields are read by reflection in pairs: slot i takes its buff index from
				// value_(2i+1) and its price from value_(2i+2). For example, slot 0 reads value_1
				// and value_2, and slot 2 reads value_5 and value_6.
				int buffIndex = (int)podBuffData.GetType().GetField(fieldNameStr + (2*i+1)).GetValue(podBuffData);
				int buffPrice = (int)podBuffData.GetType().GetField(fieldNameStr + (2*i+2)).GetValue(podBuffData);

				prices[i] = buffPrice;
				XML_Buff buffData = buffTable.buff.Find(s=>s.index == buffIndex);
				buffInex[i] = buffIndex;

				// Price and index are still stored for a slot whose buff is missing from the
				// table; only its icon and price label are left as they were.
				if(buffData == null)
					continue;

				BuffCheckBox[i].normalImage.spriteName = buffData.buff_icon;

				BuffCheckBox[i].GetComponentInChildren<UILabel>().text = CommonUtil.ConvertValueStringFormat(buffPrice,VelveVio.STRINGFORMATTYPE.NUMBERING);
			}
		}

		// Runs after the boxes are unchecked, so the player's buff flags match an empty selection.
		ObjectManager.instance.playerData.ResetPvpBuffs();

		OnRecvPlayerListByPVP();
		OnRecvPVPInfo();
		buffTooltipLabel.text = string.Empty;
	}

	void Start()
	{
		// Requests only when nothing is cached; a cached list was already drawn by OnEnable.
		if( ObjectManager.instance.playerData.playerListByPVP.Count == 0 )
		{
			MiroZa.Network_Send.Instance.C2G_PlayerList_PVP();
		}
	}

	public void OnClickRefreshList()
	{
		ObjectManager.instance.playerData.playerListByPVP.Clear();
		MiroZa.Network_Send.Instance.C2G_PlayerList_PVP();
	}


	public void OnRecvPlayerListByPVP()
	{		
		// 이전 플레이어 리스트들을 모두 제거
		while( this.playerList.transform.childCount > 0 )
		{
			// DestroyImmediate is required because the loop tests childCount. Unity's deferred
			// Destroy would leave the child attached and the loop would never end.
			GameObject.DestroyImmediate(this.playerList.transform.GetChild(0).gameObject);
		}

		// 플레이어 리스트 정보 생성
		GameObject playerResource = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBattlePlayerItem") as GameObject;
		for(int i = 0; i < ObjectManager.instance.playerData.playerListByPVP.Count; i++)
		{
			playerResource = GameObject.Instantiate(playerResource) as GameObject;
			playerResource.transform.parent = this.playerList.transform;
			CommonUtil.InitTransform(playerResource.transform);

			// Grade follows list position: slot 0 is marked high, slots 1 and 2 middle, and slots 3
			// onward low.
			if(i==0)
				ObjectManager.instance.playerData.playerListByPVP[i].grade = PVP_OPPONENT_GRADE.POG__HIGH;
			else if(i==1 || i==2)
				ObjectManager.instance.playerData.playerListByPVP[i].grade = PVP_OPPONENT_GRADE.POG__MIDDLE;
			else
				ObjectManager.instance.playerData.playerListByPVP[i].grade = PVP_OPPONENT_GRADE.POG__LOW;

			// Each row component gets the shared player object, with its grade already written.
			playerResource.GetComponent<DungeonBattleSolo_Player>().player = ObjectManager.instance.playerData.playerListByPVP[i];
		}
		this.playerList.Reposition();
	}

	public void OnRecvPVPInfo()
	{
		PlayerData playerData = ObjectManager.instance.playerData;
		if( playerData == null ) return;

		this.classLabel.text		= playerData.charType.ToStringClass(false);
		this.levelLabel.text		= playerData.objectData.status.ToStringLevel();
		ulong battlePower			= CommonUtil.GetPlayerBattlePoint();
		// "N0" adds group separators and drops decimals, e.g. 1234567 shows as "1,234,567" in an
		// English culture.
		this.powerLabel.text		= string.Format("{0:N0}", battlePower);
		this.scoreLabel.text		= playerData.objectData.status.ToStringPVPTotalScore();
		this.recordLabel.text		= playerData.objectData.status.ToStringPVPRecord();
		// The NGUI color tags [FFFFFF] and [-] show the total rank in white after the rank text.
		this.rankLabel.text			= playerData.objectData.status.ToStringPVPRank() + "[FFFFFF]" + playerData.objectData.status.ToStringPVPTotalRank() + "[-]";
		this.straightLabel.text		= playerData.objectData.status.ToStringPVPStraightVictory();
		this.dailyLabel.text		= playerData.objectData.status.ToStringPVPDailyScore();
		this.enterCountLabel.text	= playerData.objectData.status.ToStringPVPCount();
	}

	public void OnClickRankBtn()
	{
		if(this.rankPopup != null)
		{
			this.rankPopup.SetActive(true);
		}
	}

	public void OnClickRewardBtn()
	{
		if(this.rewardPopup != null)
		{
			this.rewardPopup.SetActive(true);
		}
	}

	/// <summary>
	/// name is the slot number as text, e.g. "2"; int.Parse throws on anything else.
	/// </summary>
	public void OnclickBuff(string name)
	{
		if(name == null)
			return;

		int index = int.Parse(name);

		if(!this.BuffCheckBox[index].CheckImage.gameObject.activeSelf)
		{
			// Selecting is refused when the new total would exceed the diamonds held. With 300
			// diamonds, totalPrice 200 and a price of 150, the total would be 350 > 300, so the
			// warning opens and nothing changes.
			if(totalPrice + prices[index] > currRedDiaCount)
			{
				CommonUtil.OpenWarningMsg(5002);
				return;
			}
			ObjectManager.instance.playerData.pvpBuffs[index] = 1;
			totalPrice += prices[index];
			LastBuffTooltipIndexList.Add(index);

			XML_Table buffTable = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>();
			XML_Buff buffData = (buffTable as XML_Buff_Table).buff.Find(s=>s.index == buffInex[index]);
			if(buffData != null)
			{
				XML_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
				// The buff's buff_by_index leads to a skill, whose "#n" markers in skill_desc
				// become line breaks.
				XML_Skill skillData = (skillTable as XML_Skill_Table).skill.Find(s=>s.index == buffData.buff_by_index);

				if(skillData != null)
					buffTooltipLabel.text = skillData.skill_desc.Replace("#n","\n");
			}
		}
		else
		{
			// Deselecting reverses the flag, the price and the pick-order entry.
			ObjectManager.instance.playerData.pvpBuffs[index] = 0;
			totalPrice -= prices[index];
			LastBuffTooltipIndexList.Remove(index);

			if(LastBuffTooltipIndexList.Count>0)
			{
				XML_Table buffTable = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>();
				// The tooltip falls back to the latest pick still selected. For example, after
				// picks 0, 3 and 1, deselecting 1 shows slot 3's description.
				XML_Buff buffData = (buffTable as XML_Buff_Table).buff.Find(s=>s.index == buffInex[LastBuffTooltipIndexList[LastBuffTooltipIndexList.Count-1]]);
				if(buffData != null)
				{
					XML_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
					XML_Skill skillData = (skillTable as XML_Skill_Table).skill.Find(s=>s.index == buffData.buff_by_index);

					if(skillData != null)
						buffTooltipLabel.text = skillData.skill_desc.Replace("#n","\n");
				}
			}
			else
			{
				buffTooltipLabel.text = string.Empty;
			}
		}

		// Reached only on paths that didn't return, so the checkbox flips together with pvpBuffs
		// and totalPrice.
		this.BuffCheckBox[index].Toggle();
	}
}
