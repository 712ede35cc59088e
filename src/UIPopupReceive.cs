using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup listing what was just received (mail attachments, mop-up rewards, box contents). Callers
/// add entries through the static instance, then call SetItemList to show them. It sits over the
/// current window, closes with the back key and destroys itself when closed.
/// </summary>
public class UIPopupReceive : MonoBehaviour
{
    static UIPopupReceive _instance = null;
    public static UIPopupReceive instance
    {
        get { return _instance; }
    }

    public UIGrid itemListGrid;

    List<ItemData> _itemList = new List<ItemData>();

    void Awake()
    {
        _instance = this;
    }

    void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void AddItemData(ItemData data)
    {
        _itemList.Add(data);
    }

    /// <summary>
    /// Amounts of the same money item are summed into one entry, e.g. gold from three mails shows
    /// once.
    /// </summary>
    public void AddMoney(int index, int count)
    {
        ItemData money = _itemList.Find(s => s.index == index && s.maintype == VelveVio.INVEN_TAB_TYPE.MONEY);
        if (money != null)
        {
            money.itemCount += count;
            return;
        }

        money = new ItemData();
        money.index = index;
        money.itemCount = count;
        _itemList.Add(money);
    }

    /// <summary>
    /// Rebuilds the icon list from every entry added so far.
    /// </summary>
    public void SetItemList()
    {
        int childCount = itemListGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(itemListGrid.transform.GetChild(0).gameObject);
        }

        GameObject iconOrigin = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPopupItemIcon") as GameObject;
        for (int i = 0; i < _itemList.Count; i++)
        {
            GameObject icon = Instantiate(iconOrigin) as GameObject;
            icon.transform.parent = itemListGrid.transform;
            CommonUtil.InitTransform(icon.transform);
            icon.GetComponent<UIPopupItemIcon>().SetIcon(_itemList[i]);
        }
        itemListGrid.Reposition();
    }

    public void ClickOk()
    {
        gameObject.SetActive(false);
    }
}
