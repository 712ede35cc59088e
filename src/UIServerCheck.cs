/*
 * Maintenance or version-update notice. Awake publishes the instance. Setting currType rewrites
 * the title, plus the description for VERSION. ClickOkBtn quits the app for SERVER, or opens the
 * store page and then quits for VERSION.
 */
using UnityEngine;

public class UIServerCheck : MonoBehaviour 
{
    public enum CHECK_TYPE
    {
        VERSION,
        SERVER,
    }

    // UI 텍스트.
    public UILabel title;
    public UILabel desc;

    // 유아이 타입.
    CHECK_TYPE _currType;

    static private UIServerCheck _instance = null;
    static public UIServerCheck instance
    {
        get
        {
            return _instance;
        }
    }


    void Awake()
    {
        _instance = this;
    }

    // 프로퍼티.

    public CHECK_TYPE currType
    {
        get
        {
            return _currType;
        }

        set
        {
            // 현재 타입 세팅.
            _currType = value;

            switch (_currType)
            {
                // The SERVER case leaves desc unchanged, so it keeps the text it already had.
                case CHECK_TYPE.SERVER:
                    title.text = "서버점검";
                    break;

                case CHECK_TYPE.VERSION:
                    title.text = "최신 버젼으로 업데이트";
                    desc.text = "해당버젼을 받기위해 스토어로 이동합니다.";
                    break;
            }
        }
    }

    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        // The touch effect is skipped when no menu instance exists.
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
        }
    }

    public void ClickOkBtn()
    {
        switch (_currType)
        {
            case CHECK_TYPE.SERVER:
                Application.Quit();
                break;

            case CHECK_TYPE.VERSION:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
                Application.Quit();
                break;
        }
    }
}
