/*
 * Runs the three-step training tutorial. It closes any open window, waits for a tap, opens the
 * training menu, waits for a tap, selects training list entry "0", waits for a tap, and then
 * closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LantaRex;

//3차 튜토리얼_수련
public class UITrainingTutorial : UITutorialBase
{
    public override void StartTutorial()
    {
        UIGameMenu.instance.Close_Window();
        base.StartTutorial();
    }

    protected override IEnumerator TutorialRoutine()
    {
        isNext = false;
        // Both flags start false, so the first step advances only through Touch, which acts only
        // while isTouch is false.
        isTouch = false;
        Bg.gameObject.SetActive(false);

        textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
        tutorialObjs[currStep].SetActive(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.TRAINING);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        UITrainingManager.instance.ClickList("0");
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        Close();
    }
}
