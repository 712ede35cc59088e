/*
 * Base class for scripted UI tutorials. Awake registers the static instance and adds two particle
 * effects to effectList. StartTutorial resets the steps, text box and effects and sends the
 * guide-complete and reward messages when SystemGuideIndex is non-negative. It then either asks
 * whether to continue (CheckRoutine, when skipMode is on) or starts the subclass's
 * TutorialRoutine. Subclass routines advance with NextStep and poll isNext/isTouch, which are set
 * by Touch, NextCall, OpenMenu and subclass handlers. Close reports completion, opens the guide
 * result unless the tutorial was skipped, and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;

/// <summary>
/// One tutorial step: the object to show, the system string for the text box (0 hides the box), an
/// index into effectList, an optional size used to scale that effect, and which side the text box
/// sits on.
/// </summary>
[Serializable]
public class IngameTutorialObj
{
    public GameObject obj;
    public int systemStrIndex = 0;
    public int effectIndex = 0;
    /// <summary>
    /// A zero size leaves the effect's scale unchanged. Otherwise each effect child is scaled to
    /// (size.x / 128, 1, size.y / 128). For example, 256 x 64 gives (2, 1, 0.5).
    /// </summary>
    public Vector2 size;
    public bool isRight = true;
    public void SetActive(bool state)
    {
        if (obj != null)
        {
            obj.SetActive(state);
        }
    }
}

public class UITutorialBase : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it holds the most recently awakened tutorial.
    /// </summary>
    private static UITutorialBase _instance = null;
    public static UITutorialBase instance
    {
        get
        {
            return _instance;
        }
    }
    private void Awake()
    {
        _instance = this;

        if (touchBtn == null)
        {
            touchBtn = GetComponent<UIButton>();
        }

        //텍스트 터치버튼
        GameObject pSmall = ResourceManager.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/UI_Select.prefab") as GameObject;
        GameObject oSmall = GameObject.Instantiate(pSmall);
        oSmall.transform.parent = this.gameObject.transform;
        oSmall.transform.InitTransform();
        // The order of these Add calls fixes effectIndex: 0 is the first prefab loaded and 1 is
        // the highlight.
        effectList.Add(oSmall.GetComponent<ParticleSystem>());

        //튜토리얼 하이라이트
        pSmall = ResourceManager.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/UItutorial_highlight_Eff.prefab") as GameObject;
        oSmall = GameObject.Instantiate(pSmall);
        oSmall.transform.parent = this.gameObject.transform;
        oSmall.transform.InitTransform();
        effectList.Add(oSmall.GetComponent<ParticleSystem>());
    }

    public UITutorialTextBox textBox;
    public IngameTutorialObj[] tutorialObjs;

    /// <summary>
    /// Routines wait until both flags are true. NextStep clears isNext and sets isTouch to true for
    /// non-touch steps or false for touch steps, so each step waits for a different signal.
    /// </summary>
    protected bool isNext = false;
    protected bool isTouch = false;

    /// <summary>
    /// An index into tutorialObjs. NextStep increments it before indexing, so the array needs an
    /// entry for every step a routine reaches.
    /// </summary>
    public int currStep = 0;

    public float delaytime = 0.0f;

    public UISprite Bg;
    public virtual void StartTutorial()
    {
		//퀘스트 시네마때문에 GameTalkUI 비활성화 한 부분 수정
		if (MonoSingleton<GameTalkUI>.instance != null)
		{
			// Depth -1 here. ErrorClose and the reward popup's Close set it back to 100.
			CommonUtil.FindChild(MonoSingleton<GameTalkUI>.instance.gameObject.transform, "Camera").GetComponent<Camera>().depth = -1;
			MonoSingleton<GameTalkUI>.instance.cinemaRoot.SetActive(false);
		}
		
		
        isNext = false;
        isTouch = false;

        currStep = 0;

        for (int i = 0; i < tutorialObjs.Length; i++)
        {
            tutorialObjs[i].SetActive(false);
        }


        textBox.Off();

        for (int i = 0; i < effectList.Count; i++)
        {
            if (effectList[i].gameObject.activeSelf)
            {
                effectList[i].gameObject.SetActive(false);
            }
        }

        isClear = false;

        // A negative SystemGuideIndex suppresses both network messages here and the result window
        // in Close. The messages go out before the player chooses to continue or skip.
        if (SystemGuideIndex >= 0)
        {
            MiroZa.Network_Send.Instance.C2G_SYSTEM_GUIDE_COMPLETE(SystemGuideIndex);
            MiroZa.Network_Send.Instance.C2G_SYSTEM_GUIDE_REWARD(SystemGuideIndex);
        }

        // With skipMode on, the player is asked first, and TutorialRoutine starts only on ClickOk.
        if (skipMode)
        {
            StartCoroutine("CheckRoutine");

        }
        else
        {
            // Shows step 0's effect in the same way NextStep does for later steps, but only when
            // the step has an object and its effectIndex is within effectList.
            if (tutorialObjs[currStep].obj != null && tutorialObjs[currStep].effectIndex < effectList.Count && tutorialObjs[currStep].effectIndex >= 0)
            {
                effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
                effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
                if (tutorialObjs[currStep].size != Vector2.zero)
                {
                    for (int i = 0; i < effectList[tutorialObjs[currStep].effectIndex].transform.childCount; i++)
                    {
                        effectList[tutorialObjs[currStep].effectIndex].transform.GetChild(i).localScale = new Vector3(tutorialObjs[currStep].size.x / 128.0f, 1.0f, tutorialObjs[currStep].size.y / 128.0f);
                    }
                }
                effectList[tutorialObjs[currStep].effectIndex].Stop();
                effectList[tutorialObjs[currStep].effectIndex].Play();
            }
            // Started by name so the subclass override of TutorialRoutine is the one that runs.
            StartCoroutine("TutorialRoutine");
        }
    }

    IEnumerator CheckRoutine()
    {
        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].gameObject.SetActive(false);
        }
        XML_SystemString_Table strTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
        XML_SystemString str = null;
        // The two-button box calls ClickOk or ClickCancel on this object. isCheck is set only by
        // those two methods.
        if (strTable.mapStr.TryGetValue(10067, out str))
        {
            string msg = str.path.Replace("#n", "\n");
            UIMessageSmallBox_TwoButton.Open(msg, "ClickOk", "ClickCancel", this.gameObject, UIMessageSmallBox_TwoButton.TwoButtonType.OK);
        }

        while (!isCheck)
        {
            yield return null;
        }

        // ClickOk continues into the tutorial. ClickCancel marks the tutorial as skipped, so Close
        // reports completion without opening the guide result.
        if (!isSkip)
        {

            if (tutorialObjs[currStep].obj != null && tutorialObjs[currStep].effectIndex < effectList.Count && tutorialObjs[currStep].effectIndex >= 0)
            {
                effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
                effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
                if (tutorialObjs[currStep].size != Vector2.zero)
                {
                    for (int i = 0; i < effectList[tutorialObjs[currStep].effectIndex].transform.childCount; i++)
                    {
                        effectList[tutorialObjs[currStep].effectIndex].transform.GetChild(i).localScale = new Vector3(tutorialObjs[currStep].size.x / 128.0f, 1.0f, tutorialObjs[currStep].size.y / 128.0f);
                    }
                }
                effectList[tutorialObjs[currStep].effectIndex].Stop();
                effectList[tutorialObjs[currStep].effectIndex].Play();
            }
            StartCoroutine("TutorialRoutine");
        }
        else
        {
            // On skip, shows string 10067 on the left-side layout and closes after the next Touch.
            // Touch acts here because isTouch was just cleared.
            isTouch = false;
            textBox.SetText(10067, false);
            while (!isTouch)
            {
                yield return null;
            }

            Close();
        }
       

    }

    public void ClickOk()
    {
        isSkip = false;
        isCheck = true;
    }

    public void ClickCancel()
    {
        isSkip = true;
        isCheck = true;
    }

    protected virtual IEnumerator TutorialRoutine()
    {
        yield break;
    }
    
    protected void NextStep(bool touchMode = false)
    {
        // Hides the current step's object before the index moves on.
        if (currStep >= 0)
        {
            tutorialObjs[currStep].SetActive(false);
        }
        
        isNext = false;
        currStep++;
        // A step whose string index is 0 hides the text box through SetText.
        textBox.SetText(tutorialObjs[currStep].systemStrIndex, tutorialObjs[currStep].isRight);

        if (touchMode)
        {
            textBox.touchIcon.SetActive(true);
        }
        else
        {
            textBox.touchIcon.SetActive(false);
        }

        tutorialObjs[currStep].SetActive(true);

        // Every effect is hidden first, so at most one effect, the new step's, is visible after
        // this.
        for (int i = 0; i < effectList.Count; i++)
        {
            if (effectList[i].gameObject.activeSelf)
            {
                effectList[i].gameObject.SetActive(false);
            }
        }
        if (tutorialObjs[currStep].obj != null && tutorialObjs[currStep].effectIndex < effectList.Count && tutorialObjs[currStep].effectIndex >= 0)
        {
            effectList[tutorialObjs[currStep].effectIndex].gameObject.SetActive(true);
            effectList[tutorialObjs[currStep].effectIndex].gameObject.transform.position = tutorialObjs[currStep].obj.transform.position;
            if (tutorialObjs[currStep].size != Vector2.zero)
            {
                for (int i = 0; i < effectList[tutorialObjs[currStep].effectIndex].transform.childCount; i++)
                {
                    effectList[tutorialObjs[currStep].effectIndex].transform.GetChild(i).localScale = new Vector3(tutorialObjs[currStep].size.x/128.0f, 1.0f, tutorialObjs[currStep].size.y/128.0f);
                }
            }
            effectList[tutorialObjs[currStep].effectIndex].Stop();
            effectList[tutorialObjs[currStep].effectIndex].Play();
        }
        // Touch steps enable the tutorial's button and wait for Touch. Other steps disable it and
        // wait for a handler such as OpenMenu, NextCall or a subclass method to set isNext.
        if (touchMode)
        {
            isTouch = false;
            touchBtn.enabled = true;
        }
        else
        {
            isTouch = true;
            touchBtn.enabled = false;
        }
    }

    public List<ParticleSystem> effectList = new List<ParticleSystem>();

    public bool skipMode = true;
    public int SystemGuideIndex;
    private UIButton touchBtn;

    private bool isClear = false;
    private bool isSkip = false;
    private bool isCheck = false;

    public virtual void Close()
    {
        // Completion is reported with the concrete subclass type, so each tutorial is identified
        // separately.
        MonoSingleton<QuestManager>.instance.tutorialComplate(this.GetType());
        isClear = true;
        if (SystemGuideIndex >= 0 && !isSkip)
        {
            UIGameMenu.instance.OpenSystemGuideResult(SystemGuideIndex);
        }

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Ignored while isTouch is already true, so taps during non-touch steps cannot skip a required
    /// button press.
    /// </summary>
    public void Touch()
    {
        if (!isTouch)
        {
            isTouch = true;
            isNext = true;
        }
    }

    /// <summary>
    /// Unlike Touch, this sets both flags whatever the current step type.
    /// </summary>
    public void NextCall()
    {
        isTouch = true;
        isNext = true;
    }

    public void OpenMenu()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.MENU);
        tutorialObjs[currStep].SetActive(false);

        isNext = true;
        isTouch = true;
    }

    /// <summary>
    /// Leaves the tutorial without reporting completion or opening the guide result. It restores
    /// the talk camera depth and UIGame the same way the reward popup does.
    /// </summary>
    public void ErrorClose()
    {
		//퀘스트 시네마때문에 GameTalkUI 비활성화 한 부분 수정
		if (MonoSingleton<GameTalkUI>.instance != null)
		{
			CommonUtil.FindChild(MonoSingleton<GameTalkUI>.instance.gameObject.transform, "Camera").GetComponent<Camera>().depth = 100;
			MonoSingleton<GameTalkUI>.instance.cinemaRoot.SetActive(false);
		}
		
		if (!MonoSingleton<QuestManager>.instance.CheckSaveQuestData())
        {
            if (!UIGame.instance.gameObject.activeSelf)
            {
                UIGame.instance.gameObject.SetActive(true);
            }
               
        }

        GameObject.Destroy(this.gameObject);
    }

    public void BgSetAlpha(bool isActive = true)
    {
        // Bg is made active whatever alpha is requested, so a transparent Bg still stays active.
        if (!Bg.gameObject.activeSelf)
        {
            Bg.gameObject.SetActive(true);
        }

        if (isActive)
        {
            Bg.color = new Color(Bg.color.r, Bg.color.g, Bg.color.b, 255);
        }
        else
        {
            Bg.color = new Color(Bg.color.r, Bg.color.g, Bg.color.b, 0);
        }
    }

    private void OnDestroy()
    {
        _instance = null;

        // The (bool) cast uses Unity's object existence check. The revival window opens only when
        // bit 1 of GState is set and SystemGuideIndex is non-negative.
        if ((bool)ObjectManager.instance && ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.objectData != null)
        {
            if ((ObjectManager.instance.playerData.objectData.GState & 1L) != 0 && SystemGuideIndex >= 0)
            {
                UIGameMenu.instance.openRevival();
            }
        }
    }
    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
    }
    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }
}
