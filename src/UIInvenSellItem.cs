/*
 * A popup for selling one inventory item. Open stores the item and calls _Init: for GENERAL items
 * it shows the quantity controls preset to the whole stack, and for other items it fixes the count
 * at 1. The slider, the text input and the step buttons each rewrite m_nCount within 0..itemCount
 * and refresh the shown price as count times the unit sellPrice. ClickSellOK sends that count to
 * the server.
 */
using UnityEngine;

public class UIInvenSellItem : MonoBehaviour
{
	public GameObject goBundleSellUI;

	public UILabel label_count;

	public UILabel label_maxCount;

	public UILabel labe_sellprice;

	public UISlider _uiSlider;

	public UIInput input_count;

	/// <summary>
	/// Quantity that ClickSellOK sends. _Init sets it from the item, and the handlers below keep it
	/// between 0 and the stack size.
	/// </summary>
	private int m_nCount = 1;

	private int m_nSellPrice;

	private int m_nMaxCount;

	private ItemData _selectItemData;

	public TweenScale popupTweenScale;

	private void _Init()
	{
		// Only GENERAL items get the quantity controls. For example, a stack of 12 at 5 each
		// starts at count 12, price 60 and a full slider.
		if (_selectItemData.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
		{
			goBundleSellUI.SetActive(true);
			m_nMaxCount = _selectItemData.itemCount;
			m_nCount = _selectItemData.itemCount;
			labe_sellprice.text = (_selectItemData.itemCount * _selectItemData.sellPrice).ToString();
			label_maxCount.text = _selectItemData.itemCount.ToString();
			label_count.text = _selectItemData.itemCount.ToString();
			input_count.value = _selectItemData.itemCount.ToString();
			_uiSlider.value = 1f;
		}
		else
		{
			goBundleSellUI.SetActive(false);
			labe_sellprice.text = _selectItemData.sellPrice.ToString();
			m_nCount = 1;
		}
	}

	/// <summary>
	/// Maps the slider position 0..1 to a count and clamps it to the stack. For example, 0.4 with
	/// 10 in the stack rounds to 4 and shows a price of 4 × sellPrice.
	/// </summary>
	public void ChangeBuyValue(float value)
	{
		m_nMaxCount = _selectItemData.itemCount;
		m_nCount = Mathf.RoundToInt(value * (float)m_nMaxCount);
		int sellPrice = _selectItemData.sellPrice;
		if (m_nCount >= m_nMaxCount)
		{
			m_nCount = m_nMaxCount;
		}
		label_count.text = m_nCount.ToString();
		label_maxCount.text = m_nMaxCount.ToString();
		labe_sellprice.text = (m_nCount * sellPrice).ToString();
		input_count.value = m_nCount.ToString();
	}

	public void ClickSellOK()
	{
		// The packet reads _selectItemData, so it must be sent before the next line clears the
		// field.
		MiroZa.Network_Send.Instance.C2G_ITEM_SELL_Packet(1, _selectItemData.itemUID, _selectItemData.inventory, _selectItemData.slotNum, m_nCount);
		_selectItemData = null;
		UIGameMenu.instance.GetUIInventory().CloseItemInfo();
		ClickClose();
	}

	public void OnChangeCount(string strCount)
	{
		int result = 0;
		// Text that is not a whole number counts as 0.
		if (!int.TryParse(strCount, out result))
		{
			strCount = "0";
		}
		m_nCount = int.Parse(strCount);
		m_nMaxCount = _selectItemData.itemCount;
		// This clamp uses the maximum of the current item, refreshed just above.
		if (m_nCount >= m_nMaxCount)
		{
			m_nCount = m_nMaxCount;
			input_count.value = m_nCount.ToString();
		}
		if (m_nCount < 0)
		{
			m_nCount = 0;
			input_count.value = m_nCount.ToString();
		}
		_uiSlider.value = (float)m_nCount / (float)m_nMaxCount;
		labe_sellprice.text = (m_nCount * _selectItemData.sellPrice).ToString();
	}

	public void ClickClose()
	{
		base.gameObject.SetActive(false);
	}

	public void Open(ItemData data)
	{
		base.gameObject.SetActive(true);
		popupTweenScale.enabled = true;
		popupTweenScale.ResetToBeginning();
		_selectItemData = data;
		_Init();
	}

	public void ClickCountBtn(string name)
	{
		int num = m_nCount;
		// The button's name is its code: 0 adds 1, 1 adds 10, 2 takes the whole stack, 3 subtracts
		// 1, 4 subtracts 10 and 5 clears to 0. A name that is not a number makes int.Parse throw.
		switch (int.Parse(name))
		{
		case 0:
			m_nCount++;
			if (m_nCount > m_nMaxCount)
			{
				m_nCount = m_nMaxCount;
			}
			break;
		case 1:
			m_nCount += 10;
			if (m_nCount > m_nMaxCount)
			{
				m_nCount = m_nMaxCount;
			}
			break;
		case 2:
			m_nCount = m_nMaxCount;
			break;
		case 3:
			m_nCount--;
			if (m_nCount > m_nMaxCount)
			{
				m_nCount = m_nMaxCount;
			}
			if (m_nCount < 0)
			{
				m_nCount = 0;
			}
			break;
		case 4:
			m_nCount -= 10;
			if (m_nCount > m_nMaxCount)
			{
				m_nCount = m_nMaxCount;
			}
			if (m_nCount < 0)
			{
				m_nCount = 0;
			}
			break;
		case 5:
			m_nCount = 0;
			break;
		}
		// Only a real change is passed to OnChangeCount, which re-clamps the count and syncs the
		// slider and price.
		if (num != m_nCount)
		{
			OnChangeCount(m_nCount.ToString());
		}
	}

	/// <summary>
	/// Registers the popup in the game menu's list of open popups each time it is shown.
	/// </summary>
	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(base.gameObject);
	}
}
