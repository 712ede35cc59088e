/*
 * Opens a one-label popup under the game menu root, and its OK answer sends a yes reply to a party
 * invite. While a box is enabled, character-page input is off. Closing by button or by disabling
 * restores that input and destroys the box, so a hidden box never lingers. The window and its
 * label are static, so they refer to the most recently opened box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    private static UILabel label_Title;
    private static UILabel label_Text;

    private const int DEF_LIVE_TIME = 5;

    /// <summary>
    /// Does nothing when no UI camera exists; otherwise the new window joins the menu's popup list
    /// before its text is set.
    /// </summary>
    public static void Open(string strText = "", GameObject goRoot = null)
    {
        if (UICamera.list.size > 0)
            goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox") as GameObject);
        else
            return;
        UIGameMenu.instance.uiPopupObjList.Add(goUIPopWnd);

        // label_Text is static and cached; it is looked up again whenever it does not belong
        // to the window that was just opened.
        if (label_Text == null || !label_Text.transform.IsChildOf(goUIPopWnd.transform))
            label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();

        label_Text.text = strText;
    }

    /// <summary>
    /// Replies to the party invite with answer 1 and the player's own name, then closes the box.
    /// </summary>
    public void AnswerOk()
    {
        byte answer = 1;
        string strName = ObjectManager.instance.playerData.szName;
        MiroZa.Network_Send.Instance.C2G_Party_InviteAnswer(strName, answer);
        UI_CharPage.activeInput = true;
        ClickClose();
    }

    public void ClickClose()
    {
        UI_CharPage.activeInput = true;
        Destroy(this.gameObject);
    }

    private static IEnumerator C_GoToDead()
    {
        yield return new WaitForSeconds(DEF_LIVE_TIME);
        UI_CharPage.activeInput = true;
        Destroy(goUIPopWnd);
    }

    void OnEnable()
    {
        UI_CharPage.activeInput = false;
    }

    void OnDisable()
    {
        UI_CharPage.activeInput = true;
        ClickClose();
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }
}
