/*
 * Shows an emergency notice with two bracketed tags stripped from its text, adds itself to the
 * popup list on creation, and destroys itself once the OK button hides it.
 */
using UnityEngine;

public class UIEmegencyMessageBox : MonoBehaviour
{
    public UILabel MsgLabel;
    public GameObject OkBtn;

    private void Awake()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    public void SetMsg(string msg)
    {
        msg = msg.Replace("[긴급]", string.Empty);
        msg = msg.Replace("[임시점검]", string.Empty);
        MsgLabel.text = msg;
    }

    public void ClickOkBtn()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
