/*
 * Runs the passive-skill upgrade tutorial as a coroutine. The coroutine moves through tutorialObjs
 * with NextStep and, after each step, polls until both isNext and isTouch are true. Those flags
 * are set either by a tap through the base Touch or by this class's button handlers, OpenSkill and
 * ClickSkillUp, which also act on the skill window. The steps that ask the player to open the
 * skill window run only when that window is not already open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LantaRex;

//2차 튜토리얼_패시브 스킬 강화
public class UIPassiveSkillTutorial : UITutorialBase
{
    public override void StartTutorial()
    {
        //잘못된 진입은 강제로 닫힘
        if (UISkill.instance == null)
        {
            UIGameMenu.instance.Close_Window();
        }

        base.StartTutorial();
    }

    protected override IEnumerator TutorialRoutine()
    {
        isNext = false;
        isTouch = true;

        textBox.touchIcon.SetActive(false);

        // With no skill window, step 0 waits for OpenSkill, which sets both flags. The non-touch
        // NextStep then shows step 1 and waits for another handler to set isNext.
        if (UISkill.instance == null)
        {
            textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
            tutorialObjs[currStep].SetActive(true);

            while (!isNext || !isTouch)
            {
                yield return null;
            }
            NextStep();

            while (!isNext || !isTouch)
            {
                yield return null;
            }
        }

        //스킬 장착에서 스킬 강화로 진입
        currStep = 1;

        // currStep was forced to 1 just above, so this NextStep always shows step 2, whichever
        // branch ran before.
        Bg.gameObject.SetActive(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        Bg.gameObject.SetActive(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        Bg.gameObject.SetActive(true);
        NextStep();

        // Copies the upgrade cost text from the skill window into this step's label.
        // UISkill.instance must exist by this point.
        tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UISkill.instance.skillUP_Money.text;

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        Bg.gameObject.SetActive(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        // Closes the skill menu before Close reports completion and destroys the tutorial.
        UIGameMenu.instance.Close_Window();

        Close();
    }

    //스킬 강화창 오픈
    public void OpenSkill()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.SKILL);
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;

        // Runs after OpenMenu, because UISkill.instance is expected to exist only once the skill
        // menu is open.
        UISkill.instance.changeSkillTab("1");
    }

    //스킬 강화 버튼 클릭
    public void ClickSkillUp()
    {
        UISkill.instance.OnClickSkillUp();
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;
    }
}
