/*
 * Shows an event-package popup unless the player chose to skip it. A stored 1 under the OpenEvent
 * key makes Awake trigger the open reward and destroy the popup. The check toggle writes that
 * flag. Close also triggers the reward, while the shop button opens the store instead.
 */
using UnityEngine;

public class UIOpenEventPackage : MonoBehaviour
{
    public GameObject checkObj;
    string openEventSave = "OpenEvent";

    void Awake()
    {
        // GetInt returns 0 for a missing key, so the popup shows on the first run.
        if(PlayerPrefs.GetInt(openEventSave) == 1)
        {
            if (UIGameMenu.instance != null)
                UIGameMenu.instance.InvokeOpenReward();

            Destroy(gameObject);
        }
    }

    public void OnClickOpenShop()
    {
        if (UIGame.instance != null)
            UIGame.instance.ClickOpenStore();

        Destroy(gameObject);
    }

    public void OnClickOneDayShow()
    {
        if (!checkObj.activeSelf)
        {
            checkObj.SetActive(true);
            PlayerPrefs.SetInt(openEventSave, 1);
        }
        else
        {
            checkObj.SetActive(false);
            PlayerPrefs.SetInt(openEventSave, 0);
        }
    }

    public void OnClickClose()
    {
        if (UIGameMenu.instance != null)
            UIGameMenu.instance.InvokeOpenReward();

        Destroy(gameObject);
    }
}
