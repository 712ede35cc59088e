/*
 * Displays a forced warning whose text is chosen by assigning forced_type. The setter looks up a
 * fixed key in the system string table from TableManager and writes that string to the label, or
 * destroys the object if the key is missing. The label is only filled by that assignment, so
 * callers must set the type after the label reference exists. Pressing OK deactivates the object,
 * and on Android any disabling of it, including through destruction, quits the application.
 */
using UnityEngine;
using LantaRex;

public class UIForcedWarnning : MonoBehaviour
{
    /// <summary>
    /// Each member selects one system string key in the forced_type setter.
    /// </summary>
    public enum FORCED_TYPE
    {
        CC_OVERPOPULATION,
        CC_KICK,
        ANS_ERR_BLOCKEDUSER_AUTH,
        CHARSELECTDISCONNECT
    }

    /// <summary>
    /// Until forced_type is assigned, this keeps its default, the first member, so OnDisable reads
    /// that value if the setter was never called.
    /// </summary>
    private UIForcedWarnning.FORCED_TYPE _forced_type;
    public UILabel label;

    public UIForcedWarnning.FORCED_TYPE forced_type
    {
        get
        {
            return this._forced_type;
        }

        set
        {
            this._forced_type = value;
            // Each case fetches the string table again and tries its own key: 20061, 30001, 30000
            // and 30004, in member order. A value outside the four members leaves the label
            // untouched.
            switch (this._forced_type)
            {
                case UIForcedWarnning.FORCED_TYPE.CC_OVERPOPULATION:
                    {
                        LantaRex.XML_SystemString_Table xML_SystemString_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString xML_SystemString;
                        if (xML_SystemString_Table.mapStr.TryGetValue(20061, out xML_SystemString))
                        {
                            this.label.text = xML_SystemString.path;
                        }
                        else
                        {
                            // Destroy is deferred to the end of the frame, so the setter still
                            // returns normally. The object is removed rather than keeping the
                            // label's previous text.
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    break;
                case UIForcedWarnning.FORCED_TYPE.CC_KICK:
                    {
                        LantaRex.XML_SystemString_Table xML_SystemString_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString xML_SystemString;
                        if (xML_SystemString_Table.mapStr.TryGetValue(30001, out xML_SystemString))
                        {
                            this.label.text = xML_SystemString.path;
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    break;
                case UIForcedWarnning.FORCED_TYPE.ANS_ERR_BLOCKEDUSER_AUTH:
                    {
                        LantaRex.XML_SystemString_Table xML_SystemString_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString xML_SystemString;
                        if (xML_SystemString_Table.mapStr.TryGetValue(30000, out xML_SystemString))
                        {
                            this.label.text = xML_SystemString.path;
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    break;
                case UIForcedWarnning.FORCED_TYPE.CHARSELECTDISCONNECT:
                    {
                        LantaRex.XML_SystemString_Table xML_SystemString_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString xML_SystemString;
                        if (xML_SystemString_Table.mapStr.TryGetValue(30004, out xML_SystemString))
                        {
                            this.label.text = xML_SystemString.path;
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(base.gameObject);
                        }
                    }
                    break;
            }
        }
    }

    private void OnDisable()
    {
        // Both branches behave the same, so every type, including the default, quits the app on
        // Android when the object is disabled. On other platforms nothing happens here.
        switch (this._forced_type)
        {
            case FORCED_TYPE.CC_OVERPOPULATION:
            case FORCED_TYPE.CC_KICK:
            case FORCED_TYPE.ANS_ERR_BLOCKEDUSER_AUTH:
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Application.Quit();
                    }
                    break;
                }
            default:
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Application.Quit();
                    }
                    break;
                }
        }
    }

    public void ClickOk()
    {
        // Deactivating triggers OnDisable, which is where the Android quit happens.
        base.gameObject.SetActive(false);
    }
}
