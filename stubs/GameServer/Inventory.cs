// Stand-in for the game's servers: the inventory. Moving an item between the bag and the equipment
// (C2G_ITEM IP_MOVEINVEN: equip, unequip, swap) with the worn items' Item-table stats in the
// character's attributes; what a random box gives (its RandomBox row) and a guardian card's
// registration, both through Items.cs's item use; selling one stack or a bundle for the Item
// table's prices (IP_SELL); buying bag slots at GameData's price (INVENSLOT_EXTEND).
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
        static readonly Random s_BoxRandom = new Random();

        /// <summary>The attributes in the order of G2C_ATTRIBUTE's first 35 values (the 36th is the skill points).</summary>
        static readonly ATTRIBUTE_TYPE[] StatAttributes =
        {
            ATTRIBUTE_TYPE.A_LEVEL, ATTRIBUTE_TYPE.A_EXP, ATTRIBUTE_TYPE.A_CUR_HP, ATTRIBUTE_TYPE.A_MAX_HP, ATTRIBUTE_TYPE.A_CUR_MP, ATTRIBUTE_TYPE.A_MAX_MP,
            ATTRIBUTE_TYPE.A_HP_ABSORB, ATTRIBUTE_TYPE.A_MP_ABSORB, ATTRIBUTE_TYPE.A_MOVE_SPEED, ATTRIBUTE_TYPE.A_ATTACK_SPEED,
            ATTRIBUTE_TYPE.A_PHYSICAL_DMG, ATTRIBUTE_TYPE.A_PHYSICAL_DMG_INC, ATTRIBUTE_TYPE.A_PHYSICAL_DMG_PER,
            ATTRIBUTE_TYPE.A_MAGIC_DMG, ATTRIBUTE_TYPE.A_MAGIC_DMG_INC, ATTRIBUTE_TYPE.A_MAGIC_DMG_PER,
            ATTRIBUTE_TYPE.A_PHYSICAL_AC, ATTRIBUTE_TYPE.A_PHYSICAL_AC_INC, ATTRIBUTE_TYPE.A_PHYSICAL_AC_PER,
            ATTRIBUTE_TYPE.A_MAGIC_AC, ATTRIBUTE_TYPE.A_MAGIC_AC_INC, ATTRIBUTE_TYPE.A_MAGIC_AC_PER,
            ATTRIBUTE_TYPE.A_DMG_ALL_PER, ATTRIBUTE_TYPE.A_DMG_ALL_REDUCED_PER,
            ATTRIBUTE_TYPE.A_CRITICAL_PROB, ATTRIBUTE_TYPE.A_CRITICAL_PROB_RESIST, ATTRIBUTE_TYPE.A_CRITICAL_DMG, ATTRIBUTE_TYPE.A_CRITICAL_DMG_RESIST,
            ATTRIBUTE_TYPE.A_ACCURACY, ATTRIBUTE_TYPE.A_DODGE, ATTRIBUTE_TYPE.A_RECOVERY_HP, ATTRIBUTE_TYPE.A_RECOVERY_MP,
            ATTRIBUTE_TYPE.A_GOLD_INC, ATTRIBUTE_TYPE.A_EXP_INC, ATTRIBUTE_TYPE.A_SKILL_COOLTIME_DEC,
        };

        static XML_Item ItemRow(int index) => Tables.Get<XML_Item_Table>("Table_Item").mapItem.TryGetValue(index, out var row) ? row : null;

        static int GameConst(string type) => Const(type)?.value_1 ?? 0;

        /// <summary>The bag's size: GameData's default and the slots bought.</summary>
        int BagSize => GameConst("gct_inventory_default_num") + m_Pc.extraSlots;

        /// <summary>The first bag slot that holds nothing, or 0 when the bag is full.</summary>
        int FreeBagSlot()
        {
            for (int slot = 1; slot <= BagSize; slot++)
                if (!m_Pc.bag.Any(i => i.inventory == (byte)INVEN_TYPE.IT_BASE && i.slot == slot)) return slot;
            return 0;
        }

        /// <summary>The stats that the worn items give: the main stats (main_0N, value_0N) of their Item rows.</summary>
        Dictionary<ATTRIBUTE_TYPE, int> EquipStats()
        {
            var sum = new Dictionary<ATTRIBUTE_TYPE, int>();
            foreach (var row in m_Pc.bag.Where(i => i.inventory == (byte)INVEN_TYPE.IT_WEAR).Select(i => ItemRow(i.index)).Where(r => r != null))
                foreach (var (name, value) in new[] { (row.main_01, row.value_01), (row.main_02, row.value_02), (row.main_03, row.value_03) })
                    if (!string.IsNullOrEmpty(name) && Enum.TryParse<ATTRIBUTE_TYPE>(name.ToUpperInvariant(), out var attr))
                        sum[attr] = sum.GetValueOrDefault(attr) + value;
            return sum;
        }

        /// <summary>Adds the worn items' stats to G2C_ATTRIBUTE's values.</summary>
        void AddEquipStats(int[] stats)
        {
            foreach (var (attr, value) in EquipStats())
            {
                int i = Array.IndexOf(StatAttributes, attr);
                if (i >= 0) stats[i] += value;
            }
        }

        /// <summary>G2C_ITEM IP_ADD_FORCE: an item's whole record (ITEMREC without sockets), which the client
        /// takes as the item's new state: its count and place, the bag slot or the equipment it fills.
        /// Result 5 (IP_MOVEINVEN) is a move, without the "new" badges.</summary>
        static Packet ItemRecord(BagItem item, int result)
            => Record(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ADD_FORCE).b(result).d(item.index).I(item.uid).b(0), item, false);

        /// <summary>G2C_ITEM IP_CHANGE (a gain) or IP_CHANGE_FORCE (a loss): an item's or a currency's new count.</summary>
        void SendCount(j_enum_PACKET_COMMAND_TYPE kind, long uid, byte inventory, int slot, int count)
            => Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)kind).b(0).I(uid).b(inventory).w(slot).d(count));

        /// <summary>IP_MOVEINVEN (from inventory and slot, to inventory and slot): an item goes from the bag
        /// into the equipment slot its Item row names (what was worn there goes back to its bag slot), from
        /// the equipment into a free bag slot, or to another bag slot. The others on the map see it put on
        /// or taken off (IP_EQUIP, IP_PUTOFF); the character gets the attributes that the worn items
        /// change (G2C_UPDATEATTR) and each moved item's record.</summary>
        void MoveItem(byte fromInv, ushort fromSlot, byte toInv, ushort toSlot)
        {
            var item = m_Pc.bag.Find(i => i.inventory == fromInv && i.slot == fromSlot);
            var row = item == null ? null : ItemRow(item.index);
            var kind = row == null ? VelveVio.ITEM_EQUIP_SLOT.BASE : CommonUtil.CheckEquipSlot(row.slot_type);
            bool paired = kind == VelveVio.ITEM_EQUIP_SLOT.EARRING1 || kind == VelveVio.ITEM_EQUIP_SLOT.RING1;
            var other = m_Pc.bag.Find(i => i != item && i.inventory == toInv && i.slot == toSlot);
            string refused = item == null ? $"nothing in inventory {fromInv} slot {fromSlot}"
                : toInv == (byte)INVEN_TYPE.IT_WEAR && (kind == VelveVio.ITEM_EQUIP_SLOT.BASE || (toSlot != (int)kind && !(paired && toSlot == (int)kind + 1)))
                    ? $"{row.name} does not go in equipment slot {toSlot}"
                : toInv == (byte)INVEN_TYPE.IT_WEAR && row.userclass != m_Pc.cls && row.userclass != (int)PC_CLASS.PC_ALL ? $"{row.name} is not for class {m_Pc.cls}"
                : toInv == (byte)INVEN_TYPE.IT_BASE && (toSlot < 1 || toSlot > BagSize) ? $"bag slot {toSlot} is not in the bag of {BagSize}"
                : toInv != (byte)INVEN_TYPE.IT_WEAR && toInv != (byte)INVEN_TYPE.IT_BASE ? $"no inventory {toInv}"
                : other != null && fromInv == (byte)INVEN_TYPE.IT_WEAR ? $"bag slot {toSlot} holds {ItemRow(other.index)?.name}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] item move refused: {m_Pc.name}: {refused}");
                return;
            }
            var before = EquipStats();
            if (other != null) { other.inventory = fromInv; other.slot = fromSlot; }
            item.inventory = toInv; item.slot = toSlot;

            var moved = new List<Packet>();
            if (toInv == (byte)INVEN_TYPE.IT_WEAR)
                moved.Add(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_EQUIP).d(m_Oid).I(item.uid).d(item.index).b(0));
            else if (fromInv == (byte)INVEN_TYPE.IT_WEAR)
                moved.Add(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_PUTOFF).d(m_Oid).I(item.uid).d(item.index));
            foreach (var p in moved) { Send(p); foreach (var o in World.OnMap(this)) o.Send(p); }

            var after = EquipStats();
            var stats = AttributeStats();
            var changed = new List<string>();
            foreach (var attr in before.Keys.Union(after.Keys).Where(a => before.GetValueOrDefault(a) != after.GetValueOrDefault(a)))
            {
                int i = Array.IndexOf(StatAttributes, attr);
                if (i < 0) continue;
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)attr).d(stats[i]).d(0));
                changed.Add($"{attr} {stats[i] - after.GetValueOrDefault(attr) + before.GetValueOrDefault(attr)} -> {stats[i]}");
            }
            // the records last: the client redraws the inventory and its battle point from them
            if (other != null) Send(ItemRecord(other, (int)ITEM_PROTOCOL.IP_MOVEINVEN));
            Send(ItemRecord(item, (int)ITEM_PROTOCOL.IP_MOVEINVEN));
            string what = toInv == (byte)INVEN_TYPE.IT_WEAR ? $"equips {row.name} in slot {toSlot}" + (other != null ? $", {ItemRow(other.index)?.name} back to bag slot {fromSlot}" : "")
                : fromInv == (byte)INVEN_TYPE.IT_WEAR ? $"takes off {row.name} into bag slot {toSlot}"
                : $"moves {row.name} to bag slot {toSlot}" + (other != null ? $", {ItemRow(other.index)?.name} to bag slot {fromSlot}" : "");
            Console.Out.WriteLine($"[GameServer] item move: {m_Pc.name} {what}{(changed.Count > 0 ? "; " + string.Join(", ", changed) : "")}");
        }

        /// <summary>Whether the bag has a free slot for each item a random box gives (its row's fix_count and
        /// the item's random_box_get_count, as UIInventoryInfoPage.EquipItem counts them).</summary>
        bool RandomBoxFits(XML_Item_Effect_RandomBox use)
        {
            var box = Tables.Get<XML_RandomBox_Table>("Table_RandomBox").random_box.Find(b => b.index == use.random_box_index);
            int used = m_Pc.bag.Count(i => i.inventory == (byte)INVEN_TYPE.IT_BASE);
            return box != null && use.random_box_get_count + box.fix_count <= BagSize - used;
        }

        /// <summary>A random box's contents (its RandomBox row): the first fix_count entries of its list and
        /// random_box_get_count more drawn from the rest, one of each, into the bag (a currency to its
        /// count); the client shows them from IP_ITEM_RANDOM_USE (index, count, uid each), or from
        /// IP_ITEM_RANDOM_USE_SHOP for a box bought in the store.</summary>
        string OpenRandomBox(XML_Item_Effect_RandomBox use, j_enum_PACKET_COMMAND_TYPE kind = j_enum_PACKET_COMMAND_TYPE.IP_ITEM_RANDOM_USE)
        {
            var box = Tables.Get<XML_RandomBox_Table>("Table_RandomBox").random_box.Find(b => b.index == use.random_box_index);
            var list = box?.random_list.FirstOrDefault()?.random_item_info.Select(i => i.item_index).ToList() ?? new List<int>();
            var got = list.Take(box?.fix_count ?? 0).ToList();
            var rest = list.Skip(got.Count).ToList();
            for (int n = 0; n < use.random_box_get_count && rest.Count > 0; n++)
            {
                int pick = s_BoxRandom.Next(rest.Count);
                got.Add(rest[pick]);
                rest.RemoveAt(pick);
            }
            var result = P(G2C_PROTOCOL.G2C_ITEM).b((int)kind).w(got.Count);
            foreach (int index in got) result.d(index).d(1).I(GiveItem(index, 1));
            Send(result);
            return $", box {use.random_box_index} gives {string.Join(", ", got.Select(i => ItemRow(i)?.name ?? i.ToString()))}";
        }

        /// <summary>An item into the character's bag: a currency adds to its count (IP_CHANGE), a general
        /// item to its stack (IP_CHANGE), anything else takes a free bag slot (IP_ADD_FORCE); gives its uid.</summary>
        long GiveItem(int index, int count)
        {
            var row = ItemRow(index);
            if (row?.main_type == "ic_money")
            {
                var money = (VelveVio.ITEM_MONEY_TYPE)index;
                if (money == VelveVio.ITEM_MONEY_TYPE.IMT_GOLD) m_Pc.gold += count;
                else if (money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED) m_Pc.redDiamond += count;
                else if (money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE) m_Pc.blueDiamond += count;
                int total = money == VelveVio.ITEM_MONEY_TYPE.IMT_GOLD ? m_Pc.gold : money == VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED ? m_Pc.redDiamond : m_Pc.blueDiamond;
                SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE, MoneyUid(money), (byte)INVEN_TYPE.IT_MONEY, 0, total);
                return MoneyUid(money);
            }
            var stack = row?.main_type == "ic_general" ? m_Pc.bag.Find(i => i.index == index && i.inventory == (byte)INVEN_TYPE.IT_BASE) : null;
            if (stack != null)
            {
                stack.count += count;
                SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE, stack.uid, stack.inventory, stack.slot, stack.count);
                return stack.uid;
            }
            var item = new BagItem { uid = m_Pc.NewItemUid(), index = index, count = count, slot = FreeBagSlot() };
            m_Pc.bag.Add(item);
            Send(ItemRecord(item, 0));
            return item.uid;
        }

        /// <summary>A guardian card's guardian joins the character's guardians at level 1 (G2C_GUARDIAN
        /// GDP_INSERT, which the client shows in the register result).</summary>
        string RegisterGuardian(int guardianIndex)
        {
            m_Pc.guardians[guardianIndex] = 1;
            Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_INSERT).d(guardianIndex).d(1).d(0));
            var row = Tables.Get<XML_Guardian_Table>("Table_Guardian").guardian.Find(g => g.index == guardianIndex);
            return $", guardian {row?.name ?? guardianIndex.ToString()} ({guardianIndex}) registered";
        }

        /// <summary>IP_SELL (n, then n × uid, inventory, slot, count): each bag item goes (IP_DEL) or its
        /// stack shrinks (IP_CHANGE_FORCE), and the gold rises by its Item row's sell_price per piece
        /// (IP_CHANGE on the gold). Worn items and counts the stack does not have are refused.</summary>
        void SellItems(Reader r)
        {
            int n = r.b();
            var sold = new List<string>();
            int gold = m_Pc.gold;
            for (int k = 0; k < n; k++)
            {
                long uid = r.I(); byte inventory = r.b(); ushort slot = r.w(); int count = r.d();
                var item = m_Pc.bag.Find(i => i.uid == uid);
                var row = item == null ? null : ItemRow(item.index);
                string refused = row == null ? $"no item {uid}"
                    : item.inventory != (byte)INVEN_TYPE.IT_BASE ? $"{row.name} is worn"
                    : count < 1 || count > item.count ? $"{row.name}: {count} of {item.count}" : null;
                if (refused != null)
                {
                    Console.Out.WriteLine($"[GameServer] item sell refused: {m_Pc.name}: {refused}");
                    continue;
                }
                item.count -= count;
                m_Pc.gold += row.sell_price * count;
                if (item.count > 0)
                    SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, item.uid, item.inventory, item.slot, item.count);
                else
                {
                    m_Pc.bag.Remove(item);
                    Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(item.uid).b(item.inventory).w(item.slot));
                }
                sold.Add($"{row.name} x{count} for {row.sell_price * count}");
            }
            if (sold.Count == 0) return;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.gold);
            Console.Out.WriteLine($"[GameServer] item sell: {m_Pc.name} sells {string.Join(", ", sold)}; gold {gold} -> {m_Pc.gold}");
        }

        /// <summary>INVENSLOT_EXTEND (slots): GameData's gct_inventory_expand_count more bag slots for
        /// gct_inventory_expand_price red diamonds, up to gct_inventory_max_num; the new size (IP_MAX_COUNT,
        /// the slots bought) and the red diamonds left (IP_CHANGE_FORCE).</summary>
        void ExtendInventory(int slots)
        {
            int price = GameConst("gct_inventory_expand_price"), size = BagSize;
            string refused = slots != GameConst("gct_inventory_expand_count") ? $"{slots} slots are not sold"
                : size + slots > GameConst("gct_inventory_max_num") ? $"the bag of {size} is at its largest"
                : m_Pc.redDiamond < price ? $"costs {price} red diamonds, has {m_Pc.redDiamond}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] inventory extend refused: {m_Pc.name}: {refused}");
                return;
            }
            int red = m_Pc.redDiamond;
            m_Pc.redDiamond -= price;
            m_Pc.extraSlots += slots;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.redDiamond);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_MAX_COUNT).b(1).w(m_Pc.extraSlots));
            Console.Out.WriteLine($"[GameServer] inventory extend: {m_Pc.name} bag {size} -> {BagSize}, red diamonds {red} -> {m_Pc.redDiamond}");
        }
    }
}
