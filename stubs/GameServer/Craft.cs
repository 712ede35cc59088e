// Stand-in for the game's servers: crafting (C2G_CRAFT CRAFT_PROTOCOL_CREATE), both the craft
// window's recipes and the reward window's event exchanges, each a row of the Craft table: the
// materials the client hands in are taken from the bag, the gold from the row's cost, and the row's
// item is given (G2C_ITEM), then G2C_CRAFT tells the client what was made.
using System;
using System.Collections.Generic;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>CRAFT_PROTOCOL_CREATE (craft index, count, the client's reckoning of the gold, then
        /// the materials it hands in: item id, inventory, slot, count each). The materials must be the
        /// character's, of the row's kinds and in the row's numbers times the count, and the gold the
        /// row's cost_gold times the count; else G2C_CRAFT result 1 and nothing changes. Spent
        /// materials go as a use does (G2C_ITEM IP_CHANGE_FORCE, IP_DEL once none is left).</summary>
        void Craft(Reader r)
        {
            if (m_Pc == null) return;
            int index = r.d(), count = r.b();
            r.d();   // the client's price; the row's cost_gold counts
            var given = new List<(BagItem item, int count)>();
            for (int i = 0, n = r.b(); i < n; i++)
            {
                long uid = r.I(); r.b(); r.w();
                given.Add((m_Pc.bag.Find(b => b.uid == uid), r.d()));
            }
            var row = Tables.Get<XML_Craft_Table>("Table_Craft").craft.Find(c => c.index == index);
            var items = Tables.Get<XML_Item_Table>("Table_Item").item;
            string Name(int item) => items.Find(x => x.index == item)?.name ?? item.ToString();
            string refusal = row == null ? $"no Craft row {index}"
                : count > row.max_count ? $"{count} asked, {row.max_count} at most"
                : given.Any(g => g.item == null || g.count <= 0 || g.count > g.item.count) ? "materials not in the bag"
                : null;
            if (refusal == null)
                foreach (var (material, num) in new[] { (row.material_item_index_01, row.material_item_num_01),
                    (row.material_item_index_02, row.material_item_num_02), (row.material_item_index_03, row.material_item_num_03) }.Where(m => m.Item1 > 0))
                {
                    int have = m_Pc.bag.Where(b => b.index == material).Sum(b => b.count);
                    int handed = given.Where(g => g.item.index == material).Sum(g => g.count);
                    if (have < num * Math.Max(count, 1)) { refusal = $"too few materials, {have} {Name(material)} of {num * Math.Max(count, 1)}"; break; }
                    if (handed != num * count) { refusal = $"{handed} {Name(material)} handed in, {num * count} needed"; break; }
                }
            if (refusal == null && given.Any(g => !new[] { row.material_item_index_01, row.material_item_index_02, row.material_item_index_03 }.Contains(g.item.index)))
                refusal = "materials of another kind";
            if (refusal == null && m_Pc.gold < row.cost_gold * count)
                refusal = $"{m_Pc.gold} gold, {row.cost_gold * count} needed";
            if (refusal != null)
            {
                Console.Out.WriteLine($"[GameServer] craft refused: {m_Pc.name} asks {count} of craft {index} ({row?.name}): {refusal}");
                Send(P(G2C_PROTOCOL.G2C_CRAFT).b(1));
                return;
            }

            foreach (var (item, spent) in given)
            {
                item.count -= spent;
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(item.uid)
                    .b((int)INVEN_TYPE.IT_BASE).w(item.slot).d(item.count));
                if (item.count > 0) continue;
                m_Pc.bag.Remove(item);
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(item.uid).b((int)INVEN_TYPE.IT_BASE).w(item.slot));
            }
            string what = $"{m_Pc.name} makes {count} {Name(row.craft_item_index)} ({row.name}) from "
                + string.Join(", ", given.GroupBy(g => g.item.index).Select(g => $"{g.Sum(x => x.count)} {Name(g.Key)} ({g.Sum(x => x.item.count)} left)"));
            if (row.cost_gold > 0)
            {
                int before = m_Pc.gold;
                m_Pc.gold -= row.cost_gold * count;
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD))
                    .b((int)INVEN_TYPE.IT_MONEY).w(0).d(m_Pc.gold));
                what += $", gold {before} -> {m_Pc.gold}";
            }
            what += GiveCrafted(items.Find(x => x.index == row.craft_item_index), count);
            Send(P(G2C_PROTOCOL.G2C_CRAFT).b(0).d(index).b(count));
            Console.Out.WriteLine($"[GameServer] craft: {what}");
        }

        /// <summary>The made items go to the character: a currency onto its count (G2C_ITEM IP_CHANGE, the
        /// change that counts as a gain), an item onto its stacks up to the Item row's nps (IP_CHANGE),
        /// the rest into new stacks in free bag slots (IP_ADD) under ids never used before.</summary>
        string GiveCrafted(XML_Item row, int count)
        {
            if (row.main_type == "ic_money")
            {
                var money = (VelveVio.ITEM_MONEY_TYPE)row.index;
                ref int held = ref money == VelveVio.ITEM_MONEY_TYPE.IMT_GOLD ? ref m_Pc.gold
                    : ref money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED ? ref m_Pc.redDiamond : ref m_Pc.blueDiamond;
                int before = held;
                held += count;
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE).b(0).I(MoneyUid(money))
                    .b((int)INVEN_TYPE.IT_MONEY).w(0).d(held));
                return $", {row.name} {before} -> {held}";
            }
            int stack = Math.Max(row.nps, 1);
            for (int left = count; left > 0;)
            {
                var item = m_Pc.bag.Find(b => b.index == row.index && b.count < stack);
                if (item != null)
                {
                    int add = Math.Min(left, stack - item.count);
                    item.count += add;
                    left -= add;
                    Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE).b(0).I(item.uid)
                        .b((int)INVEN_TYPE.IT_BASE).w(item.slot).d(item.count));
                    continue;
                }
                int slot = 1;
                while (m_Pc.bag.Any(b => b.slot == slot)) slot++;
                item = NewBagItem(m_Pc.NewItemUid(), row.index, Math.Min(left, stack), slot);
                m_Pc.bag.Add(item);
                left -= item.count;
                Send(BagItemAdd(item));
            }
            return $", {row.name} now {m_Pc.bag.Where(b => b.index == row.index).Sum(b => b.count)}";
        }
    }
}
