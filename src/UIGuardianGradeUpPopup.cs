/*
 * Shows a popup for raising a guardian to its next grade and, on confirmation, sends the piece
 * items it will spend to the server. Awake loads the grade cost table and finds a guardian piece
 * item, and Unity runs it before the first OnEnable, so the table is ready when the popup fills
 * in. Each time the popup is enabled, OnEnable reads the guardian selected on the guardian info
 * page, adds up the owned pieces and shows the cost, the current and next grades and up to four
 * stat rows. OnClickGradeUP then relies on the needCount and currCount values that OnEnable
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;
using VelveVio;
using MiroZa;
using LantaRex;

public class UIGuardianGradeUpPopup : MonoBehaviour
{
    public UISprite icon;
    public UISprite iconBg;
    public UILabel nameLabel;
    public UILabel pieceCurrCountLabel;
    public UILabel pieceNeedCountLabel;
    public UISprite currGradeSpr;
    public UISprite nextGradeSpr;

    /// <summary>
    /// Four entries are indexed directly, one per main_01 to main_04 stat of the next-grade
    /// guardian.
    /// </summary>
    public GradeStatViewLabel[] GradeStatViewArray;

    /// <summary>
    /// The grade cost rows from the first game data table, loaded once in Awake.
    /// </summary>
    XML_GameData_Guardian_GradeList GradeInfoList;

    GuardianData guardianData;

    public ItemData pieceData;

    /// <summary>
    /// The piece cost for the shown grade, set in OnEnable and checked again in OnClickGradeUP.
    /// </summary>
    int needCount;

    /// <summary>
    /// The total of itemCount across the info page's piece list, found in OnEnable.
    /// </summary>
    int currCount;

    public TweenScale popupTweenScale;

    private void Awake()
    {
        XML_GameData_Table gameDataTable = (XML_GameData_Table)MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>();

        GradeInfoList = gameDataTable.tabledata[0].guardian_grade_info[0];

        pieceData = null;
        // The first item in the inventory with the piece sub_type is kept, and pieceData stays
        // null if there is none.
        foreach (KeyValuePair<long, ItemData> item in ObjectManager.instance.playerData.itemList)
        {

            if (item.Value.sub_type == "isc_guardian_piece")
            {
                pieceData = item.Value;
                break;
            }
        }
    }

    private void OnEnable()
    {
        // The popup is registered in the menu's popup list, and its scale tween restarts from the
        // beginning on every open.
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
        popupTweenScale.enabled = true;
        popupTweenScale.ResetToBeginning();

        guardianData = UIGuardianBookManager.instance.guardianinfoPage.selectItem.guardianData;
       
        icon.spriteName = guardianData.guardianicon + "_s";
        iconBg.spriteName = CommonUtil.GetGuardianGradeBGName(guardianData.grade);
        nameLabel.text = guardianData.name;

        currCount = 0;
        // Every piece entry adds to one total, so stacks are pooled together and not counted per
        // type.
        for (int i = 0; i < UIGuardianBookManager.instance.guardianinfoPage.pieceList.Count; i++)
        {
            currCount += UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount;
        }

        pieceCurrCountLabel.text = "가디언조각 보유 : " + currCount;
        // The loop does not break, so the last row whose grade matches sets the cost. If none
        // matches, needCount and its label keep the values from the previous open.
        for(int i = 0; i < GradeInfoList.guardian_grade_info.Count; i++)
        {
            if (GradeInfoList.guardian_grade_info[i].grade == guardianData.grade)
            {
                needCount = GradeInfoList.guardian_grade_info[i].guardian_gradeup_cost_guardian_piece;
                pieceNeedCountLabel.text = "가디언조각 필요 : " + needCount;
            }
        }

        currGradeSpr.spriteName = CommonUtil.GetItemGradeCommonAtlas(guardianData.grade);
        // The next grade is always grade + 1.
        nextGradeSpr.spriteName = CommonUtil.GetItemGradeCommonAtlas(guardianData.grade + 1);

        XML_Guardian_Table guardianTable = (XML_Guardian_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>();
        // The target row is found by the selected guardian's gradeup_guardian_index. Its stat
        // names and next-grade values fill the rows.
        XML_Guardian guardianDataTable = guardianTable.guardian.Find(s => s.index == guardianData.gradeup_guardian_index);

        // A stat slot with an empty name hides that row's title. When a value is zero or negative,
        // its cell is left blank and no "+0" appears.
        if (!string.IsNullOrEmpty(guardianDataTable.main_01))
        {
            GradeStatViewArray[0].Title.gameObject.SetActive(true);
            GradeStatViewArray[0].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_01));
            if (guardianData.value_01 > 0)
                GradeStatViewArray[0].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_01, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_01)));
            else
                GradeStatViewArray[0].CurrValue.text = string.Empty;

            if (guardianDataTable.value_01 > 0)
                GradeStatViewArray[0].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianDataTable.value_01, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_01)));
            else
                GradeStatViewArray[0].NextValue.text = string.Empty;
        }
        else
        {
            GradeStatViewArray[0].Title.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(guardianDataTable.main_02))
        {
            GradeStatViewArray[1].Title.gameObject.SetActive(true);
            GradeStatViewArray[1].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_02));
            if (guardianData.value_02 > 0)
                GradeStatViewArray[1].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_02, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_02)));
            else
                GradeStatViewArray[1].CurrValue.text = string.Empty;

            if (guardianDataTable.value_02 > 0)
                GradeStatViewArray[1].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianDataTable.value_02, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_02)));
            else
                GradeStatViewArray[1].NextValue.text = string.Empty;
        }
        else
        {
            GradeStatViewArray[1].Title.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(guardianDataTable.main_03))
        {
            GradeStatViewArray[2].Title.gameObject.SetActive(true);
            GradeStatViewArray[2].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_03));
            if (guardianData.value_03 > 0)
                GradeStatViewArray[2].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_03, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_03)));
            else
                GradeStatViewArray[2].CurrValue.text = string.Empty;

            if (guardianDataTable.value_03 > 0)
                GradeStatViewArray[2].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianDataTable.value_03, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_03)));
            else
                GradeStatViewArray[2].NextValue.text = string.Empty;
        }
        else
        {
            GradeStatViewArray[2].Title.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(guardianDataTable.main_04))
        {
            GradeStatViewArray[3].Title.gameObject.SetActive(true);
            GradeStatViewArray[3].Title.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_04));
            if (guardianData.value_04 > 0)
                GradeStatViewArray[3].CurrValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianData.value_04, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_04)));
            else
                GradeStatViewArray[3].CurrValue.text = string.Empty;

            if (guardianDataTable.value_04 > 0)
                GradeStatViewArray[3].NextValue.text = "+" + CommonUtil.ConvertValueStringFormat(guardianDataTable.value_04, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(guardianDataTable.main_04)));
            else
                GradeStatViewArray[3].NextValue.text = string.Empty;
        }
        else
        {
            GradeStatViewArray[3].Title.gameObject.SetActive(false);
        }
    }

    public void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickGradeUP()
    {
        // The check uses the counts from the last OnEnable, so pieces gained while the popup is
        // open are not counted.
        if (needCount > currCount)
        {
            CommonUtil.OpenWarningMsg(5014, false);
            return;
        }

        // The next guardian index comes from the info page's guardian table row for this guardian.
        int nextIndex = UIGuardianBookManager.instance.guardianinfoPage.guardianTable.guardian.Find(s => s.index == guardianData.index).gradeup_guardian_index;

        GuardianData checkData;
        // If the player already owns the next-grade guardian, a warning is shown and the popup
        // closes without sending anything.
        if(ObjectManager.instance.playerData.GuardianList.TryGetValue(nextIndex, out checkData))
        {
            //이미 보유한 상태.
            CommonUtil.OpenWarningMsg(5018, false);
            OnClickClose();
            return;
        }

        // Pieces are taken in list order. Each stack smaller than what is still needed is used
        // whole, and the stack that covers the rest gives only that amount. For example, with a
        // cost of 10 and stacks 4, 3 and 8, the remainder goes 10 to 6 to 3, and the list sent is
        // 4, 3 and 3.
        int tempNeedCount = needCount;
        List<ItemData> itemList = new List<ItemData>();
        for (int i = 0; i < UIGuardianBookManager.instance.guardianinfoPage.pieceList.Count; i++)
        {
            // Each entry is a new ItemData filled by CopyData, so setting itemCount on it leaves
            // the page's piece list unchanged.
            ItemData tempData = new ItemData();
            tempData.CopyData(UIGuardianBookManager.instance.guardianinfoPage.pieceList[i]);

            // A stack equal to the remaining need goes to the else branch and ends the loop there.
            if (UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount < tempNeedCount)
            {
                tempNeedCount -= UIGuardianBookManager.instance.guardianinfoPage.pieceList[i].itemCount;
                itemList.Add(tempData);
            }
            else
            {
                tempData.itemCount = tempNeedCount;
                itemList.Add(tempData);

                break;
            }
        }

        // The grade-up effect opens before the packet is sent, and the popup then closes.
        UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANGRADEUP);

        Network_Send.Instance.C2G_Guardian_Gradeup_Packet(guardianData.index, itemList);

        OnClickClose();
    }
}
