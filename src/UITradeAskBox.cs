/*
 * Popup that shows an incoming trade request and reports the player's answer when it closes.
 * SetAskUserData stores the request and fills in the message. The buttons only set Answer and
 * deactivate the box; OnDisable then sends the answer and destroys the box, so each request gets a
 * fresh one.
 */
using UnityEngine;
using LantaRex;

public class UITradeAskBox : MonoBehaviour
{
    static UITradeAskBox _instance = null;

    public UILabel textLabel;

    int key;
    int OID;
    int PID;
    string AskName;

    int Answer;

    public static UITradeAskBox instance
    {
        get { return _instance; }
    }
    
    void Awake()
    {
        // Awake runs during Instantiate, so TradeManager can use instance right after creating the
        // box.
        _instance = this;
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    void OnDisable()
    {
        // Any close without pressing OK, including cancel, counts as a refusal: a warning is shown
        // and 0 is sent.
        if (Answer == 0)
        {
            CommonUtil.OpenWarningMsg(20034, false);
        }
        MiroZa.Network_Send.Instance.C2G_Trade_Answer(AskName, key, Answer);
        Destroy(gameObject);
    }

    public void SetAskUserData(int key, int OID, int PID,string AskName)
    {
        this.key = key;
        this.OID = OID;
        this.PID = PID;
        this.AskName = AskName;

        Answer = 0;
        XML_SystemString_Table xnTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
        XML_SystemString xnString = xnTable.str.Find(s => s.index == 20018);

        if (xnString != null)
        {
            string messageString = xnString.path;
            // "#n" in the table text becomes a line break, and {0} is filled with the asker's
            // name.
            messageString = messageString.Replace("#n", "\n");
            textLabel.text = string.Format(messageString, AskName);
        }
    }
	
	public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnClickOk()
    {
        Answer = 1;
        gameObject.SetActive(false);
    }
}
