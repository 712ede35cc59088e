/*
 * Shows a toast with no buttons that hides itself after a set time. Only one exists at a time, and
 * texts opened meanwhile wait in a static queue. When the shown toast is disabled, it destroys
 * itself, clears the static window and opens the next queued text. Character-page input is off
 * while a toast is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMessageBox_NonBtn : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    public UILabel label_Text;

    static List<string> StanbyMsgList = new List<string>();

    float _maxTime;
    float currTime;
    bool isClose;
    public float maxTime
    {
        get { return _maxTime; }
        // Setting a duration restarts the timer and blocks early closing again.
        set { _maxTime = value; isClose = false; currTime = 0f; }
    }

    public static void Open(string strText = "", float time = 1.5f, bool isWariningSound = false, GameObject goRoot = null)
    {
        if (UICamera.list.size > 0)
        {
            if (goUIPopWnd == null)
                goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_NonBtn") as GameObject);
            else
            {
                // Queued texts keep only the string; they reopen later with the default 1.5
                // seconds and no warning sound.
                StanbyMsgList.Add(strText);
                return;
            }
        }
        else
            return;


        goUIPopWnd.GetComponent<UIMessageBox_NonBtn>().maxTime = time;
        goUIPopWnd.GetComponent<UIMessageBox_NonBtn>().setText(strText);

        if (isWariningSound)
            UIGameMenu.instance.PlayUISound("UI_Warring");
    }

    private void Update()
    {
        currTime += Time.deltaTime;

        // Off and Close only hide the toast once it has been shown for at least one second.
        if(isClose == false && currTime >= 1f)
        {
            isClose = true;
        }
        
        if(currTime >= maxTime)
        {
            gameObject.SetActive(false);
        }

    }

    void OnEnable()
    {
        UI_CharPage.activeInput = false;
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    private void OnDisable()
    {
        UI_CharPage.activeInput = true;
        goUIPopWnd = null;
        Destroy(this.gameObject);

        if (StanbyMsgList.Count > 0)
        {
            Open(StanbyMsgList[0]);
            StanbyMsgList.RemoveAt(0);
        }
    }

    public void setText(string str)
    {
        label_Text.text = string.Format(str);
    }

    public void Off()
    {

        if (isClose)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        if (isClose)
        {
            this.gameObject.SetActive(false);
        }
    }
}
