/*
 * Drives the blacksmith screen. Tab buttons select one of seven sub-panels, and each Click method
 * closes the other six before it opens its own. ClickTab turns a numeric tab name into a panel and
 * ignores input while isPlayDirection is set. Enabling the screen resets every tab and starts on
 * level-up. The most recent Awake sets the static instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBlackSmith : MonoBehaviour
{
    public UITabBase[] tabBtns;
    public UIGrid ItemGridList;
    private int _tabStatusNum;
    /// <summary>
    /// Not cleared when the object is destroyed.
    /// </summary>
    public static UIBlackSmith instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    private static UIBlackSmith _instance = null;
            
    public UIBlackSmith_Levelup _uiLevelup;
    public UIBlackSmith_Enchant _uiEnchant;
    public UIBlackSmith_Compose _uiCompose;
    public UIBlackSmith_Promotion _uiPromo;
    public UIBlackSmith_OptionChange _uiOptionChange;
    public UIBlackSmith_Transcend _uiTranscend;
    public UIBlackSmith_SkillUp _uiSkillUp;
    public UIBlackSmith_Sort _uiSort;
    public List<AudioClip> blackSmithSoundList = new List<AudioClip>();

    /// <summary>
    /// While true, ClickTab ignores tab changes; Awake resets it to false.
    /// </summary>
    private bool _isPlayDirection = false;

    void Awake()
    {
        _instance = this;
        isPlayDirection = false;
    }

    public bool isPlayDirection
    {
        get
        {
            return _isPlayDirection;
        }
        set
        {
            _isPlayDirection = value;
        }
    }

    /// <summary>
    /// Every tab is deactivated first, then level-up opens and tab 0 is activated, so _tabStatusNum
    /// matches the highlighted tab before any ClickTab call.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < tabBtns.Length; i++)
        {
            tabBtns[i].NonActive();
        }

        ClicklLevelup();
        _tabStatusNum = 0;
        tabBtns[_tabStatusNum].Active();
    }

    void OnDestroy()
    {
        // Closes the shared direction page along with this screen.
        if (UIDirectionPageBase.instance != null)
        {
            UIDirectionPageBase.instance.Close();
        }
    }

    /// <summary>
    /// Each Click method closes every other panel and then opens its own, so a new panel needs its
    /// OnClose call added to each of them.
    /// </summary>
    void ClickPromotion()
    {
        _uiLevelup.OnClose();
        _uiEnchant.OnClose();
        _uiCompose.OnClose();
        _uiOptionChange.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.OnClose();

        _uiPromo.Open();
    }

    void ClickCompose()
    {
        _uiLevelup.OnClose();
        _uiEnchant.OnClose();
        _uiPromo.OnClose();
        _uiOptionChange.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.OnClose();

        _uiCompose.Open();
    }

    void ClickEnchant()
    {
        _uiLevelup.OnClose();
        _uiPromo.OnClose();
        _uiCompose.OnClose();
        _uiOptionChange.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.OnClose();

        _uiEnchant.Open();
    }

    void ClicklLevelup()
    {
        _uiPromo.OnClose();
        _uiCompose.OnClose();
        _uiEnchant.OnClose();
        _uiOptionChange.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.OnClose();

        _uiLevelup.Open();
    }

    void ClickOptionChange()
    {
        _uiPromo.OnClose();
        _uiCompose.OnClose();
        _uiEnchant.OnClose();
        _uiLevelup.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.OnClose();

        _uiOptionChange.Open();
    }

    void ClickTranscend()
    {
        _uiPromo.OnClose();
        _uiCompose.OnClose();
        _uiEnchant.OnClose();
        _uiLevelup.OnClose();
        _uiOptionChange.OnClose();
        _uiSkillUp.OnClose();

        _uiTranscend.Open();
    }

    void ClickSkillUp()
    {
        _uiPromo.OnClose();
        _uiCompose.OnClose();
        _uiEnchant.OnClose();
        _uiLevelup.OnClose();
        _uiOptionChange.OnClose();
        _uiTranscend.OnClose();
        _uiSkillUp.Open();
    }

    public void CloseSort()
    {
        _uiSort.ClickClose();
    }

    /// <summary>
    /// name is the tab index as text, so "2" selects promotion; Int32.Parse throws on text that is
    /// not a number.
    /// </summary>
    public void ClickTab(string name)
    {
        if (name == null)
            return;

        if (isPlayDirection)
            return;

        int byName = Int32.Parse(name);
        // Choosing the current tab again does nothing, so the open panel is not reset.
        if (byName == _tabStatusNum)
            return;

        // The old tab button is toggled first, then the new one.
        tabBtns[_tabStatusNum].Toggle();
        _tabStatusNum = byName;
        tabBtns[_tabStatusNum].Toggle();

        switch (_tabStatusNum)
        {
            case 0:                
                ClicklLevelup();
                break;
            case 1:
                ClickEnchant();
                break;
            case 2:
                ClickPromotion();
                break;
            case 3:
                ClickCompose();
                break;
            case 4:
                ClickOptionChange();
                break;
            case 5:
                ClickTranscend();
                break;
            case 6:
                ClickSkillUp();
                break;
        }
    }

    public void ClickBack()
    {
        UIGameMenu.instance.Goto_BackMenu();
    }

    public void OnClose()
    {
        UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
    }

    /// <summary>
    /// Moves the pooled UI_Tab_EFF effect onto the clicked tab, sets its first two children's local
    /// position and scale, and turns it off and on so it restarts even when already active.
    /// </summary>
    public void BtnEffectTab(GameObject obj)
    {
        GameObject tmpPoolEff = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");

        if (tmpPoolEff != null)
        {
            tmpPoolEff.transform.position = obj.transform.position;
            tmpPoolEff.transform.GetChild(0).transform.localPosition = new Vector3(0f, 44f, 0f);
            tmpPoolEff.transform.GetChild(0).transform.localScale = new Vector3(0.35f, 1f, 1f);
            tmpPoolEff.transform.GetChild(1).transform.localPosition = new Vector3(0f, 10f, 0f);
            tmpPoolEff.transform.GetChild(1).transform.localScale = new Vector3(0.4f, 1f, 0.4f);
            tmpPoolEff.SetActive(false);
            tmpPoolEff.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the AudioSource from NGUITools.PlaySound, or null when no clip in
    /// blackSmithSoundList has that name.
    /// </summary>
    public AudioSource PlayBlackSmithSound(string name)
    {
        AudioSource audioSource = null;

        AudioClip audioClip = blackSmithSoundList.Find(s => s.name == name);
        if (audioClip != null)
        {
            audioSource = NGUITools.PlaySound(audioClip);
        }

        return audioSource;
    }
}
