/*
 * Runs the blacksmith window for re-rolling an item's sub-options. The player picks an item from a
 * tab-filtered inventory grid. AddSourceItem places a clone in the source slot, shows its stats
 * with min–max ranges from the game data table, and loads the diamond costs for changing one
 * option or all of them. OnSelectSlot records which option to change, and the OnRequest methods
 * check diamonds, the source item and the slot before opening a confirm box that leads to
 * SendChange_Slot or SendChange_All. Release_SrcItem clears the shared source state, and the list
 * builders rebuild the grid from player data or from a sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiroZa;
using LantaRex;
using System.Reflection;

public class UIBlackSmith_OptionChange : MonoBehaviour
{
    // 옵션 교체 오픈 클래스
    // Instance
    private static UIBlackSmith_OptionChange _instance = null;
    public static UIBlackSmith_OptionChange instance { get { return _instance; } set { _instance = value; } }
    public GameObject goWindow;
    // 설명 정보 팝업
    public GameObject goDesc;
    // 최대 옵션 정보 팝업
    public GameObject goNextInfo;
    // 선택이 안되어 있을때 출력될 아이템 슬롯
    public GameObject[] goAttrSlot = new GameObject[5];
    /// <summary>
    /// Index i marks option slot i+1, since OnSelectSlot turns on entry m_nSlotNumber - 1.
    /// </summary>
    public GameObject[] goSpr_Check = new GameObject[5];
    // 재료가 될 아이템의 ItemData 정보
    ItemData m_source_data = new ItemData();

    // 선택될 재료아이템이 출력될 장소
    public Transform tr_src;
    // 아이템 삭제 버튼
    public UIButton btn_RemoveSrc;
    // 재료 아이템 이름
    public UILabel label_src_name;

    // 스테이터스 정보창
    public VelveVio.StatusLabel[] StatusLabels;
    // 옵션 교체 모드인지 체크
    private bool m_IsChange;
    public bool MODE_OPTIONCHANGE { get { return m_IsChange; } set { m_IsChange = value; } }

    // 필요 재화 라벨
    public UILabel label_need_cost_all;
    /// <summary>
    /// Both costs are loaded in AddSourceItem from the grade table and checked against the player's
    /// red diamonds in the matching request method.
    /// </summary>
    private ulong m_NeedCost_all;
    public UILabel label_need_cost_select;
    private ulong m_NeedCost_select;

    // 선택된 슬롯 번호
    private int m_nSlotNumber;

    // 복제된 재료 아이템
    private UIBlackSmith_Item m_uiCloneSource;

    /// <summary>
    /// The inventory item that was picked, as opposed to m_uiCloneSource, which is its copy shown
    /// under tr_src.
    /// </summary>
    private UIBlackSmith_Item m_uiSource;

    public UIBlackSmith_PopupOptionEffect popupOptionEffect;

    public UIGrid itemListGrid;
    public GameObject[] goTabButton = new GameObject[3];
    /// <summary>
    /// Compared both with (int)ItemData.maintype to filter the list and with goTabButton indices to
    /// highlight a tab, so tab index and main type value must line up.
    /// </summary>
    private int _tabStatusNum;
    /// <summary>
    /// Components of the grid items built by the list methods. AddSourceItem and Release_SrcItem
    /// call Clear on each to reset the list's display state.
    /// </summary>
    public List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>();

    List<ItemData> itemdata_list = new List<ItemData>();


    private void Awake()
    {
        _instance = this;
    }

    // 옵션 변경 재료로 설정
    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        // Only one source is shown at a time, so any earlier clone under tr_src is destroyed right
        // away before the new one is added.
        if (tr_src.childCount > 0)
        {
            GameObject duplicated_item = tr_src.GetChild(0).gameObject;

            if (duplicated_item)
            {
                GameObject.DestroyImmediate(duplicated_item);
            }
        }

        src_item.SetSelect(true);
        src_item.m_IsBaseItem = true;

        m_uiSource = src_item;
        // The picked item's GameObject is cloned under tr_src, and the clone is given the same
        // ItemData so the slot shows that item.
        GameObject CloneItem = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject);
        UIBlackSmith_Item uiCloneItem = CloneItem.GetComponent<UIBlackSmith_Item>();
        uiCloneItem.SetItem(m_uiSource.data, false);
        uiCloneItem.SetRawsItem();

        btn_RemoveSrc.gameObject.SetActive(true);
        label_src_name.text = uiCloneItem.data.item_name;
        // m_source_data must be set before _CheckAttribute and _UISourceItemInfo, because both
        // read its grade and options.
        m_source_data = m_uiSource.data;
        m_uiCloneSource = uiCloneItem;
        m_uiCloneSource.data = uiCloneItem.data;

        // A new source always starts with no option slot selected.
        m_nSlotNumber = 0;

        goDesc.SetActive(false);
        goNextInfo.SetActive(true);

        _CheckAttribute();
        _UISourceItemInfo(m_source_data);
        MODE_OPTIONCHANGE = true;

        //리스트 상태 초기화
        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }

        //필요 재화 산출
        XML_GameData_Table game_data_table = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_item_grade_infoData itemGrade = null;
        // The first row whose grade and main type string both match the source item supplies the
        // two diamond costs.
        for (int i = 0; i < game_data_table.tabledata[0].item_grade_info[0].item_grade_info.Count; i++)
        {
            if (game_data_table.tabledata[0].item_grade_info[0].item_grade_info[i].grade == m_uiSource.data.grade
                && game_data_table.tabledata[0].item_grade_info[0].item_grade_info[i].item_main_type == m_uiSource.data.mainTypeStr)
            {
                itemGrade = game_data_table.tabledata[0].item_grade_info[0].item_grade_info[i];
                break;
            }
        }

        m_NeedCost_all = (ulong)itemGrade.sub_option_change_all_cost_diamond;
        m_NeedCost_select = (ulong)itemGrade.sub_option_change_select_cost_diamond;

        label_need_cost_all.text = CommonUtil.ConvertValueStringFormat(m_NeedCost_all, VelveVio.STRINGFORMATTYPE.NUMBERING);
        label_need_cost_select.text = CommonUtil.ConvertValueStringFormat(m_NeedCost_select, VelveVio.STRINGFORMATTYPE.NUMBERING);

        MiroZa.Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(8);
    }

    /// <summary>
    /// Hides every stat label and check mark, then shows an option slot only while the grade is
    /// above its number. For example, grade 3 gives 3 &gt; 1 and 3 &gt; 2, so slots 0 and 1 show
    /// and slot 2 stays hidden. That makes grade − 1 slots, capped at the five array entries.
    /// </summary>
    private void _CheckAttribute()
    {
        _ClearSourItemInfo();

        for (int i = 0; i < goAttrSlot.Length; i++)
        {
            goAttrSlot[i].SetActive(false);
            goSpr_Check[i].SetActive(false);
        }

        // 필드 표시된 속성 제거
        for (int i = 0; i < goAttrSlot.Length; i++)
        {
            // 아이템 등급이 속성 슬롯 보다 높으면
            if (m_source_data.grade > i + 1)
            {
                goAttrSlot[i].SetActive(true);
            }
            else
            {
                goAttrSlot[i].SetActive(false);
            }
        }
    }

    // 선택한 재료 아이템 취소
    public void Release_SrcItem()
    {
        // Destroys the clone and nulls m_uiSource and m_source_data. The request methods test the
        // null to show warning 6002.
        if (tr_src.childCount > 0)
        {
            GameObject go = tr_src.GetChild(0).gameObject;

            if (go)
            {
                GameObject.DestroyImmediate(go);
            }
        }

        btn_RemoveSrc.gameObject.SetActive(false);
        label_src_name.text = "메인";
        m_uiSource = null;
        m_source_data = null;
        goNextInfo.SetActive(false);
        goDesc.SetActive(true);
        m_nSlotNumber = 0;
        MODE_OPTIONCHANGE = false;

        //리스트 상태 초기화
        for (int i = 0; i < uiitemlist_raw.Count; i++)
        {
            uiitemlist_raw[i].Clear();
        }
    }

    // 아이템 상세 스텟 정보
    public void _UISourceItemInfo(ItemData data)
    {
        // Called from AddSourceItem after _CheckAttribute has hidden every label, so only the
        // first nOptionNum labels are turned back on here.
        goDesc.SetActive(false);
        goNextInfo.SetActive(true);

        //스텟 -----
        // 아이템 속성 표기
        int nOptionNum = CommonUtil.GetOptionNum(data.grade);

        string _attr = "itemAttr_";
        string _value = "itemAttrValue_";
        XML_GameData_Table gameTable = (TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table);
        XML_GameData_item_sub_attr_info itemSubAttr = gameTable.tabledata[0].item_sub_attr_info[0];

        for (int i = 0; i < StatusLabels.Length; i++)
        {
            if (i < nOptionNum)
            {
                if (!StatusLabels[i].name.gameObject.activeSelf)
                {
                    StatusLabels[i].name.gameObject.SetActive(true);
                }

                // The option id and value are read by reflection from ItemData fields named by
                // index, e.g. itemAttr_1 and itemAttrValue_1 for i = 1. The casts expect a byte
                // field and an int field.
                byte byAttr = (byte)data.GetType().GetField(_attr + i).GetValue(data);
                int nAttr = (int)data.GetType().GetField(_value + i).GetValue(data);

                StatusLabels[i].name.text = CommonUtil.GetAttributeText(byAttr);
                StatusLabels[i].value.text = CommonUtil.ConvertValueStringFormat(nAttr, CommonUtil.GetAttributeTextFormatType(byAttr));

                // The first sub-attribute row that matches both the item's equip slot and this
                // option id adds "(min ~ max)" to the label name. The min and max come from fields
                // named by getSubAttrInfoName, e.g. a_min and a_max for grade 3.
                for (int j = 0; j < itemSubAttr.item_sub_attr.Count; j++)
                {
                    if (CommonUtil.CheckEquipSlot(itemSubAttr.item_sub_attr[j].slot_type) == data.slotType
                        && CommonUtil.GetAttributeTextIndex(itemSubAttr.item_sub_attr[j].attr) == byAttr)
                    {
                        string strFieldMin = getSubAttrInfoName(data.grade) + "_min";
                        string strFieldMax = getSubAttrInfoName(data.grade) + "_max";

                        StatusLabels[i].name.text += "(" + CommonUtil.ConvertValueStringFormat(itemSubAttr.item_sub_attr[j].GetType().GetField(strFieldMin).GetValue(itemSubAttr.item_sub_attr[j]),
                        CommonUtil.GetAttributeTextFormatType(byAttr)) + " ~ "
                        + CommonUtil.ConvertValueStringFormat(itemSubAttr.item_sub_attr[j].GetType().GetField(strFieldMax).GetValue(itemSubAttr.item_sub_attr[j]),
                        CommonUtil.GetAttributeTextFormatType(byAttr)) + ")";
                        break;
                    }
                }
            }
            else
            {
                if (StatusLabels[i].name.gameObject.activeSelf)
                {
                    StatusLabels[i].name.gameObject.SetActive(false);
                }
            }
        }

    }

    private void _ClearSourItemInfo()
    {
        for (int i = 0; i < StatusLabels.Length; i++)
        {
            StatusLabels[i].name.gameObject.SetActive(false);
        }
    }

    // 슬롯 번호 선택
    public void OnSelectSlot(GameObject goSlot)
    {
        // Parses the clicked object's name as the slot number and toggles it. If slot "3" is
        // clicked while 0 is stored, 3 is stored and goSpr_Check[2] is shown. If "3" is clicked
        // again, it resets to 0 and no check mark stays on.
        if (goSlot)
        {
            for (int i = 0; i < 5; i++)
            {
                goSpr_Check[i].SetActive(false);
            }

            int nSlotNumber = System.Convert.ToInt32(goSlot.name);

            if (m_nSlotNumber == nSlotNumber)
            {
                m_nSlotNumber = 0;
            }
            else
            {
                m_nSlotNumber = nSlotNumber;

                int nIndex = m_nSlotNumber - 1;
                goSpr_Check[nIndex].SetActive(true);
            }
        }
    }

    // 서버에 단일선택 요청
    public void OnRequest_OptionChange_Select()
    {
        // 유저가 소유한 다이아
        ulong ullMyDia = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED);
        // Checks run in a fixed order: diamonds first, then the source item, then the slot, and
        // only the first failure's warning is shown.
        if (ullMyDia < m_NeedCost_select)
        {
            CommonUtil.OpenWarningMsg(5002);
            return;
        }
        if (m_source_data == null)
        {
            CommonUtil.OpenWarningMsg(6002);
            return;
        }
        if (m_nSlotNumber <= 0)
        {
            CommonUtil.OpenWarningMsg(6006);
            return;
        }

        XML_SystemString_Table stringTable = (TableManager.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table);
        // Nothing is sent here. The confirm box is given this GameObject and the method name
        // SendChange_Slot as its target, so the request goes out only after the player confirms.
        UIMessageBox_TwoButton.Open(stringTable.str.Find(s => s.index == 6007).path, "SendChange_Slot",
            gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
    }
    /// <summary>
    /// Same as the single-slot request but uses the all-options cost and text 6008, and needs no
    /// selected slot.
    /// </summary>
    public void OnRequest_OptionChange_All()
    {
        // 유저가 소유한 다이아
        ulong ullMyDia = ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED);
        if (ullMyDia < m_NeedCost_all)
        {
            CommonUtil.OpenWarningMsg(5002);
            return;
        }
        if (m_source_data == null)
        {
            CommonUtil.OpenWarningMsg(6002);
            return;
        }

        XML_SystemString_Table stringTable = (TableManager.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table);
        UIMessageBox_TwoButton.Open(stringTable.str.Find(s => s.index == 6008).path, "SendChange_All",
            gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
    }
    public void SendChange_Slot()
    {
        // The effect popup starts with the item UID and chosen slot before the network request is
        // sent.
        popupOptionEffect.StartEffect(m_source_data.itemUID, (byte)m_nSlotNumber);

        Network_Send.Instance.C2G_Item_OptionChange_Select(m_source_data, m_nSlotNumber);

    }
    public void SendChange_All()
    {
        // Slot 0 is passed for the all-options change, the same value that otherwise marks no
        // selected slot.
        popupOptionEffect.StartEffect(m_source_data.itemUID, 0);

        Network_Send.Instance.C2G_Item_OptionChange_All(m_source_data);
    }
    // 팝업 창 오픈
    public void Open()
    {
        gameObject.SetActive(true);
        goWindow.SetActive(true);

        goDesc.SetActive(true);
        goNextInfo.SetActive(false);

        // Resets any leftover source from a previous opening so the window starts in description
        // mode.
        Release_SrcItem();

        SetUISourceitemList();
        if (popupOptionEffect.gameObject.activeSelf)
        {
            popupOptionEffect.gameObject.SetActive(false);
        }
    }

    // 팝업 창 닫기
    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    //인벤토리의 아이템 리스트 출력
    public void SetUISourceitemList()
    {
        // Rebuilding the list drops the current source, so switching tabs also clears the
        // selection.
        Release_SrcItem();
        //기존 리스트 삭제
        Clear_InvenItems();
        uiitemlist_raw.Clear();

        itemdata_list.Clear();
        // ToList makes a new list of the player's item values, so the RemoveAt calls below do not
        // touch the player's item dictionary.
        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList();//복제해서 리스팅 하기

        // Walks backward so RemoveAt does not shift unvisited entries. It keeps only items of the
        // current tab's main type that are not general or costume items, not belts, and above
        // grade 1.
        for (int i = itemdata_list.Count - 1; i >= 0; i--)
        {
            if ((int)itemdata_list[i].maintype != _tabStatusNum) //선택한 탭에 따라
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL) //일반템 삭제
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)//코스튬템 삭제
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].slotType == VelveVio.ITEM_EQUIP_SLOT.BELT)//벨트 삭제
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].grade <= 1)//노멀급 아이템 삭제
                itemdata_list.RemoveAt(i);

        }

        //정렬
        CommonUtil.ItemListSort(itemdata_list, 0);


        GameObject item = null;

        if (item == null)
            item = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");

        // Each pass instantiates from the object held in item and then stores the new instance in
        // item, parents it to the grid and resets its local transform before binding the data.
        for (int i = 0; i < itemdata_list.Count; i++)
        {
            item = Instantiate(item, Vector3.zero, Quaternion.identity);
            item.transform.parent = itemListGrid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            UIBlackSmith_Item ui = item.GetComponent<UIBlackSmith_Item>();
            ui.SetItem(itemdata_list[i], false);
            uiitemlist_raw.Add(ui);

        }

        // Reposition lays out the new children, and the parent scroll view is reset to its start.
        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    //기존 리스트 삭제
    void Clear_InvenItems()
    {
        if (itemListGrid.transform.childCount > 0)
        {
            // The count is taken once, and child 0 is destroyed each pass. DestroyImmediate
            // removes it at once, so the next child moves into slot 0.
            int itemListCount = itemListGrid.transform.childCount;
            for (int i = 0; i < itemListCount; i++)
            {
                GameObject go = itemListGrid.GetChild(0).gameObject;

                if (go)
                    GameObject.DestroyImmediate(go);
            }
        }
    }

    /// <summary>
    /// true shows every tab button. false leaves only the first one visible.
    /// </summary>
    private void SetRawsTabButton(bool bValue)
    {
        if (bValue)
        {
            for (int i = 0; i < goTabButton.Length; i++)
            {
                goTabButton[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < goTabButton.Length; i++)
            {
                if (i == 0)
                    goTabButton[i].SetActive(true);
                else
                    goTabButton[i].SetActive(false);
            }
        }

    }
    public void ClickTab(GameObject obj)
    {
        // The tab object's name must be its integer index. Clicking the current tab does nothing,
        // so the list is not rebuilt.
        int nTab = int.Parse(obj.name);

        if (nTab == _tabStatusNum) //현재 탭과 같다면 리턴
        {
            return;
        }

        _tabStatusNum = nTab;
        SetTabButton();
        SetUISourceitemList();
    }

    private void SetTabButton()
    {
        // Each tab button's child 0 is its normal look and child 1 is its selected look. All are
        // reset to normal, then only the button at _tabStatusNum is switched.
        int nMax = goTabButton.Length;
        for (int i = 0; i < nMax; i++)
        {
            goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
            goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        for (int i = 0; i < nMax; i++)
        {
            if (i == _tabStatusNum)
            {
                goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
                goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);
                break;
            }
        }
    }

    public void ClickSort() //정렬 버튼 클릭
    {
        // Passes the current filtered list to the shared sort popup, which is expected to return
        // through SetUIRefreshList.
        UIBlackSmith.instance._uiSort.Open(itemdata_list);
    }

    /// <summary>
    /// Builds the grid like SetUISourceitemList but from the given sorted list, without tab
    /// filtering and without releasing the source item.
    /// </summary>
    public void SetUIRefreshList(List<ItemData> list_after_sort)
    {

        //기존 리스트 삭제
        Clear_InvenItems();
        uiitemlist_raw.Clear();

        itemdata_list.Clear();
        // A copy is kept, so later changes to itemdata_list leave the caller's list alone.
        itemdata_list = list_after_sort.ToList();//복제해서 리스팅 하기

        GameObject item = null;

        if (item == null)
            item = (GameObject)ResourceManager.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");

        for (int i = 0; i < itemdata_list.Count; i++)
        {
            item = Instantiate(item, Vector3.zero, Quaternion.identity);
            item.transform.parent = itemListGrid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            UIBlackSmith_Item ui = item.GetComponent<UIBlackSmith_Item>();
            ui.SetItem(itemdata_list[i], false);
            uiitemlist_raw.Add(ui);

        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Maps grade 1–6 to the field-name prefix used in sub-attribute rows (grade 6 gives "sr"). Any
    /// other grade gives an empty string, so the field looked up becomes just "_min" or "_max".
    /// </summary>
    public string getSubAttrInfoName(int grade)
    {
        switch (grade)
        {
            case 1: return "c";
            case 2: return "b";
            case 3: return "a";
            case 4: return "s";
            case 5: return "r";
            case 6: return "sr";
        }

        return string.Empty;
    }
}
