/*
 * Battle menu panel that shows the player's PVP count each time it is enabled and opens the solo
 * battle menu.
 */
using UnityEngine;

public class UIBattle : MonoBehaviour
{
    static UIBattle _instance = null;
    public static UIBattle instance { get { return _instance; } }

    void Awake()
    {
        // The most recently awakened instance becomes the static one.
        _instance = this;
    }

    public UILabel pvpCount;
    void OnEnable()
    {
        pvpCount.text = ObjectManager.instance.playerObject.status.ToStringPVPCount();
    }

    public void OpenSolo()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BATTLE_SOLO);
    }
}
