using System.Collections.Generic;

/// <summary>
/// Keeps the server's purchase records of limited goods, keyed by goods index.
/// </summary>
public class ShopManager : MonoSingleton<ShopManager>
{
    /// <summary>The store table's duration_time: the period after which a buy limit starts over.</summary>
    public enum SHOPDURATIONTIME
    {
        LIMIT,
        DAILY,
        WEEKLY,
        MONTHLY
    }

    public Dictionary<int, ShopItem> ShopItemList = new Dictionary<int, ShopItem>();

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// The record replaces the goods' earlier one.
    /// </summary>
    public void OnRecvShopBuyLimitInfo(byte isClick, ShopItem data)
    {
        ShopItemList[data.GoodsIndex] = data;
    }
}
