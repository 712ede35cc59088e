using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One item in a package of goods.
    /// </summary>
    [System.Serializable]
    public class XML_Store_Item : XML_Base
    {
        public int                          item_index          ;
        public int                          num                 ;
    }

    [System.Serializable]
    public class XML_Store_ItemList : XML_Base
    {
        public List<XML_Store_Item>         item                = new List<XML_Store_Item>();
    }

    /// <summary>
    /// One offer of the store: its tab (main_category from 1, sub_category), price in a currency
    /// (payment_type "payt_cash", "payt_gold", ...), what it gives (item_list, or a random box),
    /// and its limits (buy_number per player, re_buy_time in seconds, duration_time a
    /// ShopManager.SHOPDURATIONTIME, cond_pkp_grade).
    /// </summary>
    [System.Serializable]
    public class XML_Store_Goods : XML_Base
    {
        public int                          index               ;
        public string                       name                ;
        public string                       desc                ;
        public string                       icon                ;
        public int                          main_category       ;
        public int                          sub_category        ;
        public string                       payment_type        ;
        public int                          price               ;
        public string                       ProductID_Google    ;
        public int                          level               ;
        public int                          buy_number          ;
        public int                          re_buy_time         ;
        public int                          duration_time       ;
        public int                          cond_pkp_grade      ;
        public string                       costume_path        ;
        public int                          random_box_index    ;
        public int                          random_box_get_count;

        public List<XML_Store_ItemList>     item_list           = new List<XML_Store_ItemList>();
    }

    [System.Serializable]
    public class XML_Store_GoodList : XML_Base
    {
        public List<XML_Store_Goods>        goods               = new List<XML_Store_Goods>();
    }

    /// <summary>
    /// One store and its goods.
    /// </summary>
    [System.Serializable]
    public class XML_Store : XML_Base
    {
        public int                          index               ;
        public List<XML_Store_GoodList>     goods_list          = new List<XML_Store_GoodList>();
    }

    [System.Serializable]
    public class XML_Store_Table : XML_Base
    {
        public List<XML_Store>              store               = new List<XML_Store>();
    }
}
