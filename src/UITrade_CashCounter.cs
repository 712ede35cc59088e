/*
 * Popup for choosing how many red diamonds to offer in a trade, capped at the player's current
 * amount. Typing, the slider and the step buttons all feed OnchanageValue or the input box, which
 * keeps resultCount, the label and the slider ratio in step. Open must run first to set the cap.
 * The OK button sends resultCount only once it reaches the trade's minimum.
 */
using UnityEngine;
using VelveVio;

public class UITrade_CashCounter : MonoBehaviour
{
    public UILabel maxLabel;
    public UIInput inputBox;
    public UILabel inputLabel;
    public UISlider uiSlider;

    /// <summary>
    /// Upper bound for every count, read from the player's money when the popup opens.
    /// </summary>
    private int maxCount;
    private int resultCount;

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    void OnDisable()
    {
        
    }

    void Update()
    {
        // Backspace drops the last digit. Deleting the only digit leaves "0" instead of an empty
        // field.
        if (Input.GetKeyDown(KeyCode.Backspace) && gameObject.activeSelf)
        {
            string str = inputLabel.text;
            if (str.Length == 1)
            {
                str = "0";
            }
            else
            {
                str = str.Remove(str.Length - 1);
            }
            inputBox.value = str;
            OnchanageValue(str);
        }
    }

    public void OnchanageValue(string text)
    {
        int count = 0;
        if (!string.IsNullOrEmpty(text))
        {
            // Text that does not parse is taken as the maximum.
            if (!int.TryParse(text, out count))
            {
                count = maxCount;
            }
        }
        else
        {
            count = 0;
        }

        if (count >= maxCount)
        {
            count = maxCount;
        }

        inputBox.value = count.ToString();
        inputLabel.text = count.ToString();

        resultCount = count;
        // The slider shows the share of the maximum; for example, 25 of 100 gives 0.25.
        uiSlider.value = (float)resultCount / (float)maxCount;
    }

    public void ChangeSliderValue(float value)
    {
        // The slider position is scaled and rounded; for example, 0.26 with a maximum of 10 gives
        // 2.6 and then 3.
        float tempFloat = (float)value * maxCount;
        int tempInt = Mathf.RoundToInt(tempFloat);

        if (tempInt >= maxCount)
        {
            tempInt = maxCount;
        }

        resultCount = tempInt;
        OnchanageValue(resultCount.ToString());
    }

    public void Open()
    {
        gameObject.SetActive(true);
        maxCount = (int)ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_RED);

        maxLabel.text = "최대수량: " + maxCount;
        inputBox.value = "0";
        inputLabel.text = "0";
        resultCount = 0;
        uiSlider.value = 0;
    }

    public void ClickPopupCountOkBtn()
    {
        // An offer under the trade's minimum shows a warning and keeps the popup open.
        if (resultCount < UITrade.instance.minTax)
        {
            CommonUtil.OpenWarningMsg(20030, UITrade.instance.minTax.ToString(), false);
            return;
        }

        MiroZa.Network_Send.Instance.C2G_Trade_Register_Diamond(resultCount);
        gameObject.SetActive(false);
    }

    public void ClickCancel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Button names 0 to 5 select +1, +10, maximum, -1, -10 and zero. Input box text that does not
    /// parse starts from the maximum.
    /// </summary>
    public void ClickCountBtn(string name)
    {
        int count = 0;
        if (!int.TryParse(inputBox.value, out count))
        {
            count = maxCount;
        }

        int prevCount = count;

        switch (int.Parse(name))
        {
            case 0:
                count = count + 1;
                if (count > maxCount)
                {
                    count = maxCount;
                }
                break;
            case 1:
                count = count + 10;

                if (count > maxCount)
                {
                    count = maxCount;
                }
                break;
            case 2:
                count = maxCount;
                break;
            case 3:
                count = count - 1;
                if (count > maxCount)
                {
                    count = maxCount;
                }
                if (count < 0)
                {
                    count = 0;
                }
                break;
            case 4:
                count = count - 10;

                if (count > maxCount)
                {
                    count = maxCount;
                }
                if (count < 0)
                {
                    count = 0;
                }
                break;
            case 5:
                count = 0;
                break;
        }

        // Only the input box value is written, and nothing is written when the count did not
        // change.
        if (prevCount == count)
            return;

        inputBox.value = count.ToString();
    }
}
