using UnityEngine;

/// <summary>
/// Create page: the player picks a class, whose model is shown. The costume page reads the choice
/// from selectCharType when it opens.
/// </summary>
public class UI_CharCreate : UI_CharPage
{
    /// <summary>
    /// One model per class, in class order.
    /// </summary>
    public GameObject[] arrChar;

    public int selectCharType = 0;

    void Awake()
    {
        page_type = E_PAGE_TYPE.E_CREATE;
    }

    void OnEnable()
    {
        charPos.gameObject.SetActive(true);
        ShowChar();
    }

    void OnDisable()
    {
        // The model root may already be gone when the scene unloads.
        if (charPos != null)
        {
            charPos.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each class button passes its class index (0 to 3).
    /// </summary>
    public void ClickCharType(int charType)
    {
        selectCharType = charType;
        ShowChar();
    }

    void ShowChar()
    {
        for (int i = 0; i < arrChar.Length; i++)
        {
            arrChar[i].transform.localRotation = Quaternion.identity;
            if (i == selectCharType)
            {
                arrChar[i].SetActive(true);
                cameraLook = arrChar[i].transform;
            }
            else
            {
                arrChar[i].SetActive(false);
            }
        }
    }
}
