using UnityEngine;
using VelveVio;

/// <summary>
/// Inventory-style slot that lays grade, level, count, enhancement and skill marker over one item
/// icon.
/// </summary>
public class UIItemIcon : MonoBehaviour {
    public UISprite IconSpr; // 아이템 아이콘
    public UISprite GradeIconSpr; // 등급 아이템
    public UISprite GradeBgSpr; //등급 배경
    public UILabel LevelLabel; // 레벨
    public UILabel CountLabel; // 갯수
    public UILabel UpgradeLabel; // 업글 된 갯수 ( ex ) + 7 )
    public UISprite SkillHaveSpr;
    public UILabel nameLabel;
    public virtual void SetItemData(ItemData data) // 아이템 정보 이용하는거로 제작
    {
        IconSpr.atlas = UIGame.instance.GetAtlas(data.atlas);

        IconSpr.spriteName = data.itemicon;

        // Guardian cards use a 92px icon so they sit slightly smaller than the usual 94px.
        if (data.sub_type == "isc_guardian_card")
        {
            IconSpr.width = 92;
            IconSpr.height = 92;
        }
        else
        {
            IconSpr.width = 94;
            IconSpr.height = 94;
        }

        // Guardian cards are GENERAL items but still show grade stars, hence the sub_type
        // exception.
        if ((data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL && data.sub_type != "isc_guardian_card") || data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME) // 재료 일때 와 코스튬 일때는 별의 개수를 보여주지 않는다.
        {
            GradeIconSpr.spriteName = "";
        }
        else
        {
            GradeIconSpr.spriteName = CommonUtil.GetItemGradeName(data.grade);
        }

        GradeBgSpr.spriteName = CommonUtil.GetItemGradeBGName(data.grade, data.iconeffect);
        // Hidden first because the widget may be reused; it is only turned back on below when the
        // item has a skill.
        SkillHaveSpr.gameObject.SetActive(false);

        if (data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || data.maintype == VelveVio.INVEN_TAB_TYPE.MONEY)// 일반 아이템이나, 돈 아이템은 레벨 표시 x
        {
            LevelLabel.gameObject.SetActive(false);
        }
        else
        {
            LevelLabel.gameObject.SetActive(true);

            // A level of 0 or below still reads "Lv.1", so the label never shows Lv.0.
            if (data.itemLevel > 0)
                LevelLabel.text = "Lv." + data.itemLevel;
            else
                LevelLabel.text = "Lv.1";
        }

        // A count of 0 or 1 leaves the label blank; only stacks of two or more show a number.
        if (data.itemCount > 1) // 갯수가 1개보다 많으면 갯수 Display
        {
            CountLabel.text = CommonUtil.ConvertValueStringFormat(data.itemCount, VelveVio.STRINGFORMATTYPE.NUMBERING);
        }
        else
        {
            CountLabel.text = "";
        }

        if (nameLabel != null)
            nameLabel.text = data.item_name;

        if (data.Skill_Index != 0) // 스킬이 한개이상 있는건
        {
            SkillHaveSpr.gameObject.SetActive(true);
        }

        // Enchant level 0 clears the label so a reused slot never keeps an old "+N".
        if (data.itemEnchat_Level > 0) // 강화 아이템은 레벨과 강화수치 배열
        {
            UpgradeLabel.text = CommonUtil.ConvertValueStringFormat(data.itemEnchat_Level, VelveVio.STRINGFORMATTYPE.PLUS);
        }
        else
        {
            UpgradeLabel.text = "";
        }
    }

    /// <summary>
    /// Only the index is copied; every other field keeps its ItemData default.
    /// </summary>
    public void SetItemData(LantaRex.XML_Item data)	// 아이템 정보 이용하는거로 제작
    {
        ItemData item = new ItemData();
        item.index = data.index;
        SetItemData(item);
    }

    public void SetItemData(int itemIndex) // 아이템 정보 이용하는거로 제작
    {
        ItemData item = new ItemData();
        item.index = itemIndex;
        SetItemData(item);
    }
}
