/*
 * Opens and closes the ACTIVITY menu through UIGameMenu, from UI button events.
 */
using UnityEngine;

public class UIActivity : MonoBehaviour {
    public void OnOpen()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.ACTIVITY);
    }

    public void OnClose()
    {
        UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.ACTIVITY);
    }
}
