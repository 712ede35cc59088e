/*
 * Runs a scripted walkthrough of the battle menu as a coroutine. Each step shows the text box and
 * a tutorial object, then waits frame by frame until both isNext and isTouch are true before it
 * advances. OpenSolo is the step handler: it opens solo battle, hides the step object and hands
 * control back through NextCall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_PVP 대전
public class UIBattleTutorial : UITutorialBase
{
	// 튜토리얼 실행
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

		// The battle menu opens only after the first step is acknowledged, so the objects of the
		// following steps appear over it.
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BATTLE);

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(true);
		NextStep();

		while (!isNext || !isTouch)
			yield return null;

		Bg.gameObject.SetActive(false);
		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(true);

		while (!isNext || !isTouch)
			yield return null;

		Close();
	}

	/// <summary>
	/// 튜토리얼에서 호출되는 함수
	/// </summary>
	public void OpenSolo()
	{
		UIBattle.instance.OpenSolo();

		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}
}
