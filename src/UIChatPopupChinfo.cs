/*
 * Keeps a static reference to the most recently awakened instance. It shows a given user name in
 * its label and sends the back button to UIGameMenu's previous menu.
 */
using UnityEngine;
using MiroZa;

public class UIChatPopupChinfo : MonoBehaviour {

    static private UIChatPopupChinfo _instance = null;

    public UILabel nameLabel;

    static public UIChatPopupChinfo instance
    {
        set
        {
            _instance = value;
        }
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void SetingInfo(string username)
    {
        nameLabel.text = username;
    }

    public void ClickBackButton()
    {
        UIGameMenu.instance.Goto_BackMenu();
    }
}
