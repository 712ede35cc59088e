/*
 * Shows the item compose tutorial as four steps with the background hidden. Each step waits for
 * both isNext and isTouch before NextStep(true) advances it, and Close ends the tutorial after the
 * last step. StartTutorial only defers to the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_증표 합성
public class UIItemComposeTutorial : UITutorialBase
{
	// 튜토리얼 실행
	public override void StartTutorial()
	{
		base.StartTutorial();
	}

	// 튜토리얼 루틴
	protected override IEnumerator TutorialRoutine()
	{
		isNext = false;
		isTouch = false;

		Bg.gameObject.SetActive(false);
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
}
