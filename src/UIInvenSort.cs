/*
 * A popup that picks the sort order for the inventory's current tab. Choices are read from
 * PlayerPrefs, keyed by player name and tab number, when the popup awakes or is shown. The tab and
 * direction buttons only change fields. The list is actually sorted when the popup is disabled,
 * which also saves the choices and hands the list back to the inventory for a refresh. Every
 * comparator first puts items with inventory 0 ahead of the rest, then items for the player's own
 * class, and only then applies the chosen key with a fixed chain of tie-breakers.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInvenSort : MonoBehaviour
{
	/// <summary>
	/// Cast from _uiInven._tabStatusNum in OnEnable to decide which sort tabs to lock.
	/// </summary>
	private enum INVENTABINFO
	{
		WEAPON = 0,
		ARMOR = 1,
		ACCESSARY = 2,
		USING = 3,
		COSTUME = 4
	}

	/// <summary>
	/// Numbered like the cases of _CheckSortType and the tabArray indices. So the tabs locked in
	/// OnEnable for USING are BATTLEPOWER and ENCHANT, and for COSTUME they are LEVEL, ENCHANT and
	/// ITEMTYPE.
	/// </summary>
	private enum SORTTABINFO
	{
		BASE = 0,
		BATTLEPOWER = 1,
		LEVEL = 2,
		GRADE = 3,
		ENCHANT = 4,
		ITEMTYPE = 5
	}

	public UIInventory _uiInven;

	public UIButton uiButtonASC;

	public UIButton uiButtonDESC;

	public UISprite uiSprietAsc;

	public UISprite uiSprietDesc;

	/// <summary>
	/// When this is 1, each comparator compares the keys as a to b, so smaller values come first.
	/// Any other value compares b to a, so larger values come first.
	/// </summary>
	private int m_nAscendingType;

	/// <summary>
	/// Index into tabArray and the case that _CheckSortType picks.
	/// </summary>
	private int m_nSortType;

	/// <summary>
	/// Taken from _uiInven.CurrentItemList. OnDisable assigns it back after sorting.
	/// </summary>
	private List<ItemData> m_list;

	private INVENTABINFO currInvenTab;

	public TweenScale tweenScale;

	public UITabBase[] tabArray;

	public UISprite[] tabNonActiveSprs;

	private void Awake()
	{
		OptionLoad();
	}

	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(base.gameObject);
		OptionLoad();
		tweenScale.enabled = true;
		tweenScale.ResetToBeginning();
		// Assumes tabNonActiveSprs is at least as long as tabArray. Every tab is first reset to
		// clickable so that locks from a previously shown inventory tab don't carry over.
		for (int i = 0; i < tabArray.Length; i++)
		{
			tabArray[i].NonActive();
			tabArray[i].GetComponent<BoxCollider>().enabled = true;
			tabNonActiveSprs[i].gameObject.SetActive(false);
		}
		// Highlights the saved sort tab before the per-tab locks below, which may turn it off
		// again.
		tabArray[m_nSortType].Active();
		switch ((INVENTABINFO)_uiInven._tabStatusNum)
		{
		// The locked tabs get their collider turned off and the greyed overlay shown.
		case INVENTABINFO.USING:
			tabArray[1].NonActive();
			tabArray[1].GetComponent<BoxCollider>().enabled = false;
			tabArray[4].NonActive();
			tabArray[4].GetComponent<BoxCollider>().enabled = false;
			tabNonActiveSprs[1].gameObject.SetActive(true);
			tabNonActiveSprs[4].gameObject.SetActive(true);
			break;
		case INVENTABINFO.COSTUME:
			tabArray[2].NonActive();
			tabArray[2].GetComponent<BoxCollider>().enabled = false;
			tabArray[4].NonActive();
			tabArray[4].GetComponent<BoxCollider>().enabled = false;
			tabArray[5].NonActive();
			tabArray[5].GetComponent<BoxCollider>().enabled = false;
			tabNonActiveSprs[2].gameObject.SetActive(true);
			tabNonActiveSprs[4].gameObject.SetActive(true);
			tabNonActiveSprs[5].gameObject.SetActive(true);
			break;
		}
		m_list = _uiInven.CurrentItemList;
		// This only restores the direction sprites and m_nAscendingType. Nothing is sorted until
		// OnDisable.
		if (m_nAscendingType == 1)
		{
			OnClickDesc();
		}
		else
		{
			OnClickAsce();
		}
	}

	/// <summary>
	/// Unlike the other sorts, this first asks the inventory to re-check item categories and
	/// re-reads its list. After the shared prefix, the keys are iconeffect, grade, enchant level,
	/// item level, index, then BattlePoint.
	/// </summary>
	public void SortBaseTime()
	{
		_uiInven.CheckItemCategory();
		m_list = _uiInven.CurrentItemList;
		// Inventory values 0, 1 and 2 come out as 0, 2, 1: 0 always leads, then higher values come
		// first. With equal inventory, an item whose userclass equals the player's byClass leads,
		// and other classes go higher userclass first.
		m_list.Sort((ItemData a, ItemData b) => (b.inventory.CompareTo(a.inventory) != 0) ? ((a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory))) : ((b.userclass.CompareTo(a.userclass) != 0) ? ((ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass))) : ((m_nAscendingType != 1) ? ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : ((b.index.CompareTo(a.index) == 0) ? b.BattlePoint.CompareTo(a.BattlePoint) : b.index.CompareTo(a.index)))))) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : ((a.index.CompareTo(b.index) != 0) ? a.index.CompareTo(b.index) : a.BattlePoint.CompareTo(b.BattlePoint)))))))));
	}

	/// <summary>
	/// Key order after the shared prefix: BattlePoint, iconeffect, grade, enchant level, item
	/// level, index.
	/// </summary>
	public void SortItemBattlePoint()
	{
		m_list.Sort((ItemData a, ItemData b) => (b.inventory.CompareTo(a.inventory) != 0) ? ((a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory))) : ((b.userclass.CompareTo(a.userclass) != 0) ? ((ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass))) : ((m_nAscendingType != 1) ? ((b.BattlePoint.CompareTo(a.BattlePoint) != 0) ? b.BattlePoint.CompareTo(a.BattlePoint) : ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : b.index.CompareTo(a.index)))))) : ((a.BattlePoint.CompareTo(b.BattlePoint) != 0) ? a.BattlePoint.CompareTo(b.BattlePoint) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : a.index.CompareTo(b.index)))))))));
	}

	/// <summary>
	/// Key order after the shared prefix: item level, iconeffect, grade, enchant level, index,
	/// BattlePoint.
	/// </summary>
	public void SortItemLevel()
	{
		m_list.Sort((ItemData a, ItemData b) => (b.inventory.CompareTo(a.inventory) != 0) ? ((a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory))) : ((b.userclass.CompareTo(a.userclass) != 0) ? ((ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass))) : ((m_nAscendingType != 1) ? ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.index.CompareTo(a.index) != 0) ? b.index.CompareTo(a.index) : b.BattlePoint.CompareTo(a.BattlePoint)))))) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.index.CompareTo(b.index) != 0) ? a.index.CompareTo(b.index) : a.BattlePoint.CompareTo(b.BattlePoint)))))))));
	}

	/// <summary>
	/// Key order after the shared prefix: grade, iconeffect, enchant level, item level, index,
	/// BattlePoint.
	/// </summary>
	public void SortGrade()
	{
		m_list.Sort((ItemData a, ItemData b) => (b.inventory.CompareTo(a.inventory) != 0) ? ((a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory))) : ((b.userclass.CompareTo(a.userclass) != 0) ? ((ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass))) : ((m_nAscendingType != 1) ? ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : ((b.index.CompareTo(a.index) != 0) ? b.index.CompareTo(a.index) : b.BattlePoint.CompareTo(a.BattlePoint)))))) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : ((a.index.CompareTo(b.index) != 0) ? a.index.CompareTo(b.index) : a.BattlePoint.CompareTo(b.BattlePoint)))))))));
	}

	/// <summary>
	/// Key order after the shared prefix: enchant level, iconeffect, grade, item level, index,
	/// BattlePoint.
	/// </summary>
	public void SortItemEnchantLevel()
	{
		m_list.Sort((ItemData a, ItemData b) => (b.inventory.CompareTo(a.inventory) != 0) ? ((a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory))) : ((b.userclass.CompareTo(a.userclass) != 0) ? ((ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass))) : ((m_nAscendingType != 1) ? ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : ((b.index.CompareTo(a.index) != 0) ? b.index.CompareTo(a.index) : b.BattlePoint.CompareTo(a.BattlePoint)))))) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : ((a.index.CompareTo(b.index) != 0) ? a.index.CompareTo(b.index) : a.BattlePoint.CompareTo(b.BattlePoint)))))))));
	}

	/// <summary>
	/// After the shared prefix, the first key is the number that CommonUtil.ConvertItemSubType
	/// returns for sub_type, not the raw sub_type. Then come iconeffect, grade, enchant level, item
	/// level, index and BattlePoint.
	/// </summary>
	public void SortItemType()
	{
		m_list.Sort(delegate(ItemData a, ItemData b)
		{
			if (b.inventory.CompareTo(a.inventory) != 0)
			{
				return (a.inventory == 0) ? (-1) : ((b.inventory == 0) ? 1 : b.inventory.CompareTo(a.inventory));
			}
			if (b.userclass.CompareTo(a.userclass) != 0)
			{
				return (ObjectManager.instance.playerData.charType.byClass == a.userclass) ? (-1) : ((ObjectManager.instance.playerData.charType.byClass == b.userclass) ? 1 : b.userclass.CompareTo(a.userclass));
			}
			// Same chain in both branches; only the direction of each comparison flips.
			if (m_nAscendingType != 1)
			{
				int num = CommonUtil.ConvertItemSubType(a.sub_type);
				int num2 = CommonUtil.ConvertItemSubType(b.sub_type);
				return (num2.CompareTo(num) != 0) ? num2.CompareTo(num) : ((b.iconeffect.CompareTo(a.iconeffect) != 0) ? b.iconeffect.CompareTo(a.iconeffect) : ((b.grade.CompareTo(a.grade) != 0) ? b.grade.CompareTo(a.grade) : ((b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) != 0) ? b.itemEnchat_Level.CompareTo(a.itemEnchat_Level) : ((b.itemLevel.CompareTo(a.itemLevel) != 0) ? b.itemLevel.CompareTo(a.itemLevel) : ((b.index.CompareTo(a.index) == 0) ? b.BattlePoint.CompareTo(a.BattlePoint) : b.index.CompareTo(a.index))))));
			}
			int num3 = CommonUtil.ConvertItemSubType(a.sub_type);
			int num4 = CommonUtil.ConvertItemSubType(b.sub_type);
			return (num3.CompareTo(num4) != 0) ? num3.CompareTo(num4) : ((a.iconeffect.CompareTo(b.iconeffect) != 0) ? a.iconeffect.CompareTo(b.iconeffect) : ((a.grade.CompareTo(b.grade) != 0) ? a.grade.CompareTo(b.grade) : ((a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) != 0) ? a.itemEnchat_Level.CompareTo(b.itemEnchat_Level) : ((a.itemLevel.CompareTo(b.itemLevel) != 0) ? a.itemLevel.CompareTo(b.itemLevel) : ((a.index.CompareTo(b.index) == 0) ? a.BattlePoint.CompareTo(b.BattlePoint) : a.index.CompareTo(b.index))))));
		});
	}

	/// <summary>
	/// Sort types outside 0..5 leave the list in its current order. List.Sort is not stable, so
	/// items equal in every key may change places.
	/// </summary>
	public void _CheckSortType()
	{
		switch (m_nSortType)
		{
		case 0:
			SortBaseTime();
			break;
		case 1:
			SortItemBattlePoint();
			break;
		case 2:
			SortItemLevel();
			break;
		case 3:
			SortGrade();
			break;
		case 4:
			SortItemEnchantLevel();
			break;
		case 5:
			SortItemType();
			break;
		}
	}

	/// <summary>
	/// Sets only the flag and the sprites. The value 0 makes the comparators put larger keys first
	/// on the next close.
	/// </summary>
	public void OnClickAsce()
	{
		m_nAscendingType = 0;
		uiSprietAsc.gameObject.SetActive(true);
		uiSprietDesc.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets only the flag and the sprites. The value 1 makes the comparators put smaller keys first
	/// on the next close.
	/// </summary>
	public void OnClickDesc()
	{
		m_nAscendingType = 1;
		uiSprietAsc.gameObject.SetActive(false);
		uiSprietDesc.gameObject.SetActive(true);
	}

	/// <summary>
	/// The clicked object's name is the sort type number, and a name that is not a number makes
	/// int.Parse throw. The old tab and the new tab are both toggled so that exactly the chosen one
	/// changes state.
	/// </summary>
	public void ClickSortTab(GameObject goSelect)
	{
		int num = int.Parse(goSelect.name);
		Debug.Log("Tab == " + goSelect.name);
		if (m_nSortType != num)
		{
			tabArray[m_nSortType].Toggle();
			m_nSortType = num;
			tabArray[m_nSortType].Toggle();
		}
	}

	public void OnOpen()
	{
		base.gameObject.SetActive(true);
	}

	public void ClickClose()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closing runs the sort. The choices are saved under player name, key word and tab number, so
	/// a player named "A" on tab 3 writes "ASortType3". Then the list is sorted and handed back.
	/// </summary>
	private void OnDisable()
	{
		string szName = ObjectManager.instance.playerData.szName;
		PlayerPrefs.SetInt(szName + "AscendingType" + _uiInven._tabStatusNum, m_nAscendingType);
		PlayerPrefs.SetInt(szName + "SortType" + _uiInven._tabStatusNum, m_nSortType);
		// Sorting comes after the save and before the list is handed back, so the refresh shows
		// the new order.
		_CheckSortType();
		_uiInven.CurrentItemList = m_list;
		_uiInven.RefreshItemList();
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a key that was never saved, so a new player or tab starts
	/// on sort type 0 with larger keys first.
	/// </summary>
	public void OptionLoad()
	{
		string szName = ObjectManager.instance.playerData.szName;
		m_nAscendingType = PlayerPrefs.GetInt(szName + "AscendingType" + _uiInven._tabStatusNum);
		m_nSortType = PlayerPrefs.GetInt(szName + "SortType" + _uiInven._tabStatusNum);
		m_list = _uiInven.CurrentItemList;
	}
}
