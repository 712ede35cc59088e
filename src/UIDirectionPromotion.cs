/*
 * Runs the blacksmith promotion effect. InitDirction loads the promotion page's source item into
 * the icon, and PlayDirection shows the icon while setting the blacksmith's isPlayDirection flag.
 * OpenResult passes next_item_index and itemIID to PromotionOK, then clears the flag. Callers set
 * both fields before the result opens.
 */
using UnityEngine;
using UnityEngine.Timeline;

public class UIDirectionPromotion : UIDirectionPageBase
{
    public UIItemIcon itemIcon;

    public int next_item_index = 0;
    public long itemIID = 0;

    public override void InitDirction()
    {
        if (UIBlackSmith_Promotion.instance != null)
        {
            itemIcon.SetItemData(UIBlackSmith_Promotion.instance.m_uiSource.data);
        }
        // The icon stays hidden until PlayDirection.
        itemIcon.gameObject.SetActive(false);
		
		base.InitDirction();
    }

    public override void PlayDirection()
    {
        itemIcon.gameObject.SetActive(true);
        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = true;
        
		base.PlayDirection();
    }
	
	public override void PlayDirectionSound()
    {
        // UIBlackSmith.instance is used here without a check, so it must exist when the sound
        // plays.
        audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        base.OpenResult();
		
        gameObject.SetActive(false);
		
		if(UIBlackSmith_Promotion.instance != null)
		{
            // The page hides itself before the promotion page receives the result.
            UIBlackSmith_Promotion.instance.PromotionOK(next_item_index, itemIID);
		}
        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = false;
    }
}
