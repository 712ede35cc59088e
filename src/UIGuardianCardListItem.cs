/*
 * Shows one guardian card item as a row in either the inventory list or the decomposition list of
 * the guardian decomposition page. SetData fills the grade art, icon and count, and marks the card
 * if its guardian is already owned. Clicks and count changes are passed back to the page that owns
 * the lists. The listype field decides which list the row belongs to and which page method handles
 * it.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIGuardianCardListItem : MonoBehaviour
{
    public UISprite GradeBgSpr;
    public UISprite gradeIconSpr;
    public UILabel countLabel;
    public UISprite itemicon;
    public UISprite equipSpr;

    public ItemData data;
    public LISTTYPE listype;

    public enum LISTTYPE
    {
        INVEN,
        DECOMPOSITION,
    }

    /// <summary>
    /// listype is assigned after Recount, so the Recount call here still branches on the list type
    /// this row held before.
    /// </summary>
    public void SetData(ItemData data, LISTTYPE type = LISTTYPE.INVEN)
    {
        this.data = data;
        GradeBgSpr.spriteName = CommonUtil.GetItemGradeBGName(data.grade, data.iconeffect);
        gradeIconSpr.spriteName = CommonUtil.GetItemGradeName(data.grade);
        itemicon.atlas = UIGame.instance.GetAtlas(data.atlas);
        itemicon.spriteName = data.itemicon;
        Recount();
        listype = type;
        // Only the first guardian_card entry of the item effect is checked. The equip marker shows
        // when that guardian index is a key in the player's GuardianList. Items with no such
        // effect leave equipSpr as it was.
        if (data.item_Effect != null && data.item_Effect.iut_guardian_card.Count>0)
        {
            GuardianData gdata = null;
            if (ObjectManager.instance.playerData.GuardianList.TryGetValue(data.item_Effect.iut_guardian_card[0].guardian_index, out gdata))
            {
                equipSpr.gameObject.SetActive(true);
                equipSpr.spriteName = "icon_equip02";
            }
            else
            {
                equipSpr.gameObject.SetActive(false);
            }
        }
    }

    public void OnClickItem()
    {
        // While the page is decomposing, clicks on both list types are ignored.
        if(UIGuardianDecompositionPage.instance.isDecomposing)
        {
            return;
        }
        // An inventory row becomes the page's currSelectItem before the popup opens, so the popup
        // can read it. A decomposition row is instead removed from the decomposition list by its
        // itemUID.
        if(listype!= LISTTYPE.DECOMPOSITION)
        {
            UIGuardianBookManager.instance.guardianDecompositionPage.currSelectItem = this;
            UIGuardianBookManager.instance.guardianDecompositionPage.OpenDecompositionPopup();
        }
        else
        {
            UIGuardianBookManager.instance.guardianDecompositionPage.RemoveDecompositionList(data.itemUID);
        }
    }

    public void Recount()
    {
        countLabel.text = data.itemCount.ToString();
        // A count of zero or less removes an inventory row from the page. For a decomposition row
        // it only repositions the decomposition grid.
        if(data.itemCount<=0)
        {
            if(listype == LISTTYPE.INVEN)
            {
                UIGuardianBookManager.instance.guardianDecompositionPage.RemoveCardItem(data.itemUID);
            }
            else
            {
                UIGuardianBookManager.instance.guardianDecompositionPage.decompositionListGrid.Reposition();
            }
        }
    }

}
