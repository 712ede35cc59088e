// Stand-in for the game's servers: the character's bag (the items it starts with, sent at load) and
// the use of an item from it (C2G_ITEM IP_USE): a potion heals by its Item-table row, a buff item
// puts its buff on the character (G2C_BUFF), which the character may cancel (ETCP_CANCEL_BUFF); a
// random box and a guardian card are opened and registered in Inventory.cs.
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
        /// <summary>What a new character carries in its bag: each GameData constant "gct_start_item" names
        /// (item index, count) pairs in its values (value_1 to value_20), as "gct_start_money" does for currencies;
        /// an item of another class (its Item row's use_class) is not for this character.</summary>
        public static List<BagItem> StartingItems(Character pc)
        {
            var bag = new List<BagItem>();
            foreach (var c in Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].general_const_value[0].const_value.FindAll(v => v.const_type == "gct_start_item"))
            {
                int[] v = { c.value_1, c.value_2, c.value_3, c.value_4, c.value_5, c.value_6, c.value_7, c.value_8, c.value_9, c.value_10,
                    c.value_11, c.value_12, c.value_13, c.value_14, c.value_15, c.value_16, c.value_17, c.value_18, c.value_19, c.value_20 };
                for (int i = 0; i + 1 < v.Length; i += 2)
                    // an item that does not stack (nps 1, equipment) comes as that many items
                    for (int n = ItemRow(v[i])?.nps == 1 ? v[i + 1] : Math.Min(v[i + 1], 1); n > 0 && v[i] != 0 && (ItemRow(v[i]).userclass == pc.cls || ItemRow(v[i]).userclass == (int)PC_CLASS.PC_ALL); n--)
                        bag.Add(NewBagItem(pc.NewItemUid(), v[i], ItemRow(v[i])?.nps == 1 ? 1 : v[i + 1], bag.Count + 1));
            }
            return bag;
        }

        /// <summary>The bag with the load: its size (IP_MAX_COUNT, no slots bought yet), then one
        /// IP_ADD per item in it.</summary>
        void SendItems()
        {
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_MAX_COUNT).b(1).w(m_Pc.extraSlots));
            foreach (var item in m_Pc.bag)
                Send(BagItemAdd(item));
        }

        void HandleItem(ITEM_PROTOCOL sub, Reader r)
        {
            switch (sub)
            {
                case ITEM_PROTOCOL.IP_USE:
                    if (m_Pc != null) UseItem(r.I(), r.b(), r.w());
                    break;
                case ITEM_PROTOCOL.IP_MOVEINVEN:
                    if (m_Pc != null) MoveItem(r.b(), r.w(), r.b(), r.w());
                    break;
                case ITEM_PROTOCOL.IP_SELL:
                    if (m_Pc != null) SellItems(r);
                    break;
                case ITEM_PROTOCOL.INVENSLOT_EXTEND:
                    if (m_Pc != null) ExtendInventory(r.w());
                    break;
                case ITEM_PROTOCOL.IP_LEVELUP_REQUEST: if (m_Pc != null) SmithLevelUp(r); break;
                case ITEM_PROTOCOL.IP_ENCHANT:
                case ITEM_PROTOCOL.IP_ENCHANT_BLESS: if (m_Pc != null) SmithEnchant(sub, r); break;
                case ITEM_PROTOCOL.IP_PROMOTION_REQUEST: if (m_Pc != null) SmithPromotion(r); break;
                case ITEM_PROTOCOL.IP_COMPOSE_REQUEST: if (m_Pc != null) SmithCompose(r); break;
                case ITEM_PROTOCOL.IP_OPTION_CHANGE_ALL: if (m_Pc != null) SmithOptionChange(r, false); break;
                case ITEM_PROTOCOL.IP_OPTION_CHANGE_SELECT: if (m_Pc != null) SmithOptionChange(r, true); break;
                case ITEM_PROTOCOL.IP_TRANSCEND: if (m_Pc != null) SmithTranscend(r); break;
                case ITEM_PROTOCOL.IP_SIGNATURE_SKILLUP: if (m_Pc != null) SmithSkillUp(r); break;
                case ITEM_PROTOCOL.IP_DECOMPOSITION_REQUEST: if (m_Pc != null) Decompose(r); break;
                case ITEM_PROTOCOL.IP_BUY: if (m_Pc != null) BuyGoods(r); break;
                case ITEM_PROTOCOL.IP_TRADE_ASK: case ITEM_PROTOCOL.IP_TRADE_ANSWER: case ITEM_PROTOCOL.IP_TRADE_REGISTER_ITEM:
                case ITEM_PROTOCOL.IP_TRADE_REGISTER_DIAMOND: case ITEM_PROTOCOL.IP_TRADE_LOCK_ITEM: case ITEM_PROTOCOL.IP_TRADE_LOCK_DIAMOND:
                case ITEM_PROTOCOL.IP_TRADE_CONFIRM_ITEM: case ITEM_PROTOCOL.IP_TRADE_CONFIRM_DIAMOND: case ITEM_PROTOCOL.IP_TRADE_CANCEL: HandleTrade(sub, r); break;
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: C2G_ITEM {sub}");
                    break;
            }
        }

        /// <summary>IP_USE (item id, inventory, slot): one of the stack is spent (G2C_ITEM IP_CHANGE_FORCE,
        /// the change that counts as a use, and IP_DEL once none is left) and its Item-table use effect
        /// applies: an HP or MP potion restores its value_01 in percent of the maximum (as the client
        /// reckons it when it plays alone), capped there (G2C_UPDATEATTR); a buff item puts its buff on
        /// the character for the buff_time of its item skill's row (G2C_BUFF BUFF_ADD).</summary>
        void UseItem(long uid, byte inventory, ushort slot)
        {
            var item = m_Pc.bag.Find(i => i.uid == uid);
            var row = item == null ? null : Tables.Get<XML_Item_Table>("Table_Item").item.Find(x => x.index == item.index);
            var effect = row?.use_effect.FirstOrDefault();
            if (effect == null || item.count <= 0)
            {
                Console.Out.WriteLine($"[GameServer] item use refused: {m_Pc.name} has no usable item {uid}");
                return;
            }
            if (effect.iut_guardian_card.Count > 0 && m_Pc.guardians.ContainsKey(effect.iut_guardian_card[0].guardian_index))
            {
                Console.Out.WriteLine($"[GameServer] item use refused: {m_Pc.name} has guardian {effect.iut_guardian_card[0].guardian_index} already");
                return;
            }
            if (effect.iut_random_box.Count > 0 && !RandomBoxFits(effect.iut_random_box[0]))
            {
                Console.Out.WriteLine($"[GameServer] item use refused: {m_Pc.name} has no room in the bag for {row.name}");
                return;
            }
            item.count--;
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(item.uid)
                .b((int)INVEN_TYPE.IT_BASE).w(item.slot).d(item.count));
            if (item.count == 0)
            {
                m_Pc.bag.Remove(item);
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(item.uid).b((int)INVEN_TYPE.IT_BASE).w(item.slot));
            }
            string what = $"{m_Pc.name} uses {row.name} ({item.count} left)";
            if (effect.iut_potion_hp.Count > 0)
            {
                int before = m_Pc.curHp;
                m_Pc.curHp = Math.Min(m_Pc.maxHp, m_Pc.curHp + effect.iut_potion_hp[0].value_01 * m_Pc.maxHp / 100);
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_HP).d(m_Pc.curHp).d(0));
                what += $", HP {before} -> {m_Pc.curHp}";
            }
            if (effect.iut_potion_mp.Count > 0)
            {
                int before = m_Pc.curMp;
                m_Pc.curMp = Math.Min(m_Pc.maxMp, m_Pc.curMp + effect.iut_potion_mp[0].value_01 * m_Pc.maxMp / 100);
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_MP).d(m_Pc.curMp).d(0));
                what += $", MP {before} -> {m_Pc.curMp}";
            }
            foreach (var buff in effect.iut_buff)
            {
                int seconds = BuffTime(buff.buff_index, buff.buff_level);
                m_Pc.buffs[buff.buff_index] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + seconds * 1000L;
                var add = P(G2C_PROTOCOL.G2C_BUFF).b((int)NetEventState.BUFF_ADD).d(m_Oid).d(buff.buff_index).d(seconds).b(buff.buff_level);
                Send(add);
                foreach (var other in World.OnMap(this)) other.Send(add);
                what += $", buff {buff.buff_index} for {seconds} s";
            }
            if (effect.iut_random_box.Count > 0) what += OpenRandomBox(effect.iut_random_box[0]);
            if (effect.iut_guardian_card.Count > 0) what += RegisterGuardian(effect.iut_guardian_card[0].guardian_index);
            Console.Out.WriteLine($"[GameServer] item use: {what}");
        }

        /// <summary>How long an item's buff lasts, in seconds: the buff_time of that buff in the item
        /// skill (turn "titem") that carries it, at that level.</summary>
        static int BuffTime(int buffIndex, int level)
        {
            var effect = Tables.Get<XML_Skill_Table>("Table_Skill").skill.Where(s => s.turn == "titem")
                .Select(s => s.getLevelInfo(level)).Where(l => l != null)
                .SelectMany(l => l.sk_effect).SelectMany(e => e.se_buff).FirstOrDefault(e => e.buff_index == buffIndex);
            return effect?.buff_time ?? 0;
        }

        /// <summary>ETCP_CANCEL_BUFF (buff index): the character drops that buff, if the Buff table lets
        /// it be cancelled (G2C_BUFF BUFF_REMOVE).</summary>
        void CancelBuff(int buffIndex)
        {
            if (m_Pc == null) return;
            var row = Tables.Get<XML_Buff_Table>("Table_Buff").buff.Find(b => b.index == buffIndex);
            if (row == null || row.can_cancel != 1 || !m_Pc.buffs.Remove(buffIndex))
            {
                Console.Out.WriteLine($"[GameServer] buff cancel refused: {m_Pc.name} has no cancellable buff {buffIndex}");
                return;
            }
            var remove = P(G2C_PROTOCOL.G2C_BUFF).b((int)NetEventState.BUFF_REMOVE).d(m_Oid).d(buffIndex);
            Send(remove);
            foreach (var other in World.OnMap(this)) other.Send(remove);
            Console.Out.WriteLine($"[GameServer] buff cancel: {m_Pc.name} drops {row.name_string} ({buffIndex})");
        }
    }
}
