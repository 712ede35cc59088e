/*
 * Teaches the guardian skill in two text steps over a visible background. OnClickGuarianSkill
 * sends the combine message, destroys the current guardian object and rebuilds the player model
 * from a prefab path. OnClickGuarianSkillFinish asks TutorialManager to play its last movie. Both
 * handlers hide the current step object and call NextCall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 튜토리얼_수성의 기운 학습
public class UIGuardianSkillTutorial : UITutorialBase
{
	// 튜토리얼 실행
	public override void StartTutorial()
	{
		UIGameMenu.instance.Close_Window();
		base.StartTutorial();
	}

	// 튜토리얼의 메인 루틴
	protected override IEnumerator TutorialRoutine()
	{
		isNext = false;
		isTouch = false;

		Bg.gameObject.SetActive(true);
		textBox.touchIcon.SetActive(true);
		textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
		tutorialObjs[currStep].SetActive(true);

		while (!isNext || !isTouch)
			yield return null;

		NextStep(); //튜토리얼 대사 종료 

		while (!isNext || !isTouch)
			yield return null;

		Close();
	}

	public void OnClickGuarianSkill()
	{
		CommonUtil.SendMSG("OnRecvCombineGudian", new object[] { true });

		if (ObjectManager.instance.playerData.guardianObject != null)
		{
			Object.Destroy(ObjectManager.instance.playerData.guardianObject);
		}
		// The field is cleared even when it was already null, so later code sees no guardian
		// object.
		ObjectManager.instance.playerData.guardianObject = null;

		ObjectManager.instance.playerObject.MakeModel("Assets/Design/Char/Monster/Fantasy/Prefabs/Mon_Chimera_A_01", true);

		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}

	public void OnClickGuarianSkillFinish()
	{
		if (TutorialManager.instance != null)
		{
			TutorialManager.instance.OnRecvPlayLastMovie();
		}

		tutorialObjs[currStep].SetActive(false);
		NextCall();
	}
}
