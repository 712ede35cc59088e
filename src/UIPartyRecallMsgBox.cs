/*
 * Popup shown to a party member when the leader recalls them. Setting LeaderName fills the message
 * from system string 5105 with the name in place of "{0}". The answer is sent once: a button click
 * sends its choice, and closing or disabling the box unanswered sends "0".
 */
using UnityEngine;

using LantaRex;

public class UIPartyRecallMsgBox : MonoBehaviour
{
    static private UIPartyRecallMsgBox _instance;
    static public UIPartyRecallMsgBox instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Set before the box is destroyed, so OnDisable, which runs during destruction, does not send
    /// a second answer.
    /// </summary>
    private bool _answered = false;

    private string _LeaderName;
    public string LeaderName
    {
        get
        {
            return _LeaderName;
        }
        set
        {
            _LeaderName = value;

            XML_SystemString_Table SystemStringTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
            XML_SystemString nameTemp = SystemStringTable.str.Find(s => s.index == 5105);
            if (nameTemp != null)
            {
                msgLabel.text = nameTemp.path.Replace("{0}", LeaderName);
            }
            else
            {
                msgLabel.text = string.Empty;
            }
        }
    }
    public UILabel msgLabel;
	
	void Awake()
	{
		_instance = this;
	}

    void OnEnable()
    {
        // Registers the popup with UIGameMenu's popup list each time it is shown.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }
	public void OnClickBtn(string name)
	{
        _answered = true;
        // With one party member or none left, warning 5106 is shown and no answer is sent.
        if (ObjectManager.instance.playerData.List_PartyMembers.Count <= 1)
        {
            CommonUtil.OpenWarningMsg(5106);
            Destroy(this.gameObject);
            return;
        }
		// The button passes its choice as a string. byte.Parse accepts "0" to "255" and throws on
		// anything else.
		byte choice = byte.Parse(name);
		MiroZa.Network_Send.Instance.C2G_Party_RecallMemberAnswear(ObjectManager.instance.playerData.PARTY_LEADER_ID, choice);
        Destroy(this.gameObject);
	}

    void OnDisable()
    {
        if (!_answered)
        {
            OnClickBtn("0");
        }
    }

    public void Close()
    {
        // Destroying without an answer still sends "0" through OnDisable.
        Destroy(this.gameObject);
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
