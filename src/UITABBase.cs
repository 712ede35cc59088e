/*
 * Switches a tab between its normal and checked looks and shows or hides LinkObj with it. CheckTab
 * and Toggle flip the current state, and Active and NonActive set it outright. The Alpha variants
 * hide the checked image through its alpha instead of deactivating it.
 */
using UnityEngine;

public class UITabBase : MonoBehaviour
{
    public UISprite normalImage;
    public UISprite CheckImage;
    public GameObject LinkObj;

    /// <summary>
    /// Flips based on whether normalImage is active, so normalImage must not be null here, unlike
    /// in Active and NonActive.
    /// </summary>
    public virtual void CheckTab()
    {
        if (normalImage.gameObject.activeSelf)
        {
            normalImage.gameObject.SetActive(false);
            CheckImage.gameObject.SetActive(true);
            if (LinkObj)
            {
                LinkObj.SetActive(true);
            }
        }
        else
        {
            normalImage.gameObject.SetActive(true);
            CheckImage.gameObject.SetActive(false);
            if (LinkObj)
            {
                LinkObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks only at CheckImage and leaves normalImage untouched.
    /// </summary>
    public virtual void Toggle()
    {
        if (CheckImage.gameObject.activeSelf)
        {
            CheckImage.gameObject.SetActive(false);
            if (LinkObj)
            {
                LinkObj.SetActive(false);
            }
        }
        else
        {
            CheckImage.gameObject.SetActive(true);
            if (LinkObj)
            {
                LinkObj.SetActive(true);
            }
        }


    }

    public void Active()
    {
        CheckImage.gameObject.SetActive(true);
        if (normalImage != null)
        {
            normalImage.gameObject.SetActive(false);
        }
        if (LinkObj)
        {
            LinkObj.SetActive(true);
        }
    }

    public virtual void NonActive()
    {
        CheckImage.gameObject.SetActive(false);
        if (normalImage != null)
        {
            normalImage.gameObject.SetActive(true);
        }
        if (LinkObj)
        {
            LinkObj.SetActive(false);
        }
    }


    /// <summary>
    /// Tests the alpha rather than the active state, so a checked image that is active but
    /// transparent counts as unchecked.
    /// </summary>
    public virtual void AlphaToggle()
    {
        if (CheckImage.color.a <= 0.0f)
        {
            CheckImage.color = new Color(255, 255, 255, 255);
            if (LinkObj)
            {
                LinkObj.SetActive(true);
            }
        }
        else
        {
            CheckImage.color = new Color(255, 255, 255, 0);
            if (LinkObj)
            {
                LinkObj.SetActive(false);
            }
        }
    }


    /// <summary>
    /// CheckImage is activated first, so afterwards its visibility and LinkObj depend only on check
    /// through the alpha.
    /// </summary>
    public virtual void AlphaActive(bool check)
    {
        if(CheckImage.gameObject.activeSelf == false)
        {
            CheckImage.gameObject.SetActive(true);
        }

        if (check)
        {
            CheckImage.color = new Color(255, 255, 255, 255);
            if (LinkObj)
            {
                LinkObj.SetActive(true);
            }
        }
        else
        {
            CheckImage.color = new Color(255, 255, 255, 0);
            if (LinkObj)
            {
                LinkObj.SetActive(false);
            }
        }
    }
}
