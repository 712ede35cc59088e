/*
 * Plays a touch effect on this button's own GameObject through the shared UIGameMenu instance,
 * with one public method per effect name: the plain one or a Blue, Gray, Green or Orange variant.
 */
using UnityEngine;

public class UIEffectButton : UIButton
{
	public void BtnEffectFunc_Orgin()
	{
		// Each method does nothing when no UIGameMenu instance exists, so no effect plays and no
		// exception is thrown.
		if(UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch", this.gameObject);
		}
	}

	public void BtnEffectFunc_Blue()
	{
		if (UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", this.gameObject);
		}
	}

	public void BtnEffectFunc_Gray()
	{
		if (UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Gray", this.gameObject);
		}
	}

	public void BtnEffectFunc_Green()
	{
		if (UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Green", this.gameObject);
		}
	}

	public void BtnEffectFunc_Orange()
	{
		if (UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", this.gameObject);
		}
	}
}
