/*
 * Shows the details of one guardian: level, name, grade, stat lines, signature skill and equip
 * state. It also decides which action the level-up, grade-up and equip buttons take. SetData must
 * run first, because it sets index, openData, skillIndex and isEquip, which the click handlers
 * read. ClickUpBtn checks ownership, pieces, level and grade against the selected item of the
 * guardian info page before opening the level-up or grade-up popup.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIGuardianCurrInfoView : MonoBehaviour
{

    public UILabel LevelLabel;
    public UILabel nameLabel;
    public UILabel gradeLabel;
    public UILabel[] statTitleArray;
    public GameObject IconSlot;
    public UISprite chIcon;
    public UISprite IconBg;
    public UILabel upBtnLabel;
    public GameObject LevelupPopupObj;
    public GameObject GradeupPopupObj;
    public int index;
    public int skillIndex;
    public GameObject uiSkillBtn;
    public UISprite skillIcon;
    public UILabel skillInfoLabel;
    public UIInventorySignatureSkillInfo skillinfo;
    GuardianData openData;

    public UILabel equipBtnLabel;
    bool isEquip;
    public void SetData(GuardianData data)
    {
        if(data==null)
        {
            return;
        }
        // Any skill info panel left open from the previously shown guardian is closed first.
        skillinfo.Onclose();
        index = data.index;
        openData = data;
        if(data.ishave)
        {
            upBtnLabel.transform.parent.gameObject.SetActive(true);
            // The button label changes at level 30. ClickUpBtn uses the same threshold to choose
            // between the level-up and grade-up popups.
            if(data.level>=30)
            {
                upBtnLabel.text = "승급";
            }
            else
            {
                upBtnLabel.text = "레벨업";
            }
        }
        

        LevelLabel.text = "Lv. " + data.level.ToString();
        nameLabel.text = data.name.ToString();
        gradeLabel.text = CommonUtil.GetItemGradeFullNameColorText(data.grade);
        IconBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(data.grade);
        chIcon.spriteName = data.guardianicon;

        string mainstat = "main_0";
        string valuestat = "value_0";
        // The number of stat fields read depends on the length of statTitleArray. Slot i reads
        // main_0(i+1) and value_0(i+1), so i=0 reads main_01 and value_01. An empty stat name
        // hides that line. The value is shown in the first child label.
        for (int i = 0; i < statTitleArray.Length; i++)
        {
            
            string att = data.GetType().GetField(mainstat +(i+1)).GetValue(data) as string;
            if(string.IsNullOrEmpty(att))
            {
                statTitleArray[i].gameObject.SetActive(false);
                continue;
            }
            int val = (int)data.GetType().GetField(valuestat + (i+1)).GetValue(data);
            statTitleArray[i].gameObject.SetActive(true);
            statTitleArray[i].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(att));
            statTitleArray[i].transform.GetChild(0).GetComponent<UILabel>().text = "+" + CommonUtil.ConvertValueStringFormat(val, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(att)));
        }
        skillInfoLabel.text = string.Empty;
        // A skill_index of 0 means there is no skill. The button is hidden and skillIndex is
        // reset, so ClickSkillBtn does nothing.
        if (data.skill_index != 0)
        {
            uiSkillBtn.SetActive(true);
            skillIndex = data.skill_index;
            XML_Skill_Table skilltable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
            var skilldata = skilltable.skill.Find(s => s.index == data.skill_index);
            skillIcon.spriteName = skilldata.icon_name;
            skillInfoLabel.text = "Lv.1\n";
            skillInfoLabel.text += skilldata.name_string;
        }
        else
        {
            skillIndex = 0;
            uiSkillBtn.SetActive(false);
        }

        // The guardian counts as equipped if its index appears in any entry of UseGuardianList.
        // This flag picks the button text and is passed on by clickEquip.
        isEquip = false;
        for (int i=0; i< ObjectManager.instance.playerData.UseGuardianList.Length; i++)
        {
            if(ObjectManager.instance.playerData.UseGuardianList[i] == openData.index)
            {
                isEquip = true;
                break;
            }
        }
        if(!isEquip)
        {
            equipBtnLabel.text = "장착";
        }
        else
        {
            equipBtnLabel.text = "장착 해제";
        }
        
    }

    public void ClickUpBtn()
    {
        // The checks run in this order: ownership, then whether the info page has any pieces, then
        // level under 30 for level-up. After that, grade 6 or higher stops the grade-up. So does
        // already owning the guardian that gradeup_guardian_index points to.
        if(!UIGuardianBookManager.instance.guardianinfoPage.selectItem.guardianData.ishave)
        { 
            CommonUtil.OpenWarningMsg(20039, false);
            return;
        }
        if(UIGuardianBookManager.instance.guardianinfoPage.pieceList.Count>0)
        {
            if(UIGuardianBookManager.instance.guardianinfoPage.selectItem.guardianData.level<30)
            {
                LevelupPopupObj.SetActive(true);
            }
            else
            {
                if(UIGuardianBookManager.instance.guardianinfoPage.selectItem.guardianData.grade>=6)
                {
                    CommonUtil.OpenWarningMsg(5012, false);
                    return;
                }

                // The table row is found by the index saved in SetData. The row's
                // gradeup_guardian_index names the guardian this one would become after a
                // grade-up.
                var gradeupIndex = UIGuardianBookManager.instance.guardianinfoPage.guardianTable.guardian.Find(s => s.index == index).gradeup_guardian_index;

                GuardianData nextdata;
                if (ObjectManager.instance.playerData.GuardianList.TryGetValue(gradeupIndex, out nextdata))
                {
                    CommonUtil.OpenWarningMsg(5013, false);
                    return;
                }

                GradeupPopupObj.SetActive(true);
            }
            
        }
        else
        {
            CommonUtil.OpenWarningMsg(5014, false);
            return;
        }
    }

    public void ClickSkillBtn()
    {
        if(skillIndex!=0)
        {
            skillinfo.SetSkillNum(skillIndex, 1);
            skillinfo.gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        // Each enable adds this object to the game menu's popup list.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }


    public void clickEquip()
    {
        if(!openData.ishave)
        {
            CommonUtil.OpenWarningMsg(20039, false);
            return;
        }
        // The equip state worked out in SetData is passed along, so the info page receives whether
        // the guardian is currently equipped.
        UIGuardianBookManager.instance.guardianinfoPage.EquipSlot(openData, isEquip);
        Close();
    }

    public void Close()
    {
    }

}
