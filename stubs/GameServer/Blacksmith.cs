// Stand-in for the game's servers: the blacksmith (C2G_ITEM level-up, enchant, promotion, compose,
// option change, transcend and signature skill-up). Each request is checked against the character's
// bag and money and the tables the client reads (the Item table, GameData's item_grade_info,
// item_enchant_info, item_sub_attr_info, gct_item_transcend_info, gct_item_signature_skill_up_info,
// the Skill table); what it spends and the changed item are sent before the result that the
// blacksmith window waits for.
using System;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;
using VelveVio;

namespace GameServer
{
    sealed partial class GameSession
    {
        static readonly Random s_SmithRandom = new Random();

        static XML_GameData GameData => Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0];
        static XML_GameData_general_const_value Const(string type) => GameData.general_const_value[0].const_value.Find(v => v.const_type == type);

        /// <summary>The item_grade_info row of an item's grade and main type.</summary>
        static XML_GameData_item_grade_infoData GradeInfo(XML_Item row)
            => GameData.item_grade_info[0].item_grade_info.Find(g => g.grade == row.grade && g.item_main_type == row.main_type);

        /// <summary>An item's highest level: its grade's levelup_max_level, raised by transcend_level
        /// (gct_item_transcend_info value_2) for each transcendence.</summary>
        static int MaxLevel(BagItem item)
            => (GradeInfo(ItemRow(item.index))?.levelup_max_level ?? 0) + item.transCount * (Const("gct_item_transcend_info")?.value_2 ?? 0);

        /// <summary>A new bag item: a weapon carries its row's signature skill (skilltype) at level 1.</summary>
        static BagItem NewBagItem(long uid, int index, int count, int slot)
        {
            int skill = ItemRow(index)?.skilltype ?? 0;
            return new BagItem { uid = uid, index = index, count = count, slot = slot, skill = skill, skillLevel = (byte)(skill != 0 ? 1 : 0) };
        }

        /// <summary>An item's record (ITEMREC) after its id, as IP_ADD, IP_ADD_FORCE (no sockets) and
        /// IP_ITEM_COMPOSE_RET read it.</summary>
        static Packet Record(Packet p, BagItem item, bool sockets)
        {
            p.d(0).d(item.count).b(item.inventory).w(item.slot).d(0)                       // bit, count, inventory (worn or bag), slot, data
             .b(0).b(item.level).b(item.transCount).b(0).d(item.exp).b(item.enchant).b(0);   // grade, level, transcend count and bonus, exp, enchant, property
            for (int i = 0; i < 5; i++) p.b(item.attr[i]).d(item.attrValue[i]);          // options
            p.d(item.skill).b(item.skillLevel).b(item.skillBonus);                        // signature skill, its level and bonus
            if (sockets) for (int i = 0; i < 6; i++) p.I(0);
            return p;
        }

        /// <summary>G2C_ITEM IP_ADD of a bag item with its whole record (the load).</summary>
        static Packet BagItemAdd(BagItem item)
            => Record(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ADD).b(0).d(item.index).I(item.uid).b(0), item, true);

        /// <summary>G2C_ITEM IP_ADD_FORCE of a known item: the client refreshes its record (5: no "new" badge).</summary>
        void SendItemRecord(BagItem item)
            => Send(Record(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ADD_FORCE).b(5).d(item.index).I(item.uid).b(0), item, false));

        /// <summary>Spends n of a bag stack: IP_CHANGE_FORCE with what is left, IP_DEL once none is.</summary>
        void Consume(BagItem item, int n)
        {
            item.count -= n;
            if (item.count > 0)
            {
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(item.uid).b((int)INVEN_TYPE.IT_BASE).w(item.slot).d(item.count));
                return;
            }
            m_Pc.bag.Remove(item);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(item.uid).b((int)INVEN_TYPE.IT_BASE).w(item.slot));
        }

        /// <summary>Takes gold off the character: IP_CHANGE_FORCE of its gold.</summary>
        void SpendGold(int gold)
        {
            if (gold == 0) return;
            m_Pc.gold -= gold;
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(ITEM_MONEY_TYPE.IMT_GOLD))
                .b((int)INVEN_TYPE.IT_MONEY).w(0).d(m_Pc.gold));
        }

        /// <summary>Takes red diamonds off the character: IP_CHANGE_FORCE of its red diamonds.</summary>
        void SpendRedDiamonds(int count)
        {
            m_Pc.redDiamond -= count;
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(ITEM_MONEY_TYPE.IMT_DIAMOND_RED))
                .b((int)INVEN_TYPE.IT_MONEY).w(0).d(m_Pc.redDiamond));
        }

        /// <summary>A refused request; a window that waits for its result gets it as a failure (reply).</summary>
        bool SmithRefuse(string what, string why, Packet reply = null)
        {
            if (reply != null) Send(reply);
            Console.Out.WriteLine($"[GameServer] {what} refused: {m_Pc.name} {why}");
            return false;
        }

        /// <summary>The materials of a request, (item id, inventory, slot, count) each: all in the bag
        /// with that many, else null.</summary>
        (BagItem item, int count)[] Materials(Reader r, int n)
        {
            var list = new (BagItem, int)[n];
            bool ok = true;
            for (int i = 0; i < n; i++)
            {
                long uid = r.I(); r.b(); r.w(); int count = r.d();
                var item = m_Pc.bag.Find(b => b.uid == uid);
                ok &= item != null && count > 0 && item.count >= count;
                list[i] = (item, count);
            }
            return ok ? list : null;
        }

        /// <summary>IP_LEVELUP_REQUEST (base type, item, the level and exp the client foresees, materials):
        /// the materials' Item-row item_levelup_exp times their count is added to the item's exp and
        /// spent level by level at its grade's item_exp_per_level, up to its highest level; each
        /// material costs its item_levelup_gold. IP_ITEM_LEVEL_RET gives the new level and exp.</summary>
        void SmithLevelUp(Reader r)
        {
            r.b();
            long uid = r.I(); r.b(); r.w(); r.b(); r.d();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var materials = Materials(r, r.b());
            if (item == null || materials == null || materials.Length == 0 || materials.Any(m => m.item == item)) { SmithRefuse("item level-up", "has no such item or materials"); return; }
            var row = ItemRow(item.index);
            int perLevel = GradeInfo(row)?.item_exp_per_level ?? 0, max = MaxLevel(item);
            int gold = materials.Sum(m => ItemRow(m.item.index).item_levelup_gold * m.count);
            int exp = item.exp + materials.Sum(m => ItemRow(m.item.index).item_levelup_exp * m.count);
            if (perLevel <= 0 || item.level >= max) { SmithRefuse("item level-up", $"cannot raise {row.name} past level {item.level}"); return; }
            if (m_Pc.gold < gold) { SmithRefuse("item level-up", $"has {m_Pc.gold} gold of {gold}"); return; }
            int before = item.level;
            while (item.level < max && exp >= perLevel) { exp -= perLevel; item.level++; }
            item.exp = item.level >= max ? 0 : exp;
            foreach (var (material, count) in materials) Consume(material, count);
            SpendGold(gold);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_LEVEL_RET).I(item.uid).b(0).w(0).b(item.level).d(item.exp).b(0));
            Console.Out.WriteLine($"[GameServer] item level-up: {m_Pc.name}'s {row.name} level {before} -> {item.level} (exp {item.exp}), {materials.Sum(m => m.count)} materials, gold -{gold} = {m_Pc.gold}");
        }

        /// <summary>IP_ENCHANT / IP_ENCHANT_BLESS (base type, item, protection stones, scrolls): the
        /// item_enchant_info row of the next enchant level names the scrolls, protection stones and
        /// gold it costs and its chance in 1/10000. On failure the item loses a level, unless the
        /// scroll is blessed or the row's protection stones were given. IP_ITEM_ENCHANT_RET (_S_RET
        /// for a blessed scroll) gives the new level.</summary>
        void SmithEnchant(ITEM_PROTOCOL sub, Reader r)
        {
            r.b();
            long uid = r.I(); r.b(); r.w();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var stones = Materials(r, r.b());
            var scrolls = Materials(r, r.b());
            if (item == null || stones == null || scrolls == null) { SmithRefuse("enchant", "has no such item or materials"); return; }
            var row = ItemRow(item.index);
            var info = GameData.item_enchant_info[0].item_enchant_info.Find(e => e.enchant_level == item.enchant + 1);
            string kind = row.main_type.Substring(3).ToLowerInvariant();
            string scrollType = $"isc_{kind}_enchant_scroll" + (sub == ITEM_PROTOCOL.IP_ENCHANT_BLESS ? "_bless" : "");
            if (info == null || item.enchant >= (GradeInfo(row)?.enchant_max_level ?? 0)) { SmithRefuse("enchant", $"cannot enchant {row.name} past +{item.enchant}"); return; }
            if (scrolls.Any(s => ItemRow(s.item.index).sub_type != scrollType) || scrolls.Sum(s => s.count) < info.cost_scroll)
            { SmithRefuse("enchant", $"gave {scrolls.Sum(s => s.count)} of {info.cost_scroll} {scrollType}"); return; }
            if (m_Pc.gold < info.cost_gold) { SmithRefuse("enchant", $"has {m_Pc.gold} gold of {info.cost_gold}"); return; }
            bool protectedByStones = info.cost_maphr > 0 && stones.Where(s => ItemRow(s.item.index).sub_type == "isc_maphr").Sum(s => s.count) >= info.cost_maphr;
            byte before = item.enchant;
            bool success = s_SmithRandom.Next(10000) < info.enchant_prob;
            if (success) item.enchant++;
            else if (sub != ITEM_PROTOCOL.IP_ENCHANT_BLESS && !protectedByStones && item.enchant > 0) item.enchant--;
            foreach (var (scroll, count) in scrolls) Consume(scroll, count);
            if (protectedByStones) foreach (var (stone, count) in stones) Consume(stone, count);
            SpendGold(info.cost_gold);
            var reply = sub == ITEM_PROTOCOL.IP_ENCHANT_BLESS ? j_enum_PACKET_COMMAND_TYPE.IP_ITEM_ENCHANT_S_RET : j_enum_PACKET_COMMAND_TYPE.IP_ITEM_ENCHANT_RET;
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)reply).d(m_Oid).I(item.uid).b(success ? 1 : 0).w(0).b(item.enchant).b(before));
            Console.Out.WriteLine($"[GameServer] enchant {(success ? "success" : "failure")}: {m_Pc.name}'s {row.name} +{before} -> +{item.enchant} "
                + $"(chance {info.enchant_prob / 100}%), {scrolls.Sum(s => s.count)} scrolls, gold -{info.cost_gold} = {m_Pc.gold}");
        }

        /// <summary>The sub_type of the stones a blacksmith job takes for an item's main type
        /// (isc_grade_up_stone_weapon for a weapon...).</summary>
        static string StoneType(string prefix, XML_Item row) => prefix + row.main_type.Substring(3).ToLowerInvariant();

        /// <summary>Gives an item its options anew: as many as its grade allows (up to 5), or only the
        /// one slot given (1-based), each an attribute of its slot type's item_sub_attr_info rows with
        /// a value in that row's range for the grade (c, b, a, s, r, sr).</summary>
        static void RollOptions(BagItem item, int onlySlot = 0)
        {
            var row = ItemRow(item.index);
            var attrs = GameData.item_sub_attr_info[0].item_sub_attr.Where(a => a.slot_type == row.slot_type).ToList();
            string tier = new[] { "c", "b", "a", "s", "r", "sr" }[Math.Clamp(row.grade, 1, 6) - 1];
            for (int i = 0; i < 5; i++)
            {
                if (onlySlot != 0 && i != onlySlot - 1) continue;
                if (i >= Math.Clamp(row.grade, 0, 5) || attrs.Count == 0) { item.attr[i] = 0; item.attrValue[i] = 0; continue; }
                var a = attrs[s_SmithRandom.Next(attrs.Count)];
                int min = (int)a.GetType().GetField(tier + "_min").GetValue(a), max = (int)a.GetType().GetField(tier + "_max").GetValue(a);
                item.attr[i] = (byte)Enum.Parse<ATTRIBUTE_TYPE>(a.attr.ToUpperInvariant());
                item.attrValue[i] = s_SmithRandom.Next(min, max + 1);
            }
        }

        static string Options(BagItem item)
            => string.Join(", ", Enumerable.Range(0, 5).Where(i => item.attr[i] != 0).Select(i => $"{(ATTRIBUTE_TYPE)item.attr[i]} {item.attrValue[i]}"));

        /// <summary>The item becomes the next grade's item of its Item row (gradeup_item_index), at
        /// level 1, with the options of that grade.</summary>
        static void GradeUp(BagItem item)
        {
            item.index = ItemRow(item.index).gradeup_item_index;
            item.level = 1;
            item.exp = 0;
            RollOptions(item);
        }

        /// <summary>IP_PROMOTION_REQUEST (base type, item, stones): an item at its highest level with a
        /// next grade (gradeup_item_index) takes its grade's gradeup_cost_gradeup_stone grade-up stones
        /// and gradeup_cost_gold gold and becomes that item; its record (IP_ADD_FORCE), then
        /// IP_ITEM_LEVEL_TICK_COMPLETE with the new index.</summary>
        void SmithPromotion(Reader r)
        {
            r.b();
            long uid = r.I(); r.b(); r.w();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var stones = Materials(r, r.b());
            if (item == null || stones == null) { SmithRefuse("promotion", "has no such item or stones"); return; }
            var row = ItemRow(item.index);
            var info = GradeInfo(row);
            if (info == null || row.gradeup_item_index == 0 || item.level < MaxLevel(item)) { SmithRefuse("promotion", $"cannot promote {row.name} at level {item.level}"); return; }
            string stoneType = StoneType("isc_grade_up_stone_", row);
            if (stones.Any(s => ItemRow(s.item.index).sub_type != stoneType) || stones.Sum(s => s.count) < info.gradeup_cost_gradeup_stone)
            { SmithRefuse("promotion", $"gave {stones.Sum(s => s.count)} of {info.gradeup_cost_gradeup_stone} {stoneType}"); return; }
            if (m_Pc.gold < info.gradeup_cost_gold) { SmithRefuse("promotion", $"has {m_Pc.gold} gold of {info.gradeup_cost_gold}"); return; }
            foreach (var (stone, count) in stones) Consume(stone, count);
            SpendGold(info.gradeup_cost_gold);
            GradeUp(item);
            SendItemRecord(item);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_LEVEL_TICK_COMPLETE).I(item.uid).b(0).w(0).d(item.index).d(row.index));
            Console.Out.WriteLine($"[GameServer] promotion: {m_Pc.name}'s {row.name} -> {ItemRow(item.index).name} (grade {ItemRow(item.index).grade}; {Options(item)}), "
                + $"{stones.Sum(s => s.count)} stones, gold -{info.gradeup_cost_gold} = {m_Pc.gold}");
        }

        /// <summary>IP_COMPOSE_REQUEST (item, material): two items of one main type and grade, both at
        /// their highest level, and the grade's compound_cost_gold: the material is used up and the item
        /// becomes the next grade's (IP_ITEM_COMPOSE_RET with its record, then
        /// IP_ITEM_COMPOSE_TICK_COMPLETE; refused, that alone with result 0 and the index unchanged).</summary>
        void SmithCompose(Reader r)
        {
            long uid = r.I(); r.b(); r.w();
            long rawUid = r.I(); r.b(); r.w();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var raw = m_Pc.bag.Find(b => b.uid == rawUid);
            var refused = P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_COMPOSE_TICK_COMPLETE).I(uid).b(0).w(0).d(item?.index ?? 0).d(item?.index ?? 0);
            if (item == null || raw == null || item == raw) { SmithRefuse("compose", "has no such items", refused); return; }
            var row = ItemRow(item.index);
            var rawRow = ItemRow(raw.index);
            var info = GradeInfo(row);
            if (info == null || row.gradeup_item_index == 0 || rawRow.main_type != row.main_type || rawRow.grade != row.grade
                || item.level < MaxLevel(item) || raw.level < MaxLevel(raw)) { SmithRefuse("compose", $"cannot compose {row.name} with {rawRow.name}", refused); return; }
            if (m_Pc.gold < info.compound_cost_gold) { SmithRefuse("compose", $"has {m_Pc.gold} gold of {info.compound_cost_gold}", refused); return; }
            Consume(raw, raw.count);
            SpendGold(info.compound_cost_gold);
            GradeUp(item);
            Send(Record(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_COMPOSE_RET).b(0).d(item.index).I(item.uid).b(0), item, true));
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_COMPOSE_TICK_COMPLETE).I(item.uid).b(1).w(0).d(item.index).d(row.index));
            Console.Out.WriteLine($"[GameServer] compose: {m_Pc.name}'s {row.name} + {rawRow.name} -> {ItemRow(item.index).name} (grade {ItemRow(item.index).grade}; {Options(item)}), "
                + $"gold -{info.compound_cost_gold} = {m_Pc.gold}");
        }

        /// <summary>IP_OPTION_CHANGE_ALL (item) / IP_OPTION_CHANGE_SELECT (item, slot 1..5): an item of
        /// grade 2 or higher gets all its options, or that one, anew for its grade's
        /// sub_option_change_all/select_cost_diamond red diamonds; its record (IP_ADD_FORCE), then
        /// IP_ITEM_SKILL_OPT_E (all) or _R (one).</summary>
        void SmithOptionChange(Reader r, bool one)
        {
            long uid = r.I(); r.b(); r.w();
            int slot = one ? r.b() : 0;
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var row = item == null ? null : ItemRow(item.index);
            var info = row == null ? null : GradeInfo(row);
            string what = one ? "option change (one)" : "option change (all)";
            if (info == null || row.grade < 2 || (one && (slot < 1 || slot > Math.Min(row.grade, 5)))) { SmithRefuse(what, "has no such item or slot"); return; }
            int cost = one ? info.sub_option_change_select_cost_diamond : info.sub_option_change_all_cost_diamond;
            if (m_Pc.redDiamond < cost) { SmithRefuse(what, $"has {m_Pc.redDiamond} red diamonds of {cost}"); return; }
            SpendRedDiamonds(cost);
            RollOptions(item, slot);
            SendItemRecord(item);
            var p = P(G2C_PROTOCOL.G2C_ITEM).b((int)(one ? j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_OPT_R : j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_OPT_E)).I(item.uid).b(0).w(item.slot);
            Send(one ? p.b(slot) : p);
            Console.Out.WriteLine($"[GameServer] {what}: {m_Pc.name}'s {row.name}{(one ? $" slot {slot}" : "")} -> {Options(item)}, red diamonds -{cost} = {m_Pc.redDiamond}");
        }

        /// <summary>IP_TRANSCEND (item, transcend stone): an item at its highest level with fewer than
        /// gct_item_transcend_info value_1 transcendences, for value_3 gold, transcends with the
        /// chance the stone's transcend_prob gives in percent (as the window shows it); each
        /// transcendence raises its highest level (value_2). Its record (IP_ADD_FORCE), then
        /// IP_ITEM_JOB_PROMOTION_TICK_COMPLETE with the count after and before (refused: that alone, the count unchanged).</summary>
        void SmithTranscend(Reader r)
        {
            long uid = r.I(); r.b(); r.w();
            long stoneUid = r.I(); r.b(); r.w();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var stone = m_Pc.bag.Find(b => b.uid == stoneUid);
            var c = Const("gct_item_transcend_info");
            var refused = P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_JOB_PROMOTION_TICK_COMPLETE).I(uid).b(0).w(0).d(item?.transCount ?? 0).d(item?.transCount ?? 0);
            if (item == null || stone == null || c == null || ItemRow(stone.index).sub_type != "isc_transcend_stone") { SmithRefuse("transcend", "has no such item or stone", refused); return; }
            var row = ItemRow(item.index);
            if (item.transCount >= c.value_1 || item.level < MaxLevel(item)) { SmithRefuse("transcend", $"cannot transcend {row.name} (level {item.level}, {item.transCount} times)", refused); return; }
            if (m_Pc.gold < c.value_3) { SmithRefuse("transcend", $"has {m_Pc.gold} gold of {c.value_3}", refused); return; }
            int chance = ItemRow(stone.index).transcend_prob;
            byte before = item.transCount;
            bool success = s_SmithRandom.Next(100) < chance;
            if (success) item.transCount++;
            Consume(stone, 1);
            SpendGold(c.value_3);
            SendItemRecord(item);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_JOB_PROMOTION_TICK_COMPLETE).I(item.uid).b(success ? 1 : 0).w(0).d(item.transCount).d(before));
            Console.Out.WriteLine($"[GameServer] transcend {(success ? "success" : "failure")}: {m_Pc.name}'s {row.name} {before} -> {item.transCount} times "
                + $"(chance {chance}%, highest level {MaxLevel(item)}), gold -{c.value_3} = {m_Pc.gold}");
        }

        /// <summary>IP_SIGNATURE_SKILLUP (item, stone): an item whose signature skill is below its Skill
        /// row's last level, for gct_item_signature_skill_up_info value_1 gold and a signature stone,
        /// raises the skill a level with the chance of the stone's signature_skill_up_prob in percent
        /// (as the window shows it) plus the item's bonus; a failure adds the item row's
        /// signature_skill_up_fail_bonus (1/10000) to the bonus. IP_ITEM_SKILL_UP_RET.</summary>
        void SmithSkillUp(Reader r)
        {
            long uid = r.I(); r.b(); r.w();
            long stoneUid = r.I(); r.b(); r.w();
            var item = m_Pc.bag.Find(b => b.uid == uid);
            var stone = m_Pc.bag.Find(b => b.uid == stoneUid);
            int gold = Const("gct_item_signature_skill_up_info")?.value_1 ?? 0;
            if (item == null || stone == null || ItemRow(stone.index).sub_type != "isc_signature_skill_up_stone") { SmithRefuse("signature skill-up", "has no such item or stone"); return; }
            var row = ItemRow(item.index);
            var skill = Tables.Get<XML_Skill_Table>("Table_Skill").skill.Find(s => s.index == item.skill);
            if (skill == null || item.skillLevel >= skill.level_info[0].level.Count) { SmithRefuse("signature skill-up", $"cannot raise {row.name}'s skill"); return; }
            if (m_Pc.gold < gold) { SmithRefuse("signature skill-up", $"has {m_Pc.gold} gold of {gold}"); return; }
            int chance = ItemRow(stone.index).signature_skill_up_prob + item.skillBonus;
            byte before = item.skillLevel;
            bool success = s_SmithRandom.Next(100) < chance;
            if (success) item.skillLevel++;
            else item.skillBonus = (byte)Math.Min(100, item.skillBonus + row.signature_skill_up_fail_bonus / 100);
            Consume(stone, 1);
            SpendGold(gold);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_UP_RET).I(item.uid).b((int)INVEN_TYPE.IT_BASE).w(item.slot)
                .d(item.skillLevel).d(before).d(item.skillBonus));
            Console.Out.WriteLine($"[GameServer] signature skill-up {(success ? "success" : "failure")}: {m_Pc.name}'s {row.name} {skill.name_string} level {before} -> {item.skillLevel} "
                + $"(chance {chance}%, bonus {item.skillBonus}%), gold -{gold} = {m_Pc.gold}");
        }
    }
}
