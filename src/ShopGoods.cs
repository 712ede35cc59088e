using System.Collections.Generic;
using LantaRex;

/// <summary>
/// The goods of one store sub-category, as one tab of a store window shows them.
/// </summary>
public class ShopGoods
{
    public int sub_category;
    public List<XML_Store_Goods> goodsList = new List<XML_Store_Goods>();
}
