using UnityEngine;

/// <summary>
/// Box shown when the game server stops answering pings. Reconnect runs StarGateManager's
/// reconnect, which closes the box when the player is back in the game; the other choice goes back
/// to server select.
/// </summary>
public class UIReconnectBox : MonoBehaviour
{
    static UIReconnectBox _instance = null;
    public static UIReconnectBox instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The buttons are hidden while a reconnect runs, so it is asked for once.
    /// </summary>
    public GameObject btnRoot;
    public GameObject waitObj;

    void Awake()
    {
        _instance = this;
        waitObj.SetActive(false);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void ClickReconnect()
    {
        btnRoot.SetActive(false);
        waitObj.SetActive(true);
        StarGateManager.instance.StartReconnect();
    }

    public void ClickServerSelect()
    {
        StarGateManager.instance.StartReServerSelet();
        Close();
    }

    public void Close()
    {
        _instance = null;
        Destroy(gameObject);
    }
}
