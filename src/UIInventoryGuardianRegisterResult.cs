/*
 * Shows the result of a guardian registration: icon, grade background, one stat line per label
 * read from GuardianData fields, and an optional level-1 skill. Item UIDs queued in itemUidList
 * are used one per Close, each sending an item-use request. The queue is kept only when the popup
 * closes through Close; any other deactivation empties it.
 */
using UnityEngine;
using System.Collections.Generic;
using VelveVio;

public class UIInventoryGuardianRegisterResult : MonoBehaviour
{
    public UISprite guardianIcon;
    public UISprite guiardianIconBg;
    public UILabel[] currSelectEquipItemStatTitleArray;
    /// <summary>
    /// Reset on enable and set by Close just before deactivating, so OnDisable can tell a Close
    /// from any other deactivation.
    /// </summary>
    private bool checkOk = false;

	//skill view 
	public GameObject uiSkillBtn;
	public UISprite skillIcon;
	public UILabel skillInfoLabel;

	/// <summary>
	/// Pending item UIDs; Close takes them from the front of the list.
	/// </summary>
	public List<long> itemUidList = new List<long>();

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
        UIGameMenu.instance.PlayUISound("UI_Popup");
        checkOk = false;
    }

    void OnDisable()
    {
        if(checkOk == false)
        {
            itemUidList.Clear();
        }
    }

    public void OpenResult(GuardianData data)
    {
        this.gameObject.SetActive(true);
        guardianIcon.spriteName = data.guardianicon;
        guiardianIconBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(data.grade);

        string main_base = "main_0";
        string value_base = "value_0";
        for (int i = 0; i < currSelectEquipItemStatTitleArray.Length; ++i)
        {
            UILabel title_label = currSelectEquipItemStatTitleArray[i];
            // Field names are built as "main_0" plus i + 1, so i = 0 reads main_01 and i = 2 reads
            // main_03, and value_0 follows the same pattern; a null or empty name hides that
            // label.
            string main_txt = (string)data.GetType().GetField(main_base + (i + 1)).GetValue(data);
            if (string.IsNullOrEmpty(main_txt))
            {
                title_label.gameObject.SetActive(false);
                continue;
            }

            int value = (int)data.GetType().GetField(value_base + (i + 1)).GetValue(data);
            title_label.gameObject.SetActive(true);
            title_label.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(main_txt));

            // The value goes to the title label's first child label, prefixed with "+".
            UILabel value_label = title_label.transform.GetChild(0).GetComponent<UILabel>();
            value_label.text = "+" + CommonUtil.ConvertValueStringFormat(value, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(main_txt)));
        }

		skillInfoLabel.text = string.Empty;

		// A skill_index of 0 means no skill, and the skill button is hidden.
		if (data.skill_index != 0 ) 
		{
			uiSkillBtn.SetActive(true);
			LantaRex.XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
			LantaRex.XML_Skill skillData = skillTable.skill.Find ( s => s.index == data.skill_index);
			skillIcon.spriteName = skillData.icon_name; 
			// The label shows "Lv.1" on one line and the skill name on the next.
			skillInfoLabel.text = "Lv.1\n";
			skillInfoLabel.text += skillData.name_string;
		} 
		else 
		{
			uiSkillBtn.SetActive(false);
		}

    }

    public void Close()
    {
        checkOk = true;
        // Only the first pending UID is used per close; the rest stay queued because checkOk is
        // already true when OnDisable runs.
        if(itemUidList.Count > 0)
        {
            ItemData itemData = ObjectManager.instance.playerData.itemList[itemUidList[0]];
            itemUidList.RemoveAt(0);
            if (itemData != null)
            {
                UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANREGISTER);
                MiroZa.Network_Send.Instance.C2G_ITEM_USE_Packet(itemData.itemUID, itemData.inventory, itemData.slotNum, itemData.index);
            }
        }

        if(UITutorialBase.instance != null)
        {
            UITutorialBase.instance.NextCall();
        }

        // Deactivating comes last, after checkOk is set, so OnDisable keeps the remaining queue.
        this.gameObject.SetActive(false);
    }

}
