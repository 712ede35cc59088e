/*
 * System option panel that mirrors OptionManager's system settings. Open activates the tab at the
 * stored index in five choice groups (HP potion, HP potion grade, MP potion, MP potion grade and
 * sleep mode), records each index in its Curr_ field, and sets seven on/off tabs where a stored 1
 * means on. Choice handlers parse a byte index from their string argument, update the previous tab
 * and then the new one, record the index and save it. On/off handlers call CheckTab and save 1 or
 * 0 depending on whether CheckImage is visible afterwards. The guild invite handler changes
 * nothing and only shows a warning.
 */
using UnityEngine;

public class UIOption_System : UIOptionBase
{
    static UIOption_System _instance = null;
    public static UIOption_System instance
    {
        get { return _instance; }
    }
    
    public UITabBase PartyInviteOptionTab;
    public UITabBase GuildInviteOptionTab;
    public UITabBase WhisperOptionTab;
    public UITabBase AutoRevivalOptionTab;
    public UITabBase immediatelyRevivalOptionTab;
    public UITabBase MySkillRangeViewOptionTab;
    public UITabBase TargetSkillRangeViewOptionTab;
    /// <summary>
    /// Choice arrays are indexed directly by stored values, which must be below each array's
    /// length.
    /// </summary>
    public UITabBase[] HpPotionOptionTabs;
    /// <summary>
    /// The Curr_ fields start at 0, so before Open the first tab of each group counts as selected
    /// and the uncheck step targets index 0.
    /// </summary>
    public int Curr_HpPotionOption = 0;
    public UITabBase[] HpPotionGradeOptionTabs;
    public int Curr_HpPotionGradeOption = 0;
    public UITabBase[] MpPotionOptionTabs;
    public int Curr_MpPotionOption = 0;
    public UITabBase[] MpPotionGradeOptionTabs;
    public int Curr_MpPotionGradeOption = 0;
    public UITabBase[] SleepModeOptionTabs;
    public int Curr_SleepModeOption = 0;
    
    public override void Open()
    {
        base.Open();
        #region HP Potion Option
        (HpPotionOptionTabs[OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONOPTION)] as UITabBase ).Active();
        // The setting is read a second time to record the index; both calls use the same key.
        Curr_HpPotionOption = OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONOPTION);
        #endregion

        #region HP Potion Grade Option
        (HpPotionGradeOptionTabs[OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONGRADEOPTION)] as UITabBase).Active();
        Curr_HpPotionGradeOption = OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONGRADEOPTION);
        #endregion

        #region MP Potion Option
        (MpPotionOptionTabs[OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONOPTION)] as UITabBase).Active();
        Curr_MpPotionOption = OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONOPTION);
        #endregion

        #region MP Potion Grade Option
        (MpPotionGradeOptionTabs[OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONGRADEOPTION)] as UITabBase).Active();
        Curr_MpPotionGradeOption = OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONGRADEOPTION);
        #endregion

        #region Sleep Mode Option
        (SleepModeOptionTabs[OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.SLEEPMODEOPTION)] as UITabBase).Active();
        Curr_SleepModeOption = OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.SLEEPMODEOPTION);
        #endregion
        
        #region PartyInvite Option
        // Only a stored 1 shows the tab as on; any other value calls NonActive.
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.PARTYINVITEOPTION))
            (PartyInviteOptionTab as UITabBase).Active();
        else    
            (PartyInviteOptionTab as UITabBase).NonActive();
        #endregion
        
        #region GuildInvite Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.GUILDINVITEOPTION))
            (GuildInviteOptionTab as UITabBase).Active();
        else    
            (GuildInviteOptionTab as UITabBase).NonActive();
        #endregion
        
        #region Whisper Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.WHISPEROPTION))
            (WhisperOptionTab as UITabBase).Active();
        else    
            (WhisperOptionTab as UITabBase).NonActive();
        #endregion
        
        #region AutoRevival Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.AUTOREVIVALOPTION))
            (AutoRevivalOptionTab as UITabBase).Active();
        else    
            (AutoRevivalOptionTab as UITabBase).NonActive();
        #endregion
        
        #region ImmediatelyRevival Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.IMMEDIATELYREVIVALOPTION))
            (immediatelyRevivalOptionTab as UITabBase).Active();
        else    
            (immediatelyRevivalOptionTab as UITabBase).NonActive();
        #endregion
        
        #region MySkillRangeView Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MYSKILLRANGEVIEWOPTION))
            (MySkillRangeViewOptionTab as UITabBase).Active();
        else    
            (MySkillRangeViewOptionTab as UITabBase).NonActive();
        #endregion
        
        #region TargetSkillRangeView Option
        if(1 == OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.TARGETSKILLRANGEVIEWOPTION))
            (TargetSkillRangeViewOptionTab as UITabBase).Active();
        else    
            (TargetSkillRangeViewOptionTab as UITabBase).NonActive();
        #endregion
    }
    
    public override void OnClose()
    {
        base.OnClose();
    }

    #region EventListener
    /// <summary>
    /// byte.Parse accepts "0" to "255" and throws on anything else. Example: with
    /// Curr_HpPotionOption at 0 and optionName "1", CheckTab runs on tab 0, then on tab 1, and 1 is
    /// saved through SetHpPotionOption.
    /// </summary>
    public void SetHpPotionOption(string optionName)
    {
        byte OptionIndex = byte.Parse(optionName);
        
        // The byte index widens to int for the comparison; clicking the recorded tab returns
        // without touching the tabs or the saved state.
        if(Curr_HpPotionOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_HpPotionOption >= 0)
            (HpPotionOptionTabs[Curr_HpPotionOption] as UITabBase).CheckTab();
        #endregion
        
        // The field is set before the new tab is updated and saved, so the next click switches
        // away from this tab.
        Curr_HpPotionOption = OptionIndex;
        (HpPotionOptionTabs[Curr_HpPotionOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetHpPotionOption(OptionIndex);
    }
    
    /// <summary>
    /// Grade groups switch tabs with Toggle rather than CheckTab, but otherwise follow the same
    /// old-then-new order.
    /// </summary>
    public void SetHpPotionGradeOption(string optionName)
    {
        byte OptionIndex = byte.Parse(optionName);
        
        if(Curr_HpPotionGradeOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_HpPotionGradeOption >= 0)
            (HpPotionGradeOptionTabs[Curr_HpPotionGradeOption] as UITabBase).Toggle();
        #endregion
        
        Curr_HpPotionGradeOption = OptionIndex;
        (HpPotionGradeOptionTabs[Curr_HpPotionGradeOption] as UITabBase).Toggle();
        
        OptionManager.instance.SetHpPotionGradeOption(OptionIndex);
    }
    
    /// <summary>
    /// Same CheckTab flow as the HP potion handler, for the MP potion group, saved with
    /// SetMpPotionOption.
    /// </summary>
    public void SetMpPotionOption(string optionName)
    {
        byte OptionIndex = byte.Parse(optionName);
        
        if(Curr_MpPotionOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_MpPotionOption >= 0)
            (MpPotionOptionTabs[Curr_MpPotionOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_MpPotionOption = OptionIndex;
        (MpPotionOptionTabs[Curr_MpPotionOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetMpPotionOption(OptionIndex);
    }
    
    /// <summary>
    /// Same Toggle-based flow as the HP grade handler, saved through SetMpPotionGradeOption.
    /// </summary>
    public void SetMpPotionGradeOption(string optionName)
    {
        byte OptionIndex = byte.Parse(optionName);
        
        if(Curr_MpPotionGradeOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_MpPotionGradeOption >= 0)
            (MpPotionGradeOptionTabs[Curr_MpPotionGradeOption] as UITabBase).Toggle();
        #endregion
        
        Curr_MpPotionGradeOption = OptionIndex;
        (MpPotionGradeOptionTabs[Curr_MpPotionGradeOption] as UITabBase).Toggle();
        
        OptionManager.instance.SetMpPotionGradeOption(OptionIndex);
    }
    
    /// <summary>
    /// This handler has no early return for an unchanged index, so clicking the recorded tab calls
    /// CheckTab on it twice and saves the same index again.
    /// </summary>
    public void SetSleepModeOption(string optionName)
    {
        byte OptionIndex = byte.Parse(optionName);
            
        #region close curr option.. 
        if(Curr_SleepModeOption >= 0)
            (SleepModeOptionTabs[Curr_SleepModeOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_SleepModeOption = OptionIndex;
        (SleepModeOptionTabs[Curr_SleepModeOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetSleepModeOption(OptionIndex);
    }
    
    /// <summary>
    /// Party invite toggle: CheckTab runs first, then a visible CheckImage saves 1 and a hidden one
    /// saves 0.
    /// </summary>
    public void SetPartyInviteOption()
    {
        (PartyInviteOptionTab as UITabBase).CheckTab();
        // Option defaults to 0 and becomes 1 only when the check image is active in its own right
        // (activeSelf), regardless of its parents.
        int Option = 0;
        
        if((PartyInviteOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetPartyInviteOption(Option);
    }
    
    /// <summary>
    /// Passes 6101 and false to CommonUtil.OpenWarningMsg; the guild invite tab and its stored
    /// value are left as they are.
    /// </summary>
    public void SetGuildInviteOption()
    {
        #region NOT USED...... "현재 사용되지 않는 옵션입니다." 
        CommonUtil.OpenWarningMsg(6101, false);
        #endregion
    }
    
    /// <summary>
    /// Same read-after-CheckTab pattern as the party invite toggle, saved with SetWhisperOption.
    /// </summary>
    public void SetWhisperOption()
    {
        (WhisperOptionTab as UITabBase).CheckTab();
        int Option = 0;
        
        if((WhisperOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetWhisperOption(Option);
    }
    
    /// <summary>
    /// Auto revival toggle, following the same CheckTab-then-read pattern.
    /// </summary>
    public void SetAutoRevivalOption()
    {
        (AutoRevivalOptionTab as UITabBase).CheckTab();
        int Option = 0;
        
        if((AutoRevivalOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetAutoRevivalOption(Option);
    }
    
    /// <summary>
    /// Immediate revival toggle, same pattern, saved with SetImmediatelyRevivalOption.
    /// </summary>
    public void SetImmediatelyRevivalOption()
    {
        (immediatelyRevivalOptionTab as UITabBase).CheckTab();
        int Option = 0;
        
        if((immediatelyRevivalOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetImmediatelyRevivalOption(Option);
    }
    
    /// <summary>
    /// Same pattern for MySkillRangeViewOptionTab.
    /// </summary>
    public void SetMySkillRangeViewOption()
    {
        (MySkillRangeViewOptionTab as UITabBase).CheckTab();
        int Option = 0;
        
        if((MySkillRangeViewOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetMySkillRangeViewOption(Option);
    }
    
    /// <summary>
    /// Same pattern for TargetSkillRangeViewOptionTab, the last of the on/off toggles.
    /// </summary>
    public void SetTargetSkillRangeViewOption()
    {
        (TargetSkillRangeViewOptionTab as UITabBase).CheckTab();
        int Option = 0;
        
        if((TargetSkillRangeViewOptionTab as UITabBase).CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetTargetSkillRangeViewOption(Option);
    }       
    #endregion
}
