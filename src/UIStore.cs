/*
 * Builds and drives the store screen from the store table. At startup it hands each table entry to
 * the store window for its category and closes every popup. When a tab button is clicked, it
 * rebuilds a grid of UIStoreItem rows from the first goods list. A clicked row comes back through
 * OpenItemInfo, which routes it to the costume popup, the set popup or the single-item popup.
 * _IsNotHaveMoney is the shared balance check that both purchase popups call before they send a
 * buy request.
 */
using UnityEngine;
using MiroZa;
using System.Collections.Generic;
using System;
using VelveVio;
using LantaRex;

public class UIStore : MonoBehaviour 
{
	/// <summary>
	/// Parent of the UIStoreItem rows: Clear and ClearList empty it, and _CreateUIItemList fills
	/// it.
	/// </summary>
	public UIGrid grid_list = null;
	public UIScrollView scrollView = null;
    private int m_CurrentTab = 0;
    private int m_store_index = 0;
    /// <summary>
    /// Only _LoadItemList writes this, and only for tabs 1 to 4. Tab 0 leaves the previous value in
    /// place.
    /// </summary>
    public int CURRENT_STORE_INDEX { get { return m_store_index; } set { m_store_index = value; } }
	public UIStore_PopupBuyItem ui_buyitem = null;
    public UIStore_PopupBuyItem ui_buySetitem = null;
    public UIStore_PopupCostume ui_popupCostume = null;

    /// <summary>
    /// Indexed by goods main_category minus one, so category 1 lands in slot 0.
    /// </summary>
    public UIStoreWindowBase[] storeWindowArray;

    public enum SHOPTABINFO
    {
        CASH,
        DIA,
        GOLD,
        COIN
    }

    public SHOPTABINFO currTabInfo;

    public UITabBase[] ShopTabArray;

    [HideInInspector]
    public XML_Store_Table StoreTable = null;

	/// <summary>
	/// Set in Awake with no duplicate check, so the last store to wake up is the one
	/// UIStore.instance returns.
	/// </summary>
	static UIStore _instance = null;

    public UITabBase orginSubTab;

    public GameObject DetailAgreementObj;

    public static UIStore instance
    {
        get { return UIStore._instance; }
    }

    void Awake()
    {
        UIStore._instance = this;
        
        // This table must already be loaded. Awake indexes store[0].goods_list[0] directly, with
        // no null or count check.
        StoreTable = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;

        for (int j = 0; j < StoreTable.store[0].goods_list[0].goods.Count; j++)
        {
            int mainCategory = StoreTable.store[0].goods_list[0].goods[j].main_category - 1;

            // Categories past the end of storeWindowArray are skipped. For example, with 3
            // windows, category 4 gives index 3 and is ignored.
            if (mainCategory >= storeWindowArray.Length)
                continue;

            storeWindowArray[mainCategory].AddGoodsData(StoreTable.store[0].goods_list[0].goods[j]);
        }

        // The popups start active in the scene, so they are closed here before the store is shown.
        ui_buyitem.ClickClose();
        ui_buySetitem.ClickClose();
        ui_popupCostume.ClickCancel();
        DetailAgreementObj.SetActive(false);
    }

	// Use this for initialization
	void Start () 
	{
        m_CurrentTab = 0;
        // Deactivates every tab first, so that tab 0 is the only one shown active.
        for (int i = 0; i < ShopTabArray.Length; ++i)
        {
            ShopTabArray[i].NonActive();
        }
        ShopTabArray[0].Active();

        // ChangeTab uses this as the index of the tab to uncheck, so it must match ShopTabArray[0]
        // being active.
        currTabInfo = SHOPTABINFO.CASH;
    }

    private List<XML_Store_Goods> _itemlist = new List<XML_Store_Goods>();
    void Clear()
    {
        _itemlist.Clear();

        // The count is read once before the loop, because DestroyImmediate removes a child at
        // once. The next child then shifts down to index 0, which is why GetChild(0) is used on
        // every pass.
        int childrenCount = grid_list.transform.childCount;
        for (int i = 0; i < childrenCount; ++i)
        {
            GameObject go = grid_list.GetChild(0).gameObject;
            if (go)
                GameObject.DestroyImmediate(go);
        }
    }

    private void _LoadItemList()
    {
        XML_Store_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;

        XML_Store_GoodList goodList = null;

        // Every tab reads the same first goods list; the tab only changes CURRENT_STORE_INDEX.
        goodList = table.store[0].goods_list[0];

        switch (m_CurrentTab) {
            case 1: CURRENT_STORE_INDEX = table.store[0].index; break;
            case 2: CURRENT_STORE_INDEX = table.store[1].index; break;
            case 3: CURRENT_STORE_INDEX = table.store[0].index; break;
            case 4: CURRENT_STORE_INDEX = table.store[0].index; break;
        }

        // Appends to _itemlist without clearing it, so SelectTab calls Clear before this to avoid
        // duplicate rows.
        for (int i = 0; i < goodList.goods.Count; i++)
        {
            XML_Store_Goods goods = goodList.goods[i];
            _itemlist.Add(goods);
        }
    }
    private void _CreateUIItemList()
    {
        // One prefab is loaded, then copied once for each entry in _itemlist.
        GameObject uiitem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIStoreItem") as GameObject;

        for (int i = 0; i < _itemlist.Count; ++i)
        {
            GameObject go = GameObject.Instantiate(uiitem, Vector3.zero, Quaternion.identity) as GameObject;
            
            // Setting transform.parent keeps the world pose. The local position, rotation and
            // scale are therefore reset so each row starts at the grid origin.
            go.transform.parent = grid_list.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            UIStoreItem reward = go.GetComponent<UIStoreItem>();
            reward.SetData(_itemlist[i]);
        }

        // The grid lays out its children only when asked, so this runs after every row has been
        // added.
        grid_list.Reposition();
    }

    public void OpenItemInfo(UIStoreItem item)
    {
        // An entry with a costume path always goes to the costume popup, whatever isSetItem says.
        // The buy popups need Open to activate them, while the costume popup activates itself.
        if(string.IsNullOrEmpty(item.goods_data.costume_path))
        {
            if (item.isSetItem != true)
            {
                ui_buyitem.Open();
                ui_buyitem.OpenItemInfo(item.goods_data);
            }
            else
            {
                ui_buySetitem.Open();
                ui_buySetitem.OpenItemInfo(item.goods_data, true);
            }
        }
        else
        {
            ui_popupCostume.OpenItemInfo(item.goods_data);
        }
	}

    public void SelectTab(GameObject goBtn)
    {
        // A null button keeps the current tab and only rebuilds the list.
        if (goBtn)
        {
            // The button's name must be a number, such as "2". Otherwise Convert.ToInt32 throws
            // before the list is rebuilt.
            m_CurrentTab = System.Convert.ToInt32(goBtn.name);
        }
        Clear();
        _LoadItemList();
        _CreateUIItemList();
        
    }

    /// <summary>
    /// The name is parsed as an enum index, so "2" selects GOLD. Choosing the tab that is already
    /// current does nothing. Otherwise CheckTab runs on the old tab and then on the new one.
    /// </summary>
    public void ChangeTab(string name)
    {
        int num = int.Parse(name);
        SHOPTABINFO info = (SHOPTABINFO)num;
        if (info == currTabInfo)
            return;
        ShopTabArray[(int)currTabInfo].CheckTab();
        currTabInfo = info;
        ShopTabArray[(int)currTabInfo].CheckTab();
    }

    public void ClearList()
    {
        // Uses the same remove-index-0 pattern as Clear, but leaves _itemlist untouched.
        int childrenCount = grid_list.transform.childCount;
        for (int i = 0; i < childrenCount; ++i)
        {
            GameObject.DestroyImmediate( grid_list.transform.GetChild(0).gameObject);
        }
    }

    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Orange(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Orange", obj);
    }


    public void BtnEffectTab(GameObject obj)
    {
        // Looks up a shared effect object by name. If it is missing, nothing happens.
        GameObject parentEffect = UIGameMenu.instance.uiEffectList.Find((s) => { return s.name == "UI_Tab_EFF"; });
        if (parentEffect != null)
        {
            parentEffect.transform.position = obj.transform.position;
            // The effect object is expected to have at least two children; their local poses are
            // reset on every tab click.
            parentEffect.transform.GetChild(0).transform.localPosition = new Vector3(0, 32, 0);
            parentEffect.transform.GetChild(0).transform.localScale = new Vector3(0.9f, 1f, 1f);

            parentEffect.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
            parentEffect.transform.GetChild(1).transform.localScale = new Vector3(1f, 1f, 1f);

            // Turning the object off and then on restarts whatever runs when it is enabled, even
            // if it was already active.
            parentEffect.SetActive(false);
            parentEffect.SetActive(true);
        }
    }

    public void SwitchDetailAgreement()
    {
        // Toggles the agreement panel: hidden becomes shown, and shown becomes hidden.
        if(!DetailAgreementObj.activeSelf == true)
        {
            DetailAgreementObj.SetActive(true);
        }
        else
        {
            DetailAgreementObj.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true, and opens the matching warning, when the price is more than the player's
    /// balance in that currency. For example, a gold price of 500 with 300 gold returns true. A
    /// price equal to the balance passes. Payment types not listed here, such as cash, always
    /// return false.
    /// </summary>
    public static bool _IsNotHaveMoney(string money_type, int item_price)
    {
        bool isNotHave = false;

        switch (money_type)
        {
            case "payt_gold":
                if (item_price > ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(5004, false);
                }
                break;
            case "payt_red_diamond":
                if (item_price > ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_RED))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(5002, false);
                }
                break;
            case "payt_blue_diamond":
                if (item_price > ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(5003, false);
                }
                break;
            case "payt_pk_point":
                if (item_price > ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_PK_POINT))
                {
                    isNotHave = true;
                    CommonUtil.OpenWarningMsg(20049, false);
                }
                break;
        }

        return isNotHave;
    }
}
