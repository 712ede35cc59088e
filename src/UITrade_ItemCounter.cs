/*
 * Popup for choosing how many of a stacked item to put into a trade. Open takes the item and uses
 * its stack size as the cap. Typing, the slider and the step buttons feed OnchanageValue or the
 * input box, which keeps resultCount, the slider and the count label in step. OK registers a copy
 * of the item carrying the chosen count, and both buttons clear itemData.
 */
using UnityEngine;
using VelveVio;
using UnityEngine.UI;

public class UITrade_ItemCounter : MonoBehaviour
{
    /// <summary>
    /// Item whose stack is being split. Open sets it, and both buttons clear it when closing the
    /// popup.
    /// </summary>
    public ItemData itemData;
    public UILabel maxLabel;
    public UIInput inputBox;
    public UILabel inputLabel;
    public UISlider uiSlider;
    public UILabel countLabel;
    

    private int maxCount;
    private int resultCount;

    /// <summary>
    /// TradeManager calls this when a stacked item is picked. The cap is the whole stack; for
    /// example, 12 items allow 0 to 12.
    /// </summary>
    public void Open(ItemData data)
    {
        gameObject.SetActive(true);
        itemData = data;
        maxCount = itemData.itemCount;
        maxLabel.text = "최대수량: " + maxCount;
        inputBox.value = "0";
        inputLabel.text = "0";
        uiSlider.value = 0;
        countLabel.text = "0";
    }

	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Backspace) && gameObject.activeSelf)
	    {
            string str = inputLabel.text;
            // Removes the last typed digit. An emptied field reaches OnchanageValue as an empty
            // string and becomes 0.
            str = str.Remove(str.Length - 1);
            inputBox.value = str;
            OnchanageValue(str);
	    }
	}

    public void OnchanageValue(string text)
    {
        int count = 0;
        if (!string.IsNullOrEmpty(text))
        {
            // Text that does not parse is treated as the full stack, and
            // larger numbers are capped to the maximum.
            if (!int.TryParse(text, out count))
            {
                count = maxCount;
            }
            else if (count > maxCount)
            {
                count = maxCount;
            }
        }
        else
        {
            count = 0;
        }

        inputBox.value = count.ToString();
        inputLabel.text = count.ToString();
        resultCount = count;
        // For example, 3 of a 12-item stack sets the slider to 0.25.
        uiSlider.value = (float)resultCount / (float)maxCount;
        countLabel.text = resultCount.ToString();
    }

    public void OnChanageSliderValue(float value)
    {
        float tempFloat = (float)value * maxCount;
        // The scaled value is truncated; for example, 0.45 with 10 items gives 4.5 and then 4.
        int tempInt = (int)tempFloat;
        if ((tempInt+1) - tempFloat <= Mathf.Epsilon)
        {
            tempInt++;
        }

        if (tempInt >= maxCount)
        {
            tempInt = maxCount;
        }

        resultCount = tempInt;
        OnchanageValue(resultCount.ToString());
        countLabel.text = resultCount.ToString();
    }

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    void OnDisable()
    {

    }

    public void ClickOkBtn()
    {
        if (resultCount <= 0)
        {
            CommonUtil.OpenWarningMsg(20037, false);
            return;
        }
        // A copy carries the chosen count, so the held itemData keeps its own count.
        ItemData tempItemData = new ItemData();
        tempItemData.CopyData(itemData);
        tempItemData.itemCount = resultCount;
        // The original item's UID is marked in the trade window, just as TradeManager does for a
        // single item.
        UITrade.instance.SetCheckItem(itemData.itemUID);
        MiroZa.Network_Send.Instance.C2G_Trade_Register_Item(tempItemData);
        itemData = null;
        gameObject.SetActive(false);
    }

    public void ClickCancelBtn()
    {
        itemData = null;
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

        // Only the input box is written, and nothing is written when the count is unchanged.
        if (prevCount == count)
            return;

        inputBox.value = count.ToString();
        
    }
}
