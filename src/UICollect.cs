/*
 * Opens and closes the collect menu by passing the COLLECT type to the shared UIGameMenu instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollect : MonoBehaviour
{
    public void OnOpen()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.COLLECT);
    }

    public void OnClose()
    {
        UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.COLLECT);
    }
}
