/*
 * Item tooltip for the reward window. Its scale tween restarts each time it is enabled.
 * SetTooltipItemData fills the icon, name, description and count from an item, and ignores a null
 * item without playing a sound. ClickClose hides it.
 */
using UnityEngine;

using LantaRex;

public class UIConnectReward_Tooltip : MonoBehaviour {

    public UISprite itemIconSprite;
    public UILabel itemNameLabel;
    public UILabel itemCountLabel;
    public UILabel itemExplainLabel;

    public TweenScale openTweenScale;

    void OnEnable()
    {
        if (!openTweenScale.enabled)
        {
            openTweenScale.enabled = true;
        }
        openTweenScale.ResetToBeginning();
    }

    public void SetTooltipItemData(string count, XML_Item item)
    {
        if (item == null)
        {
            return;
        }

        itemIconSprite.atlas = UIGame.instance.GetAtlas(item.atlas);
        itemIconSprite.spriteName = item.itemicon;
        itemNameLabel.text = item.name;
        itemExplainLabel.text = item.item_explain;
        itemCountLabel.text = count;
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
    }

    public void ClickClose()
    {
        UIGameMenu.instance.PlayUISound("UI_Menu_02");
        this.gameObject.SetActive(false);
    }
}
