/*
 * Store window that groups goods into sub-category tabs and fills the store grid with item icons
 * for the selected tab. AddGoodsData builds GoodsList and creates one tab per new sub-category,
 * naming each tab by its zero-based index so that ChangeCategory and SetList can map a click back
 * to sub_category. For the equip-box main category, the icons come from a product list in
 * OnRecvProductList instead of from GoodsList. The static instance is set only while the window is
 * enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaRex;
using UnityEngine.Purchasing;

public class UIStoreWindowBase : MonoBehaviour
{
    public List<UITabBase> categoryArray = new List<UITabBase>();
    public List<ShopGoods> GoodsList = new List<ShopGoods>();

    public int mainCategoryIndex = 0;
    public int currCategroyIndex = 0;
    public UIGrid categoryGrid;

    /// <summary>
    /// One-based sub-category of the shown tab. SetList sets it, and OnRecvProductList uses it to
    /// filter products.
    /// </summary>
    private int subCategory = 0;
    private static UIStoreWindowBase _instance = null;

    public static UIStoreWindowBase instance
    {
        get { return _instance; }
    }

    public List<UIStoreItem> itemIconList = new List<UIStoreItem>();

    /// <summary>
    /// Each enable resets the window to the first tab, which SetList turns into sub-category 1.
    /// </summary>
    void OnEnable()
    {
        _instance = this;
        categoryGrid.Reposition();

        if (categoryArray.Count <= 0)
            return;

        for (int i = 0; i < categoryArray.Count; ++i)
        {
            categoryArray[i].NonActive();
        }

        categoryArray[0].Active();
        currCategroyIndex = 0;
        SetList(currCategroyIndex);

    }

    void OnDisable()
    {
        _instance = null;
        ClearList();
    }

    public void ChangeCategory(string name)
    {
        // Tab names are the zero-based indexes given in AddGoodsData, so the name parses to the
        // tab index.
        int index = int.Parse(name);

        if (index == currCategroyIndex)
            return;

        // Toggling the old tab and then the new one moves the highlight without touching the other
        // tabs.
        categoryArray.Find(s => s.name == currCategroyIndex.ToString()).Toggle();
        currCategroyIndex = index;
        categoryArray.Find(s => s.name == currCategroyIndex.ToString()).Toggle();

        SetList(index);
    }

    public void SetList(int index)
    {
        // Tab index 0 maps to sub_category 1, which reverses the naming done in AddGoodsData.
        subCategory = index + 1;
        ShopGoods currShopGoods = GoodsList.Find(s => s.sub_category == subCategory);

        // Old icons are destroyed before the missing-goods check returns, so the grid is left
        // empty when the sub-category has no goods.
        ClearList();

        if (currShopGoods == null)
            return;

        if (mainCategoryIndex != (int)Store.EquipBox)
        {
            GameObject preload = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIStoreItem");

            for (int i = 0; i < currShopGoods.goodsList.Count; ++i)
            {
                GameObject go = Instantiate(preload, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.parent = UIStore.instance.grid_list.transform;
                CommonUtil.InitTransform(go.transform);

                UIStoreItem uiStoreItem = go.GetComponent<UIStoreItem>();
                uiStoreItem.SetData(currShopGoods.goodsList[i]);
                itemIconList.Add(uiStoreItem);
            }


        }
        else
        {
            // Equip-box goods are not built here. A product list is requested, and the icons are
            // created later in OnRecvProductList.
            if (StoreManager.instance != null)
                StoreManager.instance.ReqProductList();
        }

        UIStore.instance.grid_list.Reposition();
        UIStore.instance.scrollView.ResetPosition();
    }

    /// <summary>
    /// Rebuilds the icons from a product dictionary keyed by goods index. Each key is looked up in
    /// the first goods list of the store table, and only goods of the current sub-category are
    /// kept. The cost label shows the product's localized price.
    /// </summary>
    void OnRecvProductList(Dictionary<int, Product> goods)
    {
        ClearList();

        XML_Store_Table storeTable = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;
        XML_Store_Goods store;

        GameObject preload = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIStoreItem");

        foreach (var kv in goods)
        {
            store = storeTable.store[0].goods_list[0].goods.Find(s => s.index == kv.Key);

            if (store == null)  //리스트에 현재 인덱스에 대한 굿즈가 없다 패스
                continue;
            else if (store.sub_category != subCategory)//서브 카테고리가 맞지 않는 굿즈 온거면 패스
                continue;

            GameObject go = Instantiate(preload, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = UIStore.instance.grid_list.transform;
            CommonUtil.InitTransform(go.transform);
            UIStoreItem uiStoreItem = go.GetComponent<UIStoreItem>();
            uiStoreItem.SetData(store);
            uiStoreItem.label_cost.text = kv.Value.metadata.localizedPriceString;
            itemIconList.Add(uiStoreItem);
        }

        UIStore.instance.grid_list.Reposition();
        UIStore.instance.scrollView.ResetPosition();
    }

    public void AddGoodsData(XML_Store_Goods goods)
    {
        ShopGoods currShopGoods = GoodsList.Find(s => s.sub_category == goods.sub_category);

        if(currShopGoods != null)
        {
            currShopGoods.goodsList.Add(goods);
        }
        else
        {
            ShopGoods newShopGoods = new ShopGoods();
            newShopGoods.sub_category = goods.sub_category;
            newShopGoods.goodsList.Add(goods);
            GoodsList.Add(newShopGoods);

            GameObject categoryTab = Instantiate(UIStore.instance.orginSubTab.gameObject) as GameObject;
            categoryTab.transform.parent = categoryGrid.gameObject.transform;
            CommonUtil.InitTransform(categoryTab.transform);

            // The tab name is the zero-based index; for example, sub_category 3 gives the name
            // "2".
            string name = (goods.sub_category - 1).ToString();
            categoryTab.gameObject.name = name;
            
            XML_SystemString_Table xnTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;

            // Label lookup index; for example, main category 2 and sub_category 3 give 100 + 20 +
            // 3 + 5 = 128.
            int systemIndex = 100 + mainCategoryIndex * 10 + goods.sub_category + 5;

            categoryTab.GetComponentInChildren<UILabel>().text = xnTable.str.Find(s => s.index == systemIndex).path;
            // The click handler calls ChangeCategory with the tab name as its single string
            // parameter.
            EventDelegate ed = new EventDelegate(this, "ChangeCategory");
            EventDelegate.Parameter temp = new EventDelegate.Parameter();
            temp.value = name;
            temp.expectedType = name.GetType();

            ed.parameters[0] = temp;
            EventDelegate.Add(categoryTab.GetComponent<UIButton>().onClick, ed);

            categoryArray.Add(categoryTab.GetComponent<UITabBase>());
        }
        
    }

    void ClearList()
    {
        // DestroyImmediate removes the icons at once, so they are already gone when the grid is
        // repositioned later in the same call.
        for (int i = 0; i < itemIconList.Count; ++i)
            DestroyImmediate(itemIconList[i].gameObject);

        itemIconList.Clear();
    }

    /// <summary>
    /// Only the icon whose goods index matches is refreshed; an unknown index does nothing.
    /// </summary>
    public void RefreshShopItem(int GoodsIndex)
    {
        UIStoreItem item = itemIconList.Find(s => s.goods_data.index == GoodsIndex);

        if(item != null)
        {
            item.RefreshData();
        }
    }
}
