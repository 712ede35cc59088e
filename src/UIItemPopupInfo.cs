/*
 * Popup that shows an item's details: icon, name, type, class, battle point, up to three main
 * stats, up to five extra options and a signature-skill section. Both SetInfo overloads check the
 * index against the item table and destroy the popup if it is absent. Setting blackSmithItemInfo
 * fills the popup from that item's data. The trade button appears depending on the trade and
 * blacksmith windows. ClickTradeBtn sends the item to trade registration or to the blacksmith
 * level-up or compose window, then destroys the popup. The popup registers with the game menu on
 * enable and destroys itself on disable.
 */
using System;
using UnityEngine;
using LantaRex;
using VelveVio;
public class UIItemPopupInfo : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel itemName;
    public UILabel label_item_type;

    public UILabel label_equip_job;

    public UILabel label_item_battlepoint;

    public UILabel label_item_grade;

    public UILabel label_item_level;

    public UILabel label_attr_type01;

    public UILabel label_attr_type02;

    public UILabel label_attr_type03;

    public UILabel label_attr_value01;

    public UILabel label_attr_value02;

    public UILabel label_attr_value03;

    public UILabel label_battle_title;

    private bool _isCountItem;
    public UISprite SignatureSkillIcon;
    public GameObject signatureInfoUI;
    public GameObject signatureSkillUP_Btn;
    public UILabel SignatureSkillLevelLabel;
    public UILabel SignatureSkillNameLabel;
    public UILabel label_opTitle01;

    public UILabel label_opTitle02;

    public UILabel label_opTitle03;

    public UILabel label_opTitle04;

    public UILabel label_opTitle05;

    public UILabel label_op01;

    public UILabel label_op02;

    public UILabel label_op03;

    public UILabel label_op04;

    public UILabel label_op05;

    public UILabel NonOpLabel;

    /// <summary>
    /// The item being shown. Each SetInfo replaces it, and ClickTradeBtn and OpenSignatureSkillInfo
    /// read it.
    /// </summary>
    public ItemData itemData;
    public UILabel tooltipLabel;
    public GameObject tradeBtn;
    private UIBlackSmith_Item _blackSmithItemInfo;
    /// <summary>
    /// Assigning a non-null item also redraws the popup through SetInfo(ItemData). Assigning null
    /// only clears the reference.
    /// </summary>
    public UIBlackSmith_Item blackSmithItemInfo
    {
        get
        {
            return this._blackSmithItemInfo;
        }
        set
        {
            this._blackSmithItemInfo = value;
            if (this._blackSmithItemInfo != null)
            {
                this.SetInfo(this._blackSmithItemInfo.data);
            }
        }
    }
    /// <summary>
    /// Builds a new ItemData with only its index assigned here. This overload does not touch the
    /// signature-skill section, so that part keeps whatever it showed before.
    /// </summary>
    public void SetInfo(int index)
    {
        XML_Item_Table xML_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
        // An unknown index destroys the popup and returns without showing anything.
        if (!xML_Item_Table.mapItem.TryGetValue(index, out XML_Item xML_Item))
        {
            this.ClickClose();
            return;
        }
        ItemData itemData = new ItemData();
        itemData.index = index;
        this.itemData = itemData;
        this.itemIcon.SetItemData(this.itemData);
        this.itemName.text = this.itemData.item_name;
        this._SetUIItemSpec();
        // Activation comes last, after every label is filled. If the object was inactive, this
        // triggers OnEnable, which registers the popup with the game menu.
        base.gameObject.SetActive(true);
    }
    public void SetInfo(ItemData data)
    {
        XML_Item_Table xML_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
        if (!xML_Item_Table.mapItem.TryGetValue(data.index, out XML_Item xML_Item))
        {
            this.ClickClose();
            return;
        }
        this.itemData = data;
        this.itemIcon.SetItemData(this.itemData);
        this.itemName.text = this.itemData.item_name;
        this._SetUIItemSpec();
        // With a skill index whose skill is missing from the table, the upgrade button is hidden
        // and the "skill_slot" sprite is used, but the level text is still written.
        if (itemData.Skill_Index != 0)
        {
            XML_Skill_Table xml_skill_table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
            XML_Skill xML_Skill = xml_skill_table.skill.Find((XML_Skill s) => s.index == this.itemData.Skill_Index);
            if (xML_Skill != null)
            {
                this.signatureSkillUP_Btn.SetActive(true);
                this.SignatureSkillIcon.spriteName = xML_Skill.icon_name;
            }
            else
            {
                this.signatureSkillUP_Btn.SetActive(false);
                this.SignatureSkillIcon.spriteName = "skill_slot";
            }
            this.SignatureSkillNameLabel.text = xML_Skill != null ? xML_Skill.name_string : string.Empty;
            this.SignatureSkillLevelLabel.text = "Lv." + itemData.Skill_level;
        }
        else
        {
            this.SignatureSkillLevelLabel.text = string.Empty;
            this.signatureSkillUP_Btn.SetActive(false);
            this.SignatureSkillIcon.spriteName = "skill_slot";
        }
        base.gameObject.SetActive(true);
    }
    public void ClickClose()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Clears the tooltip and grade text, then lays out by item type. General and money items hide
    /// the level and grade rows and put the tooltip at y 117. Costumes put the tooltip at y -56 and
    /// show the level. All other types show both the level and the enchant grade.
    /// </summary>
    private void _SetUIItemSpec()
    {
        this.tooltipLabel.text = string.Empty;
        this.label_item_grade.text = string.Empty;
        if (this.itemData.maintype == INVEN_TAB_TYPE.GENERAL || this.itemData.maintype == INVEN_TAB_TYPE.MONEY)
        {
            this.label_item_level.transform.parent.gameObject.SetActive(false);
            this.label_item_grade.transform.parent.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(this.itemData.item_explain))
            {
                this.tooltipLabel.gameObject.transform.localPosition = new Vector3(this.tooltipLabel.gameObject.transform.localPosition.x, 117f, 0f);
                // "#n" in the explanation text becomes a real line break.
                this.tooltipLabel.text = this.itemData.item_explain.Replace("#n", "\n");
            }
        }
        else if (this.itemData.maintype == INVEN_TAB_TYPE.COSTUME)
        {
            if (!string.IsNullOrEmpty(this.itemData.item_explain))
            {
                this.tooltipLabel.gameObject.transform.localPosition = new Vector3(this.tooltipLabel.gameObject.transform.localPosition.x, -56f, 0f);
                this.tooltipLabel.text = this.itemData.item_explain.Replace("#n", "\n");
            }
            this.label_item_level.transform.parent.gameObject.SetActive(true);
            this.label_item_level.text = "Lv." + this.itemData.itemLevel;
            // Level 0 is displayed as "Lv.1".
            if (this.itemData.itemLevel == 0)
            {
                this.label_item_level.text = "Lv.1";
            }
        }
        else
        {
            this.label_item_level.transform.parent.gameObject.SetActive(true);
            this.label_item_level.text = "Lv." + this.itemData.itemLevel;
            if (this.itemData.itemLevel == 0)
            {
                this.label_item_level.text = "Lv.1";
            }
            this.label_item_grade.transform.parent.gameObject.SetActive(true);
            // The grade text is written only for enchant levels above 0, otherwise it stays empty
            // from the reset above.
            if (this.itemData.itemEnchat_Level > 0)
            {
                this.label_item_grade.text = "+" + this.itemData.itemEnchat_Level.ToString();
            }
        }
        ulong itemBattlePoint = CommonUtil.GetItemBattlePoint(this.itemData);
        if (itemBattlePoint > 0uL)
        {
            this.label_item_battlepoint.parent.gameObject.SetActive(true);
            // "{0:n0}" adds group separators and no decimals. For example, 1234567 shows as
            // "1,234,567" under an English culture.
            this.label_item_battlepoint.text = string.Format("{0:n0}", itemBattlePoint);
        }
        else
        {
            this.label_item_battlepoint.parent.gameObject.SetActive(false);
        }
        this.label_attr_type01.text = string.Empty;
        this.label_attr_type02.text = string.Empty;
        this.label_attr_type03.text = string.Empty;
        this.label_attr_value01.text = string.Empty;
        this.label_attr_value02.text = string.Empty;
        this.label_attr_value03.text = string.Empty;
        // A main stat row appears only when its base value is positive. The shown value is the
        // base plus a level bonus and an enchant bonus, both worked out from that base. For
        // example, base 100 with bonuses 20 and 15 shows 135.
        if (this.itemData.main_StatValue01 > 0)
        {
            this.label_attr_type01.gameObject.SetActive(true);
            this.label_attr_type01.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType01));
            long num = this.itemData.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add(this.itemData.itemLevel, this.itemData.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(this.itemData.itemEnchat_Level, this.itemData.main_StatValue01);
            this.label_attr_value01.text = CommonUtil.ConvertValueStringFormat(num, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType01)));
        }
        else
        {
            this.label_attr_type01.gameObject.SetActive(false);
        }
        if (this.itemData.main_StatValue02 > 0)
        {
            this.label_attr_type02.gameObject.SetActive(true);
            this.label_attr_type02.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType02));
            long num2 = this.itemData.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add(this.itemData.itemLevel, this.itemData.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(this.itemData.itemEnchat_Level, this.itemData.main_StatValue02);
            this.label_attr_value02.text = CommonUtil.ConvertValueStringFormat(num2, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType02)));
        }
        else
        {
            this.label_attr_type02.gameObject.SetActive(false);
        }
        if (this.itemData.main_StatValue03 > 0)
        {
            this.label_attr_type03.gameObject.SetActive(true);
            this.label_attr_type03.text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType03));
            long num3 = this.itemData.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add(this.itemData.itemLevel, this.itemData.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(this.itemData.itemEnchat_Level, this.itemData.main_StatValue03);
            this.label_attr_value03.text = CommonUtil.ConvertValueStringFormat(num3, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(this.itemData.main_StatType03)));
        }
        else
        {
            this.label_attr_type03.gameObject.SetActive(false);
        }
        this.label_item_type.text = CommonUtil.GetItemInvenType(this.itemData.maintype);
        this.label_equip_job.text = CommonUtil.GetClassName(this.itemData.user_class);
        this.label_opTitle01.text = string.Empty;
        this.label_opTitle02.text = string.Empty;
        this.label_opTitle03.text = string.Empty;
        this.label_opTitle04.text = string.Empty;
        this.label_opTitle05.text = string.Empty;
        this.label_op01.text = string.Empty;
        this.label_op02.text = string.Empty;
        this.label_op03.text = string.Empty;
        this.label_op04.text = string.Empty;
        this.label_op05.text = string.Empty;
        // Hidden by default, then shown below only for items with a nonzero itemUID in the right
        // window state.
        tradeBtn.SetActive(false);
        // An item with itemUID 0 that is not GENERAL shows only a random-option count of grade
        // minus one, then returns before the option rows. For example, grade 4 shows 3, and grade
        // 1 or lower leaves the label empty. GENERAL items fall through to the option rows.
        if (this.itemData.itemUID == 0L)
        {
            if (this.itemData.maintype != INVEN_TAB_TYPE.GENERAL)
            {
                this.NonOpLabel.gameObject.SetActive(true);
                if (this.itemData.grade - 1 > 0)
                {
                    this.NonOpLabel.text = "랜덤 옵션 " + (this.itemData.grade - 1) + "개";
                }
                else
                {
                    this.NonOpLabel.text = string.Empty;
                }
                return;
            }
        }
        else
        {
            // The trade button shows when a trade window exists with nothing registered, or
            // whenever a blacksmith level-up window exists.
            if (UITrade.instance != null && UITrade.instance.registerItem == null)
            {
                tradeBtn.SetActive(true);
            }
            if (UIBlackSmith_Levelup.instance != null)
            {
                tradeBtn.SetActive(true);
            }
        }
        string text = string.Empty;
        // Each of the five options keeps its fixed row and is shown only when its value is
        // positive, prefixed with " + ". Rows for zero values stay blank from the reset.
        if (this.itemData.itemAttrValue_0 > 0)
        {
            this.label_opTitle01.text = CommonUtil.GetAttributeText(this.itemData.itemAttr_0);
            text = " + " + CommonUtil.ConvertValueStringFormat(this.itemData.itemAttrValue_0, CommonUtil.GetAttributeTextFormatType(this.itemData.itemAttr_0));
            this.label_op01.text = text;
        }
        if (this.itemData.itemAttrValue_1 > 0)
        {
            this.label_opTitle02.text = CommonUtil.GetAttributeText(this.itemData.itemAttr_1);
            text = " + " + CommonUtil.ConvertValueStringFormat(this.itemData.itemAttrValue_1, CommonUtil.GetAttributeTextFormatType(this.itemData.itemAttr_1));
            this.label_op02.text = text;
        }
        if (this.itemData.itemAttrValue_2 > 0)
        {
            this.label_opTitle03.text = CommonUtil.GetAttributeText(this.itemData.itemAttr_2);
            text = " + " + CommonUtil.ConvertValueStringFormat(this.itemData.itemAttrValue_2, CommonUtil.GetAttributeTextFormatType(this.itemData.itemAttr_2));
            this.label_op03.text = text;
        }
        if (this.itemData.itemAttrValue_3 > 0)
        {
            this.label_opTitle04.text = CommonUtil.GetAttributeText(this.itemData.itemAttr_3);
            text = " + " + CommonUtil.ConvertValueStringFormat(this.itemData.itemAttrValue_3, CommonUtil.GetAttributeTextFormatType(this.itemData.itemAttr_3));
            this.label_op04.text = text;
        }
        if (this.itemData.itemAttrValue_4 > 0)
        {
            this.label_opTitle05.text = CommonUtil.GetAttributeText(this.itemData.itemAttr_4);
            text = " + " + CommonUtil.ConvertValueStringFormat(this.itemData.itemAttrValue_4, CommonUtil.GetAttributeTextFormatType(this.itemData.itemAttr_4));
            this.label_op05.text = text;
        }
    }
    public void CloseSkillInfo()
    {
        this.signatureInfoUI.SetActive(false);
    }
    public void OpenSignatureSkillInfo()
    {
        // Opens the skill detail only when the item has a signature skill, passing its index and
        // level.
        if (itemData.Skill_Index != 0)
        {
            this.signatureInfoUI.GetComponent<UIInventorySignatureSkillInfo>().SetSkillNum(this.itemData.Skill_Index, this.itemData.Skill_level);
            this.signatureInfoUI.SetActive(true);
        }
    }
    private void OnEnable()
    {
        // Needs UIGameMenu.instance to exist whenever the popup becomes active.
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
    }
    private void OnDisable()
    {
        // Any deactivation ends the popup for good, because disabling the object destroys it.
        ClickClose();
    }
    /// <summary>
    /// The checks are independent, so one click can register for trade and also add to an open
    /// blacksmith window. The popup is destroyed at the end in every case.
    /// </summary>
    public void ClickTradeBtn()
    {
        if (UITrade.instance != null)
        {
            if (UITrade.instance.registerItem == null)
            {
                ItemData item = new ItemData();
                // A separate ItemData filled by CopyData is sent, not the popup's own instance.
                item.CopyData(this.itemData);
                MonoSingleton<TradeManager>.instance.SendRegisterItem(item);
            }
            else
            {
                // Only one item can be registered at a time; if one is already registered, warning
                // 20019 is shown instead.
                CommonUtil.OpenWarningMsg(20019, false);
            }
        }
        if (UIBlackSmith_Levelup.instance != null 
            && UIBlackSmith_Levelup.instance.gameObject.activeSelf
            && this.blackSmithItemInfo != null)
        {
            // MODE_LEVELUP decides whether the item goes in as a resource or as the source item.
            // Compose below follows the same pattern and also refreshes the row's check colour.
            if(UIBlackSmith_Levelup.instance.MODE_LEVELUP)
            {
                UIBlackSmith_Levelup.instance.AddResourceItem(this.blackSmithItemInfo);
            }

            else
            {
                UIBlackSmith_Levelup.instance.AddSourceItem(this.blackSmithItemInfo);
            }
        }
        
        if(UIBlackSmith_Compose.instance != null
            && UIBlackSmith_Compose.instance.gameObject.activeSelf
            && this.blackSmithItemInfo != null)
        {
            if (UIBlackSmith_Compose.instance.MODE_COMPOSE)
            {
                UIBlackSmith_Compose.instance.AddResourceItem(this.blackSmithItemInfo);
                this.blackSmithItemInfo.SetCheckColor_Raws();
            }
            else
            {
                UIBlackSmith_Compose.instance.AddSourceItem(this.blackSmithItemInfo);
            }

        }
        this.ClickClose();
    }
}
