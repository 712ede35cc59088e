/*
 * Runs the blacksmith enchant panel. The player picks an equipment item from an inventory grid,
 * then enchant scrolls for it, and can switch on save stones before sending an enchant request.
 * AddSourceItem copies the chosen item into the source slot, sets MODE_ENCHANT and switches the
 * grid to scrolls that match the item's type. AddResourceItem collects scrolls in temp_list_scroll
 * and reads the gold cost, success rate and scroll need from the game-data row for the next
 * enchant level. OnEnchant_Request trims scrolls and stones to exact counts, clears isRecv and
 * sends the request; EnchantOK sets isRecv again, shows the result and either resets the panel or
 * keeps the item for another try.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LantaRex;
using VelveVio;
using MiroZa;

public class UIBlackSmith_Enchant : MonoBehaviour
{
	public GameObject goResult;
	public GameObject goWindow;
	public GameObject goDesc;
	public GameObject goNextInfo;
	public Transform tr_src;
	public Transform tr_raw;
	public UIButton btn_RemoveSrc;
	public UIButton btn_RemoveRaws;
	public UILabel label_src_name;
	public UILabel label_enchant_rate;
	public UILabel label_scroll_count;
	public UILabel label_need_cost;
	/// <summary>
	/// Gold cost read from the table row for the next enchant level in AddResourceItem, and checked
	/// against the player's gold in OnEnchant_Request.
	/// </summary>
	private int nNeedCost;
	public UISprite spr_icon_check_maprh;
	public UILabel label_saveitem_count;
	public GameObject ResultIconSlot;
	public UIItemIcon ResultItemIcon;
	public UILabel label_result_name;
	public GameObject goParticle;
	public UISprite spr_result_status01;
	public UISprite spr_result_status02;
	public UISprite spr_result_status03;
	public UILabel label_result_state;
	public UILabel label_result_itemName;
	public UILabel label_before_EnchantLv;
	public UILabel label_current_EnchantLv;
	public UILabel[] label_stat_title;
	public UILabel[] label_stat_value;
	public UILabel[] label_next_value;
	public UILabel[] label_result_stat_title;
	public UILabel[] label_result_stat_value;
	public UILabel[] label_result_next_value;
	/// <summary>
	/// Save stones the next enchant level needs (cost_maphr), refreshed by UpdateSaveStone; zero or
	/// less makes OnCheckMaprh refuse the toggle.
	/// </summary>
	private int m_NeedSaveStoneCount;
	/// <summary>
	/// Sum of itemCount over every inventory stack with GENERAL maintype and sub_type "isc_maphr",
	/// recomputed on each UpdateSaveStone call.
	/// </summary>
	private int m_TotalSaveStoneCount;
	/// <summary>
	/// True while a source item is in the slot; ClickTab reads it to leave the scroll grid in place
	/// instead of rebuilding the source list.
	/// </summary>
	private bool m_IsEnchant;
	/// <summary>
	/// The copy of the chosen item placed under tr_src; the result popups write the new enchant
	/// level into its data.
	/// </summary>
	public UIBlackSmith_Item m_uiCloneSource;
	/// <summary>
	/// After AddSourceItem this holds the same component as m_uiCloneSource, not the grid entry
	/// that was clicked; null when no source is selected.
	/// </summary>
	private UIBlackSmith_Item _m_uiSource;
	/// <summary>
	/// Save-stone stacks sent with the request, each trimmed so their counts add up to
	/// m_NeedSaveStoneCount; filled by _AddSaveStone.
	/// </summary>
	private List<ItemData> list_maprh = new List<ItemData>();
	/// <summary>
	/// Scratch list of copies of every save-stone stack, rebuilt on each _AddSaveStone call before
	/// the trimmed selection is taken from it.
	/// </summary>
	private List<ItemData> _listTotalStone = new List<ItemData>();
	private UIBlackSmith_Item m_uiRawItem;
	public TweenScale resultTweenScale;
	public ParticleSystem leftIconParticle;
	public ParticleSystem rightIconParticle;
	private Coroutine currRoutine;
	public GameObject SuccessObj;
	public GameObject FailObj;
	/// <summary>
	/// Request gate: OnEnchant_Request does nothing while this is false. It is cleared just before
	/// sending and set again by EnchantOK and the reset paths.
	/// </summary>
	public bool isRecv;
	/// <summary>
	/// Set through OnCheckMaprh; when true, OnEnchant_Request builds list_maprh and refuses to send
	/// if the stones fall short.
	/// </summary>
	private bool IsUseMaprh;
	/// <summary>
	/// Every scroll stack added through AddResourceItem, in order of adding. Its first entry fixes
	/// which scroll kind later additions must match.
	/// </summary>
	private List<ItemData> temp_list_scroll = new List<ItemData>();
	/// <summary>
	/// Scroll stacks actually sent, built by _CheckScrollCount from temp_list_scroll so their
	/// counts add up exactly to m_nNeedScrollCount.
	/// </summary>
	private List<ItemData> list_scroll = new List<ItemData>();
	/// <summary>
	/// Number of entries in list_scroll, passed to the request together with the list.
	/// </summary>
	private int m_nScrollListCount;
	/// <summary>
	/// Scrolls the next enchant level needs (cost_scroll), zeroed whenever the scrolls or the
	/// source are released.
	/// </summary>
	private int m_nNeedScrollCount;
	public UIGrid itemListGrid;
	public GameObject goTabResource;
	/// <summary>
	/// Tab buttons. Each has child 0 shown when it is not selected and child 1 shown when it is;
	/// SetTabButton switches them.
	/// </summary>
	public GameObject[] goTabButton = new GameObject[3];
	/// <summary>
	/// Items currently shown in the grid, rebuilt from the player's inventory by the list builders
	/// and handed to the sort popup by ClickSort.
	/// </summary>
	private List<ItemData> itemdata_list = new List<ItemData>();
	/// <summary>
	/// Scroll grid entries, filled only by SetUIRawsitemList and SetUIRefreshList, so that
	/// RemoveResourceItem and EnchantOK can call Clear on each.
	/// </summary>
	private List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();
	/// <summary>
	/// Selected tab index, compared with the integer value of an item's maintype in
	/// SetUISourceitemList; it is parsed from the clicked tab's object name.
	/// </summary>
	private int _tabStatusNum;
	/// <summary>
	/// Static access to the panel. Awake assigns it, so it is null until this component has woken
	/// once.
	/// </summary>
	public static UIBlackSmith_Enchant instance
	{
		get
		{
			return UIBlackSmith_Enchant._instance;
		}
		set
		{
			UIBlackSmith_Enchant._instance = value;
		}
	}

	/// <summary>
	/// Registers the singleton, builds the result popup's item icon under ResultIconSlot, and hooks
	/// OnCloseResult to the result popup's DisableHandler so closing it runs the tutorial step.
	/// </summary>
	private void Awake()
	{
		UIBlackSmith_Enchant._instance = this;
		GameObject original = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
		// Setting transform.parent keeps the world transform, so InitTransform then resets the
		// local transform to fit inside the slot.
		gameObject.transform.parent = this.ResultIconSlot.transform;
		CommonUtil.InitTransform(gameObject.transform);
		this.ResultItemIcon = gameObject.GetComponent<UIItemIcon>();
		this.goResult.GetComponent<UIPopupBase>().DisableHandler += new UIPopupBase.DisableEvent(this.OnCloseResult);
	}

	public bool MODE_ENCHANT
	{
		get
		{
			return this.m_IsEnchant;
		}
		set
		{
			this.m_IsEnchant = value;
		}
	}

	public UIBlackSmith_Item m_uiSource
	{
		get
		{
			return this._m_uiSource;
		}
		set
		{
			this._m_uiSource = value;
		}
	}

	/// <summary>
	/// Puts the chosen item into the source slot and moves the panel into scroll-selection mode.
	/// </summary>
	public void AddSourceItem(UIBlackSmith_Item src_item)
	{
		this.m_uiSource = src_item;
		// The clicked grid entry is flagged and selected before it is copied, so the copy made by
		// AddChild starts with the same flags.
		this.m_uiSource.m_IsBaseItem = true;
		this.m_uiSource.SetSelect(true);
		GameObject gameObject = NGUITools.AddChild(this.tr_src.gameObject, this.m_uiSource.gameObject);
		UIBlackSmith_Item component = gameObject.GetComponent<UIBlackSmith_Item>();
		component.SetItem(this.m_uiSource.data, false);
		this.MODE_ENCHANT = true;
		this.m_uiCloneSource = component;
		// From here on both fields point at the copy under tr_src; later stat, result and request
		// code reads the copy's data.
		this.m_uiSource = this.m_uiCloneSource;
		this.btn_RemoveSrc.gameObject.SetActive(true);
		this.label_src_name.text = component.data.item_name;
		// The save-stone count depends on the source's next enchant level, so it is refreshed now;
		// the grid then switches to scrolls for this item type.
		this.UpdateSaveStone();
		this.SetUIRawsitemList();
	}

	/// <summary>
	/// Adds a scroll stack. Only the latest one is shown in the slot, but every stack is kept in
	/// temp_list_scroll and counted toward the requirement. Expects a source item to be selected.
	/// </summary>
	public void AddResourceItem(UIBlackSmith_Item bs_item)
	{
		// Once one scroll is held, a different scroll kind is rejected. _IsSameScrollType shows a
		// warning for a mismatch and returns false for unknown kinds.
		if (this.temp_list_scroll.Count > 0 && !this._IsSameScrollType(bs_item.data))
		{
			return;
		}
		// Only one scroll icon lives under tr_raw. DestroyImmediate removes the previous one
		// before the new copy is added.
		if (this.tr_raw.childCount > 0)
		{
			GameObject gameObject = this.tr_raw.GetChild(0).gameObject;
			if (gameObject)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}
		bs_item.SetSelect(true);
		GameObject gameObject2 = NGUITools.AddChild(this.tr_raw.gameObject, bs_item.gameObject);
		UIBlackSmith_Item component = gameObject2.GetComponent<UIBlackSmith_Item>();
		component.SetItem(bs_item.data, false);
		component.SetRawsItem();
		ItemData itemData = bs_item.data;
		this.m_uiRawItem = bs_item;
		this.btn_RemoveRaws.gameObject.SetActive(true);
		this.label_scroll_count.text = bs_item.data.item_name + string.Empty;
		this.temp_list_scroll.Add(itemData);
		XML_GameData_Table xml_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		// Table rows are keyed by the level being enchanted to. An item at level 4 looks up the
		// row with enchant_level 5.
		int src_enchant_level = this.m_uiSource.data.itemEnchat_Level + 1;
		XML_GameData_item_enchant_infoData xml_GameData_item_enchant_infoData = xml_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info.Find((XML_GameData_item_enchant_infoData s) => s.enchant_level == src_enchant_level);
		// With no row for the next level, the scroll stays added and shown, but cost, rate, need
		// and stat labels are left as they were.
		if (xml_GameData_item_enchant_infoData == null)
		{
			return;
		}
		this.nNeedCost = xml_GameData_item_enchant_infoData.cost_gold;
		this.label_need_cost.text = CommonUtil.ConvertValueStringFormat(this.nNeedCost, STRINGFORMATTYPE.NUMBERING);
		float num = xml_GameData_item_enchant_infoData.enchant_prob / 10000;
		this.label_enchant_rate.text = num.ToString() + " % ";
		this.m_nNeedScrollCount = xml_GameData_item_enchant_infoData.cost_scroll;
		// Sums every added stack. For example, stacks of 2 and 5 against a cost_scroll of 3 give
		// "2 + 5 = 7 / 3", which is drawn green because 7 >= 3.
		int num2 = 0;
		for (int i = 0; i < this.temp_list_scroll.Count; i++)
		{
			num2 += this.temp_list_scroll[i].itemCount;
		}
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(bs_item.data.item_name);
		stringBuilder.Append(" ");
		stringBuilder.Append(num2);
		stringBuilder.Append(" / ");
		stringBuilder.Append(this.m_nNeedScrollCount);
		if (num2 >= this.m_nNeedScrollCount)
		{
			// Bracketed hex codes are NGUI colour tags: the text turns green when the total meets
			// the need and red when it falls short, and "[-]" ends the colour.
			stringBuilder.Insert(0, "[00FF00FF]");
			stringBuilder.Append("[-]");
		}
		else
		{
			stringBuilder.Insert(0, "[FF0005FF]");
			stringBuilder.Append("[-]");
		}
		this.label_scroll_count.text = stringBuilder.ToString();
		this.goNextInfo.SetActive(true);
		this._UIUpdateItemStat();
		this.UpdateSaveStone();
		this.goDesc.SetActive(false);
	}

	/// <summary>
	/// Empties all three result-popup stat rows and hides their next-value labels; UIResultItemStat
	/// then shows only the rows whose base stat is positive.
	/// </summary>
	private void _InitUILabelResultClear()
	{
		this.label_result_stat_title[0].text = string.Empty;
		this.label_result_stat_title[1].text = string.Empty;
		this.label_result_stat_title[2].text = string.Empty;
		this.label_result_stat_value[0].text = string.Empty;
		this.label_result_stat_value[1].text = string.Empty;
		this.label_result_stat_value[2].text = string.Empty;
		this.label_result_next_value[0].text = string.Empty;
		this.label_result_next_value[1].text = string.Empty;
		this.label_result_next_value[2].text = string.Empty;
		this.label_result_next_value[0].gameObject.SetActive(false);
		this.label_result_next_value[1].gameObject.SetActive(false);
		this.label_result_next_value[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// Empties the three panel stat rows and hides their next-value labels; used before a redraw
	/// and when the scrolls are removed.
	/// </summary>
	private void _InitUILabelClear()
	{
		this.label_stat_title[0].text = string.Empty;
		this.label_stat_title[1].text = string.Empty;
		this.label_stat_title[2].text = string.Empty;
		this.label_stat_value[0].text = string.Empty;
		this.label_stat_value[1].text = string.Empty;
		this.label_stat_value[2].text = string.Empty;
		this.label_next_value[0].text = string.Empty;
		this.label_next_value[1].text = string.Empty;
		this.label_next_value[2].text = string.Empty;
		this.label_next_value[0].gameObject.SetActive(false);
		this.label_next_value[1].gameObject.SetActive(false);
		this.label_next_value[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills up to three stat rows for the source item. Each value is base + level-up bonus +
	/// enchant bonus, and only stats with a positive base are written.
	/// </summary>
	private void _UIUpdateItemStat()
	{
		this._InitUILabelClear();
		ItemData data = this.m_uiSource.data;
		for (int i = 0; i < this.label_stat_title.Length; i++)
		{
			this.label_stat_title[i].text = string.Empty;
		}
		if (data.main_StatValue01 > 0)
		{
			// Current value uses the item's present enchant level for the enchant bonus.
			int num = this.m_uiSource.data.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(this.m_uiSource.data.itemEnchat_Level, this.m_uiSource.data.main_StatValue01);
			this.label_stat_value[0].text = CommonUtil.ConvertValueStringFormat(num, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType01)));
		}
		if (data.main_StatValue02 > 0)
		{
			int num2 = this.m_uiSource.data.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(this.m_uiSource.data.itemEnchat_Level, this.m_uiSource.data.main_StatValue02);
			this.label_stat_value[1].text = CommonUtil.ConvertValueStringFormat(num2, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType02)));
		}
		if (data.main_StatValue03 > 0)
		{
			int num3 = this.m_uiSource.data.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(this.m_uiSource.data.itemEnchat_Level, this.m_uiSource.data.main_StatValue03);
			this.label_stat_value[2].text = CommonUtil.ConvertValueStringFormat(num3, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType03)));
		}
		// Enchant level used for the preview, capped at 30: level 12 previews 13, while levels 29
		// and 30 both preview 30.
		int num4 = data.itemEnchat_Level + 1;
		if (num4 >= 30)
		{
			num4 = 30;
		}
		if (data.main_StatValue01 > 0)
		{
			this.label_stat_title[0].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType01));
			this.label_next_value[0].gameObject.SetActive(true);
			int num5 = data.main_StatValue01;
			int num6 = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue01);
			int num7 = CommonUtil.GetItemEnchantLvStat_Add(num4, data.main_StatValue01);
			STRINGFORMATTYPE attributeTextFormatType = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType01));
			// Shown as "total(base + bonus)". For example, a base of 100 with a level-up add of 10
			// and an enchant add of 15 shows "125(100 + 25)", each number formatted for the stat
			// type.
			this.label_next_value[0].text = CommonUtil.ConvertValueStringFormat(num5 + num6 + num7, attributeTextFormatType) + "(" + CommonUtil.ConvertValueStringFormat(num5, attributeTextFormatType) + " + " + CommonUtil.ConvertValueStringFormat(num6 + num7, attributeTextFormatType) + ")";
		}
		if (data.main_StatValue02 > 0)
		{
			this.label_stat_title[1].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType02));
			this.label_next_value[1].gameObject.SetActive(true);
			int num8 = data.main_StatValue02;
			int num9 = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue02);
			int num10 = CommonUtil.GetItemEnchantLvStat_Add(num4, data.main_StatValue02);
			STRINGFORMATTYPE attributeTextFormatType2 = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType02));
			this.label_next_value[1].text = CommonUtil.ConvertValueStringFormat(num8 + num9 + num10, attributeTextFormatType2) + "(" + CommonUtil.ConvertValueStringFormat(num8, attributeTextFormatType2) + " + " + CommonUtil.ConvertValueStringFormat(num9 + num10, attributeTextFormatType2) + ")";
		}
		if (data.main_StatValue03 > 0)
		{
			this.label_stat_title[2].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType03));
			this.label_next_value[2].gameObject.SetActive(true);
			int num11 = data.main_StatValue03;
			int num12 = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue03);
			int num13 = CommonUtil.GetItemEnchantLvStat_Add(num4, data.main_StatValue03);
			STRINGFORMATTYPE attributeTextFormatType3 = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(data.main_StatType03));
			this.label_next_value[2].text = CommonUtil.ConvertValueStringFormat(num11 + num12 + num13, attributeTextFormatType3) + "(" + CommonUtil.ConvertValueStringFormat(num11, attributeTextFormatType3) + " + " + CommonUtil.ConvertValueStringFormat(num12 + num13, attributeTextFormatType3) + ")";
		}
	}

	/// <summary>
	/// Fills the result popup: the left column is computed with beforeEnchantLv and the right
	/// column with nNextEnchantLv. Both share the item's base value and level-up bonus, so only the
	/// enchant bonus differs between them.
	/// </summary>
	private void UIResultItemStat(int beforeEnchantLv, int nNextEnchantLv)
	{
		this._InitUILabelResultClear();
		// Reads m_uiSource, which must still be set; the result popups call this before EnchantOK
		// may release the source.
		ItemData data = this.m_uiSource.data;
		this.label_result_name.text = data.item_name;
		this.ResultItemIcon.SetItemData(data);
		if (data.main_StatValue01 > 0)
		{
			int num = this.m_uiSource.data.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(beforeEnchantLv, this.m_uiSource.data.main_StatValue01);
			this.label_result_stat_value[0].text = CommonUtil.ConvertValueStringFormat(num, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType01)));
		}
		if (data.main_StatValue02 > 0)
		{
			int num2 = this.m_uiSource.data.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(beforeEnchantLv, this.m_uiSource.data.main_StatValue02);
			this.label_result_stat_value[1].text = CommonUtil.ConvertValueStringFormat(num2, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType02)));
		}
		if (data.main_StatValue03 > 0)
		{
			int num3 = this.m_uiSource.data.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(beforeEnchantLv, this.m_uiSource.data.main_StatValue03);
			this.label_result_stat_value[2].text = CommonUtil.ConvertValueStringFormat(num3, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType03)));
		}
		if (data.main_StatValue01 > 0)
		{
			this.label_result_stat_title[0].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType01));
			this.label_result_next_value[0].gameObject.SetActive(true);
			int num4 = this.m_uiSource.data.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(nNextEnchantLv, this.m_uiSource.data.main_StatValue01);
			this.label_result_next_value[0].text = CommonUtil.ConvertValueStringFormat(num4, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType01)));
		}
		if (data.main_StatValue02 > 0)
		{
			this.label_result_stat_title[1].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType02));
			this.label_result_next_value[1].gameObject.SetActive(true);
			int num5 = this.m_uiSource.data.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(nNextEnchantLv, this.m_uiSource.data.main_StatValue02);
			this.label_result_next_value[1].text = CommonUtil.ConvertValueStringFormat(num5, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType02)));
		}
		if (data.main_StatValue03 > 0)
		{
			this.label_result_stat_title[2].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(data.main_StatType03));
			this.label_result_next_value[2].gameObject.SetActive(true);
			int num6 = this.m_uiSource.data.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add(this.m_uiSource.data.itemLevel, this.m_uiSource.data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(nNextEnchantLv, this.m_uiSource.data.main_StatValue03);
			this.label_result_next_value[2].text = CommonUtil.ConvertValueStringFormat(num6, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.m_uiSource.data.main_StatType03)));
		}
	}

	/// <summary>
	/// Clears the source slot and everything that depends on it, then shows the source-item grid
	/// for the current tab again.
	/// </summary>
	public void Release_SrcItem()
	{
		if (this.tr_src.childCount > 0)
		{
			GameObject gameObject = this.tr_src.GetChild(0).gameObject;
			if (gameObject)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}
		this.btn_RemoveSrc.gameObject.SetActive(false);
		// Scrolls depend on the source item's type, so they are released first.
		this.Release_RawItem();
		this.MODE_ENCHANT = false;
		this.label_src_name.text = "메인";
		this.label_enchant_rate.text = string.Empty;
		this.m_nNeedScrollCount = 0;
		// Nulling the source makes UpdateSaveStone return early until a new source is added.
		this.m_uiSource = null;
		this.goNextInfo.SetActive(false);
		this.goDesc.SetActive(true);
		// Rebuilds the grid as the equipment list for _tabStatusNum, and isRecv is set so a new
		// request is possible.
		this.SetUISourceitemList();
		this.isRecv = true;
	}

	/// <summary>
	/// Drops all selected scrolls and save stones and resets the scroll labels; the source item
	/// stays in place.
	/// </summary>
	public void RemoveResourceItem()
	{
		for (int i = 0; i < this.uiitemlist_raw.Count; i++)
		{
			this.uiitemlist_raw[i].Clear();
		}
		if (this.tr_raw.childCount > 0)
		{
			GameObject gameObject = this.tr_raw.GetChild(0).gameObject;
			if (gameObject)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}
		this.btn_RemoveRaws.gameObject.SetActive(false);
		this._InitUILabelClear();
		this.label_enchant_rate.text = string.Empty;
		this.m_uiRawItem = null;
		// All three lists are cleared, so the next request starts from an empty selection.
		this.temp_list_scroll.Clear();
		this.list_scroll.Clear();
		this.list_maprh.Clear();
		this.m_nNeedScrollCount = 0;
		this.label_scroll_count.text = "강화주문서";
		this.goNextInfo.gameObject.SetActive(false);
		this.goDesc.SetActive(true);
	}

	/// <summary>
	/// Same as RemoveResourceItem but also sets isRecv, used where the panel is ready for a new
	/// request.
	/// </summary>
	public void Release_RawItem()
	{
		this.RemoveResourceItem();
		this.isRecv = true;
	}

	/// <summary>
	/// Shows the result popup in success style with an upward arrow and green level, and writes the
	/// new level into the copied source's data before redrawing it.
	/// </summary>
	public void OpenResult_Success(string strText, byte beforeLv, byte current_EnchantLv)
	{
		this.goResult.SetActive(true);
		this.goParticle.SetActive(true);
		this.SuccessObj.SetActive(true);
		this.FailObj.SetActive(false);
		this.m_uiCloneSource.data.itemEnchat_Level = current_EnchantLv;
		this.m_uiCloneSource.RefresUIInfo();
		this.label_result_state.text = strText;
		this.label_before_EnchantLv.text = beforeLv.ToString();
		this.label_current_EnchantLv.color = new Color32(0, byte.MaxValue, 0, byte.MaxValue);
		this.label_current_EnchantLv.text = current_EnchantLv.ToString();
		this.spr_result_status01.spriteName = "icon_arrow_up";
		this.spr_result_status02.spriteName = "icon_arrow_up";
		this.spr_result_status03.spriteName = "icon_arrow_up";
		this.UIResultItemStat((int)beforeLv, (int)current_EnchantLv);
	}

	/// <summary>
	/// Same as the success popup but with failure objects, downward arrows, red level text and no
	/// particles; current_EnchantLv may be below or equal to beforeLv.
	/// </summary>
	public void OpenResult_Fail(string strText, byte beforeLv, byte current_EnchantLv)
	{
		this.goResult.SetActive(true);
		this.goParticle.SetActive(false);
		this.SuccessObj.SetActive(false);
		this.FailObj.SetActive(true);
		this.m_uiCloneSource.data.itemEnchat_Level = current_EnchantLv;
		this.m_uiCloneSource.RefresUIInfo();
		this.label_result_state.text = strText;
		this.label_result_itemName.text = this.m_uiSource.data.item_name;
		this.label_before_EnchantLv.text = beforeLv.ToString();
		this.label_current_EnchantLv.color = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);
		this.label_current_EnchantLv.text = current_EnchantLv.ToString();
		this.spr_result_status01.spriteName = "icon_arrow_down";
		this.spr_result_status02.spriteName = "icon_arrow_down";
		this.spr_result_status03.spriteName = "icon_arrow_down";
		this.UIResultItemStat((int)beforeLv, (int)current_EnchantLv);
	}

	/// <summary>
	/// Handles the server's enchant response. A higher enchantLevel than before counts as success,
	/// and any equal or lower level counts as failure.
	/// </summary>
	public void EnchantOK(byte before, byte enchantLevel)
	{
		// Set first so the player can send again whatever path follows.
		this.isRecv = true;
		this.leftIconParticle.gameObject.SetActive(false);
		this.rightIconParticle.gameObject.SetActive(false);
		this.resultTweenScale.enabled = true;
		this.resultTweenScale.ResetToBeginning();
		if (before < enchantLevel)
		{
			this.OpenResult_Success("강화성공", before, enchantLevel);
			this.m_uiSource.data.itemEnchat_Level = enchantLevel;
		}
		else
		{
			this.OpenResult_Fail("강화실패", before, enchantLevel);
		}
		// Applied on both outcomes so later checks and the table lookup for the next level use the
		// level the server returned.
		this.m_uiSource.data.itemEnchat_Level = enchantLevel;
		this.m_nNeedScrollCount = 0;
		for (int i = 0; i < this.uiitemlist_raw.Count; i++)
		{
			this.uiitemlist_raw[i].Clear();
		}
		// Once the item reaches the maximum for its grade it cannot be enchanted again, so the
		// whole source is released; otherwise only the scrolls are dropped and the scroll grid is
		// rebuilt for another try.
		if (this.m_uiSource.data.itemEnchat_Level >= CommonUtil.GetItemEnchant_Max(this.m_uiSource.data.grade))
		{
			this.Release_SrcItem();
		}
		else
		{
			this.Release_RawItem();
			this.SetUIRawsitemList();
		}
		// After Release_SrcItem the source is null and this returns at once; otherwise it
		// refreshes the stone need for the new next level.
		this.UpdateSaveStone();
	}

	/// <summary>
	/// Recounts owned save stones and reads the need for the next enchant level, then writes "owned
	/// / need" in green or red. It returns early and leaves the previous label and need when there
	/// is no source, no data or no table row.
	/// </summary>
	private void UpdateSaveStone()
	{
		if (this.m_uiSource == null)
		{
			return;
		}
		if (this.m_uiSource.data == null)
		{
			return;
		}
		this.m_TotalSaveStoneCount = 0;
		// Stones can sit in several inventory stacks; all of them are added together.
		foreach (KeyValuePair<long, ItemData> current in ObjectManager.instance.playerData.itemList)
		{
			if (current.Value.maintype == INVEN_TAB_TYPE.GENERAL && current.Value.sub_type == "isc_maphr")
			{
				this.m_TotalSaveStoneCount += current.Value.itemCount;
			}
		}
		int nNextEnchantLv = this.m_uiSource.data.itemEnchat_Level + 1;
		XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		XML_GameData_item_enchant_infoData xML_GameData_item_enchant_infoData = gameDataTable.tabledata[0].item_enchant_info[0].item_enchant_info.Find((XML_GameData_item_enchant_infoData s) => s.enchant_level == nNextEnchantLv);
		if (xML_GameData_item_enchant_infoData == null)
		{
			return;
		}
		this.m_NeedSaveStoneCount = xML_GameData_item_enchant_infoData.cost_maphr;
		// The label's parent is shown here, so the stone row appears only once a table row for the
		// next level exists.
		this.label_saveitem_count.transform.parent.gameObject.SetActive(true);
		if (this.m_TotalSaveStoneCount >= this.m_NeedSaveStoneCount)
		{
			this.label_saveitem_count.text = string.Concat(new object[]
			{
				"[00FF00FF]",
				this.m_TotalSaveStoneCount,
				" / ",
				this.m_NeedSaveStoneCount,
				"[-]"
			});
		}
		else
		{
			this.label_saveitem_count.text = string.Concat(new object[]
			{
				"[FF0005FF]",
				this.m_TotalSaveStoneCount,
				" / ",
				this.m_NeedSaveStoneCount,
				"[-]"
			});
		}
	}

	/// <summary>
	/// Switches save-stone use on or off. Switching on is refused when no stones are needed or too
	/// few are owned, and switching off always works.
	/// </summary>
	public void OnCheckMaprh()
	{
		if (this.m_NeedSaveStoneCount <= 0)
		{
			CommonUtil.OpenWarningMsg(20038, false);
			return;
		}
		if (!this.IsUseMaprh)
		{
			if (this.m_TotalSaveStoneCount < this.m_NeedSaveStoneCount)
			{
				CommonUtil.OpenWarningMsg(6001, false);
				return;
			}
			this.spr_icon_check_maprh.gameObject.SetActive(true);
			this.IsUseMaprh = true;
		}
		else
		{
			this.spr_icon_check_maprh.gameObject.SetActive(false);
			this.IsUseMaprh = false;
		}
		this.UpdateSaveStone();
	}

	/// <summary>
	/// Builds list_maprh with stones taken from inventory stacks in iteration order until the need
	/// is met, trimming the last stack. If the owned total falls short it warns and leaves
	/// list_maprh as it was.
	/// </summary>
	private void _AddSaveStone()
	{
		if (this.m_TotalSaveStoneCount < this.m_NeedSaveStoneCount)
		{
			CommonUtil.OpenWarningMsg(6001, false);
			return;
		}
		this._listTotalStone.Clear();
		// Works on copies so that trimming itemCount below does not touch the inventory's own
		// ItemData.
		foreach (KeyValuePair<long, ItemData> current in ObjectManager.instance.playerData.itemList)
		{
			if (current.Value.maintype == INVEN_TAB_TYPE.GENERAL && current.Value.sub_type == "isc_maphr")
			{
				ItemData itemData = new ItemData();
				itemData.CopyData(current.Value);
				this._listTotalStone.Add(itemData);
			}
		}
		int num = 0;
		this.list_maprh.Clear();
		// For example, with a need of 5 and stacks of 3 and 4: the first is taken whole (running
		// total 3), and the second is cut to 5 - 3 = 2 before the loop stops. A need of 0 takes
		// nothing.
		for (int i = 0; i < this._listTotalStone.Count; i++)
		{
			if (num < this.m_NeedSaveStoneCount)
			{
				ItemData itemData2 = new ItemData();
				itemData2.CopyData(this._listTotalStone[i]);
				if (num + this._listTotalStone[i].itemCount >= this.m_NeedSaveStoneCount)
				{
					int itemCount = this.m_NeedSaveStoneCount - num;
					itemData2.itemCount = itemCount;
					this.list_maprh.Add(itemData2);
					break;
				}
				num += this._listTotalStone[i].itemCount;
				this.list_maprh.Add(itemData2);
			}
		}
	}

	/// <summary>
	/// Checks that a new scroll is the same kind as the first held scroll, normal or bless, for the
	/// source's equipment type. Returns false with a warning on a mismatch, and false without a
	/// warning when the first scroll or the source type matches no case. It requires
	/// temp_list_scroll to be non-empty.
	/// </summary>
	private bool _IsSameScrollType(ItemData data)
	{
		bool result = false;
		switch (this.m_uiSource.data.maintype)
		{
		case INVEN_TAB_TYPE.WEAPON:
			if (this.temp_list_scroll[0].sub_type == "isc_weapon_enchant_scroll")
			{
				if (data.sub_type == "isc_weapon_enchant_scroll")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			else if (this.temp_list_scroll[0].sub_type == "isc_weapon_enchant_scroll_bless")
			{
				if (data.sub_type == "isc_weapon_enchant_scroll_bless")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			break;
		case INVEN_TAB_TYPE.ARMOR:
			if (this.temp_list_scroll[0].sub_type == "isc_armor_enchant_scroll")
			{
				if (data.sub_type == "isc_armor_enchant_scroll")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			else if (this.temp_list_scroll[0].sub_type == "isc_armor_enchant_scroll_bless")
			{
				if (data.sub_type == "isc_armor_enchant_scroll_bless")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			break;
		case INVEN_TAB_TYPE.ACCESSORY:
			if (this.temp_list_scroll[0].sub_type == "isc_accessory_enchant_scroll")
			{
				if (data.sub_type == "isc_accessory_enchant_scroll")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			else if (this.temp_list_scroll[0].sub_type == "isc_accessory_enchant_scroll_bless")
			{
				if (data.sub_type == "isc_accessory_enchant_scroll_bless")
				{
					result = true;
				}
				else
				{
					CommonUtil.OpenWarningMsg(6003, false);
					result = false;
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Picks scroll stacks whose counts add up exactly to m_nNeedScrollCount and puts them in
	/// list_scroll. It warns and returns false when nothing is held or the total is short.
	/// </summary>
	private bool _CheckScrollCount()
	{
		int num = 0;
		if (this.temp_list_scroll.Count <= 0)
		{
			CommonUtil.OpenWarningMsg(6004, false);
			return false;
		}
		this.list_scroll.Clear();
		for (int i = 0; i < this.temp_list_scroll.Count; i++)
		{
			num += this.temp_list_scroll[i].itemCount;
		}
		// Ascending order means the smallest stack is tried first, and smaller stacks are used up
		// before larger ones.
		this.temp_list_scroll.Sort((ItemData A, ItemData B) => A.itemCount.CompareTo(B.itemCount));
		if (num >= this.m_nNeedScrollCount)
		{
			if (this.m_nNeedScrollCount <= this.temp_list_scroll[0].itemCount)
			{
				// A copy is sent, so the shared ItemData held in temp_list_scroll keeps its count.
				ItemData scrollCopy = new ItemData();
				scrollCopy.CopyData(this.temp_list_scroll[0]);
				scrollCopy.itemCount = this.m_nNeedScrollCount;
				this.list_scroll.Add(scrollCopy);
			}
			else
			{
				// Several stacks are needed. For example, with stacks of 2, 3 and 5 and a need of
				// 4: 2 is taken (total 2), then 3 (total 5 >= 4). The last copy is then cut by 5 -
				// 4 = 1, so it sends 2 and 2.
				int j = 0;
				int num2 = 0;
				while (true)
				{
					ItemData stackCopy = new ItemData();
					stackCopy.CopyData(this.temp_list_scroll[j]);
					this.list_scroll.Add(stackCopy);
					num2 = 0;
					for (int k = 0; k < this.list_scroll.Count; k++)
					{
						num2 += this.list_scroll[k].itemCount;
					}
					if (num2 >= this.m_nNeedScrollCount)
					{
						break;
					}
					j++;
				}
				this.list_scroll[j].itemCount = this.list_scroll[j].itemCount - (num2 - this.m_nNeedScrollCount);
			}
		}
		else
		{
			CommonUtil.OpenWarningMsg(6004, false);
			return false;
		}
		// Count sent next to the list in the request.
		this.m_nScrollListCount = this.list_scroll.Count;
		return true;
	}

	/// <summary>
	/// Checks, in order, the pending-request gate, the scroll counts, the gold and the save stones,
	/// then starts the direction and sound and sends the request. Any failed check returns before
	/// isRecv is cleared.
	/// </summary>
	public void OnEnchant_Request()
	{
		if (!this.isRecv)
		{
			return;
		}
		if (!this._CheckScrollCount())
		{
			return;
		}
		if (ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD) < (ulong)((long)this.nNeedCost))
		{
			CommonUtil.OpenWarningMsg(5004, false);
			return;
		}
		// Every bless scroll kind sends 20 and any other scroll sends 19; the value is decided
		// from the first held scroll, which after sorting is the smallest stack.
		byte enchant_option = 0;
		if (this.temp_list_scroll[0].sub_type == "isc_weapon_enchant_scroll_bless")
		{
			enchant_option = 20;
		}
		else if (this.temp_list_scroll[0].sub_type == "isc_armor_enchant_scroll_bless")
		{
			enchant_option = 20;
		}
		else if (this.temp_list_scroll[0].sub_type == "isc_accessory_enchant_scroll_bless")
		{
			enchant_option = 20;
		}
		else
		{
			enchant_option = 19;
		}
		if (this.IsUseMaprh)
		{
			// _AddSaveStone builds the stone list. The repeated comparison stops the request when
			// the stones fall short.
			this._AddSaveStone();
			if (this.m_TotalSaveStoneCount < this.m_NeedSaveStoneCount)
			{
				return;
			}
		}
		UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.ENCHANT);
		UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_01");
		// Cleared before sending so further presses are ignored until EnchantOK sets it again.
		this.isRecv = false;
		Debug.Log("강화!");
		if (UIBlackSmith.instance != null)
		{
			UIBlackSmith.instance.isPlayDirection = true;
		}
		Network_Send.Instance.C2G_Item_Enchant_Request(enchant_option, this.m_uiSource.data, this.list_maprh, this.list_scroll, this.m_nScrollListCount);
	}

	/// <summary>
	/// Hooked to the result popup's DisableHandler in Awake; advances a running tutorial, if there
	/// is one, and hides the popup.
	/// </summary>
	public void OnCloseResult()
	{
		if (UITutorialBase.instance != null)
		{
			UITutorialBase.instance.NextCall();
		}
		this.goResult.SetActive(false);
	}

	/// <summary>
	/// Shows the panel in its starting state: result hidden, no source, source grid for the current
	/// tab, particles off and requests allowed.
	/// </summary>
	public void Open()
	{
		base.gameObject.SetActive(true);
		if (this.goResult.activeSelf)
		{
			this.goResult.SetActive(false);
		}
		this.goWindow.SetActive(true);
		this.goDesc.SetActive(true);
		this.goNextInfo.SetActive(false);
		this.Release_SrcItem();
		this.SetUISourceitemList();
		this.leftIconParticle.gameObject.SetActive(false);
		this.rightIconParticle.gameObject.SetActive(false);
		this.isRecv = true;
	}

	/// <summary>
	/// Turns off the icon particles before hiding the panel so they are not still active when it is
	/// shown again.
	/// </summary>
	public void OnClose()
	{
		this.leftIconParticle.gameObject.SetActive(false);
		this.rightIconParticle.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the grid with equipment from the inventory that matches the selected tab. GENERAL
	/// and COSTUME items, belt-slot items and items already at their enchant maximum are left out.
	/// </summary>
	public void SetUISourceitemList()
	{
		this.SetResourceTab(false);
		this.Clear_InvenItems();
		this.itemdata_list.Clear();
		this.itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList<ItemData>();
		// Walks backwards so RemoveAt does not shift the entries still to be checked.
		for (int i = this.itemdata_list.Count - 1; i >= 0; i--)
		{
			if ((int)this.itemdata_list[i].maintype != this._tabStatusNum)
			{
				this.itemdata_list.RemoveAt(i);
			}
			else if (this.itemdata_list[i].maintype == INVEN_TAB_TYPE.GENERAL)
			{
				this.itemdata_list.RemoveAt(i);
			}
			else if (this.itemdata_list[i].maintype == INVEN_TAB_TYPE.COSTUME)
			{
				this.itemdata_list.RemoveAt(i);
			}
			else if (this.itemdata_list[i].slotType == ITEM_EQUIP_SLOT.BELT)
			{
				this.itemdata_list.RemoveAt(i);
			}
			else if (this.itemdata_list[i].itemEnchat_Level >= this.itemdata_list[i].itemEnchantMax)
			{
				this.itemdata_list.RemoveAt(i);
			}
		}
		CommonUtil.ItemListSort(this.itemdata_list, 0);
		GameObject gameObject = null;
		if (gameObject == null)
		{
			gameObject = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
		}
		for (int j = 0; j < this.itemdata_list.Count; j++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity);
			// Setting the parent keeps world values, so the local position, rotation and scale are
			// reset to fit the grid.
			gameObject.transform.parent = this.itemListGrid.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			UIBlackSmith_Item component = gameObject.GetComponent<UIBlackSmith_Item>();
			component.SetItem(this.itemdata_list[j], false);
		}
		// Lays out the new children, then moves the enclosing scroll view back to its start.
		this.itemListGrid.Reposition();
		this.itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Rebuilds the grid with the GENERAL items that can enchant the source: normal or bless
	/// scrolls for weapons, armour or accessories. For any other source type every GENERAL item
	/// stays. Requires m_uiSource to be set.
	/// </summary>
	public void SetUIRawsitemList()
	{
		this.SetResourceTab(true);
		this.Clear_InvenItems();
		this.uiitemlist_raw.Clear();
		this.itemdata_list.Clear();
		this.itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList<ItemData>();
		for (int i = this.itemdata_list.Count - 1; i >= 0; i--)
		{
			if (this.itemdata_list[i].maintype != INVEN_TAB_TYPE.GENERAL)
			{
				this.itemdata_list.RemoveAt(i);
			}
			else if (this.m_uiSource.data.maintype == INVEN_TAB_TYPE.WEAPON)
			{
				if (!(this.itemdata_list[i].sub_type == "isc_weapon_enchant_scroll") && !(this.itemdata_list[i].sub_type == "isc_weapon_enchant_scroll_bless"))
				{
					this.itemdata_list.RemoveAt(i);
				}
			}
			else if (this.m_uiSource.data.maintype == INVEN_TAB_TYPE.ARMOR)
			{
				if (!(this.itemdata_list[i].sub_type == "isc_armor_enchant_scroll") && !(this.itemdata_list[i].sub_type == "isc_armor_enchant_scroll_bless"))
				{
					this.itemdata_list.RemoveAt(i);
				}
			}
			else if (this.m_uiSource.data.maintype == INVEN_TAB_TYPE.ACCESSORY && this.itemdata_list[i].sub_type != "isc_accessory_enchant_scroll" && this.itemdata_list[i].sub_type != "isc_accessory_enchant_scroll_bless")
			{
				this.itemdata_list.RemoveAt(i);
			}
		}
		CommonUtil.ItemListSort(this.itemdata_list, 0);
		GameObject gameObject = null;
		if (gameObject == null)
		{
			gameObject = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
		}
		for (int j = 0; j < this.itemdata_list.Count; j++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity);
			gameObject.transform.parent = this.itemListGrid.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			UIBlackSmith_Item component = gameObject.GetComponent<UIBlackSmith_Item>();
			component.SetItem(this.itemdata_list[j], false);
			// Kept so the entries can be cleared after the scrolls are removed or a response
			// arrives.
			this.uiitemlist_raw.Add(component);
		}
		this.itemListGrid.Reposition();
		this.itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Destroys every grid child. The count is read once and child 0 is taken each time, which
	/// works because DestroyImmediate detaches a child at once so the next one moves to index 0.
	/// </summary>
	private void Clear_InvenItems()
	{
		if (this.itemListGrid.transform.childCount > 0)
		{
			int childCount = this.itemListGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				GameObject gameObject = this.itemListGrid.GetChild(0).gameObject;
				if (gameObject)
				{
					UnityEngine.Object.DestroyImmediate(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// True shows the resource tab and hides the parent of the equipment tab buttons; false does
	/// the reverse.
	/// </summary>
	private void SetResourceTab(bool bValue)
	{
		if (bValue)
		{
			this.goTabButton[0].transform.parent.gameObject.SetActive(false);
			this.goTabResource.SetActive(true);
		}
		else
		{
			this.goTabResource.SetActive(false);
			this.goTabButton[0].transform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The tab's object name must be an integer string, because int.Parse throws on anything else.
	/// The grid is rebuilt only when no source item is selected.
	/// </summary>
	public void ClickTab(GameObject obj)
	{
		int num = int.Parse(obj.name);
		this._tabStatusNum = num;
		this.SetTabButton();
		if (!this.MODE_ENCHANT)
		{
			this.SetUISourceitemList();
		}
		this.isRecv = true;
	}

	/// <summary>
	/// Resets every tab to its unselected look, then marks the selected one. An index outside the
	/// button array leaves all tabs unselected.
	/// </summary>
	private void SetTabButton()
	{
		int num = this.goTabButton.Length;
		for (int i = 0; i < num; i++)
		{
			this.goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
			this.goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
		}
		for (int j = 0; j < num; j++)
		{
			if (j == this._tabStatusNum)
			{
				this.goTabButton[j].transform.GetChild(0).gameObject.SetActive(false);
				this.goTabButton[j].transform.GetChild(1).gameObject.SetActive(true);
				return;
			}
		}
	}

	/// <summary>
	/// Hands the current grid list to the blacksmith's sort popup.
	/// </summary>
	public void ClickSort()
	{
		UIBlackSmith.instance._uiSort.Open(this.itemdata_list);
	}

	/// <summary>
	/// Rebuilds the grid from a given list in its given order without filtering, and records each
	/// entry in uiitemlist_raw.
	/// </summary>
	public void SetUIRefreshList(List<ItemData> list_after_sort)
	{
		this.Clear_InvenItems();
		this.uiitemlist_raw.Clear();
		this.itemdata_list.Clear();
		this.itemdata_list = list_after_sort.ToList<ItemData>();
		GameObject gameObject = null;
		if (gameObject == null)
		{
			gameObject = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
		}
		for (int i = 0; i < this.itemdata_list.Count; i++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity);
			gameObject.transform.parent = this.itemListGrid.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			UIBlackSmith_Item component = gameObject.GetComponent<UIBlackSmith_Item>();
			component.SetItem(this.itemdata_list[i], false);
			this.uiitemlist_raw.Add(component);
		}
		this.itemListGrid.Reposition();
		this.itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Plays the left icon particle, then after 0.2 s the right one, then after another 0.2 s the
	/// direction. After one more second both particle objects are hidden.
	/// </summary>
	private IEnumerator DelayPlay()
	{
		if (!this.leftIconParticle.gameObject.activeSelf)
		{
			this.leftIconParticle.gameObject.SetActive(true);
		}
		this.leftIconParticle.Stop();
		this.leftIconParticle.Play();
		yield return new WaitForSeconds(0.2f);
		if (!this.rightIconParticle.gameObject.activeSelf)
		{
			this.rightIconParticle.gameObject.SetActive(true);
		}
		this.leftIconParticle.Stop();
		this.rightIconParticle.Stop();
		this.rightIconParticle.Play();
		yield return new WaitForSeconds(0.2f);
		this.rightIconParticle.Stop();
		UIDirectionPageBase.instance.PlayDirection();
		yield return new WaitForSeconds(1f);
		this.leftIconParticle.gameObject.SetActive(false);
		this.rightIconParticle.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Starts the particle sequence by name; any earlier run is stopped first, and stopping by name
	/// works because the coroutine is also started by name.
	/// </summary>
	public void StartDelayPlay()
	{
		if (this.currRoutine != null)
		{
			base.StopCoroutine("DelayPlay");
		}
		this.currRoutine = base.StartCoroutine("DelayPlay");
	}

	private static UIBlackSmith_Enchant _instance = null;
}
