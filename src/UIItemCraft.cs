/*
 * Drives the item crafting screen: a scrollable list of the craft-table entries of type ITEM, a
 * recipe panel with up to three material slots and a result slot, and the one-craft and all-crafts
 * requests sent to the server. Clicking a row runs UIItemInfo, which gathers the player's matching
 * stacks into list_raw01..03, totals them and sets m_nTotalCreateCnt to the crafts the materials
 * allow, capped by max_count. A request rebuilds list_send through a _CheckItemCount method,
 * checks materials, gold and inventory space, sends C2G_Item_Craft_Create and starts StartDelay.
 * StartDelay waits for isRecv and then opens ResultObj, whose close refreshes the list and recipe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;

public class UIItemCraft : MonoBehaviour
{
	public GameObject btns;
	public UIGrid itemListGrid;
	public UIScrollView scrollView;
	public UILabel label_result_itemCount;
	public UILabel label_raws_count01;
	public UILabel label_raws_count02;
	public UILabel label_raws_count03;
	public UILabel label_button_all_cost;
	public UILabel label_button_one_cost;
	/// <summary>
	/// Rows built by SetItemList, one per ITEM craft entry in table order; each row's GameObject
	/// name holds the craft index that ClickItem parses back.
	/// </summary>
	public List<UICraft_Item> uilist = new List<UICraft_Item>();
	/// <summary>
	/// Player stacks of each recipe material, filled by UIItemInfo from stacks whose inventory is
	/// not 0; the _CheckItemCount methods draw from them in list order.
	/// </summary>
	private List<ItemData> list_raw01 = new List<ItemData>();
	private List<ItemData> list_raw02 = new List<ItemData>();
	private List<ItemData> list_raw03 = new List<ItemData>();
	/// <summary>
	/// Per-stack amounts to consume, rebuilt by each _CheckItemCount call and passed as-is to
	/// C2G_Item_Craft_Create.
	/// </summary>
	private List<ItemData> list_send = new List<ItemData>();

	/// <summary>
	/// Craft count for the next request: UIItemInfo sets it to the maximum the materials allow,
	/// while _CheckItemCount_One overwrites it with 1, so it stays 1 until UIItemInfo runs again.
	/// </summary>
	private int m_nTotalCreateCnt = 0;

	/// <summary>
	/// Owned totals per material slot from UIItemInfo; a slot without a material stays 0.
	/// </summary>
	private int m_nTotalRawsCnt01 = 0;
	private int m_nTotalRawsCnt02 = 0;
	private int m_nTotalRawsCnt03 = 0;
	public XML_Craft_Table craftTable;
	public XML_Item_Table itemTable;

	/// <summary>
	/// Recipe chosen in UIItemInfo; SetItemList marks its row, and both requests read its counts
	/// and cost, so a row must be selected before a request.
	/// </summary>
	private XML_Craft_Data m_CurrentData = null;
	/// <summary>
	/// Raised by the _CheckItemCount methods when a material total is short; only RequestCreate_One
	/// reads it.
	/// </summary>
	private bool m_bDontHaveRaws = false;

	public static UIItemCraft instance
	{
		get { return _instance; }
		set { _instance = value; }
	}

	private static UIItemCraft _instance = null;

	public UIPopupItemIcon ResultItemIcon;
	public UIPopupItemIcon[] SlotItemIcons;
	public GameObject ResultSlot;
	public GameObject[] craftSlots;
    public GameObject[] Glow;
	public ParticleSystem craftEffect;
	public Animator[] PipeEffectAnims;

	/// <summary>
	/// 1-based index into PipeEffectAnims picked by UIItemInfo: 3 by default, 1 when material 2 is
	/// absent but material 3 is present, and 2 whenever material 3 is absent, since that assignment
	/// comes last.
	/// </summary>
	private int currPipeLine = 0;
	private Coroutine currRoutine;

	void OnEnable()
	{
		// Refreshes the rows each time the panel is shown, and restarts StartDelay if it was still
		// pending, because Unity stops an object's coroutines when it is disabled while isDelay
		// stays true.
		SetItemList();
		if (isDelay)
			currRoutine = StartCoroutine("StartDelay");
	}

	/// <summary>
	/// UI Setting init.
	/// </summary>
	void Awake()
	{
		// Set first so other code can reach this panel through UIItemCraft.instance.
		instance = this;
		btns.SetActive(false);

		ResultItemIcon = new UIPopupItemIcon();
		SlotItemIcons = new UIPopupItemIcon[3];

		var icon = ResourceManager.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
		// SlotItemIcons holds three icons and Glow is indexed alongside, so craftSlots may have at
		// most three entries and Glow at least as many as craftSlots.
		for (int i = 0; i < craftSlots.Length; ++i)
		{
			GameObject item_tmp = Instantiate(icon);
			item_tmp.transform.parent = craftSlots[i].transform;
			CommonUtil.InitTransform(item_tmp.transform);
			SlotItemIcons[i] = item_tmp.GetComponent<UIPopupItemIcon>();;

			item_tmp.gameObject.SetActive(false);
            Glow[i].gameObject.SetActive(false);
		}

		GameObject item_tmp1 = Instantiate(icon);
		item_tmp1.transform.parent = ResultSlot.transform;
		CommonUtil.InitTransform(item_tmp1.transform);
		ResultItemIcon = item_tmp1.GetComponent<UIPopupItemIcon>();
		item_tmp1.SetActive(false);

		// Unity runs Awake before the first OnEnable, so craftTable is loaded before SetItemList
		// first reads it.
		craftTable = MonoSingleton<TableManager>.instance.GetTable<XML_Craft_Table>() as XML_Craft_Table;
		itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

		craftEffect.gameObject.SetActive(false);
		// Closing the result popup triggers its DisableHandler, which routes to OnClickResultOkBtn
		// to refresh the list and recipe.
		ResultObj.GetComponent<UIPopupBase>().DisableHandler += OnClickResultOkBtn;
		ResultObj.gameObject.SetActive(false);

        isRecv = false;

        // Sent on every Awake of this panel, with the ITEM_CRAFT guide type.
        Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT((int)SYSTEM_GUIDE_TYPE.ITEM_CRAFT);
	}

	void OnDestroy()
	{
		// The coroutine was started by name, so it is stopped by the same name.
		if (currRoutine != null)
			StopCoroutine("StartDelay");
	}

	/// <summary>
	/// 상점 아이템의 UI 표시 메서드.
	/// </summary>
	private void SetItemList()
	{
		/// 포션
		if (uilist.Count <= 0)
		{
			for (int i = 0; i < uilist.Count; i++)
			{
				DestroyImmediate(uilist[i].gameObject);
			}
			uilist.Clear();
			// First build: one row is instantiated under itemListGrid per ITEM craft entry, and
			// the loop below fills uilist in table order.
			var loaditem = ResourceManager.instance.LoadUI("UI/UIItem/UICraft_Item") as GameObject;

            XML_Craft_Data tmp = null;
			for (int i = 0; i < craftTable.craft.Count; i++)
			{
                if (craftTable.craft[i].craft_type != (int)CRAFT_TYPE.ITEM)
                    continue;

                tmp = craftTable.craft[i];

				GameObject item_tmp = Instantiate(loaditem, Vector3.zero, Quaternion.identity);
				item_tmp.transform.parent = itemListGrid.transform;
				CommonUtil.InitTransform(item_tmp.transform);

				UICraft_Item item_cs = item_tmp.GetComponent<UICraft_Item>();
				item_cs.SetItem(tmp.index);
				// ClickItem converts this name back to the craft index, so it must stay the plain
				// number.
				item_tmp.name = tmp.index.ToString();
				uilist.Add(item_cs);
			}
		}
		/// 포션이 전부 표시 되지 않았을 경우.
		else
		{
            // Later calls reuse the existing rows instead of rebuilding them, rebinding each to
            // the next ITEM entry and re-marking the selected recipe.
            XML_Craft_Data tmp = null;
			int tableIndex = 0;
			for (int i = 0; i < uilist.Count; i++)
			{
                // The refresh walks uilist with i and craftTable.craft with tableIndex, skipping
                // the non-ITEM entries just as the build pass does, so rows line up with table
                // entries.
                while (tableIndex < craftTable.craft.Count && craftTable.craft[tableIndex].craft_type != (int)CRAFT_TYPE.ITEM)
                    tableIndex++;

				// If the table now holds fewer ITEM entries than rows, the remaining rows keep
				// their previous binding.
				if (tableIndex >= craftTable.craft.Count)
					break;

				tmp = craftTable.craft[tableIndex++];
				uilist[i].SetItem(tmp.index);

				// With no recipe selected yet, no row gets the check mark.
				if (m_CurrentData != null && tmp.index == m_CurrentData.index)
				{
					uilist[i].spr_check.gameObject.SetActive(true);
				}
			}
		}

		/// 상점 아이템의 UI 재배치.
		itemListGrid.Reposition();
		// Runs after either branch so the grid layout and scroll offset match the current rows.
		scrollView.ResetPosition();
	}

	/// <summary>
	/// 포션을 클릭하여 해당 포션의 정보를 표시하는 메서드
	/// </summary>
	/// <param name="select_item">클릭한 포션 UI</param>
	public void ClickItem(UICraft_Item select_item)
	{
		// Every row is cleared before the chosen one is shown; a null row only clears them and
		// reveals the buttons.
		for (int i = 0; i < uilist.Count; i++)
		{
			uilist[i].ClearUI();
		}

		/// 선택한 아이템이 존재하면.
		if (select_item)
		{
			/// 클릭한 아이템의 이름을 테이블 idx로.
			int craft_table_idx = System.Convert.ToInt32(select_item.name);
			// The row name set in SetItemList is the craft index; Convert.ToInt32 throws on a name
			// that is not a number.
			UIInit();
			UIItemInfo(craft_table_idx);
		}

		/// 버튼들의 UI 활성화.
		if (btns.activeSelf == false)
			btns.SetActive(true);
	}

	/// <summary>
	/// 교환 UI를 초기화 하는 메서드
	/// </summary>
	public void UIInit()
	{
		// Only the texts are cleared; icons, colors and glows are reset later in UIItemInfo.
		label_raws_count01.text = string.Empty;
		label_raws_count02.text = string.Empty;
		label_raws_count03.text = string.Empty;
		label_button_one_cost.text = string.Empty;
		label_button_all_cost.text = string.Empty;
	}

	/// <summary>
	/// 클릭된 아이템의 교환 정보를 표시하는 메서드
	/// </summary>
	/// <param name="craft_table_index">클릭된 포션 UI의 인덱스</param>
	private void UIItemInfo(int craft_table_index)
	{
		XML_Craft_Table tmp_craftTable = MonoSingleton<TableManager>.instance.GetTable<XML_Craft_Table>() as XML_Craft_Table;
		// Find returns the first recipe whose index matches the clicked row.
		m_CurrentData = tmp_craftTable.craft.Find(s => s.index == craft_table_index);

		XML_Item item_;

		// The result slot is filled only when the crafted item exists in the item table, using an
		// ItemData that carries just the index.
		if (itemTable.mapItem.TryGetValue(m_CurrentData.craft_item_index, out item_))
		{
			ResultSlot.gameObject.SetActive(true);
			ItemData RI = new ItemData();
			
			RI.index = item_.index;
			ResultItemIcon.SetIcon(RI);
			
		}

		// Provisional; the real count is set after all three materials are counted.
		m_nTotalCreateCnt = 1;
		int create_cnt01 = 0;
		int create_cnt02 = 0;
		int create_cnt03 = 0;

		m_nTotalRawsCnt01 = 0;
		m_nTotalRawsCnt02 = 0;
		m_nTotalRawsCnt03 = 0;

		list_raw01.Clear();
		list_raw02.Clear();
		list_raw03.Clear();

		// Drops to false as soon as a counted material cannot cover one craft; a slot skipped
		// because its index is 0 or missing from the item table leaves it unchanged.
		bool bCreateAble = true;

		currPipeLine = 3;

		// Glows start off and are turned on below only for materials that cover at least one
		// craft.
		for (int i = 0; i < Glow.Length; i++)
			Glow[i].gameObject.SetActive(false);

		/// material_item_index_01.
		XML_Item item_1;
		// Material 1 has no index guard and is shown only if the item table knows its index.
		if (itemTable.mapItem.TryGetValue(m_CurrentData.material_item_index_01, out item_1))
		{
			SlotItemIcons[0].gameObject.SetActive(true);

			bool bFind_raw_01 = false;
			int nTmp = 0;
			// Every matching stack in the player's item list is collected except those with
			// inventory 0, so a material split over several stacks yields several entries.
			foreach (ItemData iData in ObjectManager.instance.playerData.itemList.Values)
			{
				if (iData.index == m_CurrentData.material_item_index_01)
				{
					if (iData.inventory == 0)
						continue;

					list_raw01.Add(iData);
					nTmp += iData.itemCount;

					if (bFind_raw_01 == false)
						bFind_raw_01 = true;
				}
			}

			ItemData tmpdata = new ItemData();

			tmpdata.index = item_1.index;
			tmpdata.itemCount = nTmp;
			// The slot shows the summed count across stacks; with no stack found it is reset to
			// show the item by index alone.
			SlotItemIcons[0].SetIcon(tmpdata);
			

			if (bFind_raw_01 == false)
			{
				SlotItemIcons[0].SetIcon(item_1.index);
			}

			for (int i = 0; i < list_raw01.Count; i++)
				m_nTotalRawsCnt01 += list_raw01[i].itemCount;

			// Integer division gives whole crafts: 7 owned with 3 needed gives 2, while 2 owned
			// gives 0, which marks the recipe as not craftable.
			create_cnt01 = m_nTotalRawsCnt01 / m_CurrentData.material_item_num_01;
			if (create_cnt01 <= 0)
				bCreateAble = false;

			// A short material is shown in red with its glow off; enough for one craft shows green
			// with the glow on.
			if (m_nTotalRawsCnt01 < m_CurrentData.material_item_num_01)
			{
				label_raws_count01.color = new Color(255, 0, 0, 255);
                Glow[0].gameObject.SetActive(false);
			}
			else
            {
                label_raws_count01.color = new Color(0, 255, 0, 255);
                Glow[0].gameObject.SetActive(true);
            }

			// Shows owned over needed for one craft, for example (7/3).
			label_raws_count01.text = "(" + m_nTotalRawsCnt01.ToString() + "/" + m_CurrentData.material_item_num_01.ToString() + ")";
		}


		/// 옵션변이!!
		if (m_CurrentData.material_item_index_02 > 0)
		{
			SlotItemIcons[1].gameObject.SetActive(true);
			XML_Item item_2;
			if (itemTable.mapItem.TryGetValue(m_CurrentData.material_item_index_02, out item_2))
			{
				// The icon is shown before the table lookup, but the slot itself only after the
				// lookup succeeds.
				craftSlots[1].gameObject.SetActive(true);
				bool bFind_raw_02 = false;
				int nTmp = 0;

				foreach (ItemData iData in ObjectManager.instance.playerData.itemList.Values)
				{
					if (iData.index == m_CurrentData.material_item_index_02)
					{
						if (iData.inventory == 0)
							continue;

						list_raw02.Add(iData);
						nTmp += iData.itemCount;

						if (bFind_raw_02 == false)
							bFind_raw_02 = true;
					}
				}
				ItemData tmpdata = new ItemData();

				tmpdata.index = item_2.index;
				tmpdata.itemCount = nTmp;
				SlotItemIcons[1].SetIcon(tmpdata);
				
				if (bFind_raw_02 == false)
				{
					SlotItemIcons[1].SetIcon(item_2.index);
				}

				for (int i = 0; i < list_raw02.Count; i++)
					m_nTotalRawsCnt02 += list_raw02[i].itemCount;

				create_cnt02 = m_nTotalRawsCnt02 / m_CurrentData.material_item_num_02;
				if (create_cnt02 <= 0)
					bCreateAble = false;

				if (m_nTotalRawsCnt02 < m_CurrentData.material_item_num_02)
				{
					label_raws_count02.color = new Color(255, 0, 0, 255);
                    Glow[1].gameObject.SetActive(false);
				}
				else
				{
					label_raws_count02.color = new Color(0, 255, 0, 255);
                    Glow[1].gameObject.SetActive(true);
				}

				label_raws_count02.text = "(" + m_nTotalRawsCnt02.ToString() + "/" + m_CurrentData.material_item_num_02.ToString() + ")";
			}
		}
		else
		{
			// Without a second material its icon is hidden and the pipe index becomes 1.
			SlotItemIcons[1].gameObject.SetActive(false);
			currPipeLine = 1;
		}

		/// 옵션구슬.
		if (m_CurrentData.material_item_index_03 > 0)
		{
			XML_Item item_3;
			if (itemTable.mapItem.TryGetValue(m_CurrentData.material_item_index_03, out item_3))
			{
				SlotItemIcons[2].gameObject.SetActive(true);
				bool bFind_raw_03 = false;
				int nTmp = 0;
				foreach (ItemData iData in ObjectManager.instance.playerData.itemList.Values)
				{
					if (iData.index == m_CurrentData.material_item_index_03)
					{
						if (iData.inventory == 0)
							continue;

						list_raw03.Add(iData);
						nTmp += iData.itemCount;
						if (bFind_raw_03 == false)
							bFind_raw_03 = true;
					}
				}
				ItemData tmpdata = new ItemData();

				tmpdata.index = item_3.index;
				tmpdata.itemCount = nTmp;
				SlotItemIcons[2].SetIcon(tmpdata);

				if (bFind_raw_03 == false)
				{
					SlotItemIcons[2].SetIcon(item_3.index);
				}

				for (int i = 0; i < list_raw03.Count; i++)
					m_nTotalRawsCnt03 += list_raw03[i].itemCount;

				create_cnt03 = m_nTotalRawsCnt03 / m_CurrentData.material_item_num_03;
				if (create_cnt03 <= 0)
					bCreateAble = false;

				if (m_nTotalRawsCnt03 < m_CurrentData.material_item_num_03)
				{
					label_raws_count03.color = new Color(255, 0, 0, 255);
                    Glow[2].gameObject.SetActive(false);
				}
				else
				{
					label_raws_count03.color = new Color(0, 255, 0, 255);
                    Glow[2].gameObject.SetActive(true);
				}
				label_raws_count03.text = "(" + m_nTotalRawsCnt03.ToString() + "/" + m_CurrentData.material_item_num_03.ToString() + ")";
			}
		}
		else
		{
			SlotItemIcons[2].gameObject.SetActive(false);
			// This assignment overrides the 1 set for a missing material 2.
			currPipeLine = 2;
		}

		/// 제작가능한 횟수 계산. 3개 재료중 가장 적은, 높이 젤낮은거부터 계산.
		List<int> lsit_build_potential = new List<int>();

		// Only counts of at least 1 are listed, so after sorting the first entry is the limit:
		// counts 2, 5 and 3 give 2.
		if (create_cnt01 >= 1)
			lsit_build_potential.Add(create_cnt01);
		if (create_cnt02 >= 1)
			lsit_build_potential.Add(create_cnt02);
		if (create_cnt03 >= 1)
			lsit_build_potential.Add(create_cnt03);

		// Any material short of one craft forces the count to 0, whatever the others allow.
		if (bCreateAble == true)
		{
			lsit_build_potential.Sort();
			m_nTotalCreateCnt = lsit_build_potential[0];
		}
		else
			m_nTotalCreateCnt = 0;

		// For example, materials allowing 15 crafts with max_count 10 give 10.
		if (m_nTotalCreateCnt > m_CurrentData.max_count)
			m_nTotalCreateCnt = m_CurrentData.max_count;

		// The all button shows the cost of the full count, for example 10 crafts at 500 gold give
		// 5000, while the one button shows the single-craft price.
		int nCost = m_CurrentData.cost_gold * m_nTotalCreateCnt;

		label_button_all_cost.text = CommonUtil.ConvertValueStringFormat(nCost, STRINGFORMATTYPE.NUMBERING);
		label_button_one_cost.text = CommonUtil.ConvertValueStringFormat(m_CurrentData.cost_gold, STRINGFORMATTYPE.NUMBERING); ;

		// Shows the craftable count next to the recipe's max_count limit.
		label_result_itemCount.text = m_nTotalCreateCnt.ToString() + "개 /모두 제작 한도 : " + m_CurrentData.max_count.ToString() + "개";
	}

	public void CraftOk(int craft_index)
	{
		// Recomputes the recipe panel from the player's current items for the given craft index.
		UIItemInfo(craft_index);
	}

	/// <summary>
	/// Request Create for all.
	/// </summary>
	public void RequestCreate_All()
	{
		// Ignored while StartDelay runs, so a second click cannot send another request before the
		// reply.
		if (isDelay)
            return;

		/// 보내줄 재료 정보 얻어오기.
		_CheckItemCount_All();

		// With m_nTotalCreateCnt at 0 every need is 0, so nothing is collected and this warning
		// shows; a shortage in material 1 also leaves the list empty.
		if (list_send.Count < 1)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_06002);
			return;
		}

		// Each total must cover the full need, for example 5 crafts of a recipe needing 3 of
		// material 1 require at least 15.
		if (m_nTotalRawsCnt01 < m_nTotalCreateCnt * m_CurrentData.material_item_num_01 ||
			m_nTotalRawsCnt02 < m_nTotalCreateCnt * m_CurrentData.material_item_num_02 ||
			m_nTotalRawsCnt03 < m_nTotalCreateCnt * m_CurrentData.material_item_num_03)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_06002);
			return;
		}

		/// 골드체크.
		ulong myMoney = ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD);
		// Gold must cover cost_gold times the craft count: 5 crafts at 200 need 1000.
		ulong needMoney = (ulong)(m_CurrentData.cost_gold * m_nTotalCreateCnt);

		if (myMoney < needMoney)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_05004);
			return;
		}

		/// 만들건데 인벤에 자리가 매우 부족하다고 판단된다면
		int emptyInvenSpace = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;
		if (emptyInvenSpace < m_nTotalCreateCnt)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_05001);
			return;
		}

		// The count goes out as a byte and the cost as an int, together with the exact stacks and
		// amounts in list_send.
		Network_Send.Instance.C2G_Item_Craft_Create(m_CurrentData.index, (byte)m_nTotalCreateCnt, (int)needMoney, list_send);

		Debug.Log("All : " + m_CurrentData.index + " ==> " + m_nTotalCreateCnt + " list cnt ==> " + list_send.Count);

		for (int i = 0; i < list_send.Count; i++)
		{
			Debug.Log(i + " == " + list_send[i].item_name + " CNT == " + list_send[i].itemCount);
		}
        // currPipeLine 1 to 3 selects animation 0 to 2; StartDelay then locks the buttons and
        // waits for the reply.
        PipeEffectAnims[currPipeLine - 1].gameObject.SetActive(true);
        currRoutine = StartCoroutine("StartDelay");
	}

	/// <summary>
	/// Request Create for one.
	/// </summary>
	public void RequestCreate_One()
	{
        if (isDelay)
            return;

		// Sets m_nTotalCreateCnt to 1 before building list_send, so every check below and the
		// request use a single craft.
		_CheckItemCount_One();

        int emptyInvenSpace = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;

        /// 1개라도 만들 인벤토리 자리를 확인한다.
        if (emptyInvenSpace < 1)
        {
            CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_05001);
            return;
        }

        // Checked after the inventory test, so a full inventory is reported ahead of missing
        // materials.
        if (m_bDontHaveRaws)
        {
            CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_06002);
			return; 
        }

		/// 혹시나 배열된 아이템이 없는데? 그럼 패스.
		if (list_send.Count < 1)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_06002);
			return;
		}

		// With the count fixed at 1, this compares each total against one craft's need.
		if (m_nTotalRawsCnt01 < m_nTotalCreateCnt * m_CurrentData.material_item_num_01 ||
			m_nTotalRawsCnt02 < m_nTotalCreateCnt * m_CurrentData.material_item_num_02 ||
			m_nTotalRawsCnt03 < m_nTotalCreateCnt * m_CurrentData.material_item_num_03)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_06002);
			return;
		}

		/// 골드체크.
		ulong myMoney = ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD);
		ulong needMoney = (ulong)(m_CurrentData.cost_gold * m_nTotalCreateCnt);

		if (myMoney < needMoney)
		{
			CommonUtil.OpenWarningMsg((int)MESSAGE_INDEX.WARNING_MSG_05004);
			return;
		}

		Network_Send.Instance.C2G_Item_Craft_Create(m_CurrentData.index, (byte)m_nTotalCreateCnt, (int)needMoney, list_send);

        PipeEffectAnims[currPipeLine - 1].gameObject.SetActive(true);
        currRoutine = StartCoroutine("StartDelay");
	}
	/// <summary>
	/// 인벤토리에 만들 수 있다면, 1개의 제작을 위한 정보를 얻어옵니다.
	/// </summary>
	private void _CheckItemCount_One()
	{
		// Rebuilds list_send for one craft by taking, per material, stacks in list_raw order until
		// the need is met; the last stack taken gives only the remainder.
		m_bDontHaveRaws = false;
        m_nTotalCreateCnt = 1;

        list_send.Clear();

		/// 1개 만들기.
		if (list_raw01.Count > 0)
		{
			/// 재료 필요 갯수.
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_01;

			List<ItemData> lsit_info = new List<ItemData>();

			/// 잔량 카운팅 용.
			int nTmp = nMateralNeedCount;

			/// 아이템 정보가 여러개 있을 수 있으니, 모두 취합해야 함. 최초
			int nTmpCnt = 0;
			for (int i = 0; i < list_raw01.Count; i++)
				nTmpCnt += list_raw01[i].itemCount;

			int nCounter = 0;

			/// 제작에 필요한 재료가, 가진 재료갯수보다 많다면.
			if (nMateralNeedCount > nTmpCnt)
			{
				// A short material raises m_bDontHaveRaws and returns at once; list_send keeps
				// anything an earlier material already added.
				m_bDontHaveRaws = true;
				return;
			}

			/// 필요한 재료량 만큼.
			while (nTmp > 0)
			{
				/// 가지고 있는 개수보다 필요 제작 갯수가 적다면,
				if (nTmp <= list_raw01[nCounter].itemCount)
				{
					// Only index, UID, inventory, slot and the amount are copied into the sent
					// entry; the player's stack itself is not changed here.
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw01[nCounter].index;
					tmpdata.itemUID = list_raw01[nCounter].itemUID;
					tmpdata.inventory = list_raw01[nCounter].inventory;
					tmpdata.slotNum = list_raw01[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);

					break;
				}
				else
				{
					/// 모자라니까 이렇게 해야함.
                    ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw01[nCounter].index;
					tmpdata.itemUID = list_raw01[nCounter].itemUID;
					tmpdata.inventory = list_raw01[nCounter].inventory;
					tmpdata.slotNum = list_raw01[nCounter].slotNum;
					tmpdata.itemCount = list_raw01[nCounter].itemCount;

					lsit_info.Add(tmpdata);

                    nTmp -= list_raw01[nCounter].itemCount;

					nCounter++;
					continue;
				}
			}

			/// 리스트 구성 완료. 이제 보내자.
			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}

		/// 아이템 1 정보로 unique 를 담았다! 보내줄 수 있겠다!!
		/// 옵션 번이.
		if (list_raw02.Count > 0)
		{
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_02;

			List<ItemData> lsit_info = new List<ItemData>();

			int nTmp = nMateralNeedCount;

			int nTmpCnt = 0;
			for (int i = 0; i < list_raw02.Count; i++)
				nTmpCnt += list_raw02[i].itemCount;

			int nCounter = 0;

			if (nMateralNeedCount > nTmpCnt)
			{
				m_bDontHaveRaws = true;
				return;
			}

			while (nTmp > 0)
			{
				// This loop also stops when the stacks run out, raising m_bDontHaveRaws.
				if (list_raw02.Count <= nCounter)
				{
					m_bDontHaveRaws = true;
					break;
				}

				if (nTmp <= list_raw02[nCounter].itemCount)
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw02[nCounter].index;
					tmpdata.itemUID = list_raw02[nCounter].itemUID;
					tmpdata.inventory = list_raw02[nCounter].inventory;
					tmpdata.slotNum = list_raw02[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);

					break;
				}
				else
				{
                    ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw02[nCounter].index;
					tmpdata.itemUID = list_raw02[nCounter].itemUID;
					tmpdata.inventory = list_raw02[nCounter].inventory;
					tmpdata.slotNum = list_raw02[nCounter].slotNum;
					tmpdata.itemCount = list_raw02[nCounter].itemCount;

					lsit_info.Add(tmpdata);

					nTmp -= list_raw02[nCounter].itemCount;

					nCounter++;
                    continue;
				}
			}

			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}

		/// 아이템 3 번이.
		if (list_raw03.Count > 0)
		{
			// Material 3 uses the same selection; its need is num_03 for the single craft.
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_03;

			List<ItemData> lsit_info = new List<ItemData>();

			int nTmp = nMateralNeedCount;

			int nTmpCnt = 0;
			for (int i = 0; i < list_raw03.Count; i++)
				nTmpCnt += list_raw03[i].itemCount;

			int nCounter = 0;

			if (nMateralNeedCount > nTmpCnt)
			{
				m_bDontHaveRaws = true;
				return;
			}

			while (nTmp > 0)
			{
				if (nTmp <= list_raw03[nCounter].itemCount)
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw03[nCounter].index;
					tmpdata.itemUID = list_raw03[nCounter].itemUID;
					tmpdata.inventory = list_raw03[nCounter].inventory;
					tmpdata.slotNum = list_raw03[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);

					break;
				}
				else
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw03[nCounter].index;
					tmpdata.itemUID = list_raw03[nCounter].itemUID;
					tmpdata.inventory = list_raw03[nCounter].inventory;
					tmpdata.slotNum = list_raw03[nCounter].slotNum;
					tmpdata.itemCount = list_raw03[nCounter].itemCount;

					lsit_info.Add(tmpdata);

					nTmp -= list_raw03[nCounter].itemCount;

					nCounter++;
					continue;
				}
			}

			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}
	}

	/// <summary>
	/// 인벤토리에 만들 수 있다면, 모두 제작을 위한 정보를 얻어옵니다.
	/// </summary>
	private void _CheckItemCount_All()
	{
        // Same stack-by-stack selection as _CheckItemCount_One, but for the m_nTotalCreateCnt left
        // by UIItemInfo, which is not reset here; 4 crafts needing 3 each draw 12.
        m_bDontHaveRaws = false;
		list_send.Clear();
		/// 1개 만들기.
		if (list_raw01.Count > 0)
		{
			/// 재료 필요 갯수.
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_01;

			List<ItemData> lsit_info = new List<ItemData>();

			/// 잔량 카운팅 용.
			int nTmp = nMateralNeedCount;

			/// 아이템 정보가 여러개 있을 수 있으니, 모두 취합해야 함. 최초
			int nTmpCnt = 0;
			for (int i = 0; i < list_raw01.Count; i++)
				nTmpCnt += list_raw01[i].itemCount;

			int nCounter = 0;

			while (nTmp > 0)
			{
				/// 필요한 재료가 가지고 있는 개수보다 많다면, ?
				if (nMateralNeedCount > nTmpCnt)
				{
					/// 재료가 없습니다.
					m_bDontHaveRaws = true;
					return;
				}

				/// 가지고 있는 개수보다 필요 제작 갯수가 적다면,
				if (nTmp <= list_raw01[nCounter].itemCount)
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw01[nCounter].index;
					tmpdata.itemUID = list_raw01[nCounter].itemUID;
					tmpdata.inventory = list_raw01[nCounter].inventory;
					tmpdata.slotNum = list_raw01[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);
					break;
				}
				else
				{
					/// 모자라니까 이렇게 해야함.
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw01[nCounter].index;
					tmpdata.itemUID = list_raw01[nCounter].itemUID;
					tmpdata.inventory = list_raw01[nCounter].inventory;
					tmpdata.slotNum = list_raw01[nCounter].slotNum;
					tmpdata.itemCount = list_raw01[nCounter].itemCount;

					lsit_info.Add(tmpdata);

					nTmp -= list_raw01[nCounter].itemCount;

					nCounter++;
					continue;
				}
			}

			/// 리스트 구성 완료. 이제 보내자.
			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}

		/// 아이템 1 정보로 unique 를 담았다! 보내줄 수 있겠다!!
		/// 옵션 번이.
		if (list_raw02.Count > 0)
		{
			// Need scales with the craft count, so material 2 is checked against the full batch
			// before any stack is taken.
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_02;

			List<ItemData> lsit_info = new List<ItemData>();

			int nTmp = nMateralNeedCount;

			int nTmpCnt = 0;
			for (int i = 0; i < list_raw02.Count; i++)
				nTmpCnt += list_raw02[i].itemCount;

			int nCounter = 0;

			/// 이하는 재료가 부족하니 거름.
			if (nMateralNeedCount > nTmpCnt)
			{
				m_bDontHaveRaws = true;
				return;
			}

			while (nTmp > 0)
			{
				if (nTmp <= list_raw02[nCounter].itemCount)
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw02[nCounter].index;
					tmpdata.itemUID = list_raw02[nCounter].itemUID;
					tmpdata.inventory = list_raw02[nCounter].inventory;
					tmpdata.slotNum = list_raw02[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);

					break;
				}
				else
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw02[nCounter].index;
					tmpdata.itemUID = list_raw02[nCounter].itemUID;
					tmpdata.inventory = list_raw02[nCounter].inventory;
					tmpdata.slotNum = list_raw02[nCounter].slotNum;
					tmpdata.itemCount = list_raw02[nCounter].itemCount;

					lsit_info.Add(tmpdata);

					nTmp -= list_raw02[nCounter].itemCount;

					nCounter++;
					continue;
				}
			}

			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}

		/// 아이템 3 번이.
		if (list_raw03.Count > 0)
		{
			// The third material repeats the same batch check and selection.
			int nMateralNeedCount = m_nTotalCreateCnt * m_CurrentData.material_item_num_03;

			List<ItemData> lsit_info = new List<ItemData>();

			int nTmp = nMateralNeedCount;

			int nTmpCnt = 0;
			for (int i = 0; i < list_raw03.Count; i++)
				nTmpCnt += list_raw03[i].itemCount;

			int nCounter = 0;

			if (nMateralNeedCount > nTmpCnt)
			{
				m_bDontHaveRaws = true;
				return;
			}

			while (nTmp > 0)
			{
				if (nTmp <= list_raw03[nCounter].itemCount)
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw03[nCounter].index;
					tmpdata.itemUID = list_raw03[nCounter].itemUID;
					tmpdata.inventory = list_raw03[nCounter].inventory;
					tmpdata.slotNum = list_raw03[nCounter].slotNum;
					tmpdata.itemCount = nTmp;

					lsit_info.Add(tmpdata);

					break;
				}
				else
				{
					ItemData tmpdata = new ItemData();

					tmpdata.index = list_raw03[nCounter].index;
					tmpdata.itemUID = list_raw03[nCounter].itemUID;
					tmpdata.inventory = list_raw03[nCounter].inventory;
					tmpdata.slotNum = list_raw03[nCounter].slotNum;
					tmpdata.itemCount = list_raw03[nCounter].itemCount;

					lsit_info.Add(tmpdata);

					nTmp -= list_raw03[nCounter].itemCount;

					nCounter++;
					continue;
				}
			}

			for (int i = 0; i < lsit_info.Count; i++)
			{
				list_send.Add(lsit_info[i]);
			}
		}
	}

	public void StartCraftEffect()
	{
		// Without a particle system there is nothing to play.
		if (craftEffect == null)
			return;

		craftEffect.gameObject.SetActive(true);
		// Stop then Play restarts the effect from its start even while it is still playing.
		craftEffect.Stop();
		craftEffect.Play();
	}

    /// <summary>
    /// Disabled for the first two seconds of StartDelay so the create buttons ignore input.
    /// </summary>
    public Collider[] createButtonColliders;
    public GameObject ResultObj;
    public TweenScale ResultTweenScale;
    public UIItemIcon itemIcon;
    public UILabel nameLabel;
    public UILabel countLabel;
    /// <summary>
    /// StartDelay waits on this flag and resets it; nothing in this class sets it true, so a caller
    /// must.
    /// </summary>
    public bool isRecv = false;
    /// <summary>
    /// Passed to CraftOk when the result closes; this class never assigns it, so callers set it.
    /// </summary>
    public int craft_index = 0;

    /// <summary>
    /// True from the start of StartDelay until the result opens; both request methods return early
    /// while it is set.
    /// </summary>
    private bool isDelay;
    private int selectIndex = 0;
    /// <summary>
    /// Hides all glows and disables the create buttons for two seconds, then polls isRecv each
    /// frame and only then opens ResultObj and clears both flags. The buttons return after two
    /// seconds, but isDelay still blocks requests until the reply.
    /// </summary>
    IEnumerator StartDelay()
    {
        isDelay = true;

        for (int i = 0; i < Glow.Length; i++)
            Glow[i].gameObject.SetActive(false);

        for (int i = 0; i < createButtonColliders.Length; i++)
        {
            createButtonColliders[i].enabled = false;
        }

		yield return new WaitForSeconds(2f);

        for (int i = 0; i < createButtonColliders.Length; i++)
        {
            createButtonColliders[i].enabled = true;
        }

        while (!isRecv)
		{
			yield return null;
		}

        ResultObj.SetActive(true);
        isRecv = false;
        isDelay = false;
    }

    /// <summary>
    /// Fills the result popup with the item and count and restarts its scale tween; showing
    /// ResultObj is left to StartDelay.
    /// </summary>
    public void OpenResult(XML_Item itemdata, byte itemCount)
    {
		ResultTweenScale.enabled = true;
		ResultTweenScale.ResetToBeginning();

		itemIcon.SetItemData(itemdata);
		nameLabel.text = itemdata.name;
		// The message puts the item name, then the count, into a fixed sentence.
		countLabel.text = itemdata.name + "을 " + itemCount + "개 획득하였습니다.";
    }

	/// <summary>
	/// 결과 확인 ok 버튼.
	/// </summary>
	public void OnClickResultOkBtn()
	{
		// Also reached through the popup's DisableHandler hooked in Awake; it refreshes the rows
		// and recomputes the recipe for craft_index from the player's current items.
		ResultObj.SetActive(false);
		SetItemList();
		CraftOk(craft_index);
	}
}
