/*
 * Runs the item grade-up tutorial as three steps over a hidden background. Each step is advanced
 * by NextStep(true) once isNext and isTouch are both true, and the tutorial closes after the last
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_아이템 승급
public class UIItemGradeupTutorial : UITutorialBase
{
	// 튜토리얼 실행
	public override void StartTutorial()
	{
		base.StartTutorial();
	}

	// 튜토리얼의 메인 루틴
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

		Close();
	}
}
