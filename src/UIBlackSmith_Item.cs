/*
 * Shows one inventory item as a slot in the blacksmith screens and turns taps on it into calls on
 * whichever blacksmith panel is open. SetItem fills the icon, equip marker, skill icon, level,
 * enchant, grade and count from an ItemData. RefresUIInfo redraws most of those fields from the
 * current data. m_IsUsed, m_IsBaseItem and the active state of checkObj together record whether
 * the slot is picked as a resource, marked as the source, or fixed as the base item. SetItem has
 * to run before the other methods, because they read data without a null check.
 */
using UnityEngine;

public class UIBlackSmith_Item : MonoBehaviour
{
    public UISprite icon;
    public UISprite spr_icon_grade;
    public UISprite spr_icon_gradeBG;
    public UILabel label_name;
    public UILabel level;
    public UILabel upgrade;
    public UILabel count;
    public GameObject checkObj;
    public UISprite spr_icon_haveSkill;
    public UISprite equip;

    /// <summary>
    /// Set only by SetItem: true when _CheckActiveItem finds data.inventory equal to 0, and it
    /// matches the equip marker's visibility.
    /// </summary>
    public bool IsEquiped = false;

    public ItemData data;
    /// <summary>
    /// True while the slot counts as selected in a panel. ClickItem, SetSelect and SetRawsItem
    /// change it, and Clear resets it.
    /// </summary>
    public bool m_IsUsed = false;
    /// <summary>
    /// Set by SetRawsItem. While true, ClickItem ignores taps in the resource mode of every panel
    /// except option change, and OnRecvChangeItem skips refreshing.
    /// </summary>
    public bool m_IsBaseItem = false;
    /// <summary>
    /// Returns true only when data.inventory is exactly 0; any other value, negative included,
    /// gives false.
    /// </summary>
    private bool _CheckActiveItem()
    {
        bool _bCheck = false;
        if (data.inventory == 0)
        {
            _bCheck = true;
        }

        return _bCheck;
    }
    /// <summary>
    /// Hides the check mark first, so a reused slot starts unselected. When item_data is null, data
    /// becomes null and every other widget keeps its previous content.
    /// </summary>
    public void SetItem(ItemData item_data, bool bUsed = false)
    {
        checkObj.SetActive(false);
        data = item_data;
        if (data != null)
        {
            // The atlas is assigned before the sprite name, so the name is looked up in the atlas
            // that belongs to this item.
            icon.atlas = UIGame.instance.GetAtlas(data.atlas);
            icon.spriteName = item_data.itemicon;
            m_IsUsed = bUsed;


            if (_CheckActiveItem())
            {
                IsEquiped = true;
                equip.gameObject.SetActive(true);
            }
            else
            {
                IsEquiped = false;
                equip.gameObject.SetActive(false);
            }




            // Both later branches hide the icon, so the skill icon shows exactly when Skill_Index
            // is nonzero, whatever the main type.
            if (data.Skill_Index != 0)
            {
                spr_icon_haveSkill.gameObject.SetActive(true);
            }
            else if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
            {
                spr_icon_haveSkill.gameObject.SetActive(false);
            }
            else
            {
                spr_icon_haveSkill.gameObject.SetActive(false);
            }

            // General and money items show no level. For other types the label reads "Lv.3" for
            // itemLevel 3 and stays empty for 0 or below.
            if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || data.maintype == VelveVio.INVEN_TAB_TYPE.MONEY)
            {
                level.gameObject.SetActive(false);
            }
            else
            {
                level.gameObject.SetActive(true);
                string _itemLevel = string.Empty;
                {
                    if (data.itemLevel > 0)
                        _itemLevel = "Lv." + data.itemLevel.ToString();
                }
                level.text = _itemLevel;
            }
            string _itemEnchant_Level = string.Empty;
            // An enchant level of 7 gives "+7", and 0 or a negative value leaves the label empty.
            if (data.itemEnchat_Level > 0)
                _itemEnchant_Level = "+" + data.itemEnchat_Level.ToString();

            upgrade.text = _itemEnchant_Level;

            spr_icon_gradeBG.gameObject.SetActive(true);

            // General items other than the guardian card sub type, and costumes, get an empty
            // grade sprite name. The object is still activated just below.
            if ((data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && data.sub_type != "isc_guardian_card")
                || data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
            {
                spr_icon_grade.spriteName = string.Empty;
            }
            else
            {
                spr_icon_grade.spriteName = CommonUtil.GetItemGradeName(data.grade);
            }
            spr_icon_grade.gameObject.SetActive(true);

            // The background sprite depends on both grade and iconeffect, so two items of the same
            // grade can show different backgrounds.
            string _bgSpriteName = CommonUtil.GetItemGradeBGName(data.grade, data.iconeffect);
            spr_icon_gradeBG.spriteName = _bgSpriteName;
            spr_icon_gradeBG.gameObject.SetActive(true);

            // The count appears only for general items with a positive itemCount, formatted by
            // CommonUtil with the numbering style.
            if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && data.itemCount > 0)
            {
                count.gameObject.SetActive(true);

                count.text = CommonUtil.ConvertValueStringFormat(item_data.itemCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
            }
            else
                count.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Redraws level, skill icon, enchant, grade and count from data. It leaves the icon, equip
    /// marker, check mark and the level object's visibility alone. Unlike SetItem, only general
    /// non-guardian-card items get an empty grade here, so costume items get a grade sprite.
    /// </summary>
    public void RefresUIInfo()
    {
        string _itemLevel = string.Empty;
        if (data.itemLevel > 0)
            _itemLevel = "Lv." + data.itemLevel.ToString();

        level.text = _itemLevel;


        if (data.Skill_Index != 0)
        {
            spr_icon_haveSkill.gameObject.SetActive(true);
        }
        else if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
        {
            spr_icon_haveSkill.gameObject.SetActive(false);
        }
        else
        {
            spr_icon_haveSkill.gameObject.SetActive(false);
        }

        string _itemEnchant_Level = string.Empty;
        if (data.itemEnchat_Level > 0)
            _itemEnchant_Level = "+" + data.itemEnchat_Level.ToString();

        upgrade.text = _itemEnchant_Level;

        spr_icon_gradeBG.gameObject.SetActive(true);
        if ((data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && data.sub_type != "isc_guardian_card"))
        {
            spr_icon_grade.spriteName = string.Empty;
        }
        else
        {
            spr_icon_grade.spriteName = CommonUtil.GetItemGradeName(data.grade);
        }
        spr_icon_grade.gameObject.SetActive(true);

        string _bgSpriteName = CommonUtil.GetItemGradeBGName(data.grade, data.iconeffect);
        spr_icon_gradeBG.spriteName = _bgSpriteName;
        spr_icon_gradeBG.gameObject.SetActive(true);

        if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && data.itemCount > 0)
        {
            count.gameObject.SetActive(true);
            count.text = CommonUtil.ConvertValueStringFormat(data.itemCount, VelveVio.STRINGFORMATTYPE.NUMBERING);

        }
        else
            count.gameObject.SetActive(false);
    }
    /// <summary>
    /// Does nothing while UIBlackSmith.isPlayDirection is true. Otherwise the first panel in this
    /// chain that exists and is active handles the tap. In each panel, a true MODE flag means taps
    /// pick resources, and a false one means the tap picks the source item.
    /// </summary>
    public void ClickItem()
    {
        if (UIBlackSmith.instance.isPlayDirection == true)
        {
            return;
        }


        if (UIBlackSmith_Levelup.instance != null && UIBlackSmith_Levelup.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_Levelup.instance.MODE_LEVELUP == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                // A second tap on a used slot clears the flag and check mark here before asking
                // the panel to remove the item.
                if (m_IsUsed == true)
                {
                    m_IsUsed = false;
                    if (checkObj.activeSelf == true)
                    {
                        checkObj.SetActive(false);
                    }
                    // Float stones of the three sub types are removed through RemoveAllStone;
                    // every other item goes through RemoveResourceItem with this slot.
                    if (data.sub_type == "isc_floatstone_weapon" ||
                        data.sub_type == "isc_floatstone_armor" ||
                        data.sub_type == "isc_floatstone_accessory")
                    {
                        UIBlackSmith_Levelup.instance.RemoveAllStone(this);
                    }
                    else
                    {
                        UIBlackSmith_Levelup.instance.RemoveResourceItem(this);
                    }
                }
                else
                {
                    // Adding a float stone opens a count popup instead of adding the item
                    // directly.
                    if (data.sub_type == "isc_floatstone_weapon" ||
                        data.sub_type == "isc_floatstone_armor" ||
                        data.sub_type == "isc_floatstone_accessory")
                    {
                        UIBlackSmith_Levelup.instance.OpenPopupCount(this);
                    }
                    else
                    {
                        // Items of grade 5 or above, or with iconeffect 1, open the info popup
                        // instead of being added. The same test guards the level-up source and
                        // both compose paths.
                        if (data.grade >= 5 || data.iconeffect == 1)
                        {
                            UIGameMenu.instance.OpenItemPopupInfo(this);
                        }
                        else
                        {
                            // This branch does not call SetCheckColor_Raws, whereas the compose,
                            // transcend and skill-up resource branches do.
                            UIBlackSmith_Levelup.instance.AddResourceItem(this);
                        }
                    }
                }
            }
            else
            {
                if (data.grade >= 5 || data.iconeffect == 1)
                {
                    UIGameMenu.instance.OpenItemPopupInfo(this);
                }
                else
                {
                    UIBlackSmith_Levelup.instance.AddSourceItem(this);
                }
            }
        }
        else if (UIBlackSmith_Compose.instance != null && UIBlackSmith_Compose.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_Compose.instance.MODE_COMPOSE == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                if (m_IsUsed == true)
                {
                    m_IsUsed = false;
                    if (checkObj.activeSelf == true)
                    {
                        checkObj.SetActive(false);
                    }

                    // Compose, promotion, transcend, enchant and skill-up remove the resource
                    // without being passed this slot.
                    UIBlackSmith_Compose.instance.RemoveResourceItem();
                }
                else
                {
                    if (data.grade >= 5 || data.iconeffect == 1)
                    {
                        UIGameMenu.instance.OpenItemPopupInfo(this);
                    }
                    else
                    {
                        UIBlackSmith_Compose.instance.AddResourceItem(this);

                        SetCheckColor_Raws();
                    }
                }
            }
            else
            {
                if (data.grade >= 5 || data.iconeffect == 1)
                {
                    UIGameMenu.instance.OpenItemPopupInfo(this);
                }
                else
                {
                    UIBlackSmith_Compose.instance.AddSourceItem(this);
                }
            }
        }
        else if (UIBlackSmith_OptionChange.instance != null && UIBlackSmith_OptionChange.instance.gameObject.activeSelf == true)
        {
            // In option change, the check mark's visibility alone decides between releasing and
            // adding; m_IsUsed and m_IsBaseItem are not read.
            if (checkObj.activeSelf == true)
            {
                UIBlackSmith_OptionChange.instance.Release_SrcItem();
            }
            else
            {
                UIBlackSmith_OptionChange.instance.AddSourceItem(this);
                SetCheckColor_Source();
            }
        }
        else if (UIBlackSmith_Promotion.instance != null && UIBlackSmith_Promotion.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_Promotion.instance.MODE_PROMOTION == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                if (m_IsUsed == true)
                {
                    m_IsUsed = false;
                    if (checkObj.activeSelf == true)
                    {
                        checkObj.SetActive(false);
                    }

                    UIBlackSmith_Promotion.instance.RemoveResourceItem();
                }
                else
                {
                    UIBlackSmith_Promotion.instance.AddResourceItem(this);
                }
            }
            else
            {
                UIBlackSmith_Promotion.instance.AddSourceItem(this);
            }
        }
        else if (UIBlackSmith_Transcend.instance != null && UIBlackSmith_Transcend.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_Transcend.instance.MODE_TRANSCEND == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                if (m_IsUsed == true)
                {
                    m_IsUsed = false;
                    if (checkObj.activeSelf == true)
                    {
                        checkObj.SetActive(false);
                    }

                    UIBlackSmith_Transcend.instance.RemoveResourceItem();
                }
                else
                {
                    UIBlackSmith_Transcend.instance.AddResourceItem(this);

                    SetCheckColor_Raws();
                }
            }
            else
            {
                UIBlackSmith_Transcend.instance.AddSourceItem(this);
            }
        }
        else if (UIBlackSmith_Enchant.instance != null && UIBlackSmith_Enchant.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_Enchant.instance.MODE_ENCHANT == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                // Here m_IsUsed and the check mark are not reset before the removal call, unlike
                // the other panels' remove branches.
                if (m_IsUsed == true)
                {
                    UIBlackSmith_Enchant.instance.RemoveResourceItem();
                }
                else
                {
                    UIBlackSmith_Enchant.instance.AddResourceItem(this);
                }
            }
            else
            {
                UIBlackSmith_Enchant.instance.AddSourceItem(this);
            }
        }
        else if (UIBlackSmith_SkillUp.instance != null && UIBlackSmith_SkillUp.instance.gameObject.activeSelf == true)
        {
            if (UIBlackSmith_SkillUp.instance.MODE_SKILLUP == true)
            {
                if (m_IsBaseItem == true)
                {
                    return;
                }

                if (m_IsUsed == true)
                {
                    m_IsUsed = false;
                    if (checkObj.activeSelf == true)
                    {
                        checkObj.SetActive(false);
                    }

                    UIBlackSmith_SkillUp.instance.RemoveResourceItem();
                }
                else
                {
                    UIBlackSmith_SkillUp.instance.AddResourceItem(this);

                    SetCheckColor_Raws();
                }
            }
            else
            {
                UIBlackSmith_SkillUp.instance.AddSourceItem(this);
            }
        }
    }
    /// <summary>
    /// Shows checkObj with the resource marker sprite. checkObj must carry a UISprite, because
    /// GetComponent's result is used without a check.
    /// </summary>
    public void SetCheckColor_Raws()
    {
        if (checkObj.activeSelf == false)
        {
            checkObj.SetActive(true);
        }
        checkObj.GetComponent<UISprite>().spriteName = "item_select";
    }
    /// <summary>
    /// Same as SetCheckColor_Raws but with the main marker sprite, used when the slot becomes the
    /// option change source.
    /// </summary>
    public void SetCheckColor_Source()
    {
        if (checkObj.activeSelf == false)
        {
            checkObj.SetActive(true);
        }
        checkObj.GetComponent<UISprite>().spriteName = "item_select_main";
    }
    /// <summary>
    /// Marks the slot as used and as the base item, then redraws. The count is hidden after
    /// RefresUIInfo, because that call can switch it back on for general items.
    /// </summary>
    public void SetRawsItem()
    {
        m_IsUsed = true;
        m_IsBaseItem = true;
        RefresUIInfo();
        count.gameObject.SetActive(false);
    }
    /// <summary>
    /// Resets both flags and hides the check mark. For float stones it also rewrites the count text
    /// from data.itemCount. count and checkObj are tested with Unity's null check, but data is not.
    /// </summary>
    public void Clear()
    {
        m_IsBaseItem = false;
        m_IsUsed = false;

        if (data.sub_type == "isc_floatstone_weapon" ||
       data.sub_type == "isc_floatstone_armor" ||
       data.sub_type == "isc_floatstone_accessory")
        {
            if (count != null)
            {
                count.text = CommonUtil.ConvertValueStringFormat(data.itemCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
            }
        }
        if (checkObj)
            checkObj.SetActive(false);
    }
    /// <summary>
    /// Keeps m_IsUsed and the check mark's visibility equal; the marker sprite name stays whatever
    /// was last set.
    /// </summary>
    public void SetSelect(bool bValue)
    {
        m_IsUsed = bValue;
        checkObj.SetActive(bValue);
    }
    #region ItemStore inven change event
    /// <summary>
    /// The base item slot never refreshes here. Otherwise the item must be the same reference as
    /// data, and the slot then takes the player's entry with the same itemUID and redraws from it.
    /// </summary>
    private void OnRecvChangeItem(ItemData item)
    {
        if (m_IsBaseItem == true)
        {
            return;
        }

        if (item == data)
        {
            // When the UID is gone from the player's list, data is kept and no redraw happens.
            ItemData current;
            if (ObjectManager.instance.playerData.itemList.TryGetValue(item.itemUID, out current))
            {
                data = current;
                RefresUIInfo();
            }
        }
    }
    #endregion
}
