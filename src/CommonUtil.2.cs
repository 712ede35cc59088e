using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using LantaRex;
using MiroZa;
using VelveVio;

/// <summary>
/// The rest of CommonUtil: system strings and warning notices, and the item, stat and battle
/// point helpers that read the game data and the player's data.
/// </summary>
public static partial class CommonUtil
{
	#region System strings

	/// <summary>
	/// The system string of that index, with "#n" made a line break and "{0}" replaced by arg.
	/// A missing index gives an empty string.
	/// </summary>
	public static string GetSystemStr(int index, object arg = null)
	{
		XML_SystemString_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
		XML_SystemString str;
		if (table == null || !table.mapStr.TryGetValue(index, out str) || str.path == null)
		{
			Debug.Log("SystemString not found: " + index);
			return string.Empty;
		}
		string text = str.path.Replace("#n", "\n");
		if (arg != null)
		{
			text = text.Replace("{0}", arg.ToString());
		}
		return text;
	}

	public static string GetSystemStr(Enum index, object arg = null)
	{
		return GetSystemStr(Convert.ToInt32(index), arg);
	}

	/// <summary>
	/// Shows the system string of that index as a short notice without buttons, with "{0}"
	/// replaced by arg; isWarningSound plays the warning sound with it.
	/// </summary>
	public static void OpenWarningMsg(int index, string arg, bool isWarningSound = true)
	{
		string text = GetSystemStr(index, arg);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		UIMessageBox_NonBtn.Open(text, 1.5f, isWarningSound);
	}

	public static void OpenWarningMsg(int index, bool isWarningSound = true)
	{
		OpenWarningMsg(index, null, isWarningSound);
	}

	public static void OpenWarningMsg(Enum index, string arg, bool isWarningSound = true)
	{
		OpenWarningMsg(Convert.ToInt32(index), arg, isWarningSound);
	}

	public static void OpenWarningMsg(Enum index, bool isWarningSound = true)
	{
		OpenWarningMsg(Convert.ToInt32(index), null, isWarningSound);
	}

	#endregion

	#region Items

	private static XML_GameData GetGameData()
	{
		XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		if (table == null || table.tabledata.Count == 0)
		{
			return null;
		}
		return table.tabledata[0];
	}

	private static XML_GameData_item_grade_infoData GetItemGradeInfo(int grade)
	{
		XML_GameData data = GetGameData();
		if (data == null || data.item_grade_info.Count == 0)
		{
			return null;
		}
		return data.item_grade_info[0].item_grade_info.Find(s => s.grade == grade);
	}

	/// <summary>Highest enchant level of an item grade.</summary>
	public static byte GetItemEnchant_Max(int grade)
	{
		XML_GameData_item_grade_infoData info = GetItemGradeInfo(grade);
		return info == null ? (byte)0 : (byte)info.enchant_max_level;
	}

	/// <summary>
	/// Highest item level of a grade; each transcendence raises it by the game's transcend_level.
	/// </summary>
	public static byte GetItemLevel_Max(int grade, int transCount)
	{
		XML_GameData_item_grade_infoData info = GetItemGradeInfo(grade);
		if (info == null)
		{
			return 0;
		}
		int max = info.levelup_max_level;
		if (StarGateManager.instance != null)
		{
			max += transCount * StarGateManager.instance.gameData.transcend_level;
		}
		return (byte)Mathf.Min(max, byte.MaxValue);
	}

	/// <summary>Item experience needed for one level at that grade.</summary>
	public static float GetNeedExpOfLvUp(int grade)
	{
		XML_GameData_item_grade_infoData info = GetItemGradeInfo(grade);
		return info == null ? 0f : info.item_exp_per_level;
	}

	/// <summary>
	/// What an item's level adds to one main stat: value times the level's main_attr_up_per in
	/// 1/10000, truncated.
	/// </summary>
	public static int GetItemLevelUpStat_Add(int level, int value)
	{
		XML_GameData data = GetGameData();
		if (data == null || data.item_levelup_info.Count == 0)
		{
			return 0;
		}
		XML_GameData_levelup_infoData info = data.item_levelup_info[0].item_levelup_info.Find(s => s.level == level);
		return info == null ? 0 : (int)((float)value * (float)info.main_attr_up_per / 10000f);
	}

	/// <summary>
	/// What an item's enchant level adds to one main stat: value times the enchant level's
	/// main_attr_up_per in 1/10000, truncated.
	/// </summary>
	public static int GetItemEnchantLvStat_Add(int enchantLevel, int value)
	{
		XML_GameData data = GetGameData();
		if (data == null || data.item_enchant_info.Count == 0)
		{
			return 0;
		}
		XML_GameData_item_enchant_infoData info = data.item_enchant_info[0].item_enchant_info.Find(s => s.enchant_level == enchantLevel);
		return info == null ? 0 : (int)((float)value * (float)info.main_attr_up_per / 10000f);
	}

	/// <summary>
	/// Sorts items the way the inventory's base sort does: equipped first, then items of the
	/// player's class, then icon effect, grade, enchant, level, index and battle point, highest
	/// first; ascendingType 1 puts the lowest first.
	/// </summary>
	public static void ItemListSort(List<ItemData> list, int ascendingType)
	{
		int myClass = -1;
		if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
		{
			myClass = ObjectManager.instance.playerData.charType.byClass;
		}
		list.Sort(delegate(ItemData a, ItemData b)
		{
			if (a.inventory != b.inventory)
			{
				if (a.inventory == 0) return -1;
				if (b.inventory == 0) return 1;
				return b.inventory.CompareTo(a.inventory);
			}
			if (a.userclass != b.userclass)
			{
				if (a.userclass == myClass) return -1;
				if (b.userclass == myClass) return 1;
				return b.userclass.CompareTo(a.userclass);
			}
			if (ascendingType == 1)
			{
				ItemData temp = a;
				a = b;
				b = temp;
			}
			if (a.iconeffect != b.iconeffect) return b.iconeffect.CompareTo(a.iconeffect);
			if (a.grade != b.grade) return b.grade.CompareTo(a.grade);
			if (a.itemEnchat_Level != b.itemEnchat_Level) return b.itemEnchat_Level.CompareTo(a.itemEnchat_Level);
			if (a.itemLevel != b.itemLevel) return b.itemLevel.CompareTo(a.itemLevel);
			if (a.index != b.index) return b.index.CompareTo(a.index);
			return b.BattlePoint.CompareTo(a.BattlePoint);
		});
	}

	/// <summary>
	/// PK fame grade of a PK point total, from 1. The game data's "gct_pkp_grade" constant holds
	/// the points each next grade needs in value_1, value_2, ... (0 ends the list).
	/// </summary>
	public static byte GetPkpGrade(ulong pkPoint)
	{
		byte grade = 1;
		XML_GameData data = GetGameData();
		if (data == null || data.general_const_value.Count == 0)
		{
			return grade;
		}
		XML_GameData_general_const_value constValue = data.general_const_value[0].const_value.Find(s => s.const_type == "gct_pkp_grade");
		if (constValue == null)
		{
			return grade;
		}
		int[] steps = new int[] { constValue.value_1, constValue.value_2, constValue.value_3, constValue.value_4, constValue.value_5 };
		for (int i = 0; i < steps.Length; i++)
		{
			if (steps[i] <= 0 || pkPoint < (ulong)steps[i])
			{
				break;
			}
			grade++;
		}
		return grade;
	}

	#endregion

	#region Attributes and battle points

	/// <summary>
	/// The CharacterStatus property that holds an attribute ("a_physical_dmg" is physical_dmg).
	/// </summary>
	private static PropertyInfo GetStatusProperty(string attrName, string suffix)
	{
		if (string.IsNullOrEmpty(attrName))
		{
			return null;
		}
		string name = attrName.ToLower();
		if (name.StartsWith("a_"))
		{
			name = name.Substring(2);
		}
		if (name == "recovery_hp")
		{
			name = "hp_recovery";
		}
		else if (name == "recovery_mp")
		{
			name = "mp_recovery";
		}
		PropertyInfo property = typeof(CharacterStatus).GetProperty(name + suffix);
		if (property == null || property.PropertyType != typeof(int))
		{
			return null;
		}
		return property;
	}

	/// <summary>
	/// Applies one tick of a buff attribute: HP and MP are raised by value (kept within 0 and the
	/// maximum); any other stat gets value as its buff part (the _add of the stat), so repeated
	/// ticks keep it at value.
	/// </summary>
	public static void AddAttribute(ObjectData obj, string attrType, int value)
	{
		if (obj == null || obj.status == null)
		{
			return;
		}
		switch ((ATTRIBUTE_TYPE)GetAttributeTextIndex(attrType))
		{
			case ATTRIBUTE_TYPE.A_CUR_HP:
				obj.status.cur_hp = Mathf.Clamp(obj.status.cur_hp + value, 0, obj.status.max_hp);
				return;
			case ATTRIBUTE_TYPE.A_CUR_MP:
				obj.status.cur_mp = Mathf.Clamp(obj.status.cur_mp + value, 0, obj.status.max_mp);
				return;
		}
		PropertyInfo property = GetStatusProperty(attrType, "_add");
		if (property != null)
		{
			property.SetValue(obj.status, value);
		}
	}

	/// <summary>
	/// Takes a buff attribute off again: the stat's buff part loses value. HP and MP stay as they
	/// are.
	/// </summary>
	public static void RemoveAttribute(ObjectData obj, string attrType, int value)
	{
		if (obj == null || obj.status == null)
		{
			return;
		}
		PropertyInfo property = GetStatusProperty(attrType, "_add");
		if (property != null)
		{
			property.SetValue(obj.status, (int)property.GetValue(obj.status) - value);
		}
	}

	/// <summary>
	/// Battle point weight of an attribute from the game data's status_combat list, in 1/10000
	/// battle points per stat point.
	/// </summary>
	private static long GetCombatRate(List<XML_GameData_CombatRateData> rates, string attrName)
	{
		if (rates == null || string.IsNullOrEmpty(attrName))
		{
			return 0;
		}
		byte attr = GetAttributeTextIndex(attrName);
		for (int i = 0; i < rates.Count; i++)
		{
			if (GetAttributeTextIndex(rates[i].attr) == attr)
			{
				return rates[i].combat_point;
			}
		}
		return 0;
	}

	private static List<XML_GameData_CombatRateData> GetCombatRates()
	{
		XML_GameData data = GetGameData();
		if (data == null || data.status_combat.Count == 0)
		{
			return null;
		}
		return data.status_combat[0].combat_point;
	}

	private static string GetAttributeName(byte attrType)
	{
		return ((ATTRIBUTE_TYPE)attrType).ToString().ToLower();
	}

	/// <summary>
	/// Battle point of an item: its main stats with the level and enchant additions and its sub
	/// options, each weighted by status_combat.
	/// </summary>
	public static ulong GetItemBattlePoint(ItemData item)
	{
		List<XML_GameData_CombatRateData> rates = GetCombatRates();
		if (item == null || rates == null)
		{
			return 0;
		}
		long total = 0;
		string[] mainTypes = new string[] { item.main_StatType01, item.main_StatType02, item.main_StatType03 };
		int[] mainValues = new int[] { item.main_StatValue01, item.main_StatValue02, item.main_StatValue03 };
		for (int i = 0; i < mainTypes.Length; i++)
		{
			if (string.IsNullOrEmpty(mainTypes[i]))
			{
				continue;
			}
			long value = mainValues[i] + GetItemLevelUpStat_Add(item.itemLevel, mainValues[i]) + GetItemEnchantLvStat_Add(item.itemEnchat_Level, mainValues[i]);
			total += value * GetCombatRate(rates, mainTypes[i]);
		}
		byte[] subTypes = new byte[] { item.itemAttr_0, item.itemAttr_1, item.itemAttr_2, item.itemAttr_3, item.itemAttr_4 };
		int[] subValues = new int[] { item.itemAttrValue_0, item.itemAttrValue_1, item.itemAttrValue_2, item.itemAttrValue_3, item.itemAttrValue_4 };
		for (int i = 0; i < subTypes.Length; i++)
		{
			if (subTypes[i] != 0)
			{
				total += (long)subValues[i] * GetCombatRate(rates, GetAttributeName(subTypes[i]));
			}
		}
		return total <= 0 ? 0UL : (ulong)(total / 10000);
	}

	/// <summary>
	/// Battle point of a guardian: its four main stats weighted by status_combat.
	/// </summary>
	public static int GetGuardianDataBattlePoint(GuardianData data)
	{
		List<XML_GameData_CombatRateData> rates = GetCombatRates();
		if (data == null || rates == null)
		{
			return 0;
		}
		long total = (long)data.value_01 * GetCombatRate(rates, data.main_01)
			+ (long)data.value_02 * GetCombatRate(rates, data.main_02)
			+ (long)data.value_03 * GetCombatRate(rates, data.main_03)
			+ (long)data.value_04 * GetCombatRate(rates, data.main_04);
		return (int)(total / 10000);
	}

	/// <summary>
	/// Battle point of a player: every stat of its status that status_combat weights.
	/// </summary>
	public static ulong GetBattlePoint(PlayerData player)
	{
		List<XML_GameData_CombatRateData> rates = GetCombatRates();
		if (player == null || player.objectData == null || player.objectData.status == null || rates == null)
		{
			return 0;
		}
		long total = 0;
		for (int i = 0; i < rates.Count; i++)
		{
			PropertyInfo property = GetStatusProperty(rates[i].attr, string.Empty);
			if (property != null)
			{
				total += (long)(int)property.GetValue(player.objectData.status) * rates[i].combat_point;
			}
		}
		return total <= 0 ? 0UL : (ulong)(total / 10000);
	}

	/// <summary>Battle point of the local player.</summary>
	public static ulong GetPlayerBattlePoint()
	{
		if (ObjectManager.instance == null)
		{
			return 0;
		}
		return GetBattlePoint(ObjectManager.instance.playerData);
	}

	/// <summary>
	/// How far a guardian is through its level: its exp over the exp that the level of its grade
	/// needs, from 0 to 1.
	/// </summary>
	public static float GetGuardianExpRatio(GuardianData data)
	{
		XML_GameData gameData = GetGameData();
		if (data == null || gameData == null || gameData.guardian_levelup_info.Count == 0)
		{
			return 0f;
		}
		XML_GameData_guardian_levelup_infoData info = gameData.guardian_levelup_info[0].guardian_levelup_info.Find(s => s.grade == data.grade && s.level == data.level);
		if (info == null || info.exp <= 0)
		{
			return 0f;
		}
		return Mathf.Clamp01((float)data.exp / (float)info.exp);
	}

	#endregion
}
