/*
 * Runs the blacksmith transcend effect. InitDirction loads the transcend page's m_source_data into
 * the icon, and PlayDirection shows it and sets the blacksmith's isPlayDirection flag. OpenResult
 * reports itemIID and both transcend levels to TranscendOK, then clears the flag.
 */
using UnityEngine;
using UnityEngine.Timeline;

public class UIDirectionTranscend : UIDirectionPageBase
{
    public UIItemIcon itemIcon;

    public long itemIID = 0;
    public int base_trans_level = 1;
    public int before_trans_level = 1;

    public override void InitDirction()
    {
        if (UIBlackSmith_Transcend.instance != null)
        {
            itemIcon.SetItemData(UIBlackSmith_Transcend.instance.m_source_data);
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
        // UIBlackSmith.instance is used without a check, so it must exist when the sound plays.
        audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        base.OpenResult();
		
        gameObject.SetActive(false);
		
		if(UIBlackSmith_Transcend.instance != null)
		{
            // The base call has already stopped a skipped sound and hidden this page before the
            // result is reported.
            UIBlackSmith_Transcend.instance.TranscendOK(itemIID, base_trans_level, before_trans_level);
		}
        
        if (UIBlackSmith.instance != null)
            UIBlackSmith.instance.isPlayDirection = false;
    }
}
