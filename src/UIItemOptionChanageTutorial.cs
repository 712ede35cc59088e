/*
 * Runs the option change tutorial at the blacksmith in six steps over a background set by
 * BgSetAlpha(false). Each step advances with NextStep(true) once isNext and isTouch are both true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_옵션 변경
public class UIItemOptionChanageTutorial : UITutorialBase
{
	/// <summary>
	/// 튜토리얼 실행
	/// </summary>
	public override void StartTutorial()
	{
		// The blacksmith menu is opened and switched to tab "4" only when no UIBlackSmith instance
		// exists. ClickTab relies on OpenMenu having created that instance.
		if (UIBlackSmith.instance == null)
		{
			UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
			UIBlackSmith.instance.ClickTab("4");
		}
		base.StartTutorial();
	}

	/// <summary>
	/// 튜토리얼 루틴
	/// </summary>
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

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Close();
	}
}
