// Stand-in for the game's servers: the trade between two characters on a map (C2G_ITEM IP_TRADE_*
// sub-codes, answered in G2C_ITEM IP_ITEM_TRADE_*). The ask goes to the other's session, which
// answers; on a yes both open the trade window. It has one item slot and one red-diamond slot that
// either side fills from its own bag; the side that filled a slot locks it, the other confirms it,
// and once every filled slot is confirmed the item and the diamonds go to the other side (the bag
// and currency packets to each). A cancel closes it on both and moves nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>A trade: asked (open false) or open, with its two slots.</summary>
    sealed class TradeDeal
    {
        public GameSession asker, other;
        public bool open;
        public GameSession itemOwner, diaOwner;      // who filled each slot (null: empty)
        public long itemUid;
        public int itemCount, diamonds;
        public bool itemLocked, itemConfirmed, diaLocked, diaConfirmed;
        public GameSession Partner(GameSession s) => s == asker ? other : asker;
    }

    /// <summary>The trades asked or open, each under both its sessions.</summary>
    static class TradeBook
    {
        public static readonly object Lock = new object();
        public static readonly Dictionary<GameSession, TradeDeal> Deals = new Dictionary<GameSession, TradeDeal>();
    }

    sealed partial class GameSession
    {
        static Packet TradePacket(j_enum_PACKET_COMMAND_TYPE kind) => P(G2C_PROTOCOL.G2C_ITEM).b((int)kind);

        void HandleTrade(ITEM_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            lock (TradeBook.Lock)
            {
                switch (sub)
                {
                    case ITEM_PROTOCOL.IP_TRADE_ASK: TradeAsk(r.s()); break;
                    case ITEM_PROTOCOL.IP_TRADE_ANSWER: r.s(); TradeAnswer(r.d(), r.d()); break;
                    case ITEM_PROTOCOL.IP_TRADE_REGISTER_ITEM: TradeRegisterItem(r.I(), r.b(), r.w(), r.d()); break;
                    case ITEM_PROTOCOL.IP_TRADE_REGISTER_DIAMOND: TradeRegisterDiamonds(r.d()); break;
                    case ITEM_PROTOCOL.IP_TRADE_LOCK_ITEM: TradeStep(sub, true, false); break;
                    case ITEM_PROTOCOL.IP_TRADE_LOCK_DIAMOND: TradeStep(sub, false, false); break;
                    case ITEM_PROTOCOL.IP_TRADE_CONFIRM_ITEM: TradeStep(sub, true, true); break;
                    case ITEM_PROTOCOL.IP_TRADE_CONFIRM_DIAMOND: TradeStep(sub, false, true); break;
                    case ITEM_PROTOCOL.IP_TRADE_CANCEL: TradeCancel(); break;
                }
            }
        }

        bool TradeRefuse(string why)
        {
            Console.Out.WriteLine($"[GameServer] trade refused: {m_Pc.name} {why}");
            return false;
        }

        /// <summary>The open trade of this session, or a refusal.</summary>
        TradeDeal OpenDeal(string what)
        {
            var deal = TradeBook.Deals.GetValueOrDefault(this);
            if (deal == null || !deal.open) TradeRefuse($"{what}: no trade open");
            return deal != null && deal.open ? deal : null;
        }

        /// <summary>IP_TRADE_ASK (name): the character of that name on the map, neither of them trading,
        /// is asked (IP_ITEM_TRADE_ASK: the asker's object, the other's, a serial, the asker's name);
        /// else the asker's trade is off (IP_ITEM_TRADE_CLOSE).</summary>
        void TradeAsk(string name)
        {
            var other = World.OnMap(this).Find(s => s.pc?.name == name);
            string why = other == null ? $"asks {name}: not on the map" : TradeBook.Deals.ContainsKey(this) ? "is trading already"
                : TradeBook.Deals.ContainsKey(other) ? $"asks {name}: {name} is trading" : null;
            if (why != null) { TradeRefuse(why); Send(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CLOSE)); return; }
            var deal = new TradeDeal { asker = this, other = other };
            TradeBook.Deals[this] = TradeBook.Deals[other] = deal;
            other.Send(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_ASK).d(m_Oid).d(other.m_Oid).d(m_Pc.pid).s(m_Pc.name));
            Console.Out.WriteLine($"[GameServer] trade ask: {m_Pc.name} asks {name}");
        }

        /// <summary>IP_TRADE_ANSWER (name, key: the asker's object, answer): yes opens the window on both
        /// (IP_ITEM_TRADE_OPEN with the other's object); no closes the asker's trade.</summary>
        void TradeAnswer(int askerOid, int answer)
        {
            var deal = TradeBook.Deals.GetValueOrDefault(this);
            if (deal == null || deal.open || deal.other != this || deal.asker.m_Oid != askerOid) { TradeRefuse($"answers object {askerOid}: no ask from it"); return; }
            if (answer != 1)
            {
                TradeEnd(deal);
                deal.asker.Send(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CLOSE));
                Console.Out.WriteLine($"[GameServer] trade answer: {m_Pc.name} declines {deal.asker.pc.name}'s trade");
                return;
            }
            deal.open = true;
            deal.asker.Send(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_OPEN).d(m_Oid));
            Send(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_OPEN).d(deal.asker.m_Oid));
            Console.Out.WriteLine($"[GameServer] trade open: {deal.asker.pc.name} and {m_Pc.name}");
        }

        /// <summary>IP_TRADE_REGISTER_ITEM (item id, inventory, slot, count): a tradable bag item (its Item
        /// row's trade) of this side fills the empty item slot; both see it (IP_ITEM_TRADE_REGISTER_RET).</summary>
        void TradeRegisterItem(long uid, byte inventory, ushort slot, int count)
        {
            var deal = OpenDeal("item");
            if (deal == null) return;
            var item = m_Pc.bag.Find(i => i.uid == uid);
            var row = item == null ? null : ItemRow(item.index);
            string why = deal.itemOwner != null ? "offers an item: the item slot is taken"
                : row == null || item.inventory != (byte)INVEN_TYPE.IT_BASE ? $"offers item {uid}: not in its bag"
                : row.trade == 0 ? $"offers {row.name}: not tradable" : count < 1 || count > item.count ? $"offers {count} of {item.count} {row.name}" : null;
            if (why != null) { TradeRefuse(why); return; }
            deal.itemOwner = this; deal.itemUid = uid; deal.itemCount = count;
            var shown = new BagItem { uid = item.uid, index = item.index, count = count, slot = item.slot, inventory = item.inventory, level = item.level,
                enchant = item.enchant, transCount = item.transCount, exp = item.exp, skill = item.skill, skillLevel = item.skillLevel, skillBonus = item.skillBonus };
            Array.Copy(item.attr, shown.attr, 5); Array.Copy(item.attrValue, shown.attrValue, 5);
            var p = Record(TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_REGISTER_RET).d(m_Oid).d(count).d(item.index).I(item.uid).b(0), shown, true);
            Send(p); deal.Partner(this).Send(p);
            Console.Out.WriteLine($"[GameServer] trade item: {m_Pc.name} offers {row.name} x{count}");
        }

        /// <summary>IP_TRADE_REGISTER_DIAMOND (count): red diamonds it has fill the empty diamond slot;
        /// both see them (IP_ITEM_TRADE_DIA_REGISTER_RET).</summary>
        void TradeRegisterDiamonds(int count)
        {
            var deal = OpenDeal("diamonds");
            if (deal == null) return;
            string why = deal.diaOwner != null ? "offers red diamonds: the diamond slot is taken"
                : count < 1 || count > m_Pc.redDiamond ? $"offers {count} red diamonds, has {m_Pc.redDiamond}" : null;
            if (why != null) { TradeRefuse(why); return; }
            deal.diaOwner = this; deal.diamonds = count;
            var p = TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_REGISTER_RET).d(m_Oid).d(count);
            Send(p); deal.Partner(this).Send(p);
            Console.Out.WriteLine($"[GameServer] trade diamonds: {m_Pc.name} offers {count} red diamonds");
        }

        /// <summary>A lock (by the side that filled the slot) or a confirm (by the other side, once
        /// locked) of the item or diamond slot; both see it. Every filled slot confirmed completes the trade.</summary>
        void TradeStep(ITEM_PROTOCOL sub, bool item, bool confirm)
        {
            var deal = OpenDeal(sub.ToString());
            if (deal == null) return;
            var owner = item ? deal.itemOwner : deal.diaOwner;
            bool locked = item ? deal.itemLocked : deal.diaLocked, confirmed = item ? deal.itemConfirmed : deal.diaConfirmed;
            string slot = item ? "the item" : "the diamonds";
            string why = owner == null ? $"{sub}: {slot} slot is empty"
                : !confirm && owner != this ? $"locks {slot} of the other side" : !confirm && locked ? $"locks {slot} twice"
                : confirm && owner == this ? $"confirms its own {slot}" : confirm && !locked ? $"confirms {slot} before the lock" : confirm && confirmed ? $"confirms {slot} twice" : null;
            if (why != null) { TradeRefuse(why); return; }
            if (item) { if (confirm) deal.itemConfirmed = true; else deal.itemLocked = true; }
            else { if (confirm) deal.diaConfirmed = true; else deal.diaLocked = true; }
            var kind = item ? (confirm ? j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CONFIRM_RET : j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_LOCK_RET)
                : (confirm ? j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_CONFIRM_RET : j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_LOCK_RET);
            var p = TradePacket(kind).d(m_Oid);
            Send(p); deal.Partner(this).Send(p);
            Console.Out.WriteLine($"[GameServer] trade {(confirm ? "confirm" : "lock")}: {m_Pc.name} {(confirm ? "confirms" : "locks")} {slot}");
            if ((deal.itemOwner == null || deal.itemConfirmed) && (deal.diaOwner == null || deal.diaConfirmed)) TradeComplete(deal);
        }

        /// <summary>The filled slots change hands: the item leaves its owner's bag (IP_CHANGE_FORCE or IP_DEL)
        /// for the other's (a stack through GiveItem, an item with its record and a new id), the red
        /// diamonds likewise (IP_CHANGE_FORCE, IP_CHANGE); both get IP_ITEM_TRADE_COMPLETE.</summary>
        void TradeComplete(TradeDeal deal)
        {
            var moved = new List<string>();
            if (deal.itemOwner != null)
            {
                var from = deal.itemOwner; var to = deal.Partner(from);
                var item = from.m_Pc.bag.Find(i => i.uid == deal.itemUid);
                var row = item == null ? null : ItemRow(item.index);
                if (item != null && item.count >= deal.itemCount)
                {
                    if (row.main_type == "ic_general" || deal.itemCount < item.count)
                    {
                        from.Consume(item, deal.itemCount);
                        to.GiveItem(item.index, deal.itemCount);
                    }
                    else
                    {
                        from.m_Pc.bag.Remove(item);
                        from.Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(item.uid).b(item.inventory).w(item.slot));
                        item.uid = to.m_Pc.NewItemUid(); item.slot = to.FreeBagSlot();
                        to.m_Pc.bag.Add(item);
                        to.Send(ItemRecord(item, 0));
                    }
                    moved.Add($"{from.m_Pc.name} gives {to.m_Pc.name} {row.name} x{deal.itemCount}");
                }
            }
            if (deal.diaOwner != null)
            {
                var from = deal.diaOwner; var to = deal.Partner(from);
                int a = from.m_Pc.redDiamond, b = to.m_Pc.redDiamond;
                if (a >= deal.diamonds)
                {
                    from.SpendRedDiamonds(deal.diamonds);
                    to.GiveItem((int)VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED, deal.diamonds);
                    moved.Add($"{from.m_Pc.name} gives {to.m_Pc.name} {deal.diamonds} red diamonds ({a} -> {from.m_Pc.redDiamond}, {b} -> {to.m_Pc.redDiamond})");
                }
            }
            TradeEnd(deal);
            var done = TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_COMPLETE).d(1);
            deal.asker.Send(done); deal.other.Send(done);
            Console.Out.WriteLine($"[GameServer] trade complete: {string.Join("; ", moved)}");
        }

        /// <summary>IP_TRADE_CANCEL: the trade asked or open closes on both (IP_ITEM_TRADE_CLOSE); nothing moves.</summary>
        void TradeCancel()
        {
            var deal = TradeBook.Deals.GetValueOrDefault(this);
            if (deal == null) { Console.Out.WriteLine($"[GameServer] trade cancel: {m_Pc.name} has no trade"); return; }
            TradeEnd(deal);
            var p = TradePacket(j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CLOSE);
            deal.asker.Send(p); deal.other.Send(p);
            Console.Out.WriteLine($"[GameServer] trade cancel: {m_Pc.name} closes the trade with {deal.Partner(this).m_Pc.name}; nothing moves");
        }

        static void TradeEnd(TradeDeal deal)
        {
            TradeBook.Deals.Remove(deal.asker);
            TradeBook.Deals.Remove(deal.other);
        }
    }
}
