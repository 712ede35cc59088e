/*
 * Runs the skill-equip tutorial, using the same pattern of advancing with NextStep and polling
 * isNext/isTouch as the base class. Along the way it rewires live skill-window buttons. One step's
 * button is routed to SkillLevelUp. The active skill item's button is made to equip the selected
 * skill first and then advance the tutorial through ClickEquipSkill. Later steps switch the
 * tutorial's own collider on and off, and disable every skill slot and equip effect except the
 * first, so only the intended controls react.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelveVio;
using LantaRex;

//1차 튜토리얼_스킬 장착
public class UISkillTutorial : UITutorialBase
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
        BgSetAlpha(true);
        // The tutorial's own collider catches taps for touch steps. It is switched off later when
        // taps must reach the skill window underneath.
        this.gameObject.GetComponent<BoxCollider>().enabled = true;

        if (UISkill.instance == null)
        {
            Bg.gameObject.SetActive(true);

            textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);
            tutorialObjs[currStep].SetActive(true);
            textBox.touchIcon.SetActive(false);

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
        else
        {
            // The skill window is already open, so the steps that open it are skipped, and the
            // next NextStep shows step 2.
            currStep = 1;
        }

        // BgSetAlpha keeps Bg active and changes only its alpha. Here Bg becomes fully
        // transparent.
        BgSetAlpha(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(true);
        NextStep(true);

        // Fills this step's label with the current skill point text from the skill window.
        tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UISkill.instance.currentSkillPoint.text;

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        NextStep(true);

        tutorialObjs[currStep].obj.GetComponentInChildren<UILabel>().text = UISkill.instance.skillUP_Money.text;

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        NextStep();
        // Re-enables the step button's collider and adds SkillLevelUp to its onClick. The
        // preceding non-touch NextStep left isNext false, so only that click advances the routine.
        tutorialObjs[currStep].obj.GetComponentInChildren<BoxCollider>().enabled = true;
        EventDelegate onClickEvent = new EventDelegate(this, "SkillLevelUp");
        EventDelegate.Add(tutorialObjs[currStep].obj.GetComponentInChildren<UIButton>().onClick, onClickEvent);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(true);
        UIActiveSkillItem activeSkill = null;

        NextStep();
        activeSkill = tutorialObjs[currStep].obj.GetComponentInChildren<UIActiveSkillItem>();
        // Points the item at the skill currently selected in the skill window, so the equip call
        // acts on that skill.
        activeSkill.skillIndex = UISkill.instance.selectSkillIndex;

        UIButton button = activeSkill.activeBtn;
        // Clears the button's existing handlers first. It then adds the equip call on UISkill,
        // with the item passed as its first parameter, followed by ClickEquipSkill. Because of
        // this order, the skill is equipped before the tutorial advances.
        button.onClick.Clear();
        onClickEvent = new EventDelegate(UISkill.instance, "OnClickEquipSkill");
        EventDelegate.Parameter param = new EventDelegate.Parameter();
        param.value = activeSkill;
        param.expectedType = activeSkill.GetType();
        onClickEvent.parameters[0] = param;
        EventDelegate.Add(button.onClick, onClickEvent);
        onClickEvent = new EventDelegate(this, "ClickEquipSkill");
        EventDelegate.Add(button.onClick, onClickEvent);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(false);
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(true);
        NextStep();

        //텍스트 박스 클릭 후 장착 관련 클릭 버튼 제한
        while (!isNext || !isTouch)
        {
            yield return null;
        }

        BgSetAlpha(false);
        NextStep(true);
        // Turning the tutorial collider off lets taps reach the skill window. Slot 0 and effect
        // child 0 are left alone, while every later slot and equip-effect child is disabled.
        this.GetComponent<BoxCollider>().enabled = false;

        for(int i = 1; i < UISkill.instance.arrSkillSlot.Length; i++)
        {
            UISkill.instance.arrSkillSlot[i].enabled = false;
        }

        for (int i = 1; i < UISkill.instance.equipEffect.transform.childCount; i++)
        {
            UISkill.instance.equipEffect.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (UIGamePad.instance != null && UIGamePad.instance.currSkillPage == 1)
        {
            UIGamePad.instance.OnRevcSkillRotation(new Vector2(0, 30));
        }

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        NextStep(true);
        // Collider back on so the next tap on the tutorial advances it.
        this.GetComponent<BoxCollider>().enabled = true;

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        UIGameMenu.instance.Close_Window();
        NextStep(true);

        //배경 스프라이트 변경 전용 배경에서 텍스트 박스는 팅김 현상 방지
        BgSetAlpha(false);
        this.GetComponent<BoxCollider>().enabled = true;

        while (!isNext || !isTouch)
        {
            yield return null;
        }
        NextStep(true);

        while (!isNext || !isTouch)
        {
            yield return null;
        }

        Close();
    }

    //가방 진입
    public void OpenSkill()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.SKILL);
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;
    }

    //스킬 장착 버튼 터치(튜토리얼 이벤트 전용)
    public void ClickEquipSkill()
    {
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;
    }

    //스킬 강화 버튼 터치(튜토리얼 이벤트 전용)
    public void SkillLevelUp()
    {
        UISkill.instance.OnClickSkillUp();
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;
    }
}
