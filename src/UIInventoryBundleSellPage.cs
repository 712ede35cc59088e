/*
 * Builds a bulk-sell cart for the inventory. Items join it one at a time through SelectItem, or by
 * grade through the four rank toggles. Each one is cloned into a grid, and a running total of
 * their sale value is shown on a label. OpenSell must run first, since it loads the prefab that
 * AddSell_Item clones and resets the toggles, the total and the grid. Request_SellItemList sends
 * the cart and closes the page, and disabling the page empties the cart, clears the inventory's
 * selection marks, turns off its BUNDLE_SELLMODE flag and calls SetBottom(true).
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryBundleSellPage : MonoBehaviour
{
    //-----------------------------------------------------
    // any inspector 
    //-----------------------------------------------------
    public UIGrid itemListGrid;
    public UIInventory _uiInven;
    public UILabel label_SellCost;

    //-----------------------------------------------------
    // any member variable 
    //-----------------------------------------------------
    private GameObject _srcObj = null;
    /// <summary>
    /// Cart entries are cloned grid items, not the inventory's own items, so cart entries and
    /// inventory items are matched by itemUID.
    /// </summary>
    private List<UIInventoryItem> _itemList = new List<UIInventoryItem>();
    public List<UIInventoryItem> itemList
    {
        get { return _itemList; }
    }

    /// <summary>
    /// Kept as a running sum: each add and remove adjusts it by sellPrice times itemCount instead
    /// of recomputing it over the cart.
    /// </summary>
    private int m_nTotalSellCost = 0;

    public TweenScale openTween = null;

    public GameObject checkboxRoot;

    public UISprite spr_rank_N;
    public UISprite spr_rank_M;
    public UISprite spr_rank_R;
    public UISprite spr_rank_U;

    /// <summary>
    /// On and off states of the four grade toggles; a true state means that grade was bulk-added,
    /// and the next click on it removes that grade.
    /// </summary>
    bool RankN = false;
    bool RankM = false;
    bool RankR = false;
    bool RankU = false;

    /// <summary>
    /// Cart size limit, checked before every single add and during grade adds; Request_SellItemList
    /// casts the count to byte, which 20 fits.
    /// </summary>
    private const int DEF_MAX_SELL_COUNT = 20;

    //-----------------------------------------------------
    // method 
    //-----------------------------------------------------
    public void Clear()
    {
        // The count is taken before the loop and child 0 is destroyed on each pass;
        // DestroyImmediate detaches it at once, so the next child moves to index 0. For example,
        // with 3 children each of the three passes removes the current first child.
        int iChildCount = itemListGrid.transform.childCount;
        for (int i = 0; i < iChildCount; ++i)
        {
            GameObject _obj = itemListGrid.GetChild(0).gameObject;
            if (_obj)
                Object.DestroyImmediate(_obj);
        }

        _itemList.Clear();
    }

    public void OpenSell()
    {
        gameObject.SetActive(true);
        openTween.enabled = true;
        openTween.ResetToBeginning();
        Clear();

        // AddSell_Item clones this prefab, so items can only be added after OpenSell has loaded
        // it.
        _srcObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIInventoryItem") as GameObject;

        RankN = false;
        RankM = false;
        RankR = false;
        RankU = false;

        label_SellCost.text = "0";

        spr_rank_N.gameObject.SetActive(false);
        spr_rank_M.gameObject.SetActive(false);
        spr_rank_R.gameObject.SetActive(false);
        spr_rank_U.gameObject.SetActive(false);

        m_nTotalSellCost = 0;

        // In the general (sundries) tab the rarity checkboxes are hidden, leaving only hand-picked
        // items.
        if (UIInventory.instance._tabStatusNum == (int)VelveVio.INVEN_TAB_TYPE.GENERAL) // cart specifications blank when clicking on cart
        {
            checkboxRoot.SetActive(false);
        }
        else
        {
            checkboxRoot.SetActive(true);
        }
    }

    public void SelectItem(UIInventoryItem ui_item)
    {
        // Acts as a toggle: an item whose UID is already in the cart is taken out, and any other
        // item is added, then Reposition lays the grid out again for the changed children.
        if (_IsHave(ui_item.data.itemUID))
            RemoveSell_Item(ui_item);
        else
            AddSell_Item(ui_item);

        itemListGrid.Reposition();
    }

    public void AddSell_Item(UIInventoryItem ui_item)
    {
        // With 20 entries the item is refused with a warning, and it is left unselected in the
        // inventory.
        if (_itemList.Count >= DEF_MAX_SELL_COUNT)
        {
            CommonUtil.OpenWarningMsg(WMT.NO_LOT_SELL_ITEM_OVER, false);
            return;
        }

        ui_item.SetSelect(true);

        GameObject _obj = (GameObject)Instantiate(_srcObj);
        _obj.transform.parent = itemListGrid.transform;
        _obj.transform.localPosition = Vector3.zero;
        _obj.transform.localRotation = Quaternion.identity;
        _obj.transform.localScale = Vector3.one;

        UIInventoryItem _itemObj = _obj.GetComponent<UIInventoryItem>();
        _itemObj.SetItem(ui_item.data, -1);
        _itemList.Add(_itemObj);

        itemListGrid.enabled = true;

        // Example: sellPrice 150 and itemCount 3 add 450 to the total.
        m_nTotalSellCost += (ui_item.data.sellPrice * ui_item.data.itemCount);
        label_SellCost.text = m_nTotalSellCost.ToString();
    }

    public void RemoveSell_Item(UIInventoryItem ui_item)
    {
        ui_item.SetSelect(false);

        // Only the first entry with the matching UID is removed; the loop stops right after
        // RemoveAt, so no shifted index is used.
        for (int i = 0; i < _itemList.Count; ++i)
            if (_itemList[i].data.itemUID == ui_item.data.itemUID)
            {
                Object.DestroyImmediate(_itemList[i].gameObject);
                _itemList.RemoveAt(i);
                break;
            }

        // Subtracts the same product that AddSell_Item added, so adding an item and then removing
        // it returns the total to its earlier value while price and count stay unchanged.
        m_nTotalSellCost -= (ui_item.data.sellPrice * ui_item.data.itemCount);
        label_SellCost.text = m_nTotalSellCost.ToString();
    }

    private bool _IsHave(long uid)
    {
        for (int i = 0; i < _itemList.Count; ++i)
            if (_itemList[i].data.itemUID == uid)
                return true;

        return false;
    }

    public void Request_SellItemList()
    {
        // The cart never holds more than 20 entries, so the byte cast keeps the count unchanged.
        byte itemCount = (byte)_itemList.Count;
        // With an empty cart no packet is sent, but the bundle delay still starts and the page
        // still closes.
        if (_itemList.Count > 0)
        {
            MiroZa.Network_Send.Instance.C2G_ITEM_SELL_BUNDLE_Packet(itemCount, _itemList);
        }
        UIInventory.instance.StartBundleDelay();
        // Deactivating the page runs OnDisable, which destroys the cart entries and empties
        // _itemList right after the send call.
        ClickClose();
    }

    //--------------------------------------------------------
    public void OnClickRankN()
    {
        // Grades 1 to 4 belong to the N, M, R and U toggles in that order. Turning a toggle on
        // adds matching inventory items, and turning it off removes every cart entry of that
        // grade, hand-picked ones included.
        if (!RankN)
        {
            RankN = true;
            spr_rank_N.gameObject.SetActive(true);
            _AddItems_Grade(1);
        }
        else
        {
            RankN = false;
            spr_rank_N.gameObject.SetActive(false);
            _RemoveItems_Grade(1);
        }
    }

    public void OnClickRankM()
    {
        if (!RankM)
        {
            RankM = true;
            spr_rank_M.gameObject.SetActive(true);
            _AddItems_Grade(2);
        }
        else
        {
            RankM = false;
            spr_rank_M.gameObject.SetActive(false);
            _RemoveItems_Grade(2);
        }
    }

    public void OnClickRankR()
    {
        if (!RankR)
        {
            RankR = true;
            spr_rank_R.gameObject.SetActive(true);
            _AddItems_Grade(3);
        }
        else
        {
            RankR = false;
            spr_rank_R.gameObject.SetActive(false);
            _RemoveItems_Grade(3);
        }
    }

    public void OnClickRankU()
    {
        if (!RankU)
        {
            RankU = true;
            spr_rank_U.gameObject.SetActive(true);
            _AddItems_Grade(4);
        }
        else
        {
            RankU = false;
            spr_rank_U.gameObject.SetActive(false);
            _RemoveItems_Grade(4);
        }
    }

    private void _AddItems_Grade(int nGrade)
    {
        if (_itemList.Count >= DEF_MAX_SELL_COUNT)
        {
            CommonUtil.OpenWarningMsg(WMT.NO_LOT_SELL_ITEM_OVER, false);
            return;
        }

        int item_count = _uiInven._uiitemList.Count;
        for (int i = 0; i < item_count; ++i)	//item search
        {
            // An item is taken when it has the requested grade, is not already in the cart and is
            // not in the IT_WEAR inventory; items are added in the inventory list's order.
            if (_uiInven._uiitemList[i].data.grade == nGrade &&
                !_IsHave(_uiInven._uiitemList[i].data.itemUID) &&
                _uiInven._uiitemList[i].data.inventory != (int)MiroZa.INVEN_TYPE.IT_WEAR)
            {
                AddSell_Item(_uiInven._uiitemList[i]);
                // Stops once the cart fills partway, with a different warning from the full-cart
                // one at entry. Example: with 18 entries and 5 matching items, two are added, then
                // the warning shows and the other three are skipped.
                if (_itemList.Count >= DEF_MAX_SELL_COUNT)
                {
                    CommonUtil.OpenWarningMsg(WMT.NO_LOT_OVER_PART_SELL, false);
                    break;
                }
            }
        }

        itemListGrid.Reposition();
        // The grid's parent holds the scroll view, which is moved back to its start after the grid
        // has changed.
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    private void _RemoveItems_Grade(int nGrade)
    {
        // Walks backward because RemoveSell_Item deletes from _itemList during the loop; going
        // forward would skip the entry that shifts into the removed slot.
        for (int i = _itemList.Count - 1; i >= 0; i--)
        {
            if (_itemList[i].data.grade == nGrade)
            {
                RemoveSell_Item(_itemList[i]);
            }
        }

        itemListGrid.Reposition();
        itemListGrid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        UIInventory.instance.UIClearSelect();

        // Items still listed keep their selection mark in the inventory.
        for (int i = 0; i < _uiInven._uiitemList.Count; ++i)
            if (_IsHave(_uiInven._uiitemList[i].data.itemUID))
                _uiInven._uiitemList[i].SetSelect(true);
    }

    //--------------------------------------------------------
    public void ClickClose()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Registers the page in the game menu's popup list each time it becomes active.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    void OnDisable()
    {
        // Runs on every deactivation, including the one after sending, so no cart survives a
        // close.
        Clear();

        _uiInven.UIClearSelect();

        _uiInven.BUNDLE_SELLMODE = false;
        _uiInven.SetBottom(true);
    }
}
