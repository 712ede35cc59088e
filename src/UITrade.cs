using UnityEngine;
using LantaRex;

/// <summary>
/// Trade window between the player and TradeManager's trade target. It has one item slot and one
/// red-diamond slot; either side may fill either one. The side that filled a slot locks it, then
/// the other side confirms it, and the server completes the trade when every filled slot is
/// confirmed. The player's tradable items are listed below: tapping one opens its info popup, whose
/// trade button registers it. Closing the window before the trade completes cancels it.
/// </summary>
public class UITrade : MonoBehaviour
{
    static UITrade _instance = null;
    public static UITrade instance
    {
        get { return _instance; }
    }

    public UILabel targetNameLabel;

    public UISprite itemIconSpr;
    public UILabel itemNameLabel;
    public UILabel itemCountLabel;
    public UILabel itemRegisterLabel;
    public UISprite itemLockIcon;
    public GameObject itemConfirmObj;

    public UILabel cashLabel;
    public UILabel cashRegisterLabel;
    public UISprite diaLockIcon;
    public GameObject diaConfirmObj;

    public UIGrid itemListGrid;

    public UITrade_ItemCounter popupItemCounter;
    public UITrade_CashCounter popupCashCounter;
    public UITradeChat tradeChat;

    /// <summary>
    /// The smallest amount of red diamonds that can be offered.
    /// </summary>
    public int minTax = 1;

    public ObjectData itemRegisterUser = null;
    public ObjectData DiaRegisterUser = null;

    // Lock and confirm flags of each side, whichever slot it locked or confirmed.
    public bool isUserLock = false;
    public bool isOtherLock = false;
    public bool isUserConfirm = false;
    public bool isOtherConfirm = false;

    public bool isRegisterDia = false;
    /// <summary>
    /// Set before the server hides the window on completion or close, so that hiding it does not
    /// send a cancel.
    /// </summary>
    public bool isComplete = false;

    /// <summary>
    /// The player's item being registered; it is left out of the item list.
    /// </summary>
    long _checkItemUID = 0;

    ItemData _registerItem = null;
    public ItemData registerItem
    {
        get { return _registerItem; }
        set
        {
            _registerItem = value;
            if (_registerItem == null)
            {
                itemIconSpr.gameObject.SetActive(false);
                itemNameLabel.text = string.Empty;
                itemCountLabel.text = string.Empty;
                return;
            }

            itemIconSpr.atlas = UIGame.instance.GetAtlas(_registerItem.atlas);
            itemIconSpr.spriteName = _registerItem.itemicon;
            itemIconSpr.gameObject.SetActive(true);
            itemNameLabel.text = _registerItem.item_name;
            itemCountLabel.text = _registerItem.itemCount > 1 ? string.Format("{0:n0}", _registerItem.itemCount) : string.Empty;
        }
    }

    int _cashCount = 0;
    public int CashCount
    {
        get { return _cashCount; }
        set
        {
            _cashCount = value;
            cashLabel.text = string.Format("{0:n0}", _cashCount);
        }
    }

    void Awake()
    {
        _instance = this;
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);

        registerItem = null;
        CashCount = 0;
        itemRegisterLabel.text = string.Empty;
        cashRegisterLabel.text = string.Empty;
        itemLockIcon.gameObject.SetActive(false);
        diaLockIcon.gameObject.SetActive(false);
        itemConfirmObj.SetActive(false);
        diaConfirmObj.SetActive(false);

        ObjectData target = MonoSingleton<TradeManager>.instance.tradeTarget;
        targetNameLabel.text = target != null ? target.playerData.szName : string.Empty;

        SetItemList();
    }

    void OnDisable()
    {
        if (!isComplete)
        {
            MiroZa.Network_Send.Instance.C2G_Trade_Cancel();
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Lists the player's items that are not equipped and that the item table marks as tradable.
    /// </summary>
    void SetItemList()
    {
        int childCount = itemListGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(itemListGrid.transform.GetChild(0).gameObject);
        }

        XML_Item_Table itemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        foreach (ItemData item in ObjectManager.instance.playerData.itemList.Values)
        {
            XML_Item xmlItem;
            if (item.inventory == 0 || item.itemUID == _checkItemUID)
            {
                continue;
            }
            if (!itemTable.mapItem.TryGetValue(item.index, out xmlItem) || xmlItem.trade == 0)
            {
                continue;
            }

            GameObject icon = Instantiate(iconOrigin) as GameObject;
            icon.transform.parent = itemListGrid.transform;
            CommonUtil.InitTransform(icon.transform);
            icon.GetComponent<UIPopupItemIcon>().SetIcon(item);
        }
        itemListGrid.Reposition();
    }

    /// <summary>
    /// Marks the player's item whose registration is being sent, taking it out of the list.
    /// </summary>
    public void SetCheckItem(long itemUID)
    {
        _checkItemUID = itemUID;
        SetItemList();
    }

    /// <summary>
    /// Whispers to and from the trade target are echoed in the window's own chat, when it has one.
    /// </summary>
    public void OnRecvChat(string msg, bool isReverse, bool updateVisible)
    {
        if (tradeChat != null)
        {
            tradeChat.OnRecvChat(msg, isReverse, updateVisible);
        }
    }

    /// <summary>
    /// Opens the amount picker for red diamonds while the diamond slot is empty.
    /// </summary>
    public void ClickRegisterDia()
    {
        if (isRegisterDia)
        {
            return;
        }
        popupCashCounter.Open();
    }

    /// <summary>
    /// The player locks the item they registered, so it can no longer change.
    /// </summary>
    public void ClickLockItem()
    {
        if (registerItem == null || itemRegisterUser != ObjectManager.instance.playerObject || itemLockIcon.gameObject.activeSelf)
        {
            return;
        }
        MiroZa.Network_Send.Instance.C2G_Trade_Lock_Item();
    }

    public void ClickLockDia()
    {
        if (!isRegisterDia || DiaRegisterUser != ObjectManager.instance.playerObject || diaLockIcon.gameObject.activeSelf)
        {
            return;
        }
        MiroZa.Network_Send.Instance.C2G_Trade_Lock_Diamond();
    }

    /// <summary>
    /// The player accepts the item the other side registered and locked.
    /// </summary>
    public void ClickConfirmItem()
    {
        if (registerItem == null || itemRegisterUser == ObjectManager.instance.playerObject || !itemLockIcon.gameObject.activeSelf || itemConfirmObj.activeSelf)
        {
            return;
        }
        MiroZa.Network_Send.Instance.C2G_Trade_Confirm_Item();
    }

    public void ClickConfirmDia()
    {
        if (!isRegisterDia || DiaRegisterUser == ObjectManager.instance.playerObject || !diaLockIcon.gameObject.activeSelf || diaConfirmObj.activeSelf)
        {
            return;
        }
        MiroZa.Network_Send.Instance.C2G_Trade_Confirm_Diamond();
    }

    public void ClickClose()
    {
        gameObject.SetActive(false);
    }
}
