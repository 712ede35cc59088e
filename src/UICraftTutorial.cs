/*
 * Guides the player through item crafting in four steps driven by the coroutine. OpenCraftUI is
 * the handler that opens the craft menu, hides the current step object and calls NextCall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_자원 제작
public class UICraftTutorial : UITutorialBase
{
	// 튜토리얼 실행
	public override void StartTutorial()
	{
		base.StartTutorial();

		// This runs after the base start. If the craft UI exists and lists at least one entry, its
		// first entry is clicked automatically; otherwise nothing is selected.
		if (UIItemCraft.instance != null)
		{
			if (UIItemCraft.instance.uilist.Count > 0)
			{
				UIItemCraft.instance.uilist[0].OnClickItem();
			}
		}
	}

	// 튜토리얼 루틴
	protected override IEnumerator TutorialRoutine()
	{
		isNext = false;
		isTouch = false;

		BgSetAlpha(false);
		textBox.touchIcon.SetActive(true);
		textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
		tutorialObjs[currStep].SetActive(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Close();
	}

	/// <summary>
	/// 제작 UI 오픈
	/// </summary>
	public void OpenCraftUI()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CRAFT);
		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}
}
