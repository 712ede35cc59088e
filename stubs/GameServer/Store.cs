// Stand-in for the game's servers: the store (C2G_ITEM IP_BUY). A goods of the Store table is paid
// in its payment_type's currency at its price and gives its item_list through GiveItem, or its
// random box's draw (IP_ITEM_RANDOM_USE_SHOP); its buy_number limits the buys per duration_time
// (ShopManager.SHOPDURATIONTIME: ever, a day, a week, a month) and re_buy_time spaces them; the
// client learns the buys of a limited goods from ETCP_SHOP_BUY_LIMIT_INFO. Cash goods
// (payt_cash) are the app store's: nothing here sells them.
using System;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>IP_BUY (npc oid, store index, 1, goods index, count).</summary>
        void BuyGoods(Reader r)
        {
            r.d();
            int storeIndex = r.d();
            r.b();
            int goodsIndex = r.d(), num = r.d();
            var goods = Tables.Get<XML_Store_Table>("Table_ItemStore").store.Find(s => s.index == storeIndex)?.goods_list
                .SelectMany(l => l.goods).FirstOrDefault(g => g.index == goodsIndex);
            var money = goods?.payment_type switch
            {
                "payt_gold" => VelveVio.ITEM_MONEY_TYPE.IMT_GOLD,
                "payt_red_diamond" => VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED,
                "payt_blue_diamond" => VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE,
                _ => VelveVio.ITEM_MONEY_TYPE.IMT_NONE,
            };
            int has = money == VelveVio.ITEM_MONEY_TYPE.IMT_GOLD ? m_Pc.gold : money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED ? m_Pc.redDiamond
                : money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE ? m_Pc.blueDiamond : 0;
            var now = DateTime.Now;
            var last = m_Pc.storeBuys.TryGetValue(goodsIndex, out var b) ? b : (time: DateTime.MinValue, count: 0);
            int bought = goods == null || SamePeriod(goods.duration_time, last.time, now) ? last.count : 0;
            var box = goods?.random_box_index > 0 ? new XML_Item_Effect_RandomBox { random_box_index = goods.random_box_index, random_box_get_count = goods.random_box_get_count } : null;
            string refused = goods == null ? $"no goods {goodsIndex} in store {storeIndex}"
                : goods.payment_type == "payt_cash" ? $"{goods.name} is sold by the app store"
                : num < 1 ? $"{num} of {goods.name}"
                : goods.level > m_Pc.level ? $"{goods.name} needs level {goods.level}"
                : goods.buy_number > 0 && bought + num > goods.buy_number ? $"{goods.name} bought {bought} of {goods.buy_number}"
                : goods.re_buy_time > 0 && last.count > 0 && (now - last.time).TotalSeconds < goods.re_buy_time ? $"{goods.name} again within {goods.re_buy_time} s"
                : (long)goods.price * num > has ? $"{goods.name} costs {goods.price * num} {goods.payment_type}, has {has}"
                : box != null && (num != 1 || !RandomBoxFits(box)) ? $"no room in the bag for {goods.name}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] store buy refused: {m_Pc.name}: {refused}");
                return;
            }
            int cost = goods.price * num;
            if (money == VelveVio.ITEM_MONEY_TYPE.IMT_GOLD) m_Pc.gold -= cost;
            else if (money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED) m_Pc.redDiamond -= cost;
            else m_Pc.blueDiamond -= cost;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(money), (byte)INVEN_TYPE.IT_MONEY, 0, has - cost);
            string what = box != null ? OpenRandomBox(box, j_enum_PACKET_COMMAND_TYPE.IP_ITEM_RANDOM_USE_SHOP)
                : ", gives " + string.Join(", ", goods.item_list.FirstOrDefault()?.item.Select(i =>
                {
                    GiveItem(i.item_index, i.num * num);
                    return $"{ItemRow(i.item_index)?.name ?? i.item_index.ToString()} x{i.num * num}";
                }) ?? Enumerable.Empty<string>());
            if (goods.buy_number > 0 || goods.re_buy_time > 0)
            {
                m_Pc.storeBuys[goodsIndex] = (now, bought + num);
                // the buy time in seconds since 1970-01-01 09:00 of the server's clock, as UIStoreItem reads it
                long buyTime = (long)(now - new DateTime(1970, 1, 1, 9, 0, 0)).TotalSeconds;
                Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_SHOP_BUY_LIMIT_INFO)
                    .b((int)(last.count > 0 ? SHOP_BUY_LIMIT_INFO.SBLI_UPDATE : SHOP_BUY_LIMIT_INFO.SBLI_INSERT)).d(goodsIndex).I(buyTime).d(bought + num));
                what += $"; bought {bought + num}" + (goods.buy_number > 0 ? $" of {goods.buy_number}" : "");
            }
            Console.Out.WriteLine($"[GameServer] store buy: {m_Pc.name} buys {goods.name} x{num} for {cost} {goods.payment_type} ({has} -> {has - cost}){what}");
        }

        /// <summary>Whether two buys fall in the same limit period (ShopManager.SHOPDURATIONTIME): LIMIT
        /// is one period for ever; a day, a week from Monday, a month of the server's clock.</summary>
        static bool SamePeriod(int duration, DateTime a, DateTime b) => (ShopManager.SHOPDURATIONTIME)duration switch
        {
            ShopManager.SHOPDURATIONTIME.DAILY => a.Date == b.Date,
            ShopManager.SHOPDURATIONTIME.WEEKLY => a.Date.AddDays(-(((int)a.DayOfWeek + 6) % 7)) == b.Date.AddDays(-(((int)b.DayOfWeek + 6) % 7)),
            ShopManager.SHOPDURATIONTIME.MONTHLY => a.Year == b.Year && a.Month == b.Month,
            _ => true,
        };
    }
}
