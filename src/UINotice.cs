/*
 * Displays a short notice that disappears after three seconds. Setting noticeText writes the
 * label, shows every child widget at full alpha and restarts the timer. Update sets them all back
 * to alpha 0 once the timer reaches 3.
 */
using UnityEngine;

public class UINotice : MonoBehaviour
{
    private static UINotice _instance = null;
    public static UINotice instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    UIWidget[] widgets;
    UILabel noticeLabel;

    private string _noticeText;
    public string noticeText 
	{
		get
		{
			return _noticeText;
		}
		set
		{
			// The timer resets even for an empty string, which shows nothing new but leaves a
			// visible notice up for another three seconds.
			_noticeTime = 0;
			_noticeText = value;

			if (_noticeText != string.Empty)
			{
				if (noticeLabel != null)
					noticeLabel.text = _noticeText;

				if (widgets != null)
				{
					for (int i = 0; i < widgets.Length; ++i)
					{
						widgets[i].alpha = 1;
					}
				}
			}

		}
	}

    void Awake()
    {
        _instance = this;

    }

    void Start()
    {
        // Widgets and label are found here, so a notice set before Start only resets the timer.
        widgets = GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            for (int i = 0; i < widgets.Length; ++i)
            {
                widgets[i].alpha = 0;
            }
        }

        noticeLabel = GetComponentInChildren<UILabel>();        
    }


    /// <summary>
    /// Starts at the limit, so Update does nothing until the first notice arrives.
    /// </summary>
    float _noticeTime = 3;
    void Update()
    {
        if (_noticeTime < 3)
        {
            _noticeTime += Time.deltaTime;
            if (_noticeTime >= 3)
            {
                if (widgets != null)
                {
                    for (int i = 0; i < widgets.Length; ++i)
                    {
                        widgets[i].alpha = 0;
                    }
                }
            }
        }
    }


}
