/*
 * Base popup with a row of tabs: Init selects tab 0, and ClickTab takes the clicked object's name
 * as the tab index and calls CheckTab on the old and new tabs.
 */
using UnityEngine;
using VelveVio;
using MiroZa;

public class UIChatPopup : MonoBehaviour {

    public UITabBase[] tabArray;
    public int currTab;

    public virtual void Init()
    {
        currTab = 0;
        tabArray[0].CheckTab();
        gameObject.SetActive(true);
    }

    public virtual void ClickTab(GameObject obj)
    {
        int btnIndex = int.Parse(obj.name);

        if (btnIndex == currTab) return;

        tabArray[currTab].CheckTab();
        currTab = btnIndex;
        tabArray[currTab].CheckTab();
    }
}
