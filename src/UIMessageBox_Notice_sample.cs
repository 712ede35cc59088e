/*
 * Shows a notice text on existing widgets for three seconds, then sets them fully transparent. The
 * instance is the last one awakened. Start hides every child widget and finds the label, and
 * setting noticeText restarts the timer and shows the widgets.
 */
using UnityEngine;


public class UIMessageBox_Notice_sample : MonoBehaviour
{
    private UIWidget[] widgets;
    private UILabel noticeLabel;

    static UIMessageBox_Notice_sample _instance = null;
    public static UIMessageBox_Notice_sample instance
    {
        get { return _instance; }
        set {_instance = value; }
    }
    void Awake()
    {
        _instance = this;
    }
    
    void Start ()
    {
        widgets = GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].alpha = 0;
            }
        }
        noticeLabel = GetComponentInChildren<UILabel>();
    }
    
    private string _noticeText ;
    /// <summary>
    /// Starts at 3, so Update does nothing until a text is set.
    /// </summary>
    private float _noticeTime = 3;
    public string noticeText
    {
        get { return _noticeText; }
        set
        {
            _noticeTime = 0;
            _noticeText = value;
            // An empty text still restarts the timer but leaves the widgets as they are.
            if (_noticeText != string.Empty)
            {
                if (noticeLabel != null)
                {
                    noticeLabel.text = _noticeText;
                }
                if (widgets != null)
                {
                    for (int i = 0; i < widgets.Length; i++)
                    {
                        widgets[i].alpha = 1;
                    }
                }
            }
        }
    }

    void Update()
    {      
        // Counts up to 3 seconds; the frame that crosses 3 hides all widgets once.
        if (_noticeTime < 3)
        {
            _noticeTime += Time.deltaTime;
            if (_noticeTime >= 3 && widgets != null)
            {
                for (int i = 0; i < widgets.Length; i++)
                {
                    widgets[i].alpha = 0;
                }

            }
        }
    }
}
