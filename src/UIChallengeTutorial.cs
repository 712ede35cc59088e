/*
 * Walks the player through the challenge menu. The first step is shown over a hidden background,
 * and the challenge menu opens once that step is passed. After three further NextStep(true) steps,
 * the window is closed before Close ends the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_도전의 탑
public class UIChallengeTutorial : UITutorialBase
{
	public override void StartTutorial()
	{
		UIGameMenu.instance.Close_Window();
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

		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CHALLENGE);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		UIGameMenu.instance.Close_Window();

		Close();
	}
}
