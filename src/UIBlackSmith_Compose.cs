/*
 * Runs the blacksmith compose panel: the player picks a base item from a filtered inventory grid,
 * then a material of the same main type and grade, and the panel shows the gold cost and the grade
 * the result reaches. AddSourceItem switches the grid from base candidates to material candidates
 * by narrowing the same itemdata_list further, so the material list always derives from the last
 * base list. OnRequest_Compose checks gold and both selections before sending the request, and
 * ComposeOK shows the result popup and resets the panel. MODE_COMPOSE, m_source_data, m_raw_data
 * and m_NeedCost carry the selection state between these calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MiroZa;


public class UIBlackSmith_Compose : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so the most recently woken panel is the one other code reaches through
    /// instance.
    /// </summary>
    private static UIBlackSmith_Compose _instance = null;
    public static UIBlackSmith_Compose instance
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

    public GameObject goResult;
    public GameObject goWindow;
    public GameObject goDesc;
    public GameObject goDescNextInfo;

    public UILabel label_result_count_before;
    public UILabel label_result_count_next;

    public UILabel label_need_cost;
    [HideInInspector]
    public ItemData m_source_data = new ItemData();
    [HideInInspector]
    public ItemData m_raw_data = null;
    
    public Transform tr_src;
    public Transform tr_raw;

    public UIButton btn_RemoveSrc;
    public UIButton btn_RemoveRaws;

    public UILabel label_src_name;
    public UILabel label_raw_name;

    /// <summary>
    /// Backing field of MODE_COMPOSE: set by AddSourceItem and cleared by Release_SrcItem, and
    /// ClickTab skips rebuilding the grid while it is true.
    /// </summary>
    bool m_bIsCompose = false;

    UIBlackSmith_Item m_uiSource;

    /// <summary>
    /// Registers the singleton, places one item icon under ResultIconSlot for the result popup, and
    /// routes the popup's DisableHandler to OnCloseResult, which deactivates it.
    /// </summary>
    void Awake()
    {
        _instance = this;

        GameObject go = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIItemIcon");
        GameObject goHandle = GameObject.Instantiate(go) as GameObject; ;
        goHandle.transform.parent = ResultIconSlot.transform;
        CommonUtil.InitTransform(goHandle.transform);

        ResultItemIcon = goHandle.GetComponent<UIItemIcon>();

        goResult.GetComponent<UIPopupBase>().DisableHandler += OnCloseResult;
    }


    public bool MODE_COMPOSE
    {
        get
        {
            return m_bIsCompose;
        }
        set
        {
            m_bIsCompose = value;
        }
    }

    /// <summary>
    /// Makes src_item the base: the list slot itself is flagged and selected, while a clone of it
    /// placed under tr_src receives the data through SetItem with false. The count labels use the
    /// base grade minus one and the grade sprites use grade plus one; for a grade 3 base the label
    /// reads 2 and the sprites show grade 4, with the next count a question mark until a material
    /// is added.
    /// </summary>
    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        m_uiSource = src_item;
        m_uiSource.m_IsBaseItem = true;
        m_uiSource.SetSelect(true);

        GameObject goSrc = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject);
       
        UIBlackSmith_Item script = goSrc.GetComponent<UIBlackSmith_Item>();

        script.SetItem(m_uiSource.data, false);

        MODE_COMPOSE = true;

        m_source_data = m_uiSource.data;

        btn_RemoveSrc.gameObject.SetActive(true);
        
        label_src_name.text = script.data.item_name;
        goDesc.SetActive(false);
        goDescNextInfo.SetActive(true);
        int nBefore = m_source_data.grade - 1;

        label_result_count_before.text = nBefore.ToString() + "개";
        label_result_count_next.text = " ? ";

        m_sprGrade.spriteName = CommonUtil.GetItemGradeName(m_source_data.grade + 1);
        m_sprGradeBG.spriteName = CommonUtil.GetItemGradeBGName(m_source_data.grade + 1, m_source_data.iconeffect);

        // Scans the grade info rows for the first one matching both the base item's grade and its
        // main type string; that row's compound gold cost becomes the displayed cost.
        LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;

        LantaRex.XML_GameData_item_grade_infoData itemdata = null;

        for (int i = 0; i < table.tabledata[0].item_grade_info[0].item_grade_info.Count; i++)
        {

            if (table.tabledata[0].item_grade_info[0].item_grade_info[i].grade == m_uiSource.data.grade &&
                table.tabledata[0].item_grade_info[0].item_grade_info[i].item_main_type == m_uiSource.data.mainTypeStr)
            {

                itemdata = table.tabledata[0].item_grade_info[0].item_grade_info[i];

                break;
            }
        }

        // The cost is kept twice: m_NeedCost is zeroed when the material is removed and restored
        // from m_SourceCost when a new one is added.
        m_NeedCost = itemdata.compound_cost_gold;
        m_SourceCost = m_NeedCost;
        
        label_need_cost.text = CommonUtil.ConvertValueStringFormat(m_NeedCost, VelveVio.STRINGFORMATTYPE.NUMBERING);

        // Must follow the assignment of m_uiSource, because the material filter compares each
        // candidate against m_uiSource.data.
        SetUIRawsitemList();

        //가이드 요청하기
        Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(7);
    }


    /// <summary>
    /// Undoes a material choice while keeping the base: every material slot is deselected through
    /// Clear, the clone under tr_raw is destroyed and the labels return to the question mark state.
    /// It reads m_source_data.grade, so it has to run while the base data is still set, as
    /// ComposeOK arranges.
    /// </summary>
    public void RemoveResourceItem()
    {
        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }

        // Only the first child is destroyed, since AddResourceItem removes the old clone before
        // adding a new one and so keeps at most one under tr_raw.
        if (tr_raw.childCount > 0)
        {
            GameObject goItem = tr_raw.GetChild(0).gameObject;
            if (goItem)
            {
                GameObject.DestroyImmediate(goItem);
            }
        }

        btn_RemoveRaws.gameObject.SetActive(false);

        int nBefore = m_source_data.grade - 1;

        label_result_count_before.text = nBefore.ToString() + "개";
        label_result_count_next.text = " ? ";

        m_sprGrade.spriteName = CommonUtil.GetItemGradeName(m_source_data.grade + 1);
        m_sprGradeBG.spriteName = CommonUtil.GetItemGradeBGName(m_source_data.grade + 1, m_source_data.iconeffect);

        label_raw_name.text = "아이템재료";

        // With the cost at zero the gold check in OnRequest_Compose passes, and the null
        // m_raw_data then stops the request instead.
        m_NeedCost = 0;
        m_raw_data = null;
    }

    /// <summary>
    /// Replaces any previous material with bs_item: all material slots are cleared, the old clone
    /// is destroyed, then bs_item is selected and cloned under tr_raw with SetItem true plus
    /// SetRawsItem. With a material present the next count is the current one plus one; a grade 3
    /// base shows 2 before and 3 after, with grade 4 sprites.
    /// </summary>
    public void AddResourceItem(UIBlackSmith_Item bs_item)
    {
        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }

        btn_RemoveRaws.gameObject.SetActive(true);

        if (tr_raw.childCount > 0)
        {
            GameObject goItem = tr_raw.GetChild(0).gameObject;
            if (goItem)
            {
                GameObject.DestroyImmediate(goItem);
            }
        }

        goDesc.SetActive(false);
        goDescNextInfo.SetActive(true);


        bs_item.SetSelect(true);

        GameObject goRaw = NGUITools.AddChild(tr_raw.gameObject, bs_item.gameObject);
        UIBlackSmith_Item script = goRaw.GetComponent<UIBlackSmith_Item>();

        script.SetItem(bs_item.data, true);
        script.SetRawsItem();

        m_raw_data = bs_item.data;
        // Restores the cost that RemoveResourceItem zeroed.
        m_NeedCost = m_SourceCost;

        label_raw_name.text = m_raw_data.item_name;



        int nBefore = m_source_data.grade - 1;

        label_result_count_before.text = nBefore.ToString() + "개";
        label_result_count_next.text = (nBefore + 1).ToString() + " 개";

        int grade = m_source_data.grade + 1;
        m_sprGrade.spriteName = CommonUtil.GetItemGradeName(grade);
        m_sprGradeBG.spriteName = CommonUtil.GetItemGradeBGName(grade, m_source_data.iconeffect);
    }


    public UILabel label_result_name;

    public UISprite spr_result_current_itemGrade;
    public UISprite spr_result_next_itemGrade;

    public UILabel label_result_stat_title01;
    public UILabel label_result_stat_title02;
    public UILabel label_result_stat_title03;

    public UILabel label_result_stat_value01;
    public UILabel label_result_stat_value02;
    public UILabel label_result_stat_value03;

    public UILabel label_result_attr_title01;
    public UILabel label_result_attr_title02;
    public UILabel label_result_attr_title03;
    public UILabel label_result_attr_title04;
    public UILabel label_result_attr_title05;

    public UILabel label_result_attr_vlaue01;
    public UILabel label_result_attr_vlaue02;
    public UILabel label_result_attr_vlaue03;
    public UILabel label_result_attr_vlaue04;
    public UILabel label_result_attr_vlaue05;

    public VelveVio.StatusLabel[] StatusLabels;

    public UISprite m_sprGrade;
    public UISprite m_sprGradeBG;



    /// <summary>
    /// Fills the result popup from the player's item with this id and returns without changes when
    /// itemList has no such id. The current and next grade sprites show the item's grade minus one
    /// and its grade itself.
    /// </summary>
    public void UIResultInfo(long itemID, byte slot_number = 0)
    {
        ItemData data = new ItemData();

        if (!ObjectManager.instance.playerData.itemList.TryGetValue(itemID, out data))
        {
            return;
        }

        if (data != null)
        {
            label_result_name.text = data.item_name;

            spr_result_current_itemGrade.spriteName = CommonUtil.GetItemGradeCommonAtlas(data.grade - 1);
            spr_result_next_itemGrade.spriteName = CommonUtil.GetItemGradeCommonAtlas(data.grade);

            ResultItemIcon.SetItemData(data);
        }


        string main01 = string.Empty;
        string main02 = string.Empty;
        string main03 = string.Empty;


        main01 = CommonUtil.GetStatusText(data.main_StatType01);
        main02 = CommonUtil.GetStatusText(data.main_StatType02);
        main03 = CommonUtil.GetStatusText(data.main_StatType03);

        label_result_stat_title01.text = main01;
        label_result_stat_title02.text = main02;
        label_result_stat_title03.text = main03;

        // A stat value of zero or less leaves its label with whatever text it already had; only
        // positive values are written.
        if (data.main_StatValue01 > 0)
        {
            label_result_stat_value01.text = CommonUtil.ConvertValueStringFormat(data.main_StatValue01, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
        if (data.main_StatValue02 > 0)
        {
            label_result_stat_value02.text = CommonUtil.ConvertValueStringFormat(data.main_StatValue02, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
        if (data.main_StatValue03 > 0)
        {
            label_result_stat_value03.text = CommonUtil.ConvertValueStringFormat(data.main_StatValue03, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }

        // GetOptionNum gives how many sub-option rows the grade shows; rows from that index up are
        // hidden, so a result of 2 shows rows 0 and 1 and hides the rest.
        int optionNum = CommonUtil.GetOptionNum(data.grade);

        for (int i = 0; i < StatusLabels.Length; i++)
        {
            if (i < optionNum)
            {
                if (StatusLabels[i].name.gameObject.activeSelf == false)
                {
                    StatusLabels[i].name.gameObject.SetActive(true);
                }

                byte attributeType = data.GetSubOptionType(i);
                int attributeValue = data.GetSubOptionValue(i);

                StatusLabels[i].name.text = CommonUtil.GetAttributeText(attributeType);
                StatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(attributeValue, CommonUtil.GetAttributeTextFormatType(attributeType));
            }
            else
            {
                if (StatusLabels[i].name.gameObject.activeSelf == true)
                {
                    StatusLabels[i].name.gameObject.SetActive(false);
                }
            }
        }

    }




    /// <summary>
    /// Gold the pending compose costs; zero while no material is chosen.
    /// </summary>
    int m_NeedCost = 0;
    /// <summary>
    /// Cost looked up for the current base item, kept so AddResourceItem can restore m_NeedCost.
    /// </summary>
    int m_SourceCost = 0;

    public TweenScale resultTweenScale;

    public UIItemIcon ResultItemIcon;
    public GameObject ResultIconSlot;

    /// <summary>
    /// Opens the result popup, restarts its scale tween from the beginning and fills it when the
    /// new item is in the player's list, then resets the panel. RemoveResourceItem runs before the
    /// fields are nulled because it reads m_source_data.grade, and Release_SrcItem rebuilds the
    /// base list.
    /// </summary>
    public void ComposeOK(long itemUID, byte slot_number = 0)
    {
        goResult.SetActive(true);

        resultTweenScale.enabled = true;
        resultTweenScale.ResetToBeginning();

        ItemData itemInfo = null;
        if (ObjectManager.instance.playerData.itemList.ContainsKey(itemUID) == true)
        {
            itemInfo = ObjectManager.instance.playerData.itemList[itemUID];

            UIResultInfo(itemUID, slot_number);
        }
        RemoveResourceItem();
        Release_SrcItem();

        m_uiSource = null;

        m_source_data = null;
        m_raw_data = null;

    }


    /// <summary>
    /// //합성 신청 시뮬레이션 체크 
    /// </summary>
    public void OnRequest_Compose()
    {
        // The gold check runs first, so with no material chosen the cost is zero and the missing
        // selection is reported by the second check.
        ulong myMoney = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD);

        if (myMoney < (ulong)m_NeedCost)
        {
            CommonUtil.OpenWarningMsg(5004);
            return;
        }

        if (m_source_data == null || m_raw_data == null)
        {
            CommonUtil.OpenWarningMsg(6002);
            return;
        }

        // The direction flag is set and the compose direction opened before the request goes out.
        if (UIBlackSmith.instance != null)
        {
            UIBlackSmith.instance.isPlayDirection = true;
        }

        UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.COMPOSE);

        Network_Send.Instance.C2G_Item_Compose_Request(m_source_data, m_raw_data);
    }





    #region 기본형 아이템 관련 인벤

    public UIGrid itemListGrid;



    /// <summary>
    /// Returns the panel to base selection: destroys both the base and material clones, leaves
    /// compose mode, restores the placeholder names and rebuilds the base candidate list, which
    /// also empties uiitemlist_raw.
    /// </summary>
    public void Release_SrcItem()
    {
        if (tr_src.childCount > 0)
        {
            GameObject goItem = tr_src.GetChild(0).gameObject;
            if (goItem)
            {
                GameObject.DestroyImmediate(goItem);
            }
        }

        btn_RemoveSrc.gameObject.SetActive(false);


        if (tr_raw.childCount > 0)
        {
            GameObject goItem = tr_raw.GetChild(0).gameObject;
            if (goItem)
            {
                GameObject.DestroyImmediate(goItem);
            }
        }

        btn_RemoveRaws.gameObject.SetActive(false);

        MODE_COMPOSE = false;

        goDescNextInfo.SetActive(false);
        goDesc.SetActive(true);


        label_src_name.text = "메인";
        label_raw_name.text = "아이템재료";

        SetUISourceitemList();
    }
    /// <summary>
    /// Same as RemoveResourceItem; the base stays chosen.
    /// </summary>
    public void Release_RawItem()
    {
        RemoveResourceItem();
    }

    public void OnCloseResult()
    {
        goResult.SetActive(false);
    }
    /// <summary>
    /// Shows the panel in its starting state with the result popup hidden and nothing selected;
    /// Release_SrcItem rebuilds the base list, and it is built once more afterwards.
    /// </summary>
    public void Open()
    {
        if (goResult.activeSelf)
        {
            goResult.SetActive(false);
        }

        gameObject.SetActive(true);
        goDesc.SetActive(true);
        goDescNextInfo.SetActive(false);

        btn_RemoveRaws.gameObject.SetActive(false);
        btn_RemoveSrc.gameObject.SetActive(false);

        Release_SrcItem();


        SetUISourceitemList();
    }
    public void OnClose()
    {
        gameObject.SetActive(false);
    }


    #endregion



    #region 인벤 아이템들



    /// <summary>
    /// Current grid contents: SetUISourceitemList refills it from the player's items,
    /// SetUIRawsitemList narrows it in place, and ClickSort hands it to the sort panel.
    /// </summary>
    List<ItemData> itemdata_list = new List<ItemData>();//인벤에 있는 장비 아이템 리스트


    /// <summary>
    /// Slots that AddResourceItem and RemoveResourceItem deselect; SetUISourceitemList empties it
    /// and adds no base slots to it.
    /// </summary>
    List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();


    /// <summary>
    /// //인벤에 기본 메인타입
    /// </summary>

    public void SetUISourceitemList()
    {
        SetResourceTab(false);

        Clear_InvenItems();

        uiitemlist_raw.Clear();

        itemdata_list.Clear();
        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();

        // Walks backwards so RemoveAt does not shift items not yet checked. An item stays only if
        // its main type number equals the selected tab, it is neither a general nor a costume
        // item, it is not a belt, its level has reached itemLevelMAX and its grade is below 6; a
        // grade 6 item at max level is dropped.
        for (int i = itemdata_list.Count - 1; i >= 0; --i)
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
            else if (itemdata_list[i].itemLevel < itemdata_list[i].itemLevelMAX)
            {
                itemdata_list.RemoveAt(i);
            }
            else if(itemdata_list[i].grade >= 6)
            {
                itemdata_list.RemoveAt(i);
            }
        }


        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject go = null;
        if (go == null)
        {
            go = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }
        for (int i = 0; i < itemdata_list.Count; i++)
        {
            go = (GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
            go.transform.parent = itemListGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            UIBlackSmith_Item smith_slot = go.GetComponent<UIBlackSmith_Item>();
            smith_slot.SetItem(itemdata_list[i]);
        }
        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 보조 리스트
    /// </summary>
    public void SetUIRawsitemList()
    {
        // Starts from the base list left in itemdata_list rather than the full inventory, so the
        // tab, belt, level and grade limits of the base filter still apply.
        SetResourceTab(true);

        Clear_InvenItems();

        uiitemlist_raw.Clear();

        // Keeps items with a nonzero inventory value that are not the base item itself, share its
        // main type and grade, and are at max level; each kept slot is also recorded in
        // uiitemlist_raw.
        for (int i = itemdata_list.Count - 1; i >= 0; --i)
        {
            if (itemdata_list[i].inventory == 0)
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
            else if (m_uiSource.data.grade != itemdata_list[i].grade)
            {
                itemdata_list.RemoveAt(i);
            }
            else if (itemdata_list[i].itemLevel < itemdata_list[i].itemLevelMAX)
            {
                itemdata_list.RemoveAt(i);
            }
        }
        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject go = null;
        if (go == null)
        {
            go = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }

        for (int i = 0; i < itemdata_list.Count; i++)
        {
            go = (GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
            go.transform.parent = itemListGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            UIBlackSmith_Item smith_slot = go.GetComponent<UIBlackSmith_Item>();

            smith_slot.SetItem(itemdata_list[i]);

            uiitemlist_raw.Add(smith_slot);
        }
        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Destroys every grid child one at a time; DestroyImmediate detaches the child at once, so
    /// index 0 always reaches the next remaining one and the count taken before the loop matches
    /// the number of removals.
    /// </summary>
    private void Clear_InvenItems()
    {
        if (itemListGrid.transform.childCount > 0)
        {
            int nChildCount = itemListGrid.transform.childCount;
            for (int i = 0; i < nChildCount; i++)
            {
                GameObject goItem = itemListGrid.GetChild(0).gameObject;
                if (goItem)
                {
                    GameObject.DestroyImmediate(goItem);
                }
            }
        }
    }

    #endregion


    #region 인벤 아이템 리소스 setting

    public GameObject goTabResource;

    /// <summary>
    /// True hides the row holding the tab buttons and shows goTabResource, as used while choosing a
    /// material; false does the reverse for base selection.
    /// </summary>
    private void SetResourceTab(bool bValue)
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
    /// The clicked tab's GameObject name must parse as an integer, which becomes the tab index
    /// compared with each item's main type; int.Parse throws otherwise. In compose mode only the
    /// highlight changes and the material list stays.
    /// </summary>
    public void ClickTab(GameObject obj)
    {
        int nState = int.Parse(obj.name);
        _tabStatusNum = nState;
        SetTabButton();

        if (MODE_COMPOSE == true)
            return;
        SetUISourceitemList();
    }


    public GameObject[] goTabButton = new GameObject[3];

    /// <summary>
    /// 왼쪽, 중앙, 오른쪽 탭 버튼 상태
    /// </summary>

    private void SetTabButton()
    {
        // Every button first shows child 0 and hides child 1, then the button at the selected
        // index swaps them; an index outside the array leaves none highlighted.
        int max = goTabButton.Length;
        for (int i = 0; i < max; i++)
        {
            goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
            goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < max; ++i)
        {
            if (i == _tabStatusNum)
            {
                goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
                goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);
                break;
            }
        }
    }
    /// <summary>
    /// Selected tab index, starting at 0, compared against each item's main type number when
    /// filtering base items.
    /// </summary>
    private int _tabStatusNum = 0;

    #endregion


    #region 아이템 정렬


    /// <summary>
    /// Passes the current list to the sort panel owned by UIBlackSmith.
    /// </summary>
    public void ClickSort()
    {
        UIBlackSmith.instance._uiSort.Open(itemdata_list);
    }


    /// <summary>
    /// Rebuilds the grid from a sorted list without filtering it again; the list is copied with
    /// ToList so later RemoveAt calls on itemdata_list leave the caller's list unchanged, and every
    /// slot is added to uiitemlist_raw whether it is a base or a material candidate.
    /// </summary>
    public void SetUIRefreshList(List<ItemData> list_after_sort)
    
    {

        Clear_InvenItems();

        uiitemlist_raw.Clear();
        itemdata_list.Clear();
        itemdata_list = list_after_sort.ToList();

        GameObject go = null;
        if (go == null)
        {
            go = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");
        }

        for (int i = 0; i < itemdata_list.Count; i++)
        {
            go = (GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
            go.transform.parent = itemListGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            UIBlackSmith_Item smith_slot = go.GetComponent<UIBlackSmith_Item>();
            smith_slot.SetItem(itemdata_list[i]);
            uiitemlist_raw.Add(smith_slot);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }




    #endregion
}
