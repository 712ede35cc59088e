/*
 * Graphics option panel that mirrors the graphic settings held by OptionManager. Open reads each
 * stored value, activates the tab at that index in its group, and records the index in the
 * matching Curr_Graphic field. Shadow and effect are single on/off tabs, where a stored 1 means
 * on. Each click handler parses a tab index from its string argument, calls CheckTab on the
 * recorded tab and then on the new one, and passes the index to OptionManager. The Curr_Graphic
 * fields are how handlers find the tab to uncheck, so they only hold real indices after Open has
 * run.
 */
using UnityEngine;

public class UIOption_Graphic : UIOptionBase
{
    public enum GRAPHICTAB
    {
        BASE,
        TEXTURE,
        RESOLUTION,
        UNIT,
        FRAME,
        SHADOW,
    }
    
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken; if several instances wake,
    /// the last one to do so wins.
    /// </summary>
    static UIOption_Graphic _instance = null;
    public static UIOption_Graphic instance
    {
        get { return _instance; }
    }
    
    /// <summary>
    /// Each array is indexed directly by the stored option value, so that value must be below the
    /// array length or Open throws.
    /// </summary>
    public UITabBase[]      BaseOptionTabs;
    public UITabBase[]      TextureOptionTabs;
    public UITabBase[]      ResolutionOptionTabs;
    public UITabBase[]      UnitOptionTabs;
    public UITabBase[]      FrameOptionTabs;
    
    public UITabBase ShadowOptionTab;
    public UITabBase EffectOptionTab;
    
    /// <summary>
    /// -1 means no tab is recorded yet, and the handlers skip the uncheck step while the value is
    /// negative.
    /// </summary>
    public int Curr_Graphic_BaseOption          = -1; //current base graphic option
    public int Curr_Graphic_TextureOption       = -1; //current texture graphic option
    public int Curr_Graphic_ResolutionOption    = -1; //current resolution graphic option
    public int Curr_Graphic_UnitOption          = -1; //current unit graphic option
    public int Curr_Graphic_FrameOption         = -1; //current frame graphic option
    
    #region MonobehaviourFunction
    void Awake()
    {
        _instance = this;
    }
    #endregion
    
    public override void Open()
    {
        base.Open();
        
        #region BaseOption
        (BaseOptionTabs[OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.BASEOPTION)] as UITabBase).Active();
        // GetGraphicOption is called again here rather than reusing the index above; both calls
        // read the same setting key.
        Curr_Graphic_BaseOption = OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.BASEOPTION);
        #endregion
        
        #region TextureOption
        (TextureOptionTabs[OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.TEXTUREOPTON)] as UITabBase).Active();
        Curr_Graphic_TextureOption = OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.TEXTUREOPTON);
        #endregion
        
        #region ResolutionOption
        (ResolutionOptionTabs[OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.RESOLUTIONOPTION)] as UITabBase).Active();
        Curr_Graphic_ResolutionOption = OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.RESOLUTIONOPTION);
        #endregion
        
        #region UnitOption
        (UnitOptionTabs[OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.UNITOPTION)] as UITabBase).Active();
        Curr_Graphic_UnitOption = OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.UNITOPTION);
        #endregion
        
        #region FrameOption
        (FrameOptionTabs[OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.FRAMEOPTION)] as UITabBase).Active();
        Curr_Graphic_FrameOption = OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.FRAMEOPTION);
        #endregion
            
        #region ShadowOption
        // Only a stored value of exactly 1 shows the tab as on; 0 or any other value calls
        // NonActive.
        if(1 == OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.SHADOWOPTION))
            (ShadowOptionTab as UITabBase).Active();
        else    
            (ShadowOptionTab as UITabBase).NonActive();
        #endregion
        
        #region EffectOption
        if(1 == OptionManager.instance.GetGraphicOption(OptionManager.GRAPHICOPTIONINFO.EFFECTOPTION))
            (EffectOptionTab as UITabBase).Active();
        else    
            (EffectOptionTab as UITabBase).NonActive();
        #endregion
    }
    
    public override void OnClose()
    {
        base.OnClose();
    }
    
    #region EventListener         
    /// <summary>
    /// Example: with Curr_Graphic_BaseOption at 0 and optionName "2", CheckTab runs on tab 0, then
    /// on tab 2, and 2 is sent to OptionManager. Text that is not an integer makes int.Parse throw.
    /// </summary>
    public void SetBaseOption(string optionName)
    {
        int OptionIndex = int.Parse(optionName);
        
        // Clicking the tab that is already recorded returns before any CheckTab call, so CheckTab
        // is never called twice on the same tab and the value is not saved again.
        if(Curr_Graphic_BaseOption == OptionIndex)
            return;
        
        #region close curr option.. 
        if(Curr_Graphic_BaseOption >= 0)
            (BaseOptionTabs[Curr_Graphic_BaseOption] as UITabBase).CheckTab();
        #endregion
        
        // The field is updated before the new tab is checked and saved, so the next click unchecks
        // this tab.
        Curr_Graphic_BaseOption = OptionIndex;
        (BaseOptionTabs[Curr_Graphic_BaseOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetBaseOption(OptionIndex);
    }
    
    public void SetTextureOption(string optionName)
    {
        int OptionIndex = int.Parse(optionName);
        
        if(Curr_Graphic_TextureOption == OptionIndex)
            return;
        
        #region close curr option.. 
        if(Curr_Graphic_TextureOption >= 0)
            (TextureOptionTabs[Curr_Graphic_TextureOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_Graphic_TextureOption = OptionIndex;
        (TextureOptionTabs[Curr_Graphic_TextureOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetTextureOption(OptionIndex);
    }
    
    /// <summary>
    /// Same flow as SetBaseOption for the resolution group; the index is saved through
    /// OptionManager.SetResolutionOption.
    /// </summary>
    public void SetResolutuionOption(string optionName)
    {
        int OptionIndex = int.Parse(optionName);
        
        if(Curr_Graphic_ResolutionOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_Graphic_ResolutionOption >= 0)
            (ResolutionOptionTabs[Curr_Graphic_ResolutionOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_Graphic_ResolutionOption = OptionIndex;
        (ResolutionOptionTabs[Curr_Graphic_ResolutionOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetResolutionOption(OptionIndex);
    }       
    
    public void SetUnitOption(string optionName)
    {
        int OptionIndex = int.Parse(optionName);
        
        if(Curr_Graphic_UnitOption == OptionIndex)
            return;
            
        #region close curr option.. 
        if(Curr_Graphic_UnitOption >= 0)
            (UnitOptionTabs[Curr_Graphic_UnitOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_Graphic_UnitOption = OptionIndex;
        (UnitOptionTabs[Curr_Graphic_UnitOption] as UITabBase).CheckTab();
        
        OptionManager.instance.SetUnitOption(OptionIndex);
    }
    
    public void SetFrameOption(string optionName)
    {
        int OptionIndex = int.Parse(optionName);
        
        if(Curr_Graphic_FrameOption == OptionIndex)
            return;
        #region close curr option.. 
        if(Curr_Graphic_FrameOption >= 0)
            (FrameOptionTabs[Curr_Graphic_FrameOption] as UITabBase).CheckTab();
        #endregion
        
        Curr_Graphic_FrameOption = OptionIndex;
        (FrameOptionTabs[Curr_Graphic_FrameOption] as UITabBase).CheckTab();      
        
        OptionManager.instance.SetFrameOption(OptionIndex);
    }
    
    /// <summary>
    /// CheckTab runs first, and the saved value is then read from whether CheckImage is visible
    /// afterwards: visible saves 1, hidden saves 0.
    /// </summary>
    public void SetShadowOption()
    {
        ShadowOptionTab.CheckTab();
        int Option = 0;
        
        if(ShadowOptionTab.CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetShadowOption(Option);
    }
    
    /// <summary>
    /// Same read-after-CheckTab pattern as the shadow toggle, saved through SetEffectOption.
    /// </summary>
    public void SetEffectOption()
    {
        EffectOptionTab.CheckTab();
        int Option = 0;
        
        if(EffectOptionTab.CheckImage.gameObject.activeSelf)
            Option = 1;
        
        OptionManager.instance.SetEffectOption(Option);
    }       
    #endregion
}
