/*
 * Runs the guardian book screen. It exposes itself through a static instance for as long as it
 * exists and keeps one tab of TabArray selected by index. It also holds the info, collection and
 * decomposition pages, plus the shared button effects and UI sounds that items and tabs call into.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuardianBookManager : MonoBehaviour
{
    /// <summary>
    /// Names the three tab kinds; the tab code below works with plain integer indices rather than
    /// these values.
    /// </summary>
    public enum E_GUARDIANBOOK_TABINFO
    {
        GUARDIAN = 0,
        COLLECTION = 1,
        DISASSEMBLE = 2
    }

    private static UIGuardianBookManager _instance = null;
    public static UIGuardianBookManager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    
    public List<AudioClip> uiSoundList = new List<AudioClip>();

    public UITabBase[] TabArray;
    private int currIndex;
    public UIGuardianInfoPage guardianinfoPage;
    public UIGuardianCollectionPage guardianCollectionPage;
    public UIGuardianDecompositionPage guardianDecompositionPage;

    /// <summary>
    /// Resets every tab to its unselected state and then selects tab 0, which keeps currIndex and
    /// the visible selection in step for ClickTab.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        for (int i = 0; i < TabArray.Length; i++)
        {
            TabArray[i].NonActive();
        }
        currIndex = 0;
        TabArray[currIndex].Active();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// The name must be a number string, since int.Parse throws on anything else. CheckTab flips a
    /// tab, so the old tab is flipped off and the new one on. With currIndex 0, ClickTab("2") flips
    /// tab 0 and tab 2 and sets currIndex to 2. Clicking the current tab does nothing. A null name
    /// sets currIndex to 0 and flips only tab 0.
    /// </summary>
    public void ClickTab(string name)
    {
        if (name == null)
        {
            currIndex = 0;
            TabArray[currIndex].CheckTab();
        }
        else
        {
            int index = int.Parse(name);
            if (index == currIndex)
                return;
            TabArray[currIndex].CheckTab();
            currIndex = index;
            TabArray[currIndex].CheckTab();
        }
    }

    public void OpenShop()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
    }

    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Orange(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
    }

    public void BtnEffectTab(GameObject obj)
    {
        GameObject obj2 = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");
        if (obj2 != null)
        {
            obj2.transform.position = obj.transform.position;
            obj2.transform.GetChild(0).transform.localPosition = new Vector3(0, 33, 0);
            obj2.transform.GetChild(0).transform.localScale = new Vector3(0.5f, 1.0f, 1.0f);
            obj2.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
            obj2.transform.GetChild(1).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Deactivating and reactivating the effect object reruns its enable callbacks. This
            // restarts it at the new position even when it was already showing.
            obj2.SetActive(false);
            obj2.SetActive(true);
        }
    }

    /// <summary>
    /// Returns null when no clip in uiSoundList has that name.
    /// </summary>
    public AudioSource playerUISound(string soundName)
    {
        AudioSource tempSource = null;

        AudioClip clip = uiSoundList.Find(s => s.name == soundName);
        if (clip != null)
        {
            tempSource = NGUITools.PlaySound(clip);
        }

        return tempSource;
    }
}
