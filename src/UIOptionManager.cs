/*
 * Shows one option panel from Options at a time, switching by a tab index that button events pass
 * as a string. Awake stores this object as the static instance, closes every panel, then opens
 * index 0.
 */
using UnityEngine;


public class UIOptionManager : MonoBehaviour
{
    public enum OPTIONTAB
    {
        GRAPHIC,
        SOUND,
        SYSTEM,
        ACCOUNT,
    }
    static UIOptionManager _instance = null;
    
    public static UIOptionManager instance
    {
        get { return _instance; }
    }
    
    public UIOptionBase[]   Options;
    
    public int currTabIndex = -1;
    
    #region MonobehaviourFunction
    void Awake()
    {
        _instance = this;   
        
        for(int i = 0; i < Options.Length; ++i)
            Options[i].OnClose();
        
        OnclickOptionTab(((int)OPTIONTAB.GRAPHIC).ToString());
    }
    #endregion
    
    #region EventListener
    public void OnclickOptionTab(string name)
    {
        int TabIndex = int.Parse(name);
        
        if(TabIndex >= Options.Length)
            return;
        
        // Clicking the tab that is already open returns early, so that panel is not closed and
        // reopened.
        if(currTabIndex == TabIndex)
            return;
        
        #region close curr option.. 
        if(currTabIndex >= 0)
            Options[currTabIndex].OnClose();
        #endregion
        
        currTabIndex = TabIndex;
        Options[currTabIndex].Open();
    }
    #endregion          
}
