/*
 * Drives an attendance reward window with day, week and month tabs and a change-event tab. Each
 * tab shows reward slots whose claim state lives in lists shared with ConnectRewardData.instance.
 * Awake caches those lists and counts and opens on the month tab. Update then re-runs
 * ActiveRewardEffect for the current tab every frame, which lights the effect of a claimable slot
 * and sets isRewardExist. Slot scripts call ToolTipButtonClick, which either opens the tooltip or
 * claims through RewardButtonClick and CheckRewardButtonClick; the claim marks the entry clicked
 * and sends C2G_ATTENDANCE.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using MiroZa;
using VelveVio;
using LantaRex;


public class UIConnectReward : MonoBehaviour
{
    private static UIConnectReward _instance = null;
    /// <summary>
    /// Set in Awake to the window that awoke most recently; the slot scripts reach the window
    /// through this property.
    /// </summary>
    public static UIConnectReward instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    // Day
    public GameObject timeRootObj;
    public GameObject timeFocusObj;
    public GameObject[] timeCompleteObjs;
    public GameObject[] timeEffect;
    // Week
    public GameObject weekRootObj;
    public GameObject weekFocusObj;
    public GameObject[] weekCompleteObjs;
    public GameObject[] weekEffect;
    // Month
    public GameObject monthRootObj;
    public GameObject monthFocusObj;
    public GameObject[] monthCompleteObjs;
    public GameObject[] monthEffect;
    public GameObject ChangeEventRootObj;
    public GameObject ChangeEventFocusObj;
    public GameObject onObj;
    public GameObject offObj;
    public GameObject toolTipObj;
    public TweenScale tweenScale;
    public AudioSource rewardAudio;
    /// <summary>
    /// Values double as the int stored in rewardType. CHANGEEVENT matches no case in Update or
    /// RewardButtonClick, so on that tab no effects are refreshed and claims do nothing.
    /// </summary>
    public enum REWARD_TYPE
    {
        DAY = 0,
        WEEK = 1,
        MONTH = 2,
        CHANGEEVENT = 3
    }
    /// <summary>
    /// Selected tab, stored as an int cast of REWARD_TYPE; Awake starts it at MONTH and the tab
    /// buttons change it.
    /// </summary>
    int rewardType;
    /// <summary>
    /// True once ActiveRewardEffect has lit an effect for a claimable slot. It is cleared on tab
    /// changes and after a claim, and it decides whether a slot click claims or shows the tooltip.
    /// </summary>
    bool isRewardExist;

    /// <summary>
    /// Copied from ConnectRewardData in Awake and static, so every instance shares them.
    /// ActiveRewardEffect uses count + 1 as the name of the slot whose effect to show, so a count
    /// of 4 targets the slot named "5".
    /// </summary>
    static int dayRewardCount;
    static int weekRewardCount;
    static int monthRewardCount;
    /// <summary>
    /// These hold the same list objects ConnectRewardData held at Awake, so isClickDone written
    /// here is visible through ConnectRewardData.instance as long as it keeps those lists.
    /// </summary>
    List<ConnectRewardData.RewardInfo> dayRewardInfoList;
    List<ConnectRewardData.RewardInfo> weekRewardInfoList;
    List<ConnectRewardData.RewardInfo> monthRewardInfoList;

    UIConnectReward_Tooltip toolTip;
    void Awake()
    {
        UIConnectReward obj = this.gameObject.GetComponent<UIConnectReward>();
        obj.enabled = true;

        _instance = this;
        dayRewardInfoList = ConnectRewardData.instance.dayRewardInfoList;
        weekRewardInfoList = ConnectRewardData.instance.weekRewardInfoList;
        monthRewardInfoList = ConnectRewardData.instance.monthRewardInfoList;

        dayRewardCount = ConnectRewardData.instance.dayRewardCount;
        weekRewardCount = ConnectRewardData.instance.weekRewardCount;
        monthRewardCount = ConnectRewardData.instance.monthRewardCount;
        // The month tab is the default, matching the month effect lit below.
        rewardType = (int)REWARD_TYPE.MONTH;
        toolTip = toolTipObj.GetComponent<UIConnectReward_Tooltip>();

        // onObj and offObj form a two-state toggle mirroring the saved one-day-show flag;
        // OneDayShowButtonClick only flips it while exactly one of them is active.
        if (ConnectRewardData.instance.GetOneDayShow())
        {
            onObj.SetActive(true);
            offObj.SetActive(false);
        }
        else
        {
            onObj.SetActive(false);
            offObj.SetActive(true);
        }

        ActiveRewardEffect(monthEffect, monthRewardInfoList, monthRewardCount, true);

        // The change-event panel starts hidden; only ClickChangeEventBtn shows it.
        ChangeEventRootObj.SetActive(false);
        ChangeEventFocusObj.SetActive(false);

    }

    void Update()
    {
        // Pressing the 1 key replays the window's opening scale tween.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            StartOpenScale();
        }
        // Re-evaluated every frame, so an entry that becomes claimable while the window is open
        // gets its effect and sets isRewardExist without a tab switch.
        switch ((REWARD_TYPE)rewardType)
        {
            case REWARD_TYPE.DAY:
                ActiveRewardEffect(timeEffect, dayRewardInfoList, dayRewardCount, true);
                break;
            case REWARD_TYPE.WEEK:
                ActiveRewardEffect(weekEffect, weekRewardInfoList, weekRewardCount, true);
                break;
            case REWARD_TYPE.MONTH:
                ActiveRewardEffect(monthEffect, monthRewardInfoList, monthRewardCount, true);
                break;
        }

    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    #region [Button Function]

    /// <summary>
    /// 일별 출석 버튼 클릭
    /// </summary>
    public void DayConnectButtonClick(GameObject obj)
    {
        // Clicking the tab already shown does nothing, so the click sound and the effect refresh
        // are skipped.
        if (timeRootObj.activeSelf)
        {
            return;
        }

        if (weekRootObj.activeSelf)
        {
            weekRootObj.SetActive(false);
            weekFocusObj.SetActive(false);
            
        }

        if (monthRootObj.activeSelf)
        {
            monthRootObj.SetActive(false);
            monthFocusObj.SetActive(false);
        }

        if (ChangeEventRootObj.activeSelf)
        {
            ChangeEventRootObj.SetActive(false);
            ChangeEventFocusObj.SetActive(false);
        }

        if (toolTipObj.activeSelf)
        {
            toolTipObj.SetActive(false);
        }

        // isRewardExist is reset before ActiveRewardEffect so that it reflects only claimable
        // slots on the new tab.
        rewardType = (int)REWARD_TYPE.DAY;
        isRewardExist = false;
        ActiveRewardEffect(timeEffect, dayRewardInfoList, dayRewardCount, true);
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        timeRootObj.SetActive(true);
        timeFocusObj.SetActive(true);

    }
    /// <summary>
    /// 주별 출석 버튼 클릭
    /// </summary>
    public void WeekConnectButtonClick(GameObject obj)
    {
        if (weekRootObj.activeSelf )
        {
            return;
        }

        if (timeRootObj.activeSelf)
        {
            timeRootObj.SetActive(false);
            timeFocusObj.SetActive(false);
        }

        if (monthRootObj.activeSelf)
        {
            monthRootObj.SetActive(false);
            monthFocusObj.SetActive(false);
        }

        if (ChangeEventRootObj.activeSelf)
        {
            ChangeEventRootObj.SetActive(false);
            ChangeEventFocusObj.SetActive(false);
        }

        if (toolTipObj.activeSelf)
        {
            toolTipObj.SetActive(false);
        }

        rewardType = (int)REWARD_TYPE.WEEK;
        isRewardExist = false;
        ActiveRewardEffect(weekEffect, weekRewardInfoList, weekRewardCount, true);
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        weekRootObj.SetActive(true);
        weekFocusObj.SetActive(true);
    }
    /// <summary>
    /// 월별 출석 버튼 클릭
    /// </summary>
    public void MonthConnectButtonClick(GameObject obj)
    {
        if (monthRootObj.activeSelf)
        {
            return;
        }
        if (weekRootObj.activeSelf)
        {
            weekRootObj.SetActive(false);
            weekFocusObj.SetActive(false);
        }

        if (timeRootObj.activeSelf)
        {
            timeRootObj.SetActive(false);
            timeFocusObj.SetActive(false);
        }

        if (ChangeEventRootObj.activeSelf)
        {
            ChangeEventRootObj.SetActive(false);
            ChangeEventFocusObj.SetActive(false);
        }

        if (toolTipObj.activeSelf)
        {
            toolTipObj.SetActive(false);
        }

        rewardType = (int)REWARD_TYPE.MONTH;
        isRewardExist = false;
        ActiveRewardEffect(monthEffect, monthRewardInfoList, monthRewardCount, true);
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        monthRootObj.SetActive(true);
        monthFocusObj.SetActive(true);
    }

    /// <summary>
    /// Claims rewards for the current tab. The day tab claims every claimable entry in order and
    /// stops at the first entry that is neither claimable nor claimed. The week and month tabs
    /// claim only the first claimable entry per click. Example: day states [claimed, claimable,
    /// claimable, locked, claimable] claim entries 1 and 2 and stop at 3.
    /// </summary>
    public void RewardButtonClick() //보상받기 버튼
    {
        switch ((REWARD_TYPE)rewardType)
        {
            case REWARD_TYPE.DAY:
                for (int i = 0; i < dayRewardInfoList.Count; i++)
                {
                    if (!dayRewardInfoList[i].isClickDone && dayRewardInfoList[i].isRewardDone)
                    {
                        // The effect is switched off before CheckRewardButtonClick marks the entry
                        // clicked, because ActiveRewardEffect only acts on entries that are still
                        // unclaimed.
                        ActiveRewardEffect(timeEffect, dayRewardInfoList, i, false);
                        CheckRewardButtonClick(i, dayRewardInfoList);
                        // The complete-marker arrays are indexed like the info lists, so they need
                        // at least as many elements as the entries reached.
                        if (!timeCompleteObjs[i].activeSelf)
                        {
                            timeCompleteObjs[i].SetActive(true);
                        }
                    }
                    else if (!dayRewardInfoList[i].isClickDone && !dayRewardInfoList[i].isRewardDone)
                    {
                        break;
                    }
                }
                break;
            case REWARD_TYPE.WEEK:
                for (int i = 0; i < weekRewardInfoList.Count; i++)
                {
                    if (!weekRewardInfoList[i].isClickDone && weekRewardInfoList[i].isRewardDone)
                    {
                        // With active false, ActiveRewardEffect hides the effect whose parent is
                        // named i + 1, so effect parents must carry 1-based slot names.
                        ActiveRewardEffect(weekEffect, weekRewardInfoList, i, false);
                        CheckRewardButtonClick(i, weekRewardInfoList);
                        if (!weekCompleteObjs[i].activeSelf)
                        {
                            weekCompleteObjs[i].SetActive(true);
                        }
                        break;
                    }
                }
                break;
            case REWARD_TYPE.MONTH:

                for (int i = 0; i < monthRewardInfoList.Count; i++)
                {
                    if (!monthRewardInfoList[i].isClickDone && monthRewardInfoList[i].isRewardDone)
                    {
                        ActiveRewardEffect(monthEffect, monthRewardInfoList, i, false);
                        CheckRewardButtonClick(i, monthRewardInfoList);
                        if(!monthCompleteObjs[i].activeSelf)
                        {
                            monthCompleteObjs[i].SetActive(true);
                        }
                        break;
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Entry point for slot buttons. With no claimable slot on the tab, it opens the tooltip with
    /// the given count text and item, and leaves an already open tooltip unchanged. With a
    /// claimable slot, it claims through RewardButtonClick instead, whichever slot was pressed.
    /// </summary>
    public void ToolTipButtonClick(int objNum, int type, string count, XML_Item item)
    {
        if (!isRewardExist)
        {
            if (!toolTipObj.activeSelf)
            {
                toolTipObj.SetActive(true);
                toolTip.SetTooltipItemData(count, item);
            }
        }
        else if (isRewardExist)
        {
            RewardButtonClick();
        }
    }

    #endregion
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    #region [Button Act Function]

    void CheckRewardButtonClick(int rewardNum, List<ConnectRewardData.RewardInfo> rewardList)
    {
        // The sound plays first, whether or not entry rewardNum turns out to be claimable.
        rewardAudio.Play();
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (rewardList[i].isRewardDone && rewardNum == i)
            {
                // The claim flag and local claim time are written into the shared entry; the slot
                // scripts poll it in Update to show their complete state.
                rewardList[i].isClickDone = true;
                rewardList[i].rewardDoneTime = System.DateTime.Now;

                // The argument layout differs by tab. The day claim sends clientTimeCount and the
                // 1-based slot number, while week and month send the 0-based index and 1. For i =
                // 2, the day call passes 3 and the month call passes 2.
                switch ((REWARD_TYPE)rewardType)
                {
                    case REWARD_TYPE.DAY:
                        Network_Send.Instance.C2G_ATTENDANCE(ATTENDANCE_TYPE.ATTENDANCE_TYPE_KEEP_CONNECT, (int)ConnectRewardData.instance.clientTimeCount, i + 1);
                        break;
                    case REWARD_TYPE.WEEK:
                        Network_Send.Instance.C2G_ATTENDANCE(ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK, i, 1);
                        break;
                    case REWARD_TYPE.MONTH:
                        Network_Send.Instance.C2G_ATTENDANCE(ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH, i, 1);
                        break;
                }
                //각각 보상 별, 완료시
                if (UIGame.instance.newConnectRewardObj.activeSelf)
                {
                    UIGame.instance.newConnectRewardObj.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Shows or hides the effects of claimable slots in objs. On the day tab, the first check
    /// applies to every claimable day entry regardless of indexNum. Otherwise only the slot whose
    /// effect's parent is named indexNum + 1 is touched. Showing keeps scanning and sets
    /// isRewardExist; hiding clears it and returns at the first match. list and dayRewardInfoList
    /// are indexed by effect position, so they need at least objs.Length entries.
    /// </summary>
    void ActiveRewardEffect(GameObject[] objs, List<ConnectRewardData.RewardInfo> list, int indexNum, bool active)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            if (rewardType == (int)REWARD_TYPE.DAY && dayRewardInfoList[i].isRewardDone && !dayRewardInfoList[i].isClickDone)
            {
                if (active)
                {
                    isRewardExist = true;
                    objs[i].SetActive(active);
                }
                else
                {
                    isRewardExist = false;
                    objs[i].SetActive(active);
                    return;
                }
            }
            // Example: on the month tab with indexNum 4, only the effect under a parent named "5"
            // changes, and only while that entry is reward-done and unclaimed.
            if (list[i].isRewardDone && !list[i].isClickDone)
            {
                if ((indexNum + 1).ToString().Equals(objs[i].transform.parent.gameObject.name))
                {
                    if (active)
                    {
                        isRewardExist = true;
                        objs[i].SetActive(active);
                    }
                    else
                    {
                        isRewardExist = false;
                        objs[i].SetActive(active);
                        return;
                    }
                }
            }
        }
    }

    public void ConnectRewardExit()
    {
        UIGameMenu.instance.PlayUISound("UI_Menu_02");
        UIGameMenu.instance.Close_Window();
    }

    /// <summary>
    /// Flips the toggle and saves the new state only when exactly one of onObj and offObj is
    /// active; if both share a state, only the sound plays.
    /// </summary>
    public void OneDayShowButtonClick()
    {
        if (onObj == null || offObj == null) { return; }

        UIGameMenu.instance.PlayUISound("UI_Menu_02");
        if(onObj.activeSelf && !offObj.activeSelf)
        {
            onObj.SetActive(false);
            offObj.SetActive(true);
            ConnectRewardData.instance.SetOneDayShow(false);

        }
        else if (!onObj.activeSelf && offObj.activeSelf)
        {
            onObj.SetActive(true);
            offObj.SetActive(false);
            ConnectRewardData.instance.SetOneDayShow(true);
        }
    }


    #endregion

    /// <summary>
    /// Both effect helpers do nothing when UIGameMenu.instance is null.
    /// </summary>
    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
        }
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
        }
    }


    /// <summary>
    /// Enabling and resetting the tween makes it play again from its start on each call.
    /// </summary>
    public void StartOpenScale()
    {
        tweenScale.enabled = true;
        tweenScale.ResetToBeginning();
    }

    /// <summary>
    /// Unlike the other tab buttons, this one has no early return and no click sound, and it does
    /// not touch isRewardExist.
    /// </summary>
    public void ClickChangeEventBtn()
    {
        if (timeRootObj.activeSelf)
        {
            timeRootObj.SetActive(false);
            timeFocusObj.SetActive(false);
        }

        if (weekRootObj.activeSelf)
        {
            weekRootObj.SetActive(false);
            weekFocusObj.SetActive(false);
        }

        if (monthRootObj.activeSelf)
        {
            monthRootObj.SetActive(false);
            monthFocusObj.SetActive(false);
        }

        ChangeEventRootObj.SetActive(true);
        ChangeEventFocusObj.SetActive(true);

        if (toolTipObj.activeSelf)
        {
            toolTipObj.SetActive(false);
        }
        rewardType = (int)REWARD_TYPE.CHANGEEVENT;
    }
}
