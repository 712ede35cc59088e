/*
 * A tab that, besides the UITabBase check, flips the active state of each of its buttons and can
 * enable or disable them all with matching sprites.
 */
using UnityEngine;

public class UIFriendTab : UITabBase
{
    public GameObject[] ButtonObj;

    public override void CheckTab()
    {
        base.CheckTab();
        for (int i = 0; i < ButtonObj.Length; ++i)
        {
            if (ButtonObj[i].activeSelf)
            {
                ButtonObj[i].SetActive(false);
            }
            else
            {
                ButtonObj[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets enabled on every button's UIButton and picks the active or non-active sprite name from
    /// UIFriendManager.instance, which must already exist.
    /// </summary>
    public void BtnOnOff(bool isCheck)
    {
        for (int i = 0; i < ButtonObj.Length; ++i)
        {
            UIButton btn;

            btn = ButtonObj[i].GetComponent<UIButton>();
            btn.enabled = isCheck;
            if (isCheck)
            {
                btn.GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.ActiveBtnSprName;
            }
            else
            {
                btn.GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.NonActiveBtnSprName;
            }
        }
    }
}
