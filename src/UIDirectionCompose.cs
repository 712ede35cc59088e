/*
 * Runs the compose effect for the blacksmith's compose screen. InitDirction loads the source and
 * raw item data from UIBlackSmith_Compose into the left and right icons and keeps both hidden.
 * PlayDirection reveals them and raises UIBlackSmith's isPlayDirection flag. OpenResult reports
 * ComposeOK with itemIID, clears that flag and hides this page.
 */
using UnityEngine;

public class UIDirectionCompose : UIDirectionPageBase
{
	public UIItemIcon LeftitemIcon;
	public UIItemIcon RightItemIcon;

	public GameObject LeftObj;
	public GameObject RightObj;

	/// <summary>
	/// Passed unchanged to ComposeOK in OpenResult, so it must be set before the result opens or
	/// the report carries 0.
	/// </summary>
	public long itemIID = 0;
	public override void InitDirction()
	{
		if (UIBlackSmith_Compose.instance != null)
		{
			LeftitemIcon.SetItemData(UIBlackSmith_Compose.instance.m_source_data);
			RightItemIcon.SetItemData(UIBlackSmith_Compose.instance.m_raw_data);
		}
		// The icons are bound here but stay hidden until PlayDirection shows them.
		LeftitemIcon.gameObject.SetActive(false);
		RightItemIcon.gameObject.SetActive(false);
		base.InitDirction();
	}

	public override void PlayDirection()
	{
		LeftitemIcon.gameObject.SetActive(true);
		RightItemIcon.gameObject.SetActive(true);
		if (UIBlackSmith.instance != null)
		{
			UIBlackSmith.instance.isPlayDirection = true;
		}
		
		base.PlayDirection();
	}

	public override void PlayDirectionSound()
	{
		audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_03");
	}
	public override void OpenResult()
	{
		base.OpenResult();

		if (UIBlackSmith_Compose.instance != null)
		{
			UIBlackSmith_Compose.instance.ComposeOK(itemIID, 0);
		}
		if (UIBlackSmith.instance != null)
		{
			UIBlackSmith.instance.isPlayDirection = false;
		}
		gameObject.SetActive(false);
	}
}
