/*
 * Runs the enchant effect for the item held by UIBlackSmith_Enchant. The item is bound to an icon
 * that stays hidden until PlayDirection, which also raises UIBlackSmith's isPlayDirection flag.
 * OpenResult hides this page, passes both levels to EnchantOK and then clears the flag.
 */
using UnityEngine;

public class UIDirectionEnchant : UIDirectionPageBase
{
	public UIItemIcon itemIcon;

	public byte berforeLevel = 0;
	public byte enchantLevel = 0;

	public override void InitDirction()
	{
		if (UIBlackSmith_Enchant.instance != null)
		{
			itemIcon.SetItemData(UIBlackSmith_Enchant.instance.m_uiSource.data);
		}
		itemIcon.gameObject.SetActive(false);
		base.InitDirction();
	}

	public override void PlayDirection()
	{
		itemIcon.gameObject.SetActive(true);

		if (UIBlackSmith.instance != null)
		{
			UIBlackSmith.instance.isPlayDirection = true;
		}

		base.PlayDirection();
	}
	public override void PlayDirectionSound()
	{
		// The sound follows the level change. A rise, such as 3 to 4, plays UI_Enchant_03, while
		// an equal or lower level, such as 4 to 4 or 4 to 3, plays UI_Enchant_04.
		if (berforeLevel < enchantLevel)
		{
			audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_03");
		}
		else
		{
			audioSound = UIBlackSmith.instance.PlayBlackSmithSound("UI_Enchant_04");
		}
	}

	public override void OpenResult()
	{
		base.OpenResult();
		gameObject.SetActive(false);
		if (UIBlackSmith_Enchant.instance != null)
		{
			UIBlackSmith_Enchant.instance.EnchantOK(berforeLevel, enchantLevel);
		}
		if (UIBlackSmith.instance != null)
		{
			UIBlackSmith.instance.isPlayDirection = false;
		}
	}
}
