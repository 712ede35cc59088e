/*
 * Opens a cost confirmation popup with text, a price and a currency icon, and on Yes calls a named
 * method on a chosen receiver. Open fills static cached widgets, then stores the receiver and
 * method name on the new box's own component, and AnswerYes reads them to call SendMessage. Both
 * answers close the box, and disabling it also destroys it.
 */
using UnityEngine;

public class UIMessageBox_Money : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    // The receiver and the function name belong to each box, so a second box does not take over
    // the first one's answer.
    private GameObject _Receiver;

    private string strFunctionName = string.Empty;
    private static UILabel label_Title;
    private static UILabel label_Text;
    private static UILabel label_Cost;
    private static UISprite spr_icon_money;

    public static void Open(int money_type = 0, string strText = "", string strCost = "", string FunctionName = "", GameObject goReceiver = null)
    {
        // Without any UI camera nothing opens and no receiver is stored.
        if (UICamera.list.size > 0)
            goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Money") as GameObject);
        else
            return;

        // The cached labels and icon are static; they are looked up again whenever they do not
        // belong to the window that was just opened.
        if (label_Text == null || !label_Text.transform.IsChildOf(goUIPopWnd.transform))
            label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();

        if (label_Cost == null || !label_Cost.transform.IsChildOf(goUIPopWnd.transform))
            label_Cost = goUIPopWnd.transform.Find("Popup").Find("Label_Cost").GetComponent<UILabel>();

        if(spr_icon_money == null || !spr_icon_money.transform.IsChildOf(goUIPopWnd.transform))
            spr_icon_money=goUIPopWnd.transform.Find("Popup").Find("spr_icon_money").GetComponent<UISprite>();

        label_Text.text = strText;
        label_Cost.text = strCost;
        _SetMoneyType(money_type);

        // The search includes inactive children; when no receiver is given, the popup itself
        // receives the message.
        UIMessageBox_Money box = goUIPopWnd.GetComponentInChildren<UIMessageBox_Money>(true);
        box._Receiver = goReceiver;
        if(box._Receiver==null)
            box._Receiver = goUIPopWnd;

        box.strFunctionName = FunctionName;
    }
    
    /// <summary>
    /// Reads the static icon, so it only works after Open has cached it; 0 selects red diamond, 1
    /// blue diamond, 2 gold, and any other value a resource icon.
    /// </summary>
    public static void _SetMoneyType(int money_type)
    {
        switch (money_type)
        {
            case 0:
                spr_icon_money.spriteName = "Etc_RedDiamond";
                break;
            case 1:
                spr_icon_money.spriteName = "Etc_BlueDiamond";
                break;
            case 2:
                spr_icon_money.spriteName = "Etc_Gold";
                break;
            default:
                spr_icon_money.spriteName = "icon_resource_03";
                break;
        }
    }

    public void AnswerNo()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        ClickClose();
    }

    public void AnswerYes()
    {
        UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
        // DontRequireReceiver makes a name with no matching method a silent no-op instead of an
        // error.
        _Receiver.SendMessage(strFunctionName, SendMessageOptions.DontRequireReceiver);
        ClickClose();
    }

    public void ClickClose()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sends the message at once without opening a box; a null receiver falls back to the last
    /// opened popup window.
    /// </summary>
    public static void MessageSend(GameObject goReciever,string functionName)
    {
        if (goReciever == null)
            goReciever = goUIPopWnd;
        goReciever.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        Debug.LogError("FUNC === " + functionName);
    }

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
    }

    void OnDisable()
    {
        ClickClose();
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Orange(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
    }
}
