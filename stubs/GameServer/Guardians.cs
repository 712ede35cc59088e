// Stand-in for the game's servers: a character's guardians. They come with the load (G2C_GUARDIAN
// GDP_LOAD, GDP_LOAD_COMPLETE); C2G_GUARDIAN summons one for a summon ticket (GDP_CREATE_GUARDIAN,
// the one it replaces dismissed with GDP_REMOVE_GUARDIAN; a transform guardian lends its form, G2C_BUFF), levels one up with guardian pieces
// (GDP_LEVEL_UP, GameData guardian_levelup_info) and grades one up into its Guardian row's
// gradeup_guardian_index (GDP_INSERT of the new one, GDP_GRADE_UP; GameData guardian_grade_info);
// C2G_ITEM IP_DECOMPOSITION_REQUEST turns guardian cards into their Item rows' decomposition items
// (IP_ITEM_DECOM_RET). A character that comes onto a map sees the guardians summoned there (G2C_CREATEPC).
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
        /// <summary>The highest guardian level, as the client's level-up popup and book hold it.</summary>
        const int GuardianMaxLevel = 30;

        static XML_Guardian GuardianRow(int index) => Tables.Get<XML_Guardian_Table>("Table_Guardian").guardian.Find(g => g.index == index);

        static string GuardianName(int index) => GuardianRow(index)?.name ?? index.ToString();

        /// <summary>The load: each guardian the character holds (index, level, exp), then LOAD_COMPLETE.</summary>
        void SendGuardians()
        {
            foreach (var g in m_Pc.guardians)
                Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_LOAD).d(g.Key).d(g.Value).d(GuardianExp(g.Key)));
            Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_LOAD_COMPLETE));
            Console.Out.WriteLine($"[GameServer] guardians: {m_Pc.name} has {m_Pc.guardians.Count}"
                + string.Concat(m_Pc.guardians.Select(g => $", {GuardianName(g.Key)} Lv.{g.Value}")));
        }

        int GuardianExp(int index) => m_Pc.guardianExp.TryGetValue(index, out int exp) ? exp : 0;

        void HandleGuardian(CHARACTER_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            switch (sub)
            {
                case CHARACTER_PROTOCOL.CP_GUARDIAN_SUMMON: SummonGuardian(r.d()); break;
                case CHARACTER_PROTOCOL.CP_GUARDIAN_LEVELUP: GuardianLevelUp(r); break;
                case CHARACTER_PROTOCOL.CP_GUARDIAN_GRADEUP: GuardianGradeUp(r); break;
                default: Console.Out.WriteLine($"[GameServer] not answered: C2G_GUARDIAN {sub}"); break;
            }
        }

        bool GuardianRefuse(string what, string why)
        {
            Console.Out.WriteLine($"[GameServer] guardian {what} refused: {m_Pc.name} {why}");
            return false;
        }

        /// <summary>CP_GUARDIAN_SUMMON (guardian): one summon ticket (isc_guardian_summon_ticket) is spent;
        /// the guardian summoned before is dismissed (GDP_REMOVE_GUARDIAN) and this one comes
        /// (GDP_CREATE_GUARDIAN: owner, guardian, level), for the character and the others on its map.</summary>
        void SummonGuardian(int index)
        {
            var ticket = m_Pc.bag.Find(i => i.inventory == (byte)INVEN_TYPE.IT_BASE && ItemRow(i.index)?.sub_type == "isc_guardian_summon_ticket");
            if (!m_Pc.guardians.TryGetValue(index, out int level)) { GuardianRefuse("summon", $"has no guardian {index}"); return; }
            if (m_Pc.summonedGuardian == index) { GuardianRefuse("summon", $"has {GuardianName(index)} summoned already"); return; }
            if (ticket == null) { GuardianRefuse("summon", "has no summon ticket"); return; }
            Consume(ticket, 1);
            string what = $"{m_Pc.name} summons {GuardianName(index)} Lv.{level} ({ticket.count} tickets left)";
            if (m_Pc.summonedGuardian != 0)
            {
                what += $", {GuardianName(m_Pc.summonedGuardian)} dismissed";
                ToMap(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_REMOVE_GUARDIAN).d(m_Pc.pid).d(m_Pc.summonedGuardian).b(0));
            }
            m_Pc.summonedGuardian = index;
            ToMap(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_CREATE_GUARDIAN).d(m_Pc.pid).d(index).d(level));
            Console.Out.WriteLine($"[GameServer] guardian summon: {what}");
            GuardianForm(GuardianRow(index));
        }

        /// <summary>A guardian whose Guardian row has transform set lends the character its form: its skill's
        /// buffs on the caster (the Buff row's special_effect sp_guard, which the client's transform button reads)
        /// go on with the summon (G2C_BUFF BUFF_ADD, to the character and the others on its map) and come off when
        /// their buff_time is over (BuffEnds), which gives the character its own body back.</summary>
        void GuardianForm(XML_Guardian row)
        {
            var skill = row.transform == 0 ? null : Combat.Skill(row.skill_index);
            if (skill == null) return;
            foreach (var buff in SelfBuffs(skill, 1))
            {
                ToMap(P(G2C_PROTOCOL.G2C_BUFF).b((int)NetEventState.BUFF_ADD).d(m_Oid).d(buff.buff_index).d(buff.buff_time).b(1));
                string name = Tables.Get<XML_Buff_Table>("Table_Buff").buff.Find(b => b.index == buff.buff_index)?.name_string;
                Console.Out.WriteLine($"[GameServer] guardian form: {m_Pc.name}'s {row.name} ({skill.name_string}, {skill.index}) puts {name} ({buff.buff_index}) on {m_Pc.name} for {buff.buff_time} s");
                KeepBuff(buff, name);
            }
        }

        /// <summary>The level of the guardian summoned beside the character (0: none).</summary>
        int SummonedLevel => m_Pc.guardians.GetValueOrDefault(m_Pc.summonedGuardian);

        /// <summary>The guardians summoned beside the characters on the map that this one sees as it
        /// comes (their G2C_CREATEPC carries them), and its own that they see.</summary>
        void SeenGuardians(List<GameSession> others)
        {
            foreach (var o in others.Where(o => o.m_Pc.summonedGuardian != 0))
                Console.Out.WriteLine($"[GameServer] guardian seen: {m_Pc.name} sees {o.m_Pc.name}'s {GuardianName(o.m_Pc.summonedGuardian)}");
            if (m_Pc.summonedGuardian != 0 && others.Count > 0)
                Console.Out.WriteLine($"[GameServer] guardian seen: {string.Join(", ", others.Select(o => o.m_Pc.name))} see {m_Pc.name}'s {GuardianName(m_Pc.summonedGuardian)}");
        }

        /// <summary>A packet to the character and to the others on its map.</summary>
        void ToMap(Packet p)
        {
            Send(p);
            foreach (var other in World.OnMap(this)) other.Send(p);
        }

        /// <summary>The guardian pieces (isc_guardian_piece) of a request, all in the bag with that many; else null.</summary>
        (BagItem item, int count)[] GuardianPieces(Reader r)
        {
            var pieces = Materials(r, r.b());
            return pieces != null && pieces.All(p => ItemRow(p.item.index)?.sub_type == "isc_guardian_piece") ? pieces : null;
        }

        /// <summary>Where a guardian of that grade stands with that much exp in all (cumulative): GameData
        /// guardian_levelup_info's exp is what a level needs in all, counted up from level 1 as the
        /// client's level-up popup counts, up to level 30; exp is what it has within its level.</summary>
        static (int level, int exp) GuardianLevelOf(int grade, int total)
        {
            var rows = GameData.guardian_levelup_info[0].guardian_levelup_info;
            int level = 1, before = 0;
            while (true)
            {
                int need = 0;
                for (int i = 0; i < rows.Count; i++)
                    if (rows[i].grade == grade && rows[i].level == level) { need = rows[i].exp; if (i > 0) before = rows[i - 1].exp; }
                if (total < need) return (level, total - before);
                if (++level >= GuardianMaxLevel) return (GuardianMaxLevel, 0);
            }
        }

        /// <summary>The exp a guardian of that grade has in all at that level and exp within it.</summary>
        static int GuardianTotalExp(int grade, int level, int exp)
            => exp + (GameData.guardian_levelup_info[0].guardian_levelup_info.Find(l => l.grade == grade && l.level == level - 1)?.exp ?? 0);

        /// <summary>CP_GUARDIAN_LEVELUP (guardian, the level and exp the client foresees, pieces): each piece
        /// is one exp (UIGuardianLevelupPopup's OnepieceExp); the pieces are spent and GDP_LEVEL_UP gives
        /// the new level and exp.</summary>
        void GuardianLevelUp(Reader r)
        {
            int index = r.d(), foreseenLevel = r.d(), foreseenExp = r.d();
            var pieces = GuardianPieces(r);
            var row = GuardianRow(index);
            if (row == null || !m_Pc.guardians.TryGetValue(index, out int level)) { GuardianRefuse("level-up", $"has no guardian {index}"); return; }
            if (pieces == null || pieces.Length == 0) { GuardianRefuse("level-up", "has not those guardian pieces"); return; }
            if (level >= GuardianMaxLevel) { GuardianRefuse("level-up", $"has {row.name} at Lv.{level} already"); return; }
            int count = pieces.Sum(p => p.count);
            var (newLevel, newExp) = GuardianLevelOf(row.grade, GuardianTotalExp(row.grade, level, GuardianExp(index)) + count);
            foreach (var (item, n) in pieces) Consume(item, n);
            m_Pc.guardians[index] = newLevel;
            m_Pc.guardianExp[index] = newExp;
            Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_LEVEL_UP).d(index).d(newLevel).d(newExp));
            Console.Out.WriteLine($"[GameServer] guardian level-up: {m_Pc.name}'s {row.name} Lv.{level} -> Lv.{newLevel} (exp {newExp}) for {count} pieces"
                + (newLevel != foreseenLevel || newExp != foreseenExp ? $" (the client foresaw Lv.{foreseenLevel}, exp {foreseenExp})" : ""));
        }

        /// <summary>CP_GUARDIAN_GRADEUP (guardian, pieces): a guardian at level 30 becomes its Guardian row's
        /// gradeup_guardian_index for its grade's guardian_grade_info pieces and gold; the new guardian
        /// joins at level 1 (GDP_INSERT) and GDP_GRADE_UP names the one graded up.</summary>
        void GuardianGradeUp(Reader r)
        {
            int index = r.d();
            var pieces = GuardianPieces(r);
            var row = GuardianRow(index);
            if (row == null || !m_Pc.guardians.TryGetValue(index, out int level)) { GuardianRefuse("grade-up", $"has no guardian {index}"); return; }
            var next = GuardianRow(row.gradeup_guardian_index);
            var cost = GameData.guardian_grade_info[0].guardian_grade_info.Find(g => g.grade == row.grade);
            int count = pieces?.Sum(p => p.count) ?? 0;
            if (next == null || cost == null) { GuardianRefuse("grade-up", $"has {row.name} at its highest grade"); return; }
            if (level < GuardianMaxLevel) { GuardianRefuse("grade-up", $"has {row.name} at Lv.{level}, below Lv.{GuardianMaxLevel}"); return; }
            if (m_Pc.guardians.ContainsKey(next.index)) { GuardianRefuse("grade-up", $"has {next.name} already"); return; }
            if (pieces == null || count < cost.guardian_gradeup_cost_guardian_piece) { GuardianRefuse("grade-up", $"gives {count} of {cost.guardian_gradeup_cost_guardian_piece} pieces"); return; }
            if (m_Pc.gold < cost.guardian_gradeup_cost_gold) { GuardianRefuse("grade-up", $"has {m_Pc.gold} of {cost.guardian_gradeup_cost_gold} gold"); return; }
            foreach (var (item, n) in pieces) Consume(item, n);
            SpendGold(cost.guardian_gradeup_cost_gold);
            m_Pc.guardians[next.index] = 1;
            Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_INSERT).d(next.index).d(1).d(0));
            Send(P(G2C_PROTOCOL.G2C_GUARDIAN).b((int)GUARDIAN_PROTOCOL.GDP_GRADE_UP).d(index));
            Console.Out.WriteLine($"[GameServer] guardian grade-up: {m_Pc.name}'s {row.name} (grade {row.grade}) -> {next.name} (grade {next.grade}) "
                + $"for {count} pieces and {cost.guardian_gradeup_cost_gold} gold (gold {m_Pc.gold})");
        }

        /// <summary>IP_DECOMPOSITION_REQUEST (type, cards): each card gives its Item row's decomposition_item_num
        /// of its decomposition_item_index (the guardian pieces) into the bag; IP_ITEM_DECOM_RET ends it.</summary>
        void Decompose(Reader r)
        {
            byte type = r.b();
            var cards = Materials(r, r.b());
            if (cards == null || cards.Length == 0 || cards.Any(c => ItemRow(c.item.index) is var row && (row.sub_type != "isc_guardian_card" || row.decomposition_item_num <= 0)))
            {
                Console.Out.WriteLine($"[GameServer] decomposition refused: {m_Pc.name} has not those guardian cards");
                return;
            }
            var got = new Dictionary<int, int>();
            foreach (var (item, n) in cards)
            {
                var row = ItemRow(item.index);
                got[row.decomposition_item_index] = got.GetValueOrDefault(row.decomposition_item_index) + n * row.decomposition_item_num;
            }
            string what = string.Join(", ", cards.Select(c => $"{c.count} {ItemRow(c.item.index).name}"));
            foreach (var (item, n) in cards) Consume(item, n);
            foreach (var g in got) GiveItem(g.Key, g.Value);
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ITEM_DECOM_RET).b(type));
            Console.Out.WriteLine($"[GameServer] decomposition: {m_Pc.name} breaks {what} into {string.Join(", ", got.Select(g => $"{g.Value} {ItemRow(g.Key)?.name}"))}");
        }
    }
}
