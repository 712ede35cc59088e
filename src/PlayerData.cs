using System;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using MiroZa;
using VelveVio;

/// <summary>
/// A player character: who it is (name, look, level), what it owns (items, money, skills,
/// guardians, mail), its friends, party and PvP records, and its settings. The character in the
/// world is objectData; a PlayerData's own gameObject is a display model for the UI.
/// </summary>
public class PlayerData : ObjectData
{
	/// <summary>
	/// A learned skill that is used by hand: its level, what one use costs, its cooldown in
	/// seconds and the time left on it.
	/// </summary>
	public class ActiveSkillInfo
	{
		public int level;
		public float coolTime;
		public float time;
		public int mp_spend;
		public int hp_spend;
		/// <summary>Learned (level 1 or more), so auto play may use it.</summary>
		public bool isActiveSkill;
	}

	#region Character slot (from the character list)

	public CharType charType = new CharType();
	public byte nAdmin;
	public int nLevel;
	public long exp;
	public int curHP;
	public int maxHP;
	public int curMP;
	public int maxMP;
	public int nMapID;
	public long nLoginTime;
	public int combatPoint;
	/// <summary>0 while the character has not played the tutorial.</summary>
	public byte Tutorial;
	/// <summary>A character of this account, as opposed to another player.</summary>
	public bool isMyPlayer;

	#endregion

	/// <summary>
	/// The character in the world.
	/// </summary>
	public ObjectData objectData;

	public AdminType adminType;
	public byte channel;

	/// <summary>
	/// map_sub_type of the map the character is on; empty when the map is unknown.
	/// </summary>
	public string currentMapSubType
	{
		get
		{
			XML_Map_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
			XML_Map map = table.smap.Find(s => s.index == nMapID);
			if (map == null || map.map_sub_type == null)
			{
				return string.Empty;
			}
			return map.map_sub_type;
		}
	}

	#region Items and money

	/// <summary>Every item the character owns, by item UID.</summary>
	public Dictionary<long, ItemData> itemList = new Dictionary<long, ItemData>();
	/// <summary>The equipped items.</summary>
	public List<ItemData> activeItemList = new List<ItemData>();
	/// <summary>One entry per currency; its itemCount is the amount.</summary>
	public List<ItemData> MoneyList = new List<ItemData>();
	/// <summary>The bag: item UID per slot (slot number - 1), 0 for an empty slot.</summary>
	public long[] itemBaseSlot = new long[0];
	public int MY_INVENTORY_COUNT;

	/// <summary>Item table index of the potions that auto play and the potion buttons use.</summary>
	public int ActiveHPPotionItem;
	public int ActiveMPPotionItem;
	/// <summary>UID of the owned stack of those potions.</summary>
	public long ActiveHPPotionItem_IID;
	public long ActiveMPPotionItem_IID;

	/// <summary>
	/// The amount of a currency the character has. Unsigned, and no wider than an item count, so
	/// callers compare it with int prices and keep it in ulong alike.
	/// </summary>
	public uint GetMyMoney(ITEM_MONEY_TYPE type)
	{
		ItemData money = MoneyList.Find(s => s.index == (int)type);
		if (money == null || money.itemCount < 0)
		{
			return 0;
		}
		return (uint)money.itemCount;
	}

	/// <summary>How many of the item with that table index the character has.</summary>
	public int GetItemTotalCount(int index)
	{
		int count = 0;
		foreach (KeyValuePair<long, ItemData> item in itemList)
		{
			if (item.Value.index == index)
			{
				count += item.Value.itemCount;
			}
		}
		for (int i = 0; i < MoneyList.Count; i++)
		{
			if (MoneyList[i].index == index)
			{
				count += MoneyList[i].itemCount;
			}
		}
		return count;
	}

	/// <summary>
	/// The first empty bag slot, counted from 0 (callers add 1 for the slot number); 65534 when
	/// the bag is full.
	/// </summary>
	public ushort GetEmptySlotNum(INVEN_TYPE type)
	{
		for (int i = 0; i < itemBaseSlot.Length && i < MY_INVENTORY_COUNT; i++)
		{
			if (itemBaseSlot[i] == 0)
			{
				return (ushort)i;
			}
		}
		return ushort.MaxValue - 1;
	}

	/// <summary>Empties the bag slot that holds the item.</summary>
	public void RemoveBaseSlot(long itemUID)
	{
		for (int i = 0; i < itemBaseSlot.Length; i++)
		{
			if (itemBaseSlot[i] == itemUID)
			{
				itemBaseSlot[i] = 0;
			}
		}
	}

	/// <summary>
	/// The equip slot number for an item of that slot type: the slot type itself, or the second
	/// of an earring or ring pair when the first is taken.
	/// </summary>
	public ushort GetEquipItemSlotNum(ITEM_EQUIP_SLOT slotType)
	{
		ushort slotNum = (ushort)slotType;
		if (slotType == ITEM_EQUIP_SLOT.EARRING1 || slotType == ITEM_EQUIP_SLOT.RING1)
		{
			if (activeItemList.Find(s => s.slotNum == slotNum) != null)
			{
				slotNum++;
			}
		}
		return slotNum;
	}

	/// <summary>
	/// A potion stack has come in: if it is the chosen HP potion, its UID goes to the potion
	/// button.
	/// </summary>
	public void SetHpPotionItem(ItemData item)
	{
		if (item.index == ActiveHPPotionItem)
		{
			ActiveHPPotionItem_IID = item.itemUID;
			CommonUtil.SendMSG("OnRecvPosionSlotHP");
		}
	}

	public void SetMpPotionItem(ItemData item)
	{
		if (item.index == ActiveMPPotionItem)
		{
			ActiveMPPotionItem_IID = item.itemUID;
			CommonUtil.SendMSG("OnRecvPosionSlotMP");
		}
	}

	#endregion

	#region Skills

	public Dictionary<int, ActiveSkillInfo> ActiveSkillList = new Dictionary<int, ActiveSkillInfo>();
	/// <summary>Passive skills: skill index to level.</summary>
	public Dictionary<int, int> PassiveSkillList = new Dictionary<int, int>();
	/// <summary>The normal attack combo, in order.</summary>
	public List<int> normalAttackList = new List<int>();
	/// <summary>The skill in each quick slot, 0 for an empty slot.</summary>
	public int[] UseSkillList = new int[6];
	public int signature_index;
	public int rageCurrent;
	public int rageMax;
	public int target_count_inc;
	/// <summary>Seconds left before the next guardian skill.</summary>
	public float currGuardianGlobalCoolTime;
	/// <summary>Seconds left before the next escape to town.</summary>
	public float currEscapeTime;

	/// <summary>
	/// Adds a learned skill: passive skills (table _default 4) to PassiveSkillList, the others to
	/// ActiveSkillList with their cost and cooldown; time is the cooldown left. isEquip also
	/// puts the skill in the first empty quick slot.
	/// </summary>
	public void AddToMySkillList(int skillIndex, int level, float time = 0f, bool isEquip = false)
	{
		XML_Skill skill = FindSkill(skillIndex);
		if (skill != null && skill._default == 4)
		{
			PassiveSkillList[skillIndex] = level;
			return;
		}
		ActiveSkillInfo info = new ActiveSkillInfo();
		info.time = time;
		if (skill != null)
		{
			info.coolTime = skill.cool_time * 0.001f;
		}
		SetSkillLevel(info, skill, level);
		ActiveSkillList[skillIndex] = info;

		if (isEquip && !isEquipSkill(skillIndex))
		{
			for (int i = 0; i < UseSkillList.Length; i++)
			{
				if (UseSkillList[i] == 0)
				{
					UseSkillList[i] = skillIndex;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sets a skill's level, adding the skill when it is not learned yet.
	/// </summary>
	public void UpdateMySkill(int skillIndex, int level, float time)
	{
		ActiveSkillInfo info;
		if (ActiveSkillList.TryGetValue(skillIndex, out info))
		{
			SetSkillLevel(info, FindSkill(skillIndex), level);
		}
		else if (PassiveSkillList.ContainsKey(skillIndex))
		{
			PassiveSkillList[skillIndex] = level;
		}
		else
		{
			AddToMySkillList(skillIndex, level, time);
		}
	}

	private static XML_Skill FindSkill(int skillIndex)
	{
		XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
		return table.skill.Find(s => s.index == skillIndex);
	}

	/// <summary>
	/// The level and, from that level's table row, what one use costs.
	/// </summary>
	private static void SetSkillLevel(ActiveSkillInfo info, XML_Skill skill, int level)
	{
		info.level = level;
		info.isActiveSkill = level > 0;
		info.mp_spend = 0;
		info.hp_spend = 0;
		if (skill == null)
		{
			return;
		}
		XML_Level_Info levelInfo = skill.getLevelInfo(level);
		if (levelInfo != null)
		{
			if (levelInfo.spend_type == "st_mp")
				info.mp_spend = levelInfo.spend_value;
			else if (levelInfo.spend_type == "st_hp")
				info.hp_spend = levelInfo.spend_value;
		}
	}

	/// <summary>Level of a learned skill, active or passive; 0 when not learned.</summary>
	public int GetSkillLevel(int skillIndex)
	{
		ActiveSkillInfo info;
		if (ActiveSkillList.TryGetValue(skillIndex, out info))
		{
			return info.level;
		}
		int level;
		if (PassiveSkillList.TryGetValue(skillIndex, out level))
		{
			return level;
		}
		return 0;
	}

	/// <summary>The skill is in a quick slot.</summary>
	public bool isEquipSkill(int skillIndex)
	{
		return Array.IndexOf(UseSkillList, skillIndex) >= 0;
	}

	/// <summary>The skill in a quick slot.</summary>
	public int useSkillBySlot(int slot)
	{
		return UseSkillList[slot];
	}

	/// <summary>Every skill is ready again, the guardian skill too.</summary>
	public void InitCoolTime()
	{
		foreach (KeyValuePair<int, ActiveSkillInfo> skill in ActiveSkillList)
		{
			skill.Value.time = 0f;
		}
		currGuardianGlobalCoolTime = 0f;
	}

	/// <summary>
	/// Counts the player's cooldowns down by the frame time: the skills, the guardian skill and
	/// the escape to town.
	/// </summary>
	public void UpdateSkillCoolTime()
	{
		float deltaTime = Time.deltaTime;
		foreach (KeyValuePair<int, ActiveSkillInfo> skill in ActiveSkillList)
		{
			if (skill.Value.time > 0f)
			{
				skill.Value.time = Mathf.Max(0f, skill.Value.time - deltaTime);
			}
		}
		if (currGuardianGlobalCoolTime > 0f)
		{
			currGuardianGlobalCoolTime = Mathf.Max(0f, currGuardianGlobalCoolTime - deltaTime);
		}
		if (currEscapeTime > 0f)
		{
			currEscapeTime = Mathf.Max(0f, currEscapeTime - deltaTime);
		}
	}

	/// <summary>
	/// Sum of what the passive skills give to an attribute ("a_mp_absorb_by_critical"); with
	/// parentSkill, only passives that strengthen that skill count.
	/// </summary>
	private int GetPassiveAttrValue(string attrType, int parentSkill = 0)
	{
		int total = 0;
		foreach (KeyValuePair<int, int> passive in PassiveSkillList)
		{
			XML_Skill skill = FindSkill(passive.Key);
			if (skill == null || (parentSkill != 0 && skill.parent_skill_index != parentSkill))
			{
				continue;
			}
			XML_Level_Info levelInfo = skill.getLevelInfo(passive.Value);
			if (levelInfo == null || levelInfo.sk_passive_effect.Count == 0)
			{
				continue;
			}
			for (int i = 0; i < levelInfo.sk_passive_effect[0].se_passive.Count; i++)
			{
				var effect = levelInfo.sk_passive_effect[0].se_passive[i];
				if (effect.attr_type_1 == attrType) total += effect.value_1;
				if (effect.attr_type_2 == attrType) total += effect.value_2;
				if (effect.attr_type_3 == attrType) total += effect.value_3;
			}
		}
		return total;
	}

	/// <summary>Chance in 1/10000 that a normal attack hits twice.</summary>
	public int double_dmg_prob
	{
		get { return GetPassiveAttrValue("a_double_dmg_prob_by_default_skill"); }
	}

	/// <summary>MP won back on a critical hit, in 1/10000 of the damage.</summary>
	public int mp_absorb_by_critical
	{
		get { return GetPassiveAttrValue("a_mp_absorb_by_critical"); }
	}

	/// <summary>Damage that passives add to the gunner's skill 311.</summary>
	public int guuner_dmg_per
	{
		get { return GetPassiveAttrValue("a_dmg_per", 311); }
	}

	/// <summary>How much the passives shorten a skill's casting loop, in 1/10000 seconds.</summary>
	public int skill_cast_time_decrease
	{
		get { return GetPassiveAttrValue("a_skill_cast_time_decrease"); }
	}

	#endregion

	#region Guardians

	/// <summary>The guardian cards the character owns, by guardian index.</summary>
	public Dictionary<int, GuardianData> GuardianList = new Dictionary<int, GuardianData>();
	/// <summary>The guardian in each guardian slot, 0 for an empty slot.</summary>
	public int[] UseGuardianList = new int[3];
	public bool guardian_autoSummonCheck;
	public int guardian_level;
	/// <summary>The summoned guardian following the character.</summary>
	public GameObject guardianObject;

	private int _guardian_Index;
	private XML_Guardian _guardianData;

	/// <summary>
	/// The summoned guardian, 0 for none. A change summons the new guardian beside the character
	/// in the world, or dismisses it.
	/// </summary>
	public int guardian_Index
	{
		get
		{
			return _guardian_Index;
		}
		set
		{
			if (_guardian_Index == value)
			{
				return;
			}
			setGuardian_Index(value);
			if (value == 0)
			{
				RemoveGuardian();
			}
			else if (objectData != null && objectData.gameObject != null && (objectData.buff_state & 1) == 0)
			{
				MakeGuardian();
			}
		}
	}

	/// <summary>
	/// Sets the summoned guardian without summoning or dismissing anything.
	/// </summary>
	public void setGuardian_Index(int index)
	{
		_guardian_Index = index;
		_guardianData = null;
		if (index != 0)
		{
			XML_Guardian_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>() as XML_Guardian_Table;
			_guardianData = table.guardian.Find(s => s.index == index);
		}
	}

	/// <summary>The guardian table row of the summoned guardian.</summary>
	public XML_Guardian guardianData
	{
		get
		{
			return _guardianData;
		}
	}

	/// <summary>
	/// Makes the guardian object for the summoned guardian, replacing any there is.
	/// </summary>
	public void MakeGuardian()
	{
		RemoveGuardian();
		if (_guardian_Index == 0)
		{
			return;
		}
		guardianObject = new GameObject("Guardian_" + szName);
		GuardianAI ai = guardianObject.AddComponent<GuardianAI>();
		ai.ownerPID = nPID;
		ai.guardianIndex = _guardian_Index;
		ai.guardianLevel = guardian_level;
	}

	private void RemoveGuardian()
	{
		if (guardianObject != null)
		{
			UnityEngine.Object.Destroy(guardianObject);
		}
		guardianObject = null;
	}

	#endregion

	#region Friends, party and mail

	public List<FriendMember> FriendList = new List<FriendMember>();
	public List<FriendMember> FriendRequestList = new List<FriendMember>();
	public List<FriendMember> FriendRecvList = new List<FriendMember>();
	public List<FriendMember> FriendRecommendList = new List<FriendMember>();
	public List<PartyMember> List_PartyMembers = new List<PartyMember>();
	/// <summary>OID of the party leader.</summary>
	public int PARTY_LEADER_ID;
	public List<MailData> MailList = new List<MailData>();

	public bool CheckMyFriend(int pid)
	{
		return FriendList.Exists(s => s.PID == pid);
	}

	public bool CheckPartyMember(int pid)
	{
		return List_PartyMembers.Exists(s => s.Member_PID == pid);
	}

	public void FriendListDelete(List<FriendMember> list, int pid)
	{
		list.RemoveAll(s => s.PID == pid);
	}

	/// <summary>
	/// Online friends first, then the ones who left most recently, then by name.
	/// </summary>
	public void SortFriendList()
	{
		FriendList.Sort(delegate(FriendMember a, FriendMember b)
		{
			if (a.isConnect != b.isConnect)
			{
				return a.isConnect ? -1 : 1;
			}
			if (a.LogoutTime != b.LogoutTime)
			{
				return b.LogoutTime.CompareTo(a.LogoutTime);
			}
			return string.Compare(a.Name, b.Name, StringComparison.Ordinal);
		});
	}

	/// <summary>Whether friendship points went to that friend today.</summary>
	public void FriendShipSend(int pid, FRIEND_POINT_STATE state)
	{
		FriendMember member = FriendList.Find(s => s.PID == pid);
		if (member != null)
		{
			member.PointSend = (byte)state;
		}
	}

	/// <summary>Whether friendship points from that friend are waiting today.</summary>
	public void FriendShipRecv(int pid, FRIEND_POINT_STATE state)
	{
		FriendMember member = FriendList.Find(s => s.PID == pid);
		if (member != null)
		{
			member.PointRecv = (byte)state;
		}
	}

	public void DeleteMailData(int MID)
	{
		MailList.RemoveAll(s => s.MID == MID);
	}

	/// <summary>
	/// A party member entry for this character, as the party list shows it.
	/// </summary>
	public PartyMember GetCreateMyInfo()
	{
		PartyMember member = new PartyMember();
		member.Member_OID = nOID;
		member.Member_PID = nPID;
		member.Member_Name = szName;
		member.Member_Class = charType.byClass;
		member.Member_Gender = charType.byGander;
		member.Member_Race = charType.byRace;
		member.Member_MapID = (byte)nMapID;
		member.Member_ParallelId = channel;
		member.Member_PKGrade = pkp_grade;
		if (objectData != null)
		{
			if (objectData.status != null)
			{
				member.Member_Level = (byte)objectData.status.level;
				member.Member_CurHp = objectData.status.cur_hp;
				member.Member_MaxHp = objectData.status.max_hp;
				member.Member_CurMp = objectData.status.cur_mp;
				member.Member_MaxMp = objectData.status.max_mp;
			}
			// Positions are kept the way the server sends them: ground axes in tenths, height in
			// hundredths.
			Vector3 pos = objectData.gameObject != null ? objectData.gameObject.transform.position : objectData.orgPos.pos;
			member.Member_PosX = (int)(pos.x * 10f);
			member.Member_PosY = (int)(pos.z * 10f);
			member.Member_PosZ = (int)(pos.y * 100f);
			member.Member_GState = objectData.GState;
		}
		return member;
	}

	#endregion

	#region PvP and PK

	public byte pkp_grade;
	public byte PvpGrade;
	/// <summary>Bit flags of the PK mode (PK_MODE_TYPE).</summary>
	public int Pk_mode_type_flag;
	/// <summary>Auto play fights back when attacked (1) or not (0).</summary>
	public byte CounterAttack;
	/// <summary>Auto play attacks players too (1) or not (0).</summary>
	public byte AutoPkOption;
	/// <summary>The target window shows (1) or not (0).</summary>
	public byte isShowTargetUI;
	/// <summary>
	/// PK records by kind (0 the players who killed this character, 1 the ones it killed), each by
	/// player ID.
	/// </summary>
	public Dictionary<byte, Dictionary<int, BlackListMember>> Pk_BlackList = new Dictionary<byte, Dictionary<int, BlackListMember>>()
	{
		{ 0, new Dictionary<int, BlackListMember>() },
		{ 1, new Dictionary<int, BlackListMember>() },
	};

	/// <summary>Opponents offered for the PvP duel.</summary>
	public List<PlayerData> playerListByPVP = new List<PlayerData>();
	/// <summary>Opponents on the honour tower, one per floor.</summary>
	public List<PlayerData> playerListByHonor = new List<PlayerData>();
	/// <summary>The opponent chosen for the duel.</summary>
	public PlayerData battlePlayer;
	/// <summary>The duel buffs bought (1) or not (0), one per buff.</summary>
	public byte[] pvpBuffs = new byte[5];
	/// <summary>As a duel opponent: how strong against the player.</summary>
	public PVP_OPPONENT_GRADE grade;
	public int rankByPVP;
	public int rankByHonor;
	public int PLAY_RAID_INDEX;

	public void ResetPvpBuffs()
	{
		for (int i = 0; i < pvpBuffs.Length; i++)
		{
			pvpBuffs[i] = 0;
		}
	}

	#endregion

	#region Achievements

	public int achievement_level;
	public int achievement_exp;
	public byte achievement_reward_daily_all_receive;
	public byte achievement_reward_weekly_all_receive;
	public byte achievement_reward_monthly_all_receive;

	#endregion

	/// <summary>Distance to the local player, for sorting the players nearby.</summary>
	public float distFromPlayer;
	/// <summary>The next revival takes the character to town.</summary>
	public bool isTelRevival;

	#region Display model

	/// <summary>
	/// Builds the display model of this character for the UI (character select, inventory): the
	/// high detail body of path with the equipped items, on the UI_Char layer, with no movement
	/// or network part. When it has loaded, the live scripts get RecvLoadingDoneHighPlayer.
	/// </summary>
	public void MakeGameObject(string path)
	{
		isLoadingComplete = false;
		gameObject = new GameObject(szName);
		ResObject resObject = gameObject.AddComponent<ResObject>();
		resObject.StartLoadModel(path + "_High", charType.byClass, false, string.Empty, CompleteDisplayModel);
	}

	private void CompleteDisplayModel(GameObject obj)
	{
		if (gameObject == null)
		{
			UnityEngine.Object.Destroy(obj);
			return;
		}
		obj.transform.parent = gameObject.transform;
		CommonUtil.InitTransform(obj.transform);
		for (int i = 0; i < activeItemList.Count; i++)
		{
			activeItemList[i].playerData = this;
			activeItemList[i].EquipItem(gameObject, activeItemList, false, true);
		}
		ChangeLayersRecursively(gameObject.transform, "UI_Char");
		isLoadingComplete = true;
		CommonUtil.SendMSG("RecvLoadingDoneHighPlayer", this);
	}

	/// <summary>Puts tr and everything under it on the named layer.</summary>
	public static void ChangeLayersRecursively(Transform tr, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		tr.gameObject.layer = layer;
		for (int i = 0; i < tr.childCount; i++)
		{
			ChangeLayersRecursively(tr.GetChild(i), layerName);
		}
	}

	#endregion
}
