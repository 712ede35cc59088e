/*
 * Opens a notice popup under the game menu root and puts the text in its label, which is cached in
 * a static field and looked up only while that field is null.
 */
using UnityEngine;

public class UIMessageBox_Notice : MonoBehaviour
{
    private static GameObject goUIPopWnd;
    private static UILabel label_Text;

    public static void Open(string strText = "", GameObject goRoot = null)
    {
        if (UICamera.list.size > 0)
            goUIPopWnd = NGUITools.AddChild(UIGameMenu.instance.goMenuRoot.gameObject, MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Notice") as GameObject);
        else
            return;

        if (label_Text == null)
            label_Text = goUIPopWnd.transform.Find("Popup").Find("Label_Text").GetComponent<UILabel>();

        label_Text.text = strText;
    }
}
