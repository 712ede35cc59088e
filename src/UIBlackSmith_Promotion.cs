/*
 * Runs a promotion panel that upgrades one equipment item's grade by spending gold and promotion
 * stones. The player opens the panel and picks a source item from a filtered inventory list
 * (AddSourceItem). AddSourceItem looks up the gold and stone cost in the grade table, then
 * switches the list to stones matching the source's main type. Each stone stack picked
 * (AddResourceItem) is copied into temp_list_stone and counted against the need.
 * OnPromotion_Request checks gold, trims the stacks into list_stone and sends them to the server,
 * while isRecv blocks repeat sends until PromotionOK shows the result and resets everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VelveVio;
using LantaRex;
using System.Xml.XPath;
using System.Linq;

public class UIBlackSmith_Promotion : MonoBehaviour
{
    /// <summary>
    /// Singleton handle, assigned in Awake, so other UI code can reach the live panel.
    /// </summary>
    public static UIBlackSmith_Promotion instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    static UIBlackSmith_Promotion _instance = null;

    /// <summary>
    /// Copies of every stone stack the player has added since the last clear, in the order added;
    /// summed for the counter label and the stone check.
    /// </summary>
    private List<ItemData> temp_list_stone = new List<ItemData>();
    /// <summary>
    /// Stacks trimmed so their counts add up to exactly the needed stone count; CheckStoneCount
    /// appends to it and it is sent with the promotion request.
    /// </summary>
    private List<ItemData> list_stone = new List<ItemData>();

    public GameObject goResult = null;
    public GameObject goWindow = null;
    public Transform tr_src = null;
    public Transform tr_raw = null;
    public UIButton btn_RemoveSrc = null;
    public UIButton btn_RemoveRaws = null;
    public UILabel label_src_name = null;
    public UILabel label_raws_count = null;//승급석. 
    public UILabel label_need_cost = null;

    /// <summary>
    /// True from AddSourceItem until Release_SrcItem; OnPromotion_Request refuses to send and
    /// ClickTab skips rebuilding the source list while it is set.
    /// </summary>
    private bool m_bIsPromotion = false;

    public UILabel label_result_name = null;
    public UISprite spr_before_grade = null;
    public UISprite spr_next_grade = null;

    /// <summary>
    /// The copy of the source item shown under tr_src; UIResultInfo writes the promoted item's data
    /// into it, and Release_SrcItem destroys it.
    /// </summary>
    private UIBlackSmith_Item m_uiCloneSource = null;
    public UIBlackSmith_Item m_uiSource = null;

    public GameObject goDescPromotion = null;
    public GameObject goNextItemInfo = null;

    public UILabel label_stat_title01 = null;
    public UILabel label_stat_title02 = null;
    public UILabel label_stat_title03 = null;

    public UILabel label_stat_value01 = null;
    public UILabel label_stat_value02 = null;
    public UILabel label_stat_value03 = null;

    public VelveVio.StatusLabel[] StatusLabels = null;

    public GameObject ResultIconSlot;
    public UIItemIcon ResultItemIcon;

    public UILabel label_result_stat_title01 = null;
    public UILabel label_result_stat_title02 = null;
    public UILabel label_result_stat_title03 = null;

    public UILabel label_result_stat_value01 = null;
    public UILabel label_result_stat_value02 = null;
    public UILabel label_result_stat_value03 = null;

    public VelveVio.StatusLabel[] ResultStatusLabels = null;

    /// <summary>
    /// Gold needed for the current source item, read from the grade table in AddSourceItem and
    /// compared with the player's gold before sending.
    /// </summary>
    private int m_NeedCost = 0;

    public TweenScale resultTweenScale;

    void Awake()
    {
        // Assigned first so the static instance exists before any other script looks it up.
        _instance = this;

        // 아이템 아이콘
        GameObject prefab_icon = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
        // The result popup gets its own item icon instance, parented under ResultIconSlot and
        // reset to a local identity transform, so it can be filled with the promoted item later.
        GameObject itemIcon = GameObject.Instantiate(prefab_icon) as GameObject;
        itemIcon.transform.parent = ResultIconSlot.transform;
        CommonUtil.InitTransform(itemIcon.transform);

        ResultItemIcon = itemIcon.GetComponent<UIItemIcon>();

        // Hiding the result popup by any path runs OnCloseResult.
        goResult.GetComponent<UIPopupBase>().DisableHandler += OnCloseResult;
    }

    public bool MODE_PROMOTION
    {
        get { return m_bIsPromotion; }
        set { m_bIsPromotion = value; }
    }

    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        // The source's stat labels are blanked before the new item's stats are written, so no text
        // from an earlier item is left behind.
        _InitStatLabel();
        m_uiSource = src_item;
        // The original list entry is marked as the base item and shown selected, while a separate
        // copy is built for the source slot below.
        m_uiSource.m_IsBaseItem = true;
        m_uiSource.SetSelect(true);

        // NGUITools.AddChild uses the picked entry's GameObject as a template, so the clone starts
        // with the same components and is then given the same data.
        GameObject go = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject);
        UIBlackSmith_Item uiItem = go.GetComponent<UIBlackSmith_Item>();
        uiItem.SetItem(m_uiSource.data, false);
        m_uiCloneSource = uiItem;
        m_uiCloneSource.name = "Clone_" + m_uiCloneSource.name;
        MODE_PROMOTION = true;
        btn_RemoveSrc.gameObject.SetActive(true);

        label_src_name.text = uiItem.data.item_name;
        UISourceItemInfo(uiItem.data);

        #region 승급 비용 계산
        // 골드 비용
        var GradeInfoTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_item_grade_infoData RetTable = null;

        // Linear search for the first grade-info row whose grade and main-type string both match
        // the source item; that row supplies both the gold and the stone cost.
        for (int i = 0; i < GradeInfoTable.tabledata[0].item_grade_info[0].item_grade_info.Count; ++i)
        {
            if (GradeInfoTable.tabledata[0].item_grade_info[0].item_grade_info[i].grade == m_uiSource.data.grade &&
                GradeInfoTable.tabledata[0].item_grade_info[0].item_grade_info[i].item_main_type == m_uiSource.data.mainTypeStr)
            {
                RetTable = GradeInfoTable.tabledata[0].item_grade_info[0].item_grade_info[i];
                break;
            }
        }
        m_NeedCost = RetTable.gradeup_cost_gold;
        label_need_cost.text = CommonUtil.ConvertValueStringFormat(m_NeedCost, STRINGFORMATTYPE.NUMBERING);

        // The number of stones that AddResourceItem and CheckStoneCount measure the picked stacks
        // against.
        m_nNeedStoneCount = RetTable.gradeup_cost_gradeup_stone;

        #endregion 승급 비용 계산

        // Stones picked for a previous source are dropped before the list switches to promotion
        // stones for this one.
        temp_list_stone.Clear();
        SetUIRawsitemList();

        // Tells the server the grade-up UI was shown, using the system guide type id.
        MiroZa.Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT((int)SYSTEM_GUIDE_TYPE.UI_ACTIVE_GRADEUP);
    }

    public void Release_RawItem()
    {
        // RemoveResourceItem already empties temp_list_stone; list_stone is emptied here as well,
        // so a later check starts with no trimmed stacks.
        RemoveResourceItem();
        list_stone.Clear();
        temp_list_stone.Clear();
    }

    public void RemoveResourceItem()
    {
        // Each stone entry in the list gets Clear called on it before the shown stack is
        // destroyed.
        for(int i = 0; i < uiitemlist_raw.Count; ++i)
        {
            uiitemlist_raw[i].Clear();
        }

        if (tr_raw.childCount > 0)
        {
            // Only one stone stack is shown under tr_raw at a time, so destroying child 0 clears
            // the slot.
            GameObject rawItem = tr_raw.GetChild(0).gameObject;
            if (rawItem)
            {
                // DestroyImmediate removes the child in this frame, so a stack added right after
                // does not sit beside the old one.
                DestroyImmediate(rawItem);
            }
        }

        btn_RemoveRaws.gameObject.SetActive(false);
        temp_list_stone.Clear();
        // Gold cost goes back to zero when stones are removed, so the gold check compares against
        // zero until AddSourceItem sets it again.
        m_NeedCost = 0;
        label_raws_count.text = "승급석";
    }

    public void AddResourceItem(UIBlackSmith_Item bs_item)
    {
        // Sum of all picked stacks, not just the one being added now.
        int totalCount = 0;

        btn_RemoveRaws.gameObject.SetActive(true);
        #region 재료 
        // The previous stack display is replaced, but its data stays in temp_list_stone, so
        // picking several stacks adds up their counts.
        if (tr_raw.childCount > 0)
        {
            GameObject rawItem = tr_raw.GetChild(0).gameObject;
            if (rawItem)
            {
                DestroyImmediate(rawItem);
            }
        }

        bs_item.SetSelect(true);
        GameObject go = NGUITools.AddChild(tr_raw.gameObject, bs_item.gameObject);
        UIBlackSmith_Item uiItem = go.GetComponent<UIBlackSmith_Item>();
        uiItem.SetItem(bs_item.data, true);
        uiItem.SetRawsItem();

        // Only count, UID, slot and inventory are copied into a new object. CheckStoneCount later
        // lowers itemCount on these copies, and that must not change the item data the list
        // entries hold.
        ItemData data = new ItemData();
        #region ItemData 깊은 복사.
        data.itemCount = uiItem.data.itemCount;
        data.itemUID = uiItem.data.itemUID;
        data.slotNum = uiItem.data.slotNum;
        data.inventory = uiItem.data.inventory;
        #endregion ItemData 깊은 복사.

        temp_list_stone.Add(data);

        // Worked example: with 10 stones needed, adding a stack of 4 and then a stack of 8 gives a
        // total of 12. The label then reads the item name with [12 / 10] in the enough-stones
        // colour.
        for(int i = 0; i < temp_list_stone.Count; ++i)
        {
            totalCount += temp_list_stone[i].itemCount;
        }

        StringBuilder strb = new StringBuilder();
        strb.Append(bs_item.data.item_name);
        strb.Append(" [");
        strb.Append(totalCount);
        strb.Append(" / ");
        strb.Append(m_nNeedStoneCount);
        strb.Append("] 개");

        // NGUI colour tags wrap the whole text, one colour when the total meets the need and
        // another when it is short, and each is closed with [-].
        if (totalCount >= m_nNeedStoneCount)
        {
            strb.Insert(0, "[00FF00FF]");
            strb.Append("[-]");
        }
        else
        {
            strb.Insert(0, "[FF0005FF]");
            strb.Append("[-]");
        }
        label_raws_count.text = strb.ToString();
        #endregion 재료

    }

    /// <summary>
    /// Stones required for the current source item's grade and main type, set in AddSourceItem.
    /// </summary>
    int m_nNeedStoneCount = 0;
    /// <summary>
    /// Set by CheckStoneCount when the picked stones add up to less than the need;
    /// OnPromotion_Request then shows a warning instead of sending.
    /// </summary>
    bool m_bDontHave = false;

    private void CheckStoneCount()
    {
        // Reset first so a short count from an earlier check does not block a request once enough
        // stones are picked.
        m_bDontHave = false;
        int totalCount = 0;

        for (int i = 0; i < temp_list_stone.Count; ++i)
        {
            totalCount += temp_list_stone[i].itemCount;
        }

        if (totalCount < m_nNeedStoneCount)
        {
            m_bDontHave = true;
            return;
        }

        // Stacks are used from smallest to largest, so small leftovers are spent first and only
        // the last stack used is cut short.
        temp_list_stone.Sort
        (
            delegate (ItemData A, ItemData B)
            {
                return A.itemCount.CompareTo(B.itemCount);
            }
        );

        // If even the smallest stack covers the need, that one stack alone is sent, lowered to the
        // exact need. Example: need 5 with stacks 6 and 9 sends one stack of 5.
        if (m_nNeedStoneCount <= temp_list_stone[0].itemCount)
        {
            temp_list_stone[0].itemCount = m_nNeedStoneCount;
            list_stone.Add(temp_list_stone[0]);
        }
        else
        {
            int count = 0;
            int totalcount = 0;
            // Worked example: need 10 with stacks sorted to 3, 4, 8. Running totals are 3 and 7,
            // so those stacks go in whole; at 15 the correction is 5, the last stack drops from 8
            // to 3, and 3 + 4 + 3 = 10 is sent.
            while (totalcount < m_nNeedStoneCount)
            {
                totalcount += temp_list_stone[count].itemCount;

                if (totalcount >= m_nNeedStoneCount)
                {
                    int correction = Mathf.Abs(totalcount - m_nNeedStoneCount);
                    temp_list_stone[count].itemCount = temp_list_stone[count].itemCount - correction;
                    list_stone.Add(temp_list_stone[count]);
                    break;
                }
                else
                {
                    list_stone.Add(temp_list_stone[count]);
                    count++;
                }
            }
        }
    }

    /// <summary>
    /// False while a promotion request is waiting for its answer; Open and PromotionOK set it true,
    /// and sending sets it false.
    /// </summary>
    bool isRecv;
    public void OnPromotion_Request()
    {
        // 승급 결과 수신했는지.
        if (!isRecv) { return; }

        // 메인 아이템 선택 여부.
        if (!MODE_PROMOTION) { return; }

        // 골드 검사
        ulong gold = ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD);
        // Gold is compared as ulong, so the int cost is cast up before comparing with the player's
        // balance.
        if (gold < (ulong)m_NeedCost) { CommonUtil.OpenWarningMsg(5004); return; }

        // 승급 재료 수량 체크.
        CheckStoneCount();
        if (true == m_bDontHave) { CommonUtil.OpenWarningMsg(6002); return; }

        // The stack count goes with the request as a byte, next to the source item and the trimmed
        // stacks.
        int num = list_stone.Count;
        
        UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.PROMOTION);

        // Marks that the promotion animation is playing on the parent blacksmith UI, when that UI
        // exists.
        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = true;

        MiroZa.Network_Send.Instance.C2G_Item_Promotion_Request(m_uiSource.data, list_stone, (byte)num);
        UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_01");
        isRecv = false;
    }

    /// <summary>
    /// Server reply handler for a successful promotion; next_item_index is not read here, and
    /// itemIID picks the promoted item from the player's item list.
    /// </summary>
    public void PromotionOK(int next_item_index, long itemIID)
    {
        goResult.SetActive(true);
        isRecv = true;

        resultTweenScale.enabled = true;
        // The result popup's scale tween is rewound so it plays from the start each time.
        resultTweenScale.ResetToBeginning();

        // Must run before Release_SrcItem, which destroys the source clone this method writes the
        // promoted data into.
        UIResultInfo(itemIID);

        Release_RawItem();
        Release_SrcItem();
        SetUISourceitemList();
        m_bDontHave = false;
    }

    public void Release_SrcItem()
    {
        Release_RawItem();
        // Releasing the source also releases the stones, since stones only make sense for a chosen
        // source.
        if (tr_src.childCount > 0)
        {
            GameObject go = tr_src.GetChild(0).gameObject;
            if (go)
            {
                DestroyImmediate(go);
            }
        }

        btn_RemoveSrc.gameObject.SetActive(false);
        MODE_PROMOTION = false;
        label_src_name.text = "메인";
        label_raws_count.text = "승급석";

        goDescPromotion.SetActive(true);
        goNextItemInfo.SetActive(false);

        // Goes back to the source item list for the current tab, now that no source is chosen.
        SetUISourceitemList();
    }

    void _InitResultLabel()
    {
        label_result_stat_title01.text = string.Empty;
        label_result_stat_title02.text = string.Empty;
        label_result_stat_title03.text = string.Empty;

        label_result_stat_value01.text = string.Empty;
        label_result_stat_value02.text = string.Empty;
        label_result_stat_value03.text = string.Empty;
    }

    public void UIResultInfo(long itemIID)
    {
        _InitResultLabel();

        ItemData uiData = new ItemData();

        // Shows nothing new if the promoted item id is not in the player's item list.
        bool b = ObjectManager.instance.playerData.itemList.TryGetValue(itemIID, out uiData);
        if (b == false) { return; }

        m_uiCloneSource.data = uiData;
        label_result_name.text = uiData.item_name;

        spr_next_grade.spriteName = CommonUtil.GetItemGradeName(uiData.grade);

        ResultItemIcon.SetItemData(uiData);

        #region 승급 등급 베이스
        // before
        int next_grade = (int)m_uiCloneSource.data.grade - 1;
        string before_atlas_name = CommonUtil.GetItemGradeCommonAtlas(next_grade);
        spr_before_grade.spriteName = before_atlas_name;

        // next
        string _atlas_name = CommonUtil.GetItemGradeCommonAtlas(next_grade + 1);
        spr_next_grade.spriteName = _atlas_name;

        #endregion 승급 등급 베이스

        #region 메인 옵션
        string optionType01 = string.Empty;
        string optionType02 = string.Empty;
        string optionType03 = string.Empty;

        string optionValue01 = string.Empty;
        string optionValue02 = string.Empty;
        string optionValue03 = string.Empty;

        optionType01 = CommonUtil.GetStatusText(uiData.main_StatType01);
        optionType02 = CommonUtil.GetStatusText(uiData.main_StatType02);
        optionType03 = CommonUtil.GetStatusText(uiData.main_StatType03);

        // A main stat with value 0 or less keeps its name but shows an empty value.
        if (uiData.main_StatValue01 > 0)
        {
            optionValue01 = CommonUtil.ConvertValueStringFormat(uiData.main_StatValue01, STRINGFORMATTYPE.NUMBERING);
        }

        if (uiData.main_StatValue02 > 0)
        {
            optionValue02 = CommonUtil.ConvertValueStringFormat(uiData.main_StatValue02, STRINGFORMATTYPE.NUMBERING);
        }

        if (uiData.main_StatValue03 > 0)
        {
            optionValue03 = CommonUtil.ConvertValueStringFormat(uiData.main_StatValue03, STRINGFORMATTYPE.NUMBERING);
        }

        label_result_stat_title01.text = optionType01;
        label_result_stat_title02.text = optionType02;
        label_result_stat_title03.text = optionType03;

        label_result_stat_value01.text = optionValue01;
        label_result_stat_value02.text = optionValue02;
        label_result_stat_value03.text = optionValue03;
        #endregion 메인 옵션

        #region 서브 옵션
        // The item's grade decides how many sub-option rows are filled; rows past that count are
        // hidden.
        int statusCount = CommonUtil.GetOptionNum((int)uiData.grade);

        for (int i = 0; i < ResultStatusLabels.Length; ++i)
        {
            if (i < statusCount)
            {
                // Only the name label's GameObject is switched on or off for each row.
                if (ResultStatusLabels[i].name.gameObject.activeSelf == false)
                {
                    ResultStatusLabels[i].name.gameObject.SetActive(true);
                }

                byte submType = uiData.GetSubOptionType(i);
                ResultStatusLabels[i].name.text = CommonUtil.GetAttributeText(submType);
                ResultStatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(uiData.GetSubOptionValue(i), CommonUtil.GetAttributeTextFormatType(submType));
            }
            else
            {
                if (ResultStatusLabels[i].name.gameObject.activeSelf == true)
                {
                    ResultStatusLabels[i].name.gameObject.SetActive(false);
                }
            }
        }
        #endregion 서브 옵션
    }

    void _InitStatLabel()
    {
        label_stat_title01.text = string.Empty;
        label_stat_title02.text = string.Empty;
        label_stat_title03.text = string.Empty;

        label_stat_value01.text = string.Empty;
        label_stat_value02.text = string.Empty;
        label_stat_value03.text = string.Empty;
    }

    private void UISourceItemInfo(ItemData data)
    {
        // Swaps the promotion description for the item-info panel while a source item is chosen.
        goDescPromotion.SetActive(false);
        goNextItemInfo.SetActive(true);

        // 스탯 초기화
        _InitStatLabel();

        #region 메인 옵션
        string optionType01 = string.Empty;
        string optionType02 = string.Empty;
        string optionType03 = string.Empty;

        string optionValue01 = string.Empty;
        string optionValue02 = string.Empty;
        string optionValue03 = string.Empty;

        optionType01 = CommonUtil.GetStatusText(data.main_StatType01);
        optionType02 = CommonUtil.GetStatusText(data.main_StatType02);
        optionType03 = CommonUtil.GetStatusText(data.main_StatType03);

        if (data.main_StatValue01 > 0)
        {
            optionValue01 = CommonUtil.ConvertValueStringFormat(data.main_StatValue01, STRINGFORMATTYPE.NUMBERING);
        }

        if (data.main_StatValue02 > 0)
        {
            optionValue02 = CommonUtil.ConvertValueStringFormat(data.main_StatValue02, STRINGFORMATTYPE.NUMBERING);
        }

        if (data.main_StatValue03 > 0)
        {
            optionValue03 = CommonUtil.ConvertValueStringFormat(data.main_StatValue03, STRINGFORMATTYPE.NUMBERING);
        }

        label_stat_title01.text = optionType01;
        label_stat_title02.text = optionType02;
        label_stat_title03.text = optionType03;

        label_stat_value01.text = optionValue01;
        label_stat_value02.text = optionValue02;
        label_stat_value03.text = optionValue03;
        #endregion 메인 옵션

        #region 서브 옵션
        // Same sub-option rule as the result view, applied to the source's StatusLabels.
        int statusCount = CommonUtil.GetOptionNum((int)data.grade);

        for (int i = 0; i < StatusLabels.Length; ++i)
        {
            if (i < statusCount)
            {
                if (StatusLabels[i].name.gameObject.activeSelf == false)
                {
                    StatusLabels[i].name.gameObject.SetActive(true);
                }
               
                byte submType = data.GetSubOptionType(i);
                StatusLabels[i].name.text = CommonUtil.GetAttributeText(submType);
                StatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(data.GetSubOptionValue(i), CommonUtil.GetAttributeTextFormatType(submType));
            }
            else
            {
                if (StatusLabels[i].name.gameObject.activeSelf == true)
                {
                    StatusLabels[i].name.gameObject.SetActive(false);
                }
            }
        }
        #endregion 서브 옵션
    }

    public void OnCloseResult()
    {
        goResult.SetActive(false);
    }

    public void Open()
    {
        this.gameObject.SetActive(true);
        // A result popup left open from an earlier session is closed so the panel opens on the
        // selection window.
        if (goResult.activeSelf)
        {
            goResult.SetActive(false);
        }
        goWindow.SetActive(true);

        goDescPromotion.SetActive(true);
        goNextItemInfo.SetActive(false);

        // Opening always starts with no source or stones and a fresh source list.
        Release_SrcItem();
        SetUISourceitemList();

        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);

        // A new session may send a request right away.
        isRecv = true;
    }

    public void OnClose()
    {
        // Hides the particle objects that DelayPlay switches on, before the panel itself is
        // hidden.
        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The item data currently shown in the grid; ClickSort passes it to the sort UI and
    /// SetUIRefreshList replaces it.
    /// </summary>
    private List<ItemData> itemdata_list = new List<ItemData>();

    /// <summary>
    /// Rebuilds the grid with items that can be promotion sources for the selected tab.
    /// </summary>
    public void SetUISourceitemList()
    {
        SetResourceTab(false);
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();

        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

        // Walks backwards so RemoveAt does not shift an unvisited entry into the current index.
        // Only items of the tab's main type that are not general, costume or belt items, are at
        // their maximum level, and have a grade value below 6 are kept.
        for (int i = itemdata_list.Count - 1; i >= 0; --i)
        {
            if (itemdata_list[i].maintype != (INVEN_TAB_TYPE)_tabStatusNum)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }

            if (itemdata_list[i].maintype == INVEN_TAB_TYPE.GENERAL)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }

            if (itemdata_list[i].maintype == INVEN_TAB_TYPE.COSTUME)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }

            if (itemdata_list[i].slotType == ITEM_EQUIP_SLOT.BELT)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }

            if (itemdata_list[i].itemLevel < itemdata_list[i].itemLevelMAX)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }

            if ((int)itemdata_list[i].grade >= 6)
            {
                itemdata_list.RemoveAt(i);
                continue;
            }
        }

        // Sorts with mode 0 before the icons are built, so grid order follows the sorted list.
        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject prefab = null;

        if (prefab == null)
        {
            prefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item") as GameObject;
        }

        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            prefab = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            prefab.transform.parent = itemListGrid.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localRotation = Quaternion.identity;
            prefab.transform.localScale = Vector3.one;

            UIBlackSmith_Item uiitemicon = prefab.GetComponent<UIBlackSmith_Item>();
            uiitemicon.SetItem(itemdata_list[i], false);
            // Each icon built here is stored in m_uiSource in turn, so after the loop it holds the
            // last one created.
            m_uiSource = uiitemicon;
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

    }

    /// <summary>
    /// The stone entries shown in the grid; RemoveResourceItem calls Clear on each of them.
    /// </summary>
    List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();
    /// <summary>
    /// Rebuilds the grid with promotion stones that fit the current source item; m_uiSource must
    /// already hold the chosen source.
    /// </summary>
    public void SetUIRawsitemList()
    {
        SetResourceTab(true);
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();

        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

        for (int i = itemdata_list.Count - 1; i >= 0; --i)
        {
            // The test is on the source's main type, not on the inventory item's. A weapon, armor
            // or accessory source keeps only its own stone sub-type, and any other source type
            // removes every item.
            if (m_uiSource.data.maintype == INVEN_TAB_TYPE.WEAPON)
            {
                if(itemdata_list[i].sub_type != "isc_grade_up_stone_weapon")
                    itemdata_list.RemoveAt(i);
                continue;
            }

            if (m_uiSource.data.maintype == INVEN_TAB_TYPE.ARMOR)
            {
                if (itemdata_list[i].sub_type != "isc_grade_up_stone_armor")
                    itemdata_list.RemoveAt(i);
                continue;
            }

            if (m_uiSource.data.maintype == INVEN_TAB_TYPE.ACCESSORY)
            {
                if (itemdata_list[i].sub_type != "isc_grade_up_stone_accessory")
                    itemdata_list.RemoveAt(i);
                continue;
            }
            else
            {
                itemdata_list.RemoveAt(i);
                continue;
            }
        }

        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject prefab = null;

        if (prefab == null)
        {
            prefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item") as GameObject;
        }

        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            prefab = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            prefab.transform.parent = itemListGrid.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localRotation = Quaternion.identity;
            prefab.transform.localScale = Vector3.one;

            UIBlackSmith_Item uiitemicon = prefab.GetComponent<UIBlackSmith_Item>();
            uiitemicon.SetItem(itemdata_list[i], false);
            uiitemlist_raw.Add(uiitemicon);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

    }

    void Clear_InvenItems()
    {
        // The child count is read once, and child 0 is destroyed each time; DestroyImmediate
        // removes it at once, so the next child becomes child 0.
        if (itemListGrid.transform.childCount > 0)
        {
            int childCount = itemListGrid.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                GameObject go = itemListGrid.GetChild(0).gameObject;
                if (go)
                {
                    DestroyImmediate(go);
                }
            }
        }
    }

    public GameObject[] goTabButton = new GameObject[3];

    public UIGrid itemListGrid;
    public GameObject goTabResource = null;

    /// <summary>
    /// Resource mode hides the parent of the tab buttons and shows the resource tab; source mode
    /// does the reverse.
    /// </summary>
    void SetResourceTab(bool bValue)
    {
        if (bValue == true)
        {
            goTabButton[0].transform.parent.gameObject.SetActive(false);
            goTabResource.SetActive(true);
        }
        else
        {
            goTabResource.SetActive(false);
            goTabButton[0].transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selected tab index, cast to INVEN_TAB_TYPE when filtering source items.
    /// </summary>
    int _tabStatusNum = 0;

    public void ClickTab(GameObject obj)
    {
        // A tab button's GameObject name must be its tab number as an integer, or int.Parse
        // throws.
        int tabNum = int.Parse(obj.name);
        _tabStatusNum = tabNum;
        SetTabButton();

        // While a source is chosen the grid shows stones, so the tab is only remembered for the
        // next source list.
        if (MODE_PROMOTION == true)
        {
            return;
        }

        SetUISourceitemList();
    }

    private void SetTabButton()
    {
        int count = goTabButton.Length;
        for (int i = 0; i < count; ++i)
        {
            // Every tab is first reset so child 0 shows and child 1 hides; the selected tab then
            // has these swapped.
            goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
            goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        for (int i = 0; i < count; ++i)
        {
            if (i == _tabStatusNum)
            {
                goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
                goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);
                break;
            }
        }
    }

    public void ClickSort()
    {
        UIBlackSmith.instance._uiSort.Open(itemdata_list);
    }

    /// <summary>
    /// Rebuilds the grid from a copy of the given list with no filtering and does not change which
    /// tab area shows. Every icon is also added to uiitemlist_raw.
    /// </summary>
    public void SetUIRefreshList(List<ItemData> list_after_sort)
    {
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();

        itemdata_list = list_after_sort.ToList();

        GameObject prefab = null;

        if (prefab == null)
        {
            prefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item") as GameObject;
        }

        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            prefab = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            prefab.transform.parent = itemListGrid.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localRotation = Quaternion.identity;
            prefab.transform.localScale = Vector3.one;

            UIBlackSmith_Item uiitemicon = prefab.GetComponent<UIBlackSmith_Item>();
            uiitemicon.SetItem(itemdata_list[i], false);
            uiitemlist_raw.Add(uiitemicon);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    public ParticleSystem leftIconParticle;
    public ParticleSystem rightIconParticle;

    private Coroutine currRoutine;
    /// <summary>
    /// Plays the two icon particles one after the other: left at once, right after 0.2 s, then the
    /// direction page after another 0.2 s. Both particles are hidden 1 s later, about 1.4 s in all.
    /// </summary>
    IEnumerator DelayPlay()
    {
        if (!leftIconParticle.gameObject.activeSelf)
        {
            leftIconParticle.gameObject.SetActive(true);
        }

        leftIconParticle.Stop();
        leftIconParticle.Play();
        yield return new WaitForSeconds(0.2f);
        if (!rightIconParticle.gameObject.activeSelf)
        {
            rightIconParticle.gameObject.SetActive(true);
        }
        leftIconParticle.Stop();
        rightIconParticle.Stop();
        rightIconParticle.Play();
        yield return new WaitForSeconds(0.2f);
        rightIconParticle.Stop();
        UIDirectionPageBase.instance.PlayDirection();
        yield return new WaitForSeconds(1f);
        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);

        yield break;
    }
    
    public void StartDelayPlay()
    {
        // Unity's StopCoroutine with a string stops only coroutines started by name, which is why
        // the start call below also passes the name.
        if (currRoutine != null)
            StopCoroutine("DelayPlay");

        currRoutine = StartCoroutine("DelayPlay");
    }
}
