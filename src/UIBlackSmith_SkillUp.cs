/*
 * Drives the blacksmith screen where a signature skill on an item is levelled up by spending
 * upgrade stones and gold. Open resets the window and lists eligible source items, filtered by the
 * current tab. AddSourceItem picks one, shows its skill levels and switches the grid to stone
 * items. AddResourceItem picks a stone. SkillUp_Request checks gold and selections, then sends the
 * request packet. SkillUpOK takes the reply and shows a success or failure panel. The isRecv flag
 * keeps a second request from going out before a reply, or before Open has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using LantaRex;

//강화 UI
public class UIBlackSmith_SkillUp : MonoBehaviour
{
    //스탯 강화 
    private static UIBlackSmith_SkillUp _instance = null;
    /// <summary>
    /// Points at the last instance whose Awake ran; other screens reach this panel through it.
    /// </summary>
    public static UIBlackSmith_SkillUp instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    /// <summary>
    /// Registers this object as the shared instance. It also hooks OnCloseResult to the result
    /// popup's close event, so goResult must carry a UIPopupBase.
    /// </summary>
    void Awake()
    {
        _instance = this;
        goResult.GetComponent<UIPopupBase>().DisableHandler += OnCloseResult;
    }

    public GameObject goResult;//강화 결과 창
    public GameObject goWindow;//강화 창


    public Transform tr_src;//메인아이템
    public Transform tr_raw;//원료아이템

    public UIButton btn_RemoveSrc;//제거버튼(메인)

    public UIButton btn_RemoveRaws;//제거버튼(재료)
    public UILabel label_src_name;//생난 이름
    public UILabel label_raws_count;//강화석 카운트
    public UILabel label_need_cost;//필요 골드
    public UILabel label_skill_name01;//시그니쳐 이름
    public UILabel label_skill_name02;//시그니쳐 이름
    public UILabel label_skill_desc01;//시그니쳐 설명
    public UILabel label_skill_desc02;//시그니쳐 설명

    /// <summary>
    /// True while a source item is selected. ClickTab reads it to avoid rebuilding the source list
    /// while the stone list is showing.
    /// </summary>
    bool m_bIsSkillUp = false;

    public bool MODE_SKILLUP
    {
        get
        {
            return m_bIsSkillUp;
        }
        set
        {
            m_bIsSkillUp = value;
        }
    }


    /// <summary>
    /// The list entry the player picked, marked as the base item and kept selected.
    /// </summary>
    public UIBlackSmith_Item m_uiSource = null;//기본(잠식) 아이템
    /// <summary>
    /// Display copy of the chosen item, parented under tr_src and removed by Release_SrcItem.
    /// </summary>
    UIBlackSmith_Item m_uiCloneSource = null;//기본(잠식) 아이템
    /// <summary>
    /// Data of the chosen stone, or null when no stone is selected; SkillUp_Request refuses to send
    /// while it is null.
    /// </summary>
    ItemData m_rawdata = null;// 재료 아이템    

    /// <summary>
    /// Fills the current-level and next-level skill panels from the skill table for the selected
    /// item.
    /// </summary>
    void CheckSkillInfo()
    {
        // Skill_level is one-based and the table's level list is zero-based. For example, at level
        // 3 the current text comes from level[2], labelled Lv.3, and the next text from level[3],
        // labelled Lv.4.
        int curLvel = m_uiSource.data.Skill_level;
        int nextLvel = m_uiSource.data.Skill_level - 1;
        int nextCurLevel = nextLvel + 1;

        XML_Skill_Table table = (XML_Skill_Table)TableManager.instance.GetTable<XML_Skill_Table>();
        XML_Skill skillInfo = table.skill.Find(s => s.index == m_uiSource.data.Skill_Index);
        if (skillInfo == null)
        {
            // With no table entry for the skill there is nothing to show, so the whole window is
            // reset.
            Open();
            return;
        }

        label_bonus_point.text = "(보너스 확률 " + m_uiCloneSource.data.Skill_Bonus.ToString()+ "%)";
        label_skill_name01.text = "[ Lv." + m_uiSource.data.Skill_level.ToString() + " ] " + skillInfo.name_string;
        string strDesc01 = skillInfo.level_info[0].level[nextLvel].skill_effect_desc.Replace("\\n", "\n");
        label_skill_desc01.text = strDesc01;

        // A level equal to or above the number of table entries has no next step, so the second
        // panel is blanked.
        if (curLvel >= skillInfo.level_info[0].level.Count)
        {
            label_skill_name02.text = string.Empty;
            label_skill_desc02.text = string.Empty;
        }
        else
        {
            label_skill_name02.text = "[ Lv." + (curLvel + 1).ToString() + " ] " + skillInfo.name_string;
            label_skill_desc02.text = skillInfo.level_info[0].level[nextCurLevel].skill_effect_desc.Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// Selects the item whose skill will be upgraded, shows a copy of it in the source slot and
    /// then switches the grid to the stone list.
    /// </summary>
    public void AddSourceItem(UIBlackSmith_Item src_item)
    {
        m_uiSource = src_item;

        //선택효과 켜기
        m_uiSource.m_IsBaseItem = true;
        m_uiSource.SetSelect(true);


        //복사 목록에 추가
        GameObject goItem = NGUITools.AddChild(tr_src.gameObject, m_uiSource.gameObject);
        // AddChild made a copy of the picked entry under tr_src; the copy gets its own SetItem
        // call with the same data.
        UIBlackSmith_Item bs_item = goItem.GetComponent<UIBlackSmith_Item>();
        m_uiCloneSource = bs_item;
        m_uiCloneSource.SetItem(m_uiSource.data, false);

        // From here on ClickTab only updates tab highlights and leaves the grid as the stone list.
        MODE_SKILLUP = true;
        btn_RemoveSrc.gameObject.SetActive(true);

        label_src_name.text = bs_item.data.item_name;
        goDescSkillUp.SetActive(false);
        goNextInfo.SetActive(true);

        // The cost is a single game-wide value, not one per item or level.
        label_need_cost.text = CommonUtil.ConvertValueStringFormat(StarGateManager.instance.gameData.signature_skill_up_spend_gold, VelveVio.STRINGFORMATTYPE.NUMBERING);
        CheckSkillInfo();
        SetUIRawsitemList();

        NGUITools.PlaySound(UIBlackSmith.instance.blackSmithSoundList[0]);
    }

    public void Release_RawItem()
    {
        RemoveResourceItem();
    }

    /// <summary>
    /// Clears the chosen stone: resets every stone row, removes the stone copy and zeroes the
    /// success-rate label.
    /// </summary>
    public void RemoveResourceItem()
    {
        for (int i = 0; i < uiitemlist_raw.Count; ++i)
        {
            uiitemlist_raw[i].Clear();
        }

        // Only the first child under tr_raw is destroyed, which matches the single copy that
        // AddResourceItem places there.
        if (tr_raw.childCount > 0)
        {
            GameObject obj = tr_raw.GetChild(0).gameObject;
            if (obj)
                DestroyImmediate(obj);
        }

        btn_RemoveRaws.gameObject.SetActive(false);
        label_rate.text = "0 %";
        m_rawdata = null;
    }

    public UILabel label_rate;
    public UILabel label_bonus_point;
    /// <summary>
    /// Selects a stone. It first undoes any earlier stone choice the same way RemoveResourceItem
    /// does, then places a copy in the stone slot.
    /// </summary>
    public void AddResourceItem(UIBlackSmith_Item bs_item)
    {
        for (int i = 0; i < uiitemlist_raw.Count; ++i)
        {
            uiitemlist_raw[i].Clear();
        }

        btn_RemoveRaws.gameObject.SetActive(true);
        if (tr_raw.childCount > 0)
        {
            GameObject obj = tr_raw.GetChild(0).gameObject;
            if (obj)
                DestroyImmediate(obj);
        }

        bs_item.SetSelect(true);
        GameObject goItem = NGUITools.AddChild(tr_raw.gameObject, bs_item.gameObject);
        UIBlackSmith_Item blackItem = goItem.GetComponent<UIBlackSmith_Item>();
        blackItem.SetItem(bs_item.data, true);
        blackItem.SetRawsItem();


        // Kept as data rather than as the row, so SkillUp_Request can read the stone's UID,
        // inventory and slot.
        m_rawdata = bs_item.data;

        // The shown rate is the stone's own probability; the bonus rate appears separately in
        // label_bonus_point.
        label_rate.text = m_rawdata.signature_up_prob.ToString() + "%";
        label_need_cost.text = CommonUtil.ConvertValueStringFormat(StarGateManager.instance.gameData.signature_skill_up_spend_gold, VelveVio.STRINGFORMATTYPE.NUMBERING);
    }


    

    /// <summary>
    /// Gate for SkillUp_Request. It starts false, so nothing is sent before Open. SkillUp_Request
    /// clears it when a request goes out, and SkillUpOK sets it again.
    /// </summary>
    bool isRecv = false;
    /// <summary>
    /// Set by Result_Success when the new level reaches the table's last entry, so that closing the
    /// result popup resets the window.
    /// </summary>
    bool isLvelupMax = false;
    /// <summary>
    /// Returns at once unless isRecv is true. Open and SkillUpOK set it to true.
    /// </summary>
    public void SkillUp_Request()
    {
        if (isRecv == false)
            return;

        //골드 체크
        if (ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD) < (ulong)StarGateManager.instance.gameData.signature_skill_up_spend_gold)
        {
            CommonUtil.OpenWarningMsg(WARNINGMSG.SHORTAGE_GOLD);
            return;
        }

        // The gold check runs before the selection check, so a player short of gold sees that
        // warning even with nothing selected.
        if (m_uiSource.data == null || m_rawdata == null)
        {
            CommonUtil.OpenWarningMsg(WARNINGMSG.NOT_SELECTABLE);
            return;
        }

        // Cleared only after every check passes, so a rejected attempt does not block the next
        // one.
        isRecv = false;

            UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.SKILLUP);

            if(UIBlackSmith.instance != null)
            {
                UIBlackSmith.instance.isPlayDirection = true;
            }

        //강화 패킷
        MiroZa.Network_Send.Instance.C2G_Item_Signature_SkillUP(m_uiSource.data.itemUID, m_uiSource.data.inventory, m_uiSource.data.slotNum, m_rawdata.itemUID, m_rawdata.inventory, m_rawdata.slotNum);

        //강화 소리 연출
        UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_01");

        // The bonus rate before this attempt, captured here so Result_Fail can show it next to the
        // new value.
        m_nBonusRate = m_uiSource.data.Skill_Bonus;
    }

    public GameObject goDescSkillUp;
    public GameObject goNextInfo;

    public UILabel label_result_state;//결과 성공 or 실패 표시
    public GameObject goParticle;//강화성공 파티클
    public UILabel label_result_name_before;//결과 강화 이름
    public UILabel label_result_name_next;//결과 강화 이름
    public UILabel label_result_desc_before;//결과 설명
    public UILabel label_result_desc_next;//결과 설명
    public UISprite spr_next_item;//결과 이미지
    public UISprite spr_next_itemBG;//결과 이미지 배경
    public UISprite spr_success_arrow;

    public UILabel label_result_fail_title;//결과 실패 타이틀
    public UILabel label_result_bonus_rateBefore;//결화 실패 보너스 확률
    public UILabel label_result_bunus_rateNext;//결화 실패 보너스 확률
    public UISprite spr_fail_arrow;

    public TweenScale resultTweenScale;

    public ParticleSystem leftIconParticle;
    public ParticleSystem rightIconParticle;
    private Coroutine currRoutine = null;

    public GameObject SuccessObj;
    public GameObject FailObj;
    /// <summary>
    /// Bonus rate recorded by SkillUp_Request just after sending; Result_Fail shows it as the
    /// "before" figure.
    /// </summary>
    int m_nBonusRate;

    /// <summary>
    /// Handles the result of an upgrade attempt. It reopens the gate for requests, shows the result
    /// popup and chooses the success or failure layout.
    /// </summary>
    public void SkillUpOK(long itemUID, int skill_Level, int skill_level_before, int Skill_bonus)
    {
        // Set first so the player can try again even if the rest of the display code returns
        // early.
        isRecv = true;
        goResult.SetActive(true);
        resultTweenScale.enabled = true;
        resultTweenScale.ResetToBeginning();

        //강화 결과 표시
        int rid = m_uiSource.data.Skill_Index;
        int current_level = m_uiSource.data.Skill_level; //강화 전 레벨


        XML_Skill_Table table = (XML_Skill_Table)TableManager.instance.GetTable<XML_Skill_Table>();
        XML_Skill skillInfo = table.skill.Find(s => s.index == rid);
        if (skillInfo != null)
        {
            spr_next_item.spriteName = skillInfo.icon_name;//결과 이미지 표시 이미지
            spr_next_itemBG.spriteName = CommonUtil.GetItemGradeBGName(m_uiSource.data.grade, m_uiSource.data.iconeffect);
        }

        // Equal before and after levels mean the attempt failed. For example, 2 and 2 is a
        // failure, while 2 and 3 is a success.
        if (skill_Level == skill_level_before) //실패
        {
            Result_Fail("스킬강화 실패", Skill_bonus);
        }
        else //성공
        {
            Result_Success("스킬강화 성공", skill_Level, Skill_bonus);
        }

        // The stone is used up either way, so the stone slot is cleared and the stone list is
        // rebuilt from the inventory.
        RemoveResourceItem();
        SetUIRawsitemList();
    }


    
    //강화 성공 
    public void Result_Success(string strText, int next_skill_level, int skill_bonus)
    {
        // Shows the old and new skill text and refreshes the main panels. If the skill is missing
        // from the table, it returns after setting only the particle and the title.
        goParticle.SetActive(true);
        label_result_state.text = strText;

        XML_Skill_Table table = (XML_Skill_Table)TableManager.instance.GetTable<XML_Skill_Table>();
        XML_Skill skillInfo = table.skill.Find(s => s.index == m_uiSource.data.Skill_Index);
        if (skillInfo == null)
        {
            return;
        }
        SuccessObj.SetActive(true);
        FailObj.SetActive(false);

        spr_next_item.spriteName = skillInfo.icon_name;//결과 이미지 표시 이미지
        spr_next_itemBG.spriteName = CommonUtil.GetItemGradeBGName(m_uiSource.data.grade, m_uiSource.data.iconeffect);

        // The source data's level is treated as the level after the upgrade. For example, at 4 the
        // "before" panel shows Lv.3 from level[2] and the "after" panel shows Lv.4 from level[3].
        int curLvel = m_uiSource.data.Skill_level; // 현재 레벨 
        int nextLvel = curLvel - 1; //강화 하기전 강화 할 레벨 이전
        int nextCurLevel = nextLvel - 1;

        label_result_name_before.text = "[ Lv." + (nextCurLevel + 1).ToString() + " ] " + skillInfo.name_string;
        label_result_desc_before.text = skillInfo.level_info[0].level[nextCurLevel].skill_effect_desc.Replace("\\n", "\n");

        label_result_name_next.text = "[ Lv." + (nextLvel + 1).ToString() + " ] " + skillInfo.name_string;
        label_result_desc_next.text = skillInfo.level_info[0].level[nextLvel].skill_effect_desc.Replace("\\n", "\n");

        // Redraws the main current/next panels for the new level, then overrides the bonus label
        // with the value from the reply.
        CheckSkillInfo();
        label_bonus_point.text = "(보너스 확률 " + skill_bonus.ToString() + "%)";

        spr_fail_arrow.gameObject.SetActive(false);
        spr_success_arrow.gameObject.SetActive(true);
        label_result_fail_title.text = string.Empty;
        label_result_bonus_rateBefore.text = string.Empty;
        label_result_bunus_rateNext.text = string.Empty;

        // At the top level there is nothing left to upgrade; OnCloseResult uses this flag to reset
        // the window.
        if(curLvel >= skillInfo.level_info[0].level.Count)
        {
            isLvelupMax = true;
        }
    }

    //강화 실패 
    public void Result_Fail(string strText, int skill_bonus)
    {
        // Shows the failure layout: no skill text, just the bonus rate before the attempt and the
        // rate now held by the displayed copy.
        goParticle.SetActive(false);
        label_result_state.text = strText;

        SuccessObj.SetActive(false);
        FailObj.SetActive(true);

        XML_Skill_Table table = (XML_Skill_Table)TableManager.instance.GetTable<XML_Skill_Table>();
        XML_Skill skillInfo = table.skill.Find(s => s.index == m_uiSource.data.Skill_Index);
        if (skillInfo != null)
        {
            spr_next_item.spriteName = skillInfo.icon_name;//결과 이미지 표시 이미지
            spr_next_itemBG.spriteName = CommonUtil.GetItemGradeBGName(m_uiSource.data.grade, m_uiSource.data.iconeffect);
        }

        spr_success_arrow.gameObject.SetActive(false);
        spr_fail_arrow.gameObject.SetActive(true);
        label_result_fail_title.text = "보너스 확률 증가";
        // The before value comes from SkillUp_Request's snapshot and the after value from the
        // copy's data, so both depend on what that data holds when this runs.
        label_result_bonus_rateBefore.text = m_nBonusRate.ToString() + "%";
        label_result_bunus_rateNext.text = m_uiCloneSource.data.Skill_Bonus.ToString() + "%";

        label_result_desc_before.text = string.Empty;
        label_result_desc_next.text = string.Empty;
        label_bonus_point.text = "(보너스 확률 " + skill_bonus.ToString() + "%)";
    }

    /// <summary>
    /// Clears both slots and returns the panel to source selection. It leaves MODE_SKILLUP false
    /// and rebuilds the source list.
    /// </summary>
    public void Release_SrcItem()
    {
        Release_RawItem();



        // Removes the display copy made by AddSourceItem; only the first child is expected.
        if (tr_src.childCount > 0)
        {
            GameObject obj = tr_src.GetChild(0).gameObject;
            if (obj)
                DestroyImmediate(obj);
        }

        btn_RemoveSrc.gameObject.SetActive(false);

        //인스펙터 뷰 초기화

        MODE_SKILLUP = false;

        m_uiSource = null;
        m_uiCloneSource = null;
        label_src_name.text = "메인";
        label_raws_count.text = "시그니쳐강화석";
        goDescSkillUp.SetActive(true);
        goNextInfo.SetActive(false);



        // Switches the grid back to items with upgradable skills.
        SetUISourceitemList();

    }

    /// <summary>
    /// Called through the popup's close event registered in Awake.
    /// </summary>
    public void OnCloseResult()
    {
        goResult.SetActive(false);
        // After reaching the top level the selected item is no longer eligible, so the window is
        // fully reset.
        if (isLvelupMax)
            Open();
    }

    /// <summary>
    /// Shows the window and resets it to a clean state. Calling this first is what allows the first
    /// request, since it sets isRecv.
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);

        if (goResult.activeSelf == true)
            goResult.SetActive(false);

        goWindow.SetActive(true);
        goDescSkillUp.SetActive(true);
        goNextInfo.SetActive(false);

        // Release_SrcItem also rebuilds the source list, so the list is built twice here.
        Release_SrcItem();
        SetUISourceitemList();
        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);
        isRecv = true;
        isLvelupMax = false;
    }

    public void OnClose()
    {
        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The item data behind the rows now in the grid; ClickSort hands it to the sort popup.
    /// </summary>
    List<ItemData> itemdata_list = new List<ItemData>(); //아이템 데이터 리스트
    public UIGrid itemListGrid;

    //탭 리소스 상태일 때 (원료템들만 나옴)
    public GameObject goTabResource;

    /// <summary>
    /// Rows added by the stone list and by a sort refresh; RemoveResourceItem and AddResourceItem
    /// call Clear on each of them.
    /// </summary>
    List<UIBlackSmith_Item> uiitemlist_raw = new List<UIBlackSmith_Item>(); //아이템들
    //원료 UI 리스트 
    public void SetUISourceitemList()
    {
        // Lists the player's items whose skill can still be upgraded, within the selected tab.
        SetResourceTab(false);

        Clear_InvenItems();

        uiitemlist_raw.Clear();
        itemdata_list.Clear();

        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList<ItemData>();

        XML_Skill_Table skilltable = (XML_Skill_Table)TableManager.instance.GetTable<XML_Skill_Table>();

        // Walks backwards so RemoveAt does not shift entries that are still unchecked. An item
        // survives only if its main type matches the current tab and is not GENERAL or COSTUME,
        // its slot is not BELT, and it has a skill.
        for (int i = itemdata_list.Count - 1; i >= 0; --i)
        {
            if (itemdata_list[i].maintype != (VelveVio.INVEN_TAB_TYPE)_tabStatusNum)
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].slotType == VelveVio.ITEM_EQUIP_SLOT.BELT) // 시그니처에서는 벨트가 있을 수 없지만 혹시 모르니...일단
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].Skill_Index == 0)
                itemdata_list.RemoveAt(i);
            else if (itemdata_list[i].Skill_level > 0 )
            {
                XML_Skill skillInfo = skilltable.skill.Find(s => s.index == itemdata_list[i].Skill_Index);
                if (skillInfo != null)
                {
                    // Items already at or above the table's level count are dropped. Items whose
                    // skill is missing from the table, or whose level is 0, are kept.
                    if (itemdata_list[i].Skill_level >= skillInfo.level_info[0].level.Count)
                    {
                        itemdata_list.RemoveAt(i);
                    }
                }
            }
        }

        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject goItem = null;
        if (goItem == null)
            goItem = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");

        // One row per remaining item, placed under the grid with its local position, rotation and
        // scale reset.
        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            goItem = Instantiate(goItem, Vector3.zero, Quaternion.identity) as GameObject;
            goItem.transform.parent = itemListGrid.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localRotation = Quaternion.identity;
            goItem.transform.localScale = Vector3.one;

            UIBlackSmith_Item blackItem = goItem.GetComponent<UIBlackSmith_Item>();
            blackItem.SetItem(itemdata_list[i], false);
            m_uiSource = blackItem;
        }

        // The grid lays out the new rows, and the scroll view returns to its start.
        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Lists only general items with the signature upgrade-stone sub type, with the tab bar hidden.
    /// </summary>
    public void SetUIRawsitemList()
    {
        SetResourceTab(true);


        Clear_InvenItems();

        uiitemlist_raw.Clear();
        itemdata_list.Clear();
        itemdata_list = ObjectManager.instance.playerData.itemList.Values.ToList<ItemData>();

        // Same backward removal as the source list; there is no level or count condition here.
        for (int i = itemdata_list.Count - 1; i >= 0; --i)
        {
            if (itemdata_list[i].maintype != VelveVio.INVEN_TAB_TYPE.GENERAL)
                itemdata_list.RemoveAt(i);
            else
            {
                if(itemdata_list[i].sub_type != "isc_signature_skill_up_stone")
                {
                    itemdata_list.RemoveAt(i);
                }
            }
        }

        CommonUtil.ItemListSort(itemdata_list, 0);

        GameObject goItem = null;
        if (goItem == null)
            goItem = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");

        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            goItem = Instantiate(goItem, Vector3.zero, Quaternion.identity) as GameObject;
            goItem.transform.parent = itemListGrid.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localRotation = Quaternion.identity;
            goItem.transform.localScale = Vector3.one;

            UIBlackSmith_Item blackItem = goItem.GetComponent<UIBlackSmith_Item>();
            blackItem.SetItem(itemdata_list[i], false);
            uiitemlist_raw.Add(blackItem);

        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    //인벤토리 아이템 clear
    void Clear_InvenItems()
    {
        //기본 정보 초기화
        if (itemListGrid.transform.childCount > 0)
        {
            // Child 0 is taken on every pass. DestroyImmediate removes it at once, so the next
            // pass reaches the following row, and the loop runs once per row counted at the start.
            int size = itemListGrid.transform.childCount;
            for (int i = 0; i < size; ++i)
            {
                GameObject obj = itemListGrid.GetChild(0).gameObject;
                if (obj)
                    DestroyImmediate(obj);
            }
        }
    }


    /// <summary>
    /// Tab buttons, each with an unselected visual as child 0 and a selected visual as child 1.
    /// They share the parent that SetResourceTab hides.
    /// </summary>
    public GameObject[] goTabButton = new GameObject[3];
    /// <summary>
    /// The selected tab index. SetUISourceitemList casts it to INVEN_TAB_TYPE to filter items.
    /// </summary>
    int _tabStatusNum = 0;

    //리소스 탭일 때만 On (활성화시 tab 버튼 비활성화)
    void SetResourceTab(bool bValue)
    {
        //그외 도 꺼주고 일반 자원으로 바꾸기    
        if (bValue)
        {
            // In stone mode the tab bar is hidden as a whole, through the first button's parent,
            // and the resource tab is shown instead.
            goTabButton[0].transform.parent.gameObject.SetActive(false);
            goTabResource.SetActive(true);
        }
        else
        {
            goTabResource.SetActive(false);
            goTabButton[0].transform.parent.gameObject.SetActive(true);
        }

    }


    //탭 클릭 이벤트
    public void ClickTab(GameObject obj)
    {
        // The button's object name must be a plain integer; any other name makes int.Parse throw.
        int num = int.Parse(obj.name);
        _tabStatusNum = num;

        SetTabButton();

        // While a source is selected the grid shows stones, so only the highlight changes.
        if (MODE_SKILLUP)
            return;

        SetUISourceitemList();
    }

    /// <summary>
    /// Turns every tab to its unselected look, then flips only the current index. An index outside
    /// the array leaves no tab highlighted.
    /// </summary>
    void SetTabButton()
    {
        int num = goTabButton.Length;

        for (int i = 0; i < num; ++i)
        {
            goTabButton[i].transform.GetChild(0).gameObject.SetActive(true);
            goTabButton[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        for (int i = 0; i < num; ++i)
        {
            //배열의 누른애만 파란색 들어옴
            if (i == _tabStatusNum)
            {
                //하늘색은 끄고 파란색만..
                goTabButton[i].transform.GetChild(0).gameObject.SetActive(false);
                goTabButton[i].transform.GetChild(1).gameObject.SetActive(true);

                break;
            }
        }

    }

    /// <summary>
    /// Opens the sort popup with the rows as they are now; it answers through SetUIRefreshList.
    /// </summary>
    public void ClickSort()
    {
        //정렬창 열때, 현재 스크롤뷰 순서로.
        UIBlackSmith.instance._uiSort.Open(itemdata_list);
    }

    //정렬 회신시 화면 새로고침.
    public void SetUIRefreshList(List<ItemData> list_after_sort)
    {
        Clear_InvenItems();
        uiitemlist_raw.Clear();
        itemdata_list.Clear();

        // ToList makes a new list, so later removals here do not change the caller's list.
        itemdata_list = list_after_sort.ToList<ItemData>();

        GameObject goItem = null;
        if (goItem == null)
            goItem = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIBlackSmith_Item");


        for (int i = 0; i < itemdata_list.Count; ++i)
        {
            goItem = Instantiate(goItem, Vector3.zero, Quaternion.identity) as GameObject;
            goItem.transform.parent = itemListGrid.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localRotation = Quaternion.identity;
            goItem.transform.localScale = Vector3.one;

            UIBlackSmith_Item blackItem = goItem.GetComponent<UIBlackSmith_Item>();
            blackItem.SetItem(itemdata_list[i], false);
            // Rows rebuilt after a sort are registered as stone rows, whichever list was showing.
            uiitemlist_raw.Add(blackItem);
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }


    /// <summary>
    /// Plays the left icon effect, then the right one 0.2 seconds later, then the direction page
    /// 0.2 seconds after that. It hides both effects after a further second, about 1.4 seconds in
    /// all.
    /// </summary>
    IEnumerator DelayPlay()
    {
        if (!leftIconParticle.gameObject.activeSelf)
            leftIconParticle.gameObject.SetActive(true);
        leftIconParticle.Stop();
        leftIconParticle.Play();
        yield return new WaitForSeconds(0.2f);

        if (!rightIconParticle.gameObject.activeSelf)
            rightIconParticle.gameObject.SetActive(true);
        // The left effect is stopped when the right one starts, so the two effects play one after
        // the other rather than overlapping.
        leftIconParticle.Stop();
        rightIconParticle.Stop();
        rightIconParticle.Play();

        yield return new WaitForSeconds(0.2f);

        rightIconParticle.Stop();

        // Starts the shared direction page's animation after both icon effects have played.
        UIDirectionPageBase.instance.PlayDirection();

        yield return new WaitForSeconds(1.0f);
        leftIconParticle.gameObject.SetActive(false);
        rightIconParticle.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Restarts the effect sequence from the beginning instead of running two copies at once.
    /// </summary>
    public void StartDelayPlay()
    {
        // The coroutine is started and stopped by its name string, which is the form that
        // StopCoroutine(string) can stop.
        if (currRoutine != null)
            StopCoroutine("DelayPlay");
        currRoutine = StartCoroutine("DelayPlay");
    }

}
