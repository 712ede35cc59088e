/*
 * Drives the blacksmith level-up panel. The player first picks a source item from a tab-filtered
 * inventory grid, then adds equipment or stacks of stones as materials, and the panel previews the
 * resulting level, stat values, gauge fill and gold cost. Chosen materials collect in list_backup.
 * Each add or remove rebuilds the single material slot, reruns CalculateValue against an exp table
 * built for the source's grade and type, and refreshes the labels, grade counts and cost. A
 * level-up click sends the request, and the StartEffect coroutine waits for both its animation and
 * the reply stored by RecvData before LevelUpOK shows the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LantaRex;
using MiroZa;

public class UIBlackSmith_Levelup : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Set to this component in Awake and readable through the static instance property.
    /// </summary>
    private static UIBlackSmith_Levelup _instance = null;

    public static UIBlackSmith_Levelup instance
    {
        get { return _instance; }

        set { _instance = value; }
    }
    #endregion

    #region UI Components
    public GameObject goResult;
    public GameObject goWindow;
    public GameObject goDesc;
    public GameObject goNextInfo;

    public UIProgressBar Value_Gauge;

    public Transform tr_src;
    public Transform tr_raw;
    public UIButton btn_RemoveRaws;
    public UIButton btn_RemoveSrc;

    public UILabel label_level;
    public UILabel label_rawsCount;

    public UILabel label_src_name;

    public UILabel label_levelup_cost;
    public UILabel label_need_cost;

    public UILabel label_stat_title01;
    public UILabel label_stat_title02;
    public UILabel label_stat_title03;

    public UILabel label_stat_value01;
    public UILabel label_stat_value02;
    public UILabel label_stat_value03;

    public UILabel label_next_value01;
    public UILabel label_next_value02;
    public UILabel label_next_value03;

    public UILabel label_result_name;
    public UILabel label_result_before_level;
    public UILabel label_result_next_level;
    public UILabel label_result_stat_title01;
    public UILabel label_result_stat_title02;
    public UILabel label_result_stat_title03;
    public UILabel label_result_value01;
    public UILabel label_result_value02;
    public UILabel label_result_value03;
    public UILabel label_result_next_value01;
    public UILabel label_result_next_value02;
    public UILabel label_result_next_value03;

    public UIItemIcon ResultIemIcon;
    public GameObject ResultIconSlot;

    /// <summary>
    /// True once AddSourceItem has chosen a source, and false again after Release_SrcItem. ClickTab
    /// and ClickTabToInsideInven rebuild the source list only while it is false.
    /// </summary>
    bool m_bIsLevelup = false;

    public Collider levelupBtnCollider;
    public Collider bundleBtnCollier;

    public ParticleSystem endParticle;
    public Animator effectAnim;
    /// <summary>
    /// StartEffect sets this to true and then waits for it to become false. No method of this class
    /// clears it, so that wait depends on it being reset elsewhere.
    /// </summary>
    public bool isPlayEffectAnim = false;

    Coroutine currRoutine;
    /// <summary>
    /// Gate for OnLevelUpClick. Open and RecvData set it to true and StartEffect clears it, so a
    /// second request cannot start until the reply to the first has been stored.
    /// </summary>
    public bool isRecv = false;

    /// <summary>
    /// Reply values stored by RecvData and passed to LevelUpOK once StartEffect has finished
    /// waiting.
    /// </summary>
    long itemIID;
    byte level;
    int exp;

    public TweenScale resultTweenScale;

    /// <summary>
    /// One count label per grade bucket filled by UpdateRawsItemGrade; all six indices are written,
    /// so all six must be assigned.
    /// </summary>
    public UILabel[] label_item_grade = new UILabel[6];

    /// <summary>
    /// Source item level captured in OnLevelUpClick before the request is sent; _UIResultItemStat
    /// uses it for the before column.
    /// </summary>
    int beforeLevel = 0;
    #endregion




    /// <summary>
    /// m_uiCloneSource is the copy shown under tr_src. _m_uiSource starts as the inventory entry
    /// passed to AddSourceItem, and SetUIRawsitemList then points it at that copy.
    /// </summary>
    UIBlackSmith_Item m_uiCloneSource = null;
    UIBlackSmith_Item _m_uiSource = null;

    List<UIBlackSmith_Item> list_uiraws = new List<UIBlackSmith_Item>();

    /// <summary>
    /// Materials chosen for the next level-up, one ItemData per pick. A stone stack is a single
    /// entry whose itemCount holds the chosen amount. Exp, cost, grade counts and the count label
    /// are all derived from this list.
    /// </summary>
    List<ItemData> list_backup = new List<ItemData>();

    /// <summary>
    /// Gold total computed by UpdateLevelupCost and compared with the player's gold in
    /// OnLevelUpClick.
    /// </summary>
    int nTotalCost = 0;

    const float DEF_ADD_VALUE = 0.2f;

    /// <summary>
    /// m_nLevel is the preview level after all materials are applied, m_nLevelCount the number of
    /// levels gained, and m_fRemain the fill fraction toward the next level. The Before fields
    /// receive the previous preview just before each recalculation.
    /// </summary>
    private int m_nRawsItemCount = 0;
    private float m_fTotalExp = 0f;
    private int m_nLevel = 0;
    private int m_nLevelCount = 0;
    private int m_nBeforeLevelCount = 0;
    /// <summary>
    /// Holds one entry per level up to the max level, each with the same per-level exp requirement.
    /// ReadExpTable fills it.
    /// </summary>
    private List<int> need_exp_table = new List<int>();
    private float m_fRemain = 0;
    private float m_fBeforeRemain = 0;
    private float m_fBaseExp = 0;
    /// <summary>
    /// Whole exp left over below the next level. It is sent with the level-up request.
    /// </summary>
    int m_EtcExp = 0;

    #region tab 관련
    public UIGrid itemListGrid;
    public GameObject[] goTabButton = new GameObject[3];
    public GameObject goTabResource;
    public UILabel label_inven_count;

    List<ItemData> itemdata_list = new List<ItemData>();
    List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();

    /// <summary>
    /// Index of the selected inventory tab. SetUISourceitemList compares it with the int value of
    /// each item's maintype.
    /// </summary>
    int _tabStatusNum = 0;
    #endregion

    #region 아이템 제련석 관련 팝업
    public UIPopupBase goPopup_count;
    public UILabel label_count;
    public UILabel label_maxCount;
    public UISlider _uiSlider;
    public UIInput input_count;

    /// <summary>
    /// m_nStoneCount is the amount chosen in the stone popup and m_nMaxCount is its upper bound
    /// from OpenPopupCount. ui_stoneItem is the stone entry being configured.
    /// </summary>
    int m_nStoneCount = 0;
    int m_nMaxCount = 0;
    int m_limitStoneCount = 0;
    UIBlackSmith_Item ui_stoneItem;

    public GameObject bundlePopupObj;
    #endregion

    /// <summary>
    /// Registers the singleton and builds the result popup's item icon from a prefab under
    /// ResultIconSlot; this replaces any ResultIemIcon reference set in the inspector. It also
    /// hooks OnCloseResult to the result popup's DisableHandler, so hiding that popup runs it.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        GameObject go = ResourceManager.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;

        GameObject go_ = Instantiate<GameObject>(go);
        go_.transform.parent = ResultIconSlot.transform;
        CommonUtil.InitTransform(go_.transform);

        ResultIemIcon = go_.GetComponent<UIItemIcon>();
        goResult.GetComponent<UIPopupBase>().DisableHandler += OnCloseResult;
    }

    public bool MODE_LEVELUP
    {
        get { return m_bIsLevelup; }
        set { m_bIsLevelup = value; }
    }

    public UIBlackSmith_Item m_uiSource
    {
        get { return _m_uiSource; }
        set { _m_uiSource = value; }
    }

    /// <summary>
    /// Makes src_item the item to level. It marks the inventory entry selected, shows a renamed
    /// copy under tr_src and drops old materials. It then seeds the preview from the item's stored
    /// level and exp before the grid switches to material candidates. CalculateValue must run
    /// before the two label updates because they read m_nLevel.
    /// </summary>
    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        m_uiSource = src_item;
        m_uiSource.m_IsBaseItem = true;
        m_uiSource.SetSelect(true);

        GameObject go_ = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject);
        UIBlackSmith_Item src_itm = go_.GetComponent<UIBlackSmith_Item>();
        src_itm.SetItem(m_uiSource.data);

        MODE_LEVELUP = true;

        m_uiCloneSource = src_itm;
        m_uiCloneSource.name = "Clone_" + m_uiCloneSource.name;
        btn_RemoveSrc.gameObject.SetActive(true);

        // Materials picked for an earlier source are dropped so they cannot count toward this one.
        list_backup.Clear();

        label_src_name.text = src_itm.data.item_name;
        m_fBaseExp = m_uiSource.data.itemExp;
        m_nLevel = m_uiSource.data.itemLevel;

        CalculateValue();
        _UIUpdateItemLv();
        _UIUpdateItemStat();

        goDesc.SetActive(false);
        goNextInfo.SetActive(true);

        // Switches the grid to materials for this source. Its last step also repoints m_uiSource
        // at the copy under tr_src.
        SetUIRawsitemList();
    }

    /// <summary>
    /// Removes a stone entry from the materials by itemUID, searching from the end and removing at
    /// most one match. It then recalculates the preview and clears the matching grid entry.
    /// m_nRawsItemCount drops by the number of entries removed (0 or 1), not by the stone amount.
    /// </summary>
    public void RemoveAllStone(UIBlackSmith_Item bs_item)
    {
        // The slot is emptied first. _UILastItem then rebuilds it for whatever entry is now last,
        // or leaves it empty when none remain.
        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        int remove_cnt = 0;

        for (int i = (list_backup.Count - 1); i >= 0; i--)
        {
            if (bs_item.data.itemUID == list_backup[i].itemUID)
            {
                list_backup.Remove(list_backup[i]);
                remove_cnt++;
                break;
            }
        }

        _UILastItem();

        // The previous preview level and fill are saved before CalculateValue overwrites them.
        m_nBeforeLevelCount = m_nLevel;
        m_fBeforeRemain = m_fRemain;
        CalculateValue();

        m_nRawsItemCount -= remove_cnt;
        UIUpdateRawsCount();

        _UIUpdateItemLv();
        _UIUpdateItemStat();

        UpdateRawsItemGrade();
        UpdateLevelupCost();

        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            if (bs_item.data.itemUID == uiitemlist_raw[i].data.itemUID)
            {
                uiitemlist_raw[i].Clear();
                return;
            }
        }
    }

    /// <summary>
    /// Deselects the grid entry and drops list_backup entries that have the same slotNum. It then
    /// runs the same refresh sequence as the add path.
    /// </summary>
    public void RemoveResourceItem(UIBlackSmith_Item bs_item)
    {
        bs_item.SetSelect(false);

        for (int i = 0; i < list_backup.Count; i++)
        {
            if (list_backup[i].slotNum == bs_item.data.slotNum)
            {
                list_backup.RemoveAt(i);
            }
        }

        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        _UILastItem();

        m_nBeforeLevelCount = m_nLevel;
        m_fBeforeRemain = m_fRemain;
        CalculateValue();

        m_nRawsItemCount--;
        UIUpdateRawsCount();

        _UIUpdateItemLv();
        _UIUpdateItemStat();

        UpdateRawsItemGrade();
        UpdateLevelupCost();
    }

    /// <summary>
    /// Refuses the pick, with a warning, when the preview already reaches the source's max level or
    /// the material limit is full. Otherwise it records the result of CreateCloneData for the
    /// item's data. It then refreshes the preview, count, stats, grade counts and cost in that
    /// order.
    /// </summary>
    public void AddResourceItem(UIBlackSmith_Item bs_item)
    {
        int item_max_lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        if (m_nLevel >= item_max_lv)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.ILLEGAL_ITEM_LEVELUP_REQUEST);
            return;
        }

        // The limit is the int value of ITEM_LEVELUP_BASE_ITEM. With a limit of 10 and 10 entries
        // already chosen, the eleventh pick is rejected.
        if (list_backup.Count >= (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.MAXIMUM_ITEM_LEVELUP, ((int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM).ToString());
            return;
        }

        btn_RemoveRaws.gameObject.SetActive(true);

        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        bs_item.SetSelect(true);

        // A copy of the grid entry is placed in the slot. _UILastItem below then destroys the slot
        // contents and builds a fresh slot from the prefab for the last entry.
        GameObject go_ = NGUITools.AddChild(tr_raw.gameObject, bs_item.gameObject);
        UIBlackSmith_Item src_itm = go_.GetComponent<UIBlackSmith_Item>();
        src_itm.SetItem(bs_item.data, true);
        src_itm.SetRawsItem();

        ItemData temp_data = bs_item.data.CreateCloneData();

        list_backup.Add(temp_data);

        _UILastItem();

        m_nBeforeLevelCount = m_nLevel;
        m_fBeforeRemain = m_fRemain;
        CalculateValue();

        m_nRawsItemCount++;
        UIUpdateRawsCount();

        _UIUpdateItemLv();
        _UIUpdateItemStat();

        UpdateRawsItemGrade();
        UpdateLevelupCost();
    }

    /// <summary>
    /// Cost is item_levelup_gold times itemCount, summed over all entries. For example, two items
    /// at 500 gold plus a 30-stone entry at 20 each gives 500 + 500 + 600 = 1600.
    /// </summary>
    private void UpdateLevelupCost()
    {
        nTotalCost = 0;
        int backup_count = list_backup.Count;
        for (int i = 0; i < backup_count; i++)
        {
            nTotalCost += (list_backup[i].item_levelup_gold * list_backup[i].itemCount);
        }

        label_need_cost.text = CommonUtil.ConvertValueStringFormat(nTotalCost, VelveVio.STRINGFORMATTYPE.NUMBERING);
    }

    /// <summary>
    /// Material exp is item_levelup_exp times itemCount, summed over list_backup. An empty list
    /// yields 0.
    /// </summary>
    private float _GetRawsExp()
    {
        float raw_exp = 0f;
        for (int i = 0; i < list_backup.Count; i++)
        {
            raw_exp += list_backup[i].item_levelup_exp * list_backup[i].itemCount;
        }

        return raw_exp;
    }

    /// <summary>
    /// Recomputes the preview from scratch. It reloads the exp table, starts at the source's stored
    /// level and spends base exp plus material exp one level at a time. Example with 100 exp per
    /// level, stored level 3, max 10, base 30 and materials 250: the 280 total drops to 180 (level
    /// 4), then 80 (level 5). Since 80 &lt; 100 the loop stops, with m_EtcExp 80 and m_fRemain 0.8.
    /// </summary>
    private void CalculateValue()
    {
        //먼저 경험치 테이블 읽기 
        ReadExpTable();

        m_nLevel = m_uiSource.data.itemLevel;
        m_fBaseExp = m_uiSource.data.itemExp;

        m_nLevelCount = 0;
        m_fTotalExp = m_fBaseExp + _GetRawsExp();

        float remain_exp = m_fTotalExp;
        // The loop starts at the stored level, so earlier table entries are never spent. If it
        // runs off the end of the table, m_EtcExp and m_fRemain keep their earlier values and the
        // gauge is zeroed below.
        for (int i = m_uiSource.data.itemLevel; i < need_exp_table.Count; i++)
        {
            float need_exp = need_exp_table[i];
            if (remain_exp >= need_exp_table[i])
            {
                remain_exp -= need_exp;
                m_nLevelCount++;
                m_nLevel++;
            }
            else
            {
                m_EtcExp = (int)remain_exp;
                // Multiplying and then dividing by 100 leaves the plain ratio, which ranges from 0
                // up to just under 1.
                m_fRemain = (((remain_exp / need_exp) * 100) / 100);
                break;
            }
        }

        Value_Gauge.value = 0;
        Value_Gauge.value = m_fRemain;

        // At max level the gauge is shown empty rather than partly filled.
        int item_max_lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        if (m_nLevel >= item_max_lv)
        {
            Value_Gauge.value = 0;
        }
    }

    /// <summary>
    /// Builds need_exp_table from the first row of the game data table. It finds the first grade
    /// entry that matches the source's grade and mainTypeStr, then repeats that entry's
    /// item_exp_per_level once per level up to the max. With no source the table stays empty. With
    /// no matching entry every value is 0, so CalculateValue climbs straight to the max level.
    /// </summary>
    private void ReadExpTable()
    {
        need_exp_table.Clear();
        if(m_uiSource == null)
        {
            return;
        }

        XML_GameData_Table xmltable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;

        int grade = m_uiSource.data.grade;
        int need_exp = 0;

        for (int i = 0; i < xmltable.tabledata[0].item_grade_info[0].item_grade_info.Count; i++)
        {
            if (xmltable.tabledata[0].item_grade_info[0].item_grade_info[i].grade == m_uiSource.data.grade
                && xmltable.tabledata[0].item_grade_info[0].item_grade_info[i].item_main_type == m_uiSource.data.mainTypeStr)
            {
                need_exp = xmltable.tabledata[0].item_grade_info[0].item_grade_info[i].item_exp_per_level;
                break;
            }
        }

        int item_max_lval = CommonUtil.GetItemLevel_Max(grade, m_uiSource.data.itemTrans_Count);
        for (int i = 0; i < item_max_lval; i++)
        {
            need_exp_table.Add(need_exp);
        }
    }

    /// <summary>
    /// Shows the most recently added material in the tr_raw slot, built from the prefab. With no
    /// materials it only hides the remove button and leaves the slot as the caller emptied it.
    /// </summary>
    void _UILastItem()
    {
        if (list_backup.Count <= 0)
        {
            btn_RemoveRaws.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < tr_raw.childCount; i++)
        {
            GameObject go = tr_raw.GetChild(i).gameObject;
            if (go)
            {
                DestroyImmediate(go);
            }
        }

        ItemData data = null;

        // This loop only leaves data holding the last entry of list_backup.
        for (int i = 0; i < list_backup.Count; i++)
        {
            data = list_backup[i];
        }

        GameObject src_go = NGUITools.AddChild(tr_raw.gameObject, ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item") as GameObject);
        UIBlackSmith_Item src_itm = src_go.GetComponent<UIBlackSmith_Item>();
        src_itm.SetItem(data);
        src_itm.SetRawsItem();
    }

    /// <summary>
    /// Counts materials per grade bucket. Grades 2 to 5 go to index grade - 1, grade 6 and above to
    /// index 5, and grade 1 or below to index 0. Each entry counts once, whatever its itemCount.
    /// </summary>
    void UpdateRawsItemGrade()
    {
        int[] grade_count = new int[6];

        for (int i = 0; i < list_backup.Count; i++)
        {
            if (list_backup[i].grade > 5)
            {
                grade_count[5]++;
            }
            else if (list_backup[i].grade > 4)
            {
                grade_count[4]++;
            }
            else if (list_backup[i].grade > 3)
            {
                grade_count[3]++;
            }
            else if (list_backup[i].grade > 2)
            {
                grade_count[2]++;
            }
            else if (list_backup[i].grade > 1)
            {
                grade_count[1]++;
            }
            else
            {
                grade_count[0]++;
            }
        }

        for (int j = 0; j < 6; j++)
        {
            label_item_grade[j].text = grade_count[j].ToString();
        }
    }

    /// <summary>
    /// Blanks the result popup's stat labels and hides its next-value labels. _UIResultItemStat
    /// then re-enables only the rows for stats the item has.
    /// </summary>
    void _InitUILabelResultClear()
    {
        label_result_stat_title01.text = string.Empty;
        label_result_stat_title02.text = string.Empty;
        label_result_stat_title03.text = string.Empty;

        label_result_value01.text = string.Empty;
        label_result_value02.text = string.Empty;
        label_result_value03.text = string.Empty;

        label_result_next_value01.text = string.Empty;
        label_result_next_value02.text = string.Empty;
        label_result_next_value03.text = string.Empty;

        label_result_next_value01.gameObject.SetActive(false);
        label_result_next_value02.gameObject.SetActive(false);
        label_result_next_value03.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blanks the preview stat labels and hides the next-value labels, so stats whose value is 0
    /// stay hidden after _UIUpdateItemStat.
    /// </summary>
    void _InitUILabelClear()
    {
        label_stat_title01.text = string.Empty;
        label_stat_title02.text = string.Empty;
        label_stat_title03.text = string.Empty;

        label_stat_value01.text = string.Empty;
        label_stat_value02.text = string.Empty;
        label_stat_value03.text = string.Empty;

        label_next_value01.text = string.Empty;
        label_next_value02.text = string.Empty;
        label_next_value03.text = string.Empty;

        label_next_value01.gameObject.SetActive(false);
        label_next_value02.gameObject.SetActive(false);
        label_next_value03.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills up to three stat rows, showing a row only when its main value is above 0. Current
    /// values use the stored item level. Next values use the preview level and are shown as
    /// total(base + level and enchant bonus).
    /// </summary>
    void _UIUpdateItemStat()
    {
        _InitUILabelClear();

        ItemData item = m_uiSource.data;

        // 현재 스탯
        if (item.main_StatValue01 > 0)
        {
            label_stat_value01.gameObject.SetActive(true);

            int add_cur = CommonUtil.GetItemLevelUpStat_Add(item.itemLevel, item.main_StatValue01);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(m_uiSource.data.itemEnchat_Level, m_uiSource.data.main_StatValue01);
            int total = item.main_StatValue01 + add_cur + add_enchant;
            label_stat_value01.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType01)));
        }
        if (item.main_StatValue02 > 0)
        {
            label_stat_value02.gameObject.SetActive(true);

            int add_cur = CommonUtil.GetItemLevelUpStat_Add(item.itemLevel, item.main_StatValue02);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(m_uiSource.data.itemEnchat_Level, m_uiSource.data.main_StatValue02);
            int total = item.main_StatValue02 + add_cur + add_enchant;
            label_stat_value02.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType02)));
        }
        if (item.main_StatValue03 > 0)
        {
            label_stat_value03.gameObject.SetActive(true);

            int add_cur = CommonUtil.GetItemLevelUpStat_Add(item.itemLevel, item.main_StatValue03);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(m_uiSource.data.itemEnchat_Level, m_uiSource.data.main_StatValue03);
            int total = item.main_StatValue03 + add_cur + add_enchant;
            label_stat_value03.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType03)));
        }

        int nextLv = 0;

        // nextLv is the preview level clamped to itemLevelMAX. The check against 40 runs last, so
        // any preview of 40 or more shows level 40 whatever itemLevelMAX is; for example,
        // itemLevelMAX 50 with a preview of 45 gives 40.
        if (m_nLevel >= m_uiSource.data.itemLevelMAX)
        {
            nextLv = m_uiSource.data.itemLevelMAX;
        }
        else
        {
            nextLv = m_nLevel;
        }

        // 최대 40렙
        if (m_nLevel >= 40)
        {
            nextLv = 40;
        }

        // 다음 스탯
        if (item.main_StatValue01 > 0)
        {
            label_stat_title01.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(item.main_StatType01));

            label_next_value01.gameObject.SetActive(true);
            int nBasic = item.main_StatValue01;
            int nAdd = CommonUtil.GetItemLevelUpStat_Add(nextLv, item.main_StatValue01);
            int nEnchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue01);
            VelveVio.STRINGFORMATTYPE stringFormatType = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType01));
            label_next_value01.text = CommonUtil.ConvertValueStringFormat(nBasic + nAdd + nEnchant, stringFormatType)
                                    + "(" + CommonUtil.ConvertValueStringFormat(nBasic, stringFormatType)
                                    + " + " + CommonUtil.ConvertValueStringFormat(nAdd + nEnchant, stringFormatType) + ")";
        }
        if (item.main_StatValue02 > 0)
        {
            label_stat_title02.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(item.main_StatType02));

            label_next_value02.gameObject.SetActive(true);

            int nBasic = item.main_StatValue02;
            int nAdd = CommonUtil.GetItemLevelUpStat_Add(nextLv, item.main_StatValue02);
            int nEnchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue02);
            VelveVio.STRINGFORMATTYPE stringFormatType = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType02));
            label_next_value02.text = CommonUtil.ConvertValueStringFormat(nBasic + nAdd + nEnchant, stringFormatType)
                                    + "(" + CommonUtil.ConvertValueStringFormat(nBasic, stringFormatType)
                                    + " + " + CommonUtil.ConvertValueStringFormat(nAdd + nEnchant, stringFormatType) + ")";
        }
        if (item.main_StatValue03 > 0)
        {
            label_stat_title03.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(item.main_StatType03));

            label_next_value03.gameObject.SetActive(true);
            int nBasic = item.main_StatValue03;
            int nAdd = CommonUtil.GetItemLevelUpStat_Add(nextLv, item.main_StatValue03);
            int nEnchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue03);
            VelveVio.STRINGFORMATTYPE stringFormatType = CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(item.main_StatType03));
            label_next_value03.text = CommonUtil.ConvertValueStringFormat(nBasic + nAdd + nEnchant, stringFormatType)
                                    + "(" + CommonUtil.ConvertValueStringFormat(nBasic, stringFormatType)
                                    + " + " + CommonUtil.ConvertValueStringFormat(nAdd + nEnchant, stringFormatType) + ")";
        }
    }

    /// <summary>
    /// Fills the result popup. The before column uses a clone of the shown copy with its level
    /// forced to beforeLevel. The after column uses the source data at nNextLevel. OpenResult calls
    /// this before writing the new level into the data, which does not matter here because the
    /// after column takes its level only from nNextLevel.
    /// </summary>
    void _UIResultItemStat(int nNextLevel)
    {
        _InitUILabelResultClear();

        ItemData clone_item = m_uiCloneSource.data.CreateCloneData();
        clone_item.itemLevel = (byte)beforeLevel;
        label_result_before_level.text = clone_item.itemLevel.ToString();
        label_result_next_level.text = nNextLevel.ToString();

        ItemData item = m_uiSource.data;

        // 현재 스탯
        if (clone_item.main_StatValue01 > 0)
        {
            int add_cur = CommonUtil.GetItemLevelUpStat_Add(clone_item.itemLevel, clone_item.main_StatValue01);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(clone_item.itemEnchat_Level, clone_item.main_StatValue01);
            int total = clone_item.main_StatValue01 + add_cur + add_enchant;
            label_result_value01.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType01)));
        }
        if (clone_item.main_StatValue02 > 0)
        {
            int add_cur = CommonUtil.GetItemLevelUpStat_Add(clone_item.itemLevel, clone_item.main_StatValue02);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(clone_item.itemEnchat_Level, clone_item.main_StatValue02);
            int total = clone_item.main_StatValue02 + add_cur + add_enchant;
            label_result_value02.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType02)));
        }
        if (clone_item.main_StatValue03 > 0)
        {
            int add_cur = CommonUtil.GetItemLevelUpStat_Add(clone_item.itemLevel, clone_item.main_StatValue03);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(clone_item.itemEnchat_Level, clone_item.main_StatValue03);
            int total = clone_item.main_StatValue03 + add_cur + add_enchant;
            label_result_value03.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType03)));
        }

        // 다음 스탯
        if (item.main_StatValue01 > 0)
        {
            label_result_stat_title01.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType01));

            label_result_next_value01.gameObject.SetActive(true);
            int add_next = CommonUtil.GetItemLevelUpStat_Add(nNextLevel, item.main_StatValue01);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue01);
            int total = item.main_StatValue01 + add_next + add_enchant;
            label_result_next_value01.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType01)));
        }
        if (item.main_StatValue02 > 0)
        {
            label_result_stat_title02.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType02));

            label_result_next_value02.gameObject.SetActive(true);
            int add_next = CommonUtil.GetItemLevelUpStat_Add(nNextLevel, item.main_StatValue02);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue02);
            int total = item.main_StatValue02 + add_next + add_enchant;
            label_result_next_value02.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType02)));
        }
        if (item.main_StatValue03 > 0)
        {
            label_result_stat_title03.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType03));

            label_result_next_value03.gameObject.SetActive(true);
            int add_next = CommonUtil.GetItemLevelUpStat_Add(nNextLevel, item.main_StatValue03);
            int add_enchant = CommonUtil.GetItemEnchantLvStat_Add(item.itemEnchat_Level, item.main_StatValue03);
            int total = item.main_StatValue03 + add_next + add_enchant;
            label_result_next_value03.text = CommonUtil.ConvertValueStringFormat(total, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(clone_item.main_StatType03)));
        }
        // The icon and the name both show the source item.
        ResultIemIcon.SetItemData(item);

        label_result_name.text = item.item_name;
    }

    /// <summary>
    /// Shows "Lv.preview / max", clamping the preview to the max; a preview of 12 with a max of 10
    /// reads "Lv.10 / 10".
    /// </summary>
    void _UIUpdateItemLv()
    {
        int item_max_lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        if (m_nLevel > item_max_lv)
        {
            label_level.text = "Lv." + item_max_lv.ToString() + " / " + item_max_lv.ToString();
        }
        else
        {
            label_level.text = "Lv." + m_nLevel.ToString() + " / " + item_max_lv.ToString();
        }
    }

    /// <summary>
    /// Counts list_backup entries against the material limit, so a stone stack counts once.
    /// </summary>
    void UIUpdateRawsCount()
    {
        label_rawsCount.text = list_backup.Count.ToString() + " / " + (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM;
    }

    //비우기 버튼
    public void Release_SrcItem()
    {
        //원본 지우기
        if (tr_src.childCount > 0)
        {
            GameObject go = tr_src.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }
        //원본 지우기 버튼 끄고
        btn_RemoveSrc.gameObject.SetActive(false);

        //재료 다지우기
        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        //재료비우기 버튼 끄기
        btn_RemoveRaws.gameObject.SetActive(false);

        // With the slot objects destroyed, the preview counters and gauge go back to zero.
        // m_uiSource keeps its reference and list_backup is not cleared here, so the count label
        // shows the list's current size.
        m_nLevel = 0;
        m_nLevelCount = 0;
        m_fTotalExp = 0;
        m_nRawsItemCount = 0;

        Value_Gauge.value = 0;

        MODE_LEVELUP = false;
        label_src_name.text = "메인";
        label_level.text = string.Empty;

        UIUpdateRawsCount();

        _InitUILabelClear();

        goDesc.SetActive(true);
        goNextInfo.SetActive(false);

        // Having left level-up mode, the grid returns to source candidates for the current tab.
        SetUISourceitemList();
    }

    /// <summary>
    /// Deselects every grid entry, drops all materials and empties the slot. It then recalculates
    /// so the preview falls back to the source's own level and exp. It needs a source in m_uiSource
    /// because CalculateValue reads it.
    /// </summary>
    public void Release_AllRawItems()
    {
        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }
        list_backup.Clear();

        //재료 다지우기
        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        //재료비우기 버튼 끄기
        btn_RemoveRaws.gameObject.SetActive(false);

        _UILastItem();

        m_nBeforeLevelCount = m_nLevel;
        m_fBeforeRemain = m_fRemain;
        CalculateValue();

        m_nRawsItemCount = 0;
        UIUpdateRawsCount();

        _UIUpdateItemLv();
        _UIUpdateItemStat();

        UpdateRawsItemGrade();
        UpdateLevelupCost();
    }

    /// <summary>
    /// Starts a level-up only when no request is pending, the player has at least nTotalCost gold
    /// and at least one material is chosen. It records the level before the change, then sends the
    /// source data, the preview level as a byte, the leftover exp and the material list.
    /// StartEffect is restarted by name so that the string overload of StopCoroutine can stop an
    /// earlier run.
    /// </summary>
    public void OnLevelUpClick()
    {
        if (isRecv == false)
            return;

        ulong nGold = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD);

        if (nGold < (ulong)nTotalCost)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.NO_GOLD);
            return;
        }

        if (list_backup.Count <= 0)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.NO_LEVELUP_MATERIAL);
            return;
        }

        beforeLevel = m_uiSource.data.itemLevel;
        //용광로 레벨업 전송
        Network_Send.Instance.C2G_Item_Levelup_Request(
            m_uiSource.data,
            (byte)(m_nLevel),
            m_EtcExp,
            list_backup);

        if (currRoutine != null)
        {
            StopCoroutine("StartEffect");
            currRoutine = null;
        }

        currRoutine = StartCoroutine("StartEffect");
        UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_01");
    }

    /// <summary>
    /// Shows the result popup first, while beforeLevel and the copy still describe the old state.
    /// It then writes the new level and exp into the matching grid entries, the source and the
    /// copy. An item that has reached itemLevelMAX is released back to source selection; otherwise
    /// the material list is rebuilt for the same source.
    /// </summary>
    void OpenResult(long itemUID, int nLevel, int exp)
    {
        UIBlackSmith.instance.PlayBlackSmithSound("UI_item_level_up_02");
        goResult.SetActive(true);
        _UIResultItemStat(nLevel);

        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            if (uiitemlist_raw[i].data.itemUID == itemUID)
            {
                uiitemlist_raw[i].data.itemLevel = (byte)nLevel;
                uiitemlist_raw[i].data.itemExp = exp;
            }
        }

        m_uiSource.data.itemLevel = (byte)nLevel;
        m_uiSource.data.itemExp = exp;

        // After SetUIRawsitemList, m_uiSource and m_uiCloneSource refer to the same component, so
        // these lines repeat the write before refreshing the copy's display.
        m_uiCloneSource.data.itemLevel = (byte)nLevel;
        m_uiCloneSource.data.itemExp = exp;
        m_uiCloneSource.RefresUIInfo();

        if (m_uiSource.data.itemLevel >= (m_uiSource.data.itemLevelMAX))
        {
            Release_SrcItem();

        }
        else
        {
            SetUIRawsitemList();
        }
    }

    /// <summary>
    /// Runs once StartEffect has seen both the animation finish and the reply arrive. It replays
    /// the result tween and applies the reply through OpenResult. It then clears the material slot,
    /// the selections, list_backup and the exp table, and recomputes cost, grade counts and preview
    /// with no materials.
    /// </summary>
    public void LevelUpOK(long itemUID, byte level, int exp)
    {
        resultTweenScale.enabled = true;
        resultTweenScale.ResetToBeginning();
        OpenResult(itemUID, level, exp);

        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }
        m_nRawsItemCount = 0;
        need_exp_table.Clear();
        list_backup.Clear();
        label_rawsCount.text = list_backup.Count.ToString() + " / " + (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM;

        UpdateLevelupCost();
        UpdateRawsItemGrade();
        // CalculateValue reloads the exp table that was just cleared, so the preview reflects the
        // new stored level.
        CalculateValue();
        btn_RemoveRaws.gameObject.SetActive(false);

    }

    /// <summary>
    /// Runs through the result popup's DisableHandler. It advances the UITutorialBase instance when
    /// one exists, then hides the popup.
    /// </summary>
    public void OnCloseResult()
    {
        if (UITutorialBase.instance != null)
        {
            UITutorialBase.instance.NextCall();
        }
        goResult.SetActive(false);
    }
    #region 탭 리스트
    /// <summary>
    /// Resets the panel each time it opens. The result, count and bundle popups are hidden, effects
    /// are off and no source is selected. isRecv is set to true so that a level-up can be
    /// requested.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);

        if (goResult.activeSelf)
        {
            goResult.SetActive(false);
        }

        goWindow.SetActive(true);
        goDesc.SetActive(true);
        goNextInfo.SetActive(false);
        goPopup_count.gameObject.SetActive(false);

        Release_SrcItem();

        endParticle.gameObject.SetActive(false);
        effectAnim.gameObject.SetActive(false);

        isRecv = true;

        bundlePopupObj.SetActive(false);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Spends material exp alone, without the source's base exp, through the table from index 0. It
    /// returns what is left before the first level it cannot pay for; 250 against 100 per level
    /// returns 50. If every entry is paid for, or the table is empty, it returns 0.
    /// </summary>
    private int _GetLastExp()
    {
        int remain_exp = 0;
        float raw_exp = _GetRawsExp();
        for (int i = 0; i < need_exp_table.Count; i++)
        {
            float need_exp = need_exp_table[i];
            if (raw_exp >= need_exp_table[i])
            {
                raw_exp -= need_exp;
            }
            else
            {
                remain_exp = (int)raw_exp;
                break;
            }
        }

        return remain_exp;
    }

    //강화 개체에서 처리되었을 경우
    public void InsideItemLevelUp(ItemData data)
    {
        // Finds the grid entry holding this data object and clicks it, as a user would. A null or
        // unmatched data does nothing.
        if (data == null)
        {
            return;
        }

        //얻어온 개체를 순차 검색 
        for (int i = 0; i < uiitemlist_raw.Count; ++i)
        {
            if (data == uiitemlist_raw[i].data)
            {
                uiitemlist_raw[i].ClickItem();
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid with items that can be a source. It keeps only items whose maintype int
    /// equals the selected tab, and excludes general, costume and belt items as well as any item
    /// already at itemLevelMAX. The list is sorted with ItemListSort, one prefab instance is
    /// created per item, and the grid, scroll view and count label are reset.
    /// </summary>
    public void SetUISourceitemList()
    {
        SetResourceTab(false);
        Clear_InvenItems();

        itemdata_list.Clear();
        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

        // Walking backwards keeps the indices valid while RemoveAt shifts later items.
        for (int i = itemdata_list.Count - 1; i >= 0; i--)
        {
            if ((int)itemdata_list[i].maintype != _tabStatusNum)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (itemdata_list[i].slotType == VelveVio.ITEM_EQUIP_SLOT.BELT)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (itemdata_list[i].itemLevel >= itemdata_list[i].itemLevelMAX)
            {
                itemdata_list.RemoveAt(i);
            }
        }

        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject src_go = null;
        if (src_go == null)
        {
            src_go = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }
        for (int i = 0; i < itemdata_list.Count; i++)
        {
            src_go = Instantiate<GameObject>(src_go, Vector3.zero, Quaternion.identity);
            src_go.transform.parent = itemListGrid.transform;
            src_go.transform.localPosition = Vector3.zero;
            src_go.transform.localRotation = Quaternion.identity;
            src_go.transform.localScale = Vector3.one;

            UIBlackSmith_Item src_itm = src_go.GetComponent<UIBlackSmith_Item>();
            src_itm.SetItem(itemdata_list[i]);

            uiitemlist_raw.Add(src_itm);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        UpdateInventoryCount();
    }
    /// <summary>
    /// Rebuilds the grid with material candidates for the current source. These are equipment of
    /// the same maintype with a nonzero inventory value and a different itemUID, plus general items
    /// whose sub_type is the floatstone string that matches the source's maintype. For any other
    /// source type, general items are dropped.
    /// </summary>
    public void SetUIRawsitemList()
    {
        SetResourceTab(true);
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();
        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

        for (int i = itemdata_list.Count - 1; i >= 0; i--)
        {
            if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
            {
                // Source maintype 0 pairs with "isc_floatstone_weapon", ARMOR with
                // "isc_floatstone_armor" and ACCESSORY with "isc_floatstone_accessory". A matching
                // item is kept by the empty branch.
                if ((int)m_uiSource.data.maintype == 0)
                {
                    if (itemdata_list[i].sub_type == "isc_floatstone_weapon")
                    {

                    }
                    else
                        itemdata_list.RemoveAt(i);
                }
                else if (m_uiSource.data.maintype == VelveVio.INVEN_TAB_TYPE.ARMOR)
                {
                    if (itemdata_list[i].sub_type == "isc_floatstone_armor")
                    {

                    }
                    else
                        itemdata_list.RemoveAt(i);
                }
                else if (m_uiSource.data.maintype == VelveVio.INVEN_TAB_TYPE.ACCESSORY)
                {
                    if (itemdata_list[i].sub_type == "isc_floatstone_accessory")
                    {

                    }
                    else
                        itemdata_list.RemoveAt(i);
                }
                else
                {
                    itemdata_list.RemoveAt(i);
                }
            }
            else if (itemdata_list[i].inventory == 0)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (m_uiSource.data.itemUID == itemdata_list[i].itemUID)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (m_uiSource.data.maintype != itemdata_list[i].maintype)
            {
                itemdata_list.RemoveAt(i);
            }
        }

        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject src_go = null;
        if (src_go == null)
        {
            src_go = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }
        for (int i = 0; i < itemdata_list.Count; i++)
        {
            src_go = Instantiate<GameObject>(src_go, Vector3.zero, Quaternion.identity);
            src_go.transform.parent = itemListGrid.transform;
            src_go.transform.localPosition = Vector3.zero;
            src_go.transform.localRotation = Quaternion.identity;
            src_go.transform.localScale = Vector3.one;

            UIBlackSmith_Item src_itm = src_go.GetComponent<UIBlackSmith_Item>();
            src_itm.SetItem(itemdata_list[i]);

            uiitemlist_raw.Add(src_itm);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        UpdateInventoryCount();

        // From here on m_uiSource is the copy under tr_src. It is not a grid child, so later
        // Clear_InvenItems calls do not destroy it.
        m_uiSource = m_uiCloneSource;
    }


    // 인벤 내에 생성되어지는 아이템들 삭제
    void Clear_InvenItems()
    {
        // DestroyImmediate removes each child at once, so taking child 0 childCount times (counted
        // before the loop) empties the grid. The entry list is cleared along with it.
        if (itemListGrid.transform.childCount > 0)
        {
            int child_count = itemListGrid.transform.childCount;
            for (int i = 0; i < child_count; i++)
            {
                GameObject clearItems = itemListGrid.GetChild(0).gameObject;

                if (clearItems)
                {
                    DestroyImmediate(clearItems);
                }
            }
        }

        if (uiitemlist_raw.Count > 0)
        {
            uiitemlist_raw.Clear();
        }
    }

    /// <summary>
    /// true swaps the tab bar (the parent of the tab buttons) for the resource header; false
    /// restores the tab bar.
    /// </summary>
    void SetResourceTab(bool bValue)
    {
        if (bValue)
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
    /// The button object's name must be the tab index written as digits, because int.Parse throws
    /// on anything else. The grid is rebuilt only while no source is chosen; in level-up mode only
    /// the highlight changes.
    /// </summary>
    public void ClickTab(GameObject obj)
    {
        int num = int.Parse(obj.name);

        _tabStatusNum = num;
        SetTabButton();

        if (!MODE_LEVELUP)
        {
            SetUISourceitemList();
        }
    }

    public void ClickTabToInsideInven(int num)
    {
        _tabStatusNum = num;
        SetTabButton();

        if (!MODE_LEVELUP)
        {
            SetUISourceitemList();
        }
    }

    void UpdateInventoryCount()
    {
        label_inven_count.text = uiitemlist_raw.Count.ToString() + "/" + ObjectManager.instance.playerData.MY_INVENTORY_COUNT.ToString();
    }

    /// <summary>
    /// Each tab has an idle look at child 0 and a selected look at child 1. All tabs are set idle,
    /// then the tab at _tabStatusNum is set selected. An index outside the array leaves every tab
    /// idle.
    /// </summary>
    void SetTabButton()
    {
        int length = goTabButton.Length;
        for (int j = 0; j < length; j++)
        {
            goTabButton[j].transform.GetChild(0).gameObject.SetActive(true);
            goTabButton[j].transform.GetChild(1).gameObject.SetActive(false);
        }

        for (int i = 0; i < length; i++)
        {
            if (i == _tabStatusNum)
            {
                goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
                goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);
                break;
            }
        }
    }
    #endregion

    #region 제련석 입력 팝업 관련 함수
    /// <summary>
    /// Reads the typed amount, with empty counting as 0, and clamps it to m_nMaxCount, writing the
    /// clamped value back to the field. It then moves the slider to amount over max. With a max of
    /// 40, typing 10 gives 0.25; typing 55 becomes 40 and puts the slider at 1.
    /// </summary>
    public void ChangeStoneInput()
    {
        int cnt = 0;

        if (!string.IsNullOrEmpty(input_count.value))
        {
            cnt = System.Convert.ToInt32(input_count.value);
        }

        if (cnt >= m_nMaxCount)
        {
            cnt = m_nMaxCount;
            input_count.value = CommonUtil.ConvertValueStringFormat(cnt, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }

        float cntFloat = (float)cnt;
        if (cntFloat >= 0)
        {
            float rtnFloat = cntFloat / (float)m_nMaxCount;
            _uiSlider.value = rtnFloat;
        }

        m_nStoneCount = cnt;
    }

    /// <summary>
    /// Maps the slider fraction to a whole amount by rounding value times max; 0.33 with a max of
    /// 40 gives 13.2, which becomes 13. Mathf.RoundToInt sends exact halves to the even integer.
    /// </summary>
    public void ChangeStoneValue(float value)
    {
        float valueFloat = 0;

        valueFloat = Mathf.RoundToInt(value * (float)m_nMaxCount);
        m_nStoneCount = (int)valueFloat;

        label_count.text = CommonUtil.ConvertValueStringFormat(m_nStoneCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
        input_count.label.text = CommonUtil.ConvertValueStringFormat(m_nStoneCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
    }

    /// <summary>
    /// Opens the stone amount popup after the same limit and max-level checks as AddResourceItem.
    /// It then computes how many stones are needed to reach max level, capped at the stack size.
    /// </summary>
    public void OpenPopupCount(UIBlackSmith_Item bs_item)
    {
        if (list_backup.Count >= (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.MAXIMUM_ITEM_LEVELUP, ((int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM).ToString());
            return;
        }

        int item_max_lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        if (m_nLevel >= item_max_lv)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.ILLEGAL_ITEM_LEVELUP_REQUEST);
            return;
        }

        ui_stoneItem = bs_item;
        goPopup_count.gameObject.SetActive(true);

        input_count.value = "0";
        _uiSlider.value = 0f;

        label_count.text = "0";
        label_maxCount.text = "0";

        m_limitStoneCount = 0;
        m_nStoneCount = 0;

        int item_max_Lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        // The remaining exp uses need_exp_table[0] for every missing level, which works because
        // all entries are equal; CalculateValue must already have filled the table. Example: level
        // 3, max 10 and 100 per level give 700. With 30 base exp and 120 material exp, 550 is
        // still needed, and 80-exp stones give 6 remainder 70, rounded up to 7.
        int gap = Mathf.Abs(m_uiSource.data.itemLevel - item_max_Lv);

        int totalRemainExp = 0;
        for (int i = 0; i < gap; i++)
        {
            totalRemainExp += need_exp_table[0];
        }
        int cur_raw_exp = (int)(m_uiSource.data.itemExp + _GetRawsExp());
        int stone_exp = bs_item.data.item_levelup_exp;

        int getExp = totalRemainExp - cur_raw_exp;

        int maxCount = 0;
        int remainCount = 0;
        maxCount = getExp / stone_exp;
        remainCount = getExp % stone_exp;

        if (remainCount > 0)
        {
            maxCount++;
        }

        m_nMaxCount = maxCount;

        // The amount cannot exceed the stones owned; with 7 needed and 5 owned, the max is 5.
        if (maxCount >= bs_item.data.itemCount)
        {
            m_nMaxCount = bs_item.data.itemCount;
        }

        //개수가 1이면 바로 처리하고 창을 닫는다. 
        if ( 1 == bs_item.data.itemCount )
        {
            label_count.text = m_nMaxCount.ToString();
            input_count.label.text = m_nMaxCount.ToString();
            _uiSlider.value = 1.0f;
            m_nStoneCount = 1;
            Confirm_StoneCount();
        }

        label_maxCount.text = CommonUtil.ConvertValueStringFormat(m_nMaxCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
    }

    /// <summary>
    /// Closes the popup, rechecks the max level and adds the stone entry only for a nonzero amount.
    /// If Cancel_PopupCount is subscribed to DisableHandler, removing it first keeps the hide below
    /// from zeroing m_nStoneCount through it.
    /// </summary>
    public void Confirm_StoneCount()
    {
        goPopup_count.DisableHandler -= Cancel_PopupCount;
        goPopup_count.gameObject.SetActive(false);

        int item_max_lv = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);
        if (m_nLevel >= item_max_lv)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.ILLEGAL_ITEM_LEVELUP_REQUEST);
            return;
        }

        if (m_nStoneCount != 0)
        {
            AddResourceStone();
        }
    }

    public void Cancel_PopupCount()
    {
        m_nStoneCount = 0;
        goPopup_count.DisableHandler -= Cancel_PopupCount;
        goPopup_count.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds one material entry for the chosen stone amount. The entry is a fresh ItemData that
    /// copies only index, grade, inventory, slotNum and itemUID from the stone, with m_nStoneCount
    /// as itemCount, and the stone is shown in the slot. This method does not check the material
    /// limit; OpenPopupCount checks it before the popup opens.
    /// </summary>
    public void AddResourceStone()
    {
        ui_stoneItem.SetSelect(true);

        btn_RemoveRaws.gameObject.SetActive(true);

        if (tr_raw.childCount > 0)
        {
            GameObject go = tr_raw.GetChild(0).gameObject;

            if (go)
            {
                DestroyImmediate(go);
            }
        }

        ItemData temp_data = new ItemData();
        temp_data.index = ui_stoneItem.data.index;
        temp_data.grade = ui_stoneItem.data.grade;
        temp_data.inventory = ui_stoneItem.data.inventory;
        temp_data.slotNum = ui_stoneItem.data.slotNum;
        temp_data.itemUID = ui_stoneItem.data.itemUID;
        temp_data.itemCount = m_nStoneCount;
        
        list_backup.Add(temp_data);

        GameObject go_ = NGUITools.AddChild(tr_raw.gameObject, ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item") as GameObject);
        UIBlackSmith_Item src_itm = go_.GetComponent<UIBlackSmith_Item>();
        src_itm.SetItem(ui_stoneItem.data);
        src_itm.SetRawsItem();

        m_nBeforeLevelCount = m_nLevel;
        m_fBeforeRemain = m_fRemain;
        CalculateValue();

        m_nRawsItemCount += m_nStoneCount;
        UIUpdateRawsCount();

        _UIUpdateItemLv();
        _UIUpdateItemStat();

        UpdateRawsItemGrade();
        UpdateLevelupCost();
    }
    #endregion

    #region 정렬 관련 버튼 함수
    /// <summary>
    /// Drops the chosen materials before opening the sort view with the current candidate list.
    /// </summary>
    public void ClickSort()
    {
        Release_AllRawItems();

        UIBlackSmith.instance._uiSort.Open(itemdata_list);
    }

    /// <summary>
    /// Rebuilds the grid from a copy of the given list, in that list's order, without filtering
    /// again. Unlike the other rebuilds it leaves the inventory count label unchanged.
    /// </summary>
    public void SetUIRefreshList(List<ItemData> list_after_sort)
    {
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();
        itemdata_list = list_after_sort.ToList();

        GameObject src_go = null;
        if (src_go == null)
        {
            src_go = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }
        for (int i = 0; i < itemdata_list.Count; i++)
        {
            src_go = Instantiate<GameObject>(src_go, Vector3.zero, Quaternion.identity);
            src_go.transform.parent = itemListGrid.transform;
            src_go.transform.localPosition = Vector3.zero;
            src_go.transform.localRotation = Quaternion.identity;
            src_go.transform.localScale = Vector3.one;

            UIBlackSmith_Item src_itm = src_go.GetComponent<UIBlackSmith_Item>();
            src_itm.SetItem(itemdata_list[i]);

            uiitemlist_raw.Add(src_itm);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }
    #endregion

    /// <summary>
    /// Plays the level-up sequence while blocking input, disabling both button colliders first. It
    /// shows the effect animation and waits for isPlayEffectAnim to turn false, then restarts the
    /// end particle and waits for it to stop, then waits for RecvData to set isRecv. Only after all
    /// three waits does it hide the animation, apply the stored reply through LevelUpOK and
    /// re-enable the colliders.
    /// </summary>
    IEnumerator StartEffect()
    {
        UIBlackSmith.instance.isPlayDirection = true;
        UIBlackSmith.instance.PlayBlackSmithSound("UI_Gacha_01");

        isRecv = false;

        levelupBtnCollider.enabled = false;
        bundleBtnCollier.enabled = false;

        effectAnim.gameObject.SetActive(true);
        isPlayEffectAnim = true;

        while (isPlayEffectAnim)
        {
            yield return null;
        }

        endParticle.gameObject.SetActive(true);

        // Calling Stop before Play restarts the particle from the beginning even if it was still
        // playing.
        endParticle.Stop();
        endParticle.Play();

        UIBlackSmith.instance.PlayBlackSmithSound("UI_item_level_up_01");

        while (endParticle.isPlaying)
        {
            yield return null;
        }

        while (isRecv == false)
        {
            yield return null;
        }

        effectAnim.gameObject.SetActive(false);
        UIBlackSmith.instance.isPlayDirection = false;

        LevelUpOK(itemIID, level, exp);

        levelupBtnCollider.enabled = true;
        bundleBtnCollier.enabled = true;

        yield break;
    }

    /// <summary>
    /// Stores the level-up reply for StartEffect. If the reply arrives before the animation ends,
    /// the coroutine picks it up at its final wait.
    /// </summary>
    public void RecvData(long id, byte level, int exp)
    {
        itemIID = id;
        this.level = level;
        this.exp = exp;

        isRecv = true;
    }

    #region 보관함 관련
    /// <summary>
    /// Auto-fills materials for the given grades, taken in list order. Within each grade it first
    /// picks items at level 1 or below with no enchant; the other items of that grade are deferred
    /// to a second pass. General items and items with iconeffect 1 are skipped. Both passes stop
    /// once list_backup reaches the material limit, and clicks stop once the preview reaches the
    /// max level.
    /// </summary>
    public void BundleSelect(List<int> gradeList)
    {
        Release_AllRawItems();

        // The passes walk a copy of uiitemlist_raw, so changes to that list during ClickItem do
        // not disturb the iteration.
        List<UIBlackSmith_Item> tempList1 = new List<UIBlackSmith_Item>(uiitemlist_raw);
        List<UIBlackSmith_Item> tempList2 = new List<UIBlackSmith_Item>();

        int maxLvl = CommonUtil.GetItemLevel_Max(m_uiSource.data.grade, m_uiSource.data.itemTrans_Count);

        for (int i = 0; i < gradeList.Count; i++)
        {
            for (int j = 0; j < tempList1.Count; j++)
            {
                if (tempList1[j].data != null)
                {
                    if (tempList1[j].data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || tempList1[j].data.iconeffect == 1)
                    {
                        continue;
                    }

                    if (tempList1[j].data.grade == gradeList[i])
                    {
                        // Once the preview reaches max level, even fresh items go to tempList2,
                        // and the second pass then no longer clicks them.
                        if (tempList1[j].data.itemLevel <= 1 && tempList1[j].data.itemEnchat_Level <= 0 && m_nLevel < maxLvl)
                        {
                            tempList1[j].ClickItem();

                            if (list_backup.Count >= (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM)
                            {
                                return;
                            }
                        }
                        else
                        {
                            tempList2.Add(tempList1[j]);

                        }
                    }
                }
            }
        }

        for (int i = 0; i < tempList2.Count; i++)
        {
            if (m_nLevel < maxLvl)
            {
                tempList2[i].ClickItem();
            }

            if (list_backup.Count >= (int)VelveVio.GAME_ENUM_LIMIT_DEFINE.ITEM_LEVELUP_BASE_ITEM)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The bundle popup opens only when the grid has at least one entry.
    /// </summary>
    public void openBundlePopup()
    {
        if (uiitemlist_raw.Count <= 0)
        {
            CommonUtil.OpenWarningMsg((int)ErrorCode.NOT_EXIST_BUNDLE_ITEM);
            return;
        }
        bundlePopupObj.SetActive(true);
    }
    #endregion

    /// <summary>
    /// The button name is an index: 0 adds 1, 1 adds 10, 2 sets the max, 3 subtracts 1, 4 subtracts
    /// 10 and 5 sets 0. Results are clamped to 0..m_nMaxCount where checked; with a max of 25 and
    /// 20 entered, +10 gives 30, which is clamped to 25. The input is rewritten only when the value
    /// changed.
    /// </summary>
    public void ClickCountBtn(string name)
    {
        int num = System.Convert.ToInt32(input_count.value);
        int compNum = num;

        int index = int.Parse(name);

        switch (index)
        {
            case 0:
                {
                    num += 1;

                    if (num > m_nMaxCount)
                    {
                        num = m_nMaxCount;
                    }
                }
                break;
            case 1:
                {
                    num += 10;

                    if (num > m_nMaxCount)
                    {
                        num = m_nMaxCount;
                    }
                }
                break;
            case 2:
                {
                    num = m_nMaxCount;
                }
                break;
            case 3:
                {
                    num -= 1;

                    if (num > m_nMaxCount)
                    {
                        num = m_nMaxCount;
                    }

                    if (num < 0)
                    {
                        num = 0;
                    }
                }
                break;
            case 4:
                {
                    num -= 10;

                    if (num > m_nMaxCount)
                    {
                        num = m_nMaxCount;
                    }

                    if (num < 0)
                    {
                        num = 0;
                    }
                }
                break;
            case 5:
                {
                    num = 0;
                }
                break;
        }

        if (compNum == num)
        {
            return;
        }

        input_count.value = num.ToString();
    }
}
