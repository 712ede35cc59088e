// Stand-in for the game's servers: open-world PK. The PK mode (C2G_PK PK_PK_MODE_CHANGE, kept
// and shown to the map as G2C_PK PKP_MODE_TYPE_FLAG), a hit on another character (C2G_SKILL
// SP_EXECUTE at a character's OID: the ClassData attack less a third of its defence), its death,
// the kill and death lists (G2C_PK PKP_LOAD/INSERT/UPDATE, PKREC), the killer's PK points
// (item 14013) and PK grade (GameData gct_pkp_grade, PKP_UPDATE_PKP_GRADE), the taunt
// (PK_MOCK: the killed one gets a line) and the revenge teleport (PK_REVENGE_TELEPORT: the killed
// one goes to the killer). Costs and counts from GameData gct_general_1 (value_5 the taunt's gold,
// value_7 the revenge's red diamonds, value_8 the revenges per killer).
using System;
using System.Collections.Generic;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>One row of a character's PK list: a character it killed (win 1) or that killed it (win 0).</summary>
    sealed class PkRecord
    {
        public int pid, cls, telCount;
        public byte win;
        public string name;
        public long date;   // Unix seconds
    }

    sealed partial class GameSession
    {
        static XML_GameData_general_const_value PkConst(string name)
            => Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].general_const_value[0].const_value.Find(v => v.const_type == name);

        /// <summary>C2G_PK: its sub-codes.</summary>
        void HandlePk(PK_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            switch (sub)
            {
                case PK_PROTOCOL.PK_PK_MODE_CHANGE: PkMode(r.d()); break;
                case PK_PROTOCOL.PK_MOCK: PkMock(r.d()); break;
                case PK_PROTOCOL.PK_REVENGE_TELEPORT: PkRevenge(r.d()); break;
                default: Console.Out.WriteLine($"[GameServer] not answered: C2G_PK {sub}"); break;
            }
        }

        /// <summary>At the start: the PK point stack (a currency the client keeps in its money list)
        /// and the character's PK list (PKP_LOAD ..., PKP_LOAD_COMPLETE).</summary>
        void SendPkList()
        {
            Send(ItemAdd((int)VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT), m_Pc.pkPoints, INVEN_TYPE.IT_MONEY, 0));
            foreach (var rec in World.Locked(() => m_Pc.pkList.Values.ToList())) Send(PkRec(PK_PROTOCOL.PKP_LOAD, rec));
            Send(P(G2C_PROTOCOL.G2C_PK).b((int)PK_PROTOCOL.PKP_LOAD_COMPLETE));
        }

        static Packet PkRec(PK_PROTOCOL kind, PkRecord rec)
            => P(G2C_PROTOCOL.G2C_PK).b((int)kind).d(rec.pid).b(rec.win).s(rec.name).b(rec.cls).d(0).I(rec.date).d(rec.telCount);

        /// <summary>PK_PK_MODE_CHANGE (flag: PK_MODE_TYPE bits on, party, guild): kept, and given to
        /// the character and the others on its map.</summary>
        void PkMode(int flag)
        {
            int before = m_Pc.pkFlag;
            m_Pc.pkFlag = flag;
            var p = P(G2C_PROTOCOL.G2C_PK).b((int)PK_PROTOCOL.PKP_MODE_TYPE_FLAG).d(m_Oid).d(flag);
            Send(p);
            var others = World.OnMap(this);
            foreach (var other in others) other.Send(p);
            string Bits(int f) => string.Join(", ", new[] { (PK_MODE_TYPE.PMTF_ON, "pk on"), (PK_MODE_TYPE.PMTF_PARTY, "party"), (PK_MODE_TYPE.PMTF_GUILD, "guild") }
                .Where(b => (f & (int)b.Item1) != 0).Select(b => b.Item2).DefaultIfEmpty("off"));
            Console.Out.WriteLine($"[GameServer] pk mode: {m_Pc.name} flag {before} -> {flag} ({Bits(flag)}), sent to {others.Count} others");
        }

        /// <summary>SP_EXECUTE aimed at another character on the map: the hit (false when the target is
        /// no character). G2C_SKILL 3 with the damage to the attacker, the target and the others; at 0 HP
        /// the target's death (Die, before the killing hit) and the kill (PkKill).</summary>
        bool PkHit(XML_Skill skill, int index, int level)
        {
            var victim = World.OnMap(this).FirstOrDefault(s => s.m_Oid == m_Pc.targetOid && s.m_Pc != null);
            if (victim == null) return false;
            var v = victim.m_Pc;
            var row = Combat.Stats(m_Pc);
            var vRow = Combat.Stats(v);
            int damage = Combat.Damage(skill.attacktype == "magic", row?.physical_dmg ?? 0, row?.magic_dmg ?? 0, vRow?.physical_ac ?? 0, vRow?.magic_ac ?? 0,
                Combat.DamageEffect(skill, level)?.damage ?? 0);
            int before;
            lock (Combat.fightLock)
            {
                if (v.dead || v.curHp <= 0) { Console.Out.WriteLine($"[GameServer] pk hit: {m_Pc.name}'s {skill.name_string} ({index}) at {v.name}, who is dead"); return true; }
                before = v.curHp;
                v.curHp = Math.Max(0, v.curHp - damage);
            }
            var watchers = World.OnMap(this);
            Console.Out.WriteLine($"[GameServer] pk hit: {m_Pc.name}'s {skill.name_string} ({index}) hits {v.name} for {damage}, HP {before} -> {v.curHp}, seen by {watchers.Count} others");
            if (v.curHp == 0) victim.Die(m_Oid);
            var p = P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_EXECUTE).d(index).b(level).d(m_Oid).d(victim.m_Oid)
                .b((int)SKILL_EFFECT.SE_DAMAGE).b(1).b(1).d(victim.m_Oid).d(v.curHp == 0 ? 16 : 0).d(damage).d(damage).d(v.curHp).d(0).d(0).d(0).b(255);
            Send(p);
            foreach (var other in watchers) other.Send(p);
            if (v.curHp == 0) PkKill(victim);
            return true;
        }

        /// <summary>The kill: a kill row (win 1) on the killer's list and a death row (win 0) on the
        /// killed one's (PKP_INSERT, or PKP_UPDATE when the row is there), and the killer's PK point
        /// with its grade (gct_pkp_grade: the points each next grade needs).</summary>
        void PkKill(GameSession victim)
        {
            var v = victim.m_Pc;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Send(PkRow(m_Pc, 1, v, now));
            victim.Send(PkRow(v, 0, m_Pc, now));
            int points = m_Pc.pkPoints;
            m_Pc.pkPoints++;
            byte grade = PkGrade(points), newGrade = PkGrade(m_Pc.pkPoints);
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.pkPoints);
            var g = P(G2C_PROTOCOL.G2C_PK).b((int)PK_PROTOCOL.PKP_UPDATE_PKP_GRADE).d(m_Pc.pid).b(newGrade);
            Send(g);
            foreach (var other in World.OnMap(this)) other.Send(g);
            Console.Out.WriteLine($"[GameServer] pk kill: {m_Pc.name} kills {v.name} on map {m_Pc.mapId}, {m_Pc.name}'s PK points {points} -> {m_Pc.pkPoints} (grade {grade} -> {newGrade}), "
                + $"kill row to {m_Pc.name}, death row to {v.name}");
        }

        /// <summary>The row of the other on a character's list, made or renewed: PKP_INSERT or PKP_UPDATE.</summary>
        static Packet PkRow(Character owner, byte win, Character other, long now)
        {
            return World.Locked(() =>
            {
                bool known = owner.pkList.TryGetValue((win, other.pid), out var rec);
                if (!known) owner.pkList[(win, other.pid)] = rec = new PkRecord { pid = other.pid, win = win };
                rec.name = other.name; rec.cls = other.cls; rec.date = now;
                return PkRec(known ? PK_PROTOCOL.PKP_UPDATE : PK_PROTOCOL.PKP_INSERT, rec);
            });
        }

        /// <summary>The PK grade of a PK point total, from 1, as CommonUtil.GetPkpGrade reads gct_pkp_grade.</summary>
        static byte PkGrade(int points)
        {
            var c = PkConst("gct_pkp_grade");
            byte grade = 1;
            if (c == null) return grade;
            foreach (int step in new[] { c.value_1, c.value_2, c.value_3, c.value_4, c.value_5 })
            {
                if (step <= 0 || points < step) break;
                grade++;
            }
            return grade;
        }

        /// <summary>PK_MOCK (the pid of one it killed): the taunt's gold (gct_general_1 value_5) goes, and
        /// the killed one, if in the world, gets the taunt line (system string 20095) in its chat.</summary>
        void PkMock(int pid)
        {
            var rec = World.Locked(() => m_Pc.pkList.TryGetValue(((byte)1, pid), out var r) ? r : null);
            int cost = PkConst("gct_general_1")?.value_5 ?? 0;
            if (rec == null) { Console.Out.WriteLine($"[GameServer] pk taunt refused: {m_Pc.name} has not killed {pid}"); return; }
            if (m_Pc.gold < cost) { Console.Out.WriteLine($"[GameServer] pk taunt refused: {m_Pc.name} has {m_Pc.gold} gold, {cost} needed"); return; }
            int before = m_Pc.gold;
            m_Pc.gold -= cost;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.gold);
            var target = World.InWorld(pid);
            string text = Tables.Get<XML_SystemString_Table>("Table_StringSystem").str.Find(s => s.index == 20095)?.path ?? "{0}";
            target?.Send(P(G2C_PROTOCOL.G2C_R_CHAT).b((int)CHAT_TYPE.CT_SYSTEM).s("System").s(string.Format(text, m_Pc.name)));
            Console.Out.WriteLine($"[GameServer] pk taunt: {m_Pc.name} taunts {rec.name} for {cost} gold ({before} -> {m_Pc.gold}), {(target != null ? "sent" : "not in the world")}");
        }

        /// <summary>PK_REVENGE_TELEPORT (the pid of one who killed it): with revenges left (gct_general_1
        /// value_8) and the red diamonds (value_7), the character goes to the killer's place; its death
        /// row counts the teleport (PKP_UPDATE).</summary>
        void PkRevenge(int pid)
        {
            var c = PkConst("gct_general_1");
            int cost = c?.value_7 ?? 0, max = c?.value_8 ?? 0;
            var rec = World.Locked(() => m_Pc.pkList.TryGetValue(((byte)0, pid), out var r) ? r : null);
            var killer = World.InWorld(pid);
            string refused = rec == null ? $"{pid} has not killed {m_Pc.name}" : rec.telCount >= max ? $"{rec.telCount} of {max} revenges used"
                : m_Pc.redDiamond < cost ? $"{m_Pc.redDiamond} red diamonds, {cost} needed" : killer == null ? $"{rec.name} is not in the world" : null;
            if (refused != null) { Console.Out.WriteLine($"[GameServer] pk revenge refused: {m_Pc.name}: {refused}"); return; }
            int before = m_Pc.redDiamond;
            m_Pc.redDiamond -= cost;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.redDiamond);
            World.Locked(() => rec.telCount++);
            Send(PkRec(PK_PROTOCOL.PKP_UPDATE, rec));
            var k = killer.m_Pc;
            Console.Out.WriteLine(FormattableString.Invariant(
                $"[GameServer] pk revenge: {m_Pc.name} goes to {k.name} at ({k.x / 10.0:0.0}, {k.z / 10.0:0.0}) on map {k.mapId} for {cost} red diamonds ({before} -> {m_Pc.redDiamond}), revenge {rec.telCount} of {max}"));
            Teleport(k.mapId, k.x, k.z, k.y, k.angle);
        }
    }
}
