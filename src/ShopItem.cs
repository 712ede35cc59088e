/// <summary>
/// The server's purchase record of one goods: when it was last bought (Unix seconds) and how many
/// times within the current limit period.
/// </summary>
public class ShopItem
{
    public int GoodsIndex;
    public long BuyTime;
    public int BuyNumber;
}
