/*
 * Base cooldown slot that draws a fill overlay and a text label over an icon and caches the icon
 * and overlay atlases in Awake through the overridable Init. Subclasses override OnClickBtn and
 * Init.
 */
using UnityEngine;

public class UICoolTimeSlot : MonoBehaviour
{
    public UISprite iconSpr;
    public UISprite iconGageSpr;
    public UISprite coolTimeSpr;
    public UILabel cooltimeLabel;

    protected UIAtlas _skillAtlas;
    protected UIAtlas _buttonAtlas;

    void Awake()
    {
        Init();
    }

    public void SetFillAmount(float val)
    {
        // Input is the fraction already elapsed, so 0.25 gives an overlay fill of 0.75, and 0 or
        // less clears the overlay.
        if (val <= 0)
        {
            if (iconGageSpr != null)
            {
                iconGageSpr.fillAmount = 0;
            }
            if (coolTimeSpr != null)
            {
                coolTimeSpr.fillAmount = 0;
            }
        }
        else
        {
            if (iconGageSpr != null)
            {
                iconGageSpr.fillAmount = 1 - val;
            }
            if (coolTimeSpr != null)
            {
                coolTimeSpr.fillAmount = 1 - val;
            }
        }
    }

    public void SetText(string val)
    {
        // A null or empty text hides the label rather than showing an empty one.
        if (string.IsNullOrEmpty(val))
        {
            if (cooltimeLabel != null)
            {
                cooltimeLabel.enabled = false;
            }
        }
        else if (cooltimeLabel != null)
        {
            cooltimeLabel.enabled = true;
            cooltimeLabel.text = val;
        }
    }

    public virtual void OnClickBtn()
    {
    }

    protected virtual void Init()
    {
        if (iconSpr != null)
        {
            _skillAtlas = iconSpr.atlas;
        }
        if (coolTimeSpr != null)
        {
            _buttonAtlas = coolTimeSpr.atlas;
        }
    }
}
