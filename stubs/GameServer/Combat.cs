// Stand-in for the game's servers: combat on the maps. The character's target (C2G_TARGET), its
// casts (C2G_SKILL SP_EXECUTE_READY: cooldown and MP from the Skill table) and hits (SP_EXECUTE:
// the damage from the ClassData row of its class and level, the skill's damage and the Npc row's
// defence, taken off the monster's HP); a monster at 0 HP dies (G2C_GSTATE_OPTION), gives its exp
// (level-ups at GameData's level_up_exp) and its drop (G2C_ITEM IP_ADD_FORCE), and comes back after
// a while; a monster that is hit fights back while the character stays within its reach. A skill's
// buffs on the caster go with its hit (Signature.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>The character's stats and the damage of one hit, from the tables.</summary>
    static class Combat
    {
        public static readonly object fightLock = new object();

        /// <summary>The ClassData row of the character's class at its level, as XML_ClassDataTable.getStatus gives it.</summary>
        public static XML_ClassData Stats(Character c)
            => Tables.Get<XML_ClassDataTable>("Table_ClassData").getStatus(c.cls, c.level);

        /// <summary>The character's maximum HP and MP at its level; refill fills HP and MP up to them.</summary>
        public static void SetLevelStats(Character c, bool refill)
        {
            var row = Stats(c);
            if (row == null) return;
            c.maxHp = row.max_hp; c.maxMp = row.max_mp;
            if (refill) { c.curHp = c.maxHp; c.curMp = c.maxMp; }
        }

        /// <summary>The exp that a level needs to go on to the next one (GameData level_up_exp), 0 at the top.</summary>
        public static int LevelUpExp(int level)
            => Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].level_up_exp[0].exp.Find(e => e.level == level)?.value ?? 0;

        public static XML_Skill Skill(int index) => Tables.Get<XML_Skill_Table>("Table_Skill").skill.Find(s => s.index == index);
        public static XML_Npc Npc(int index) => Tables.Get<XML_Npc_Table>("Table_Npc").npc.Find(n => n.index == index);

        /// <summary>The skill's damage in 1/10000 of the attack at that level (its first damage effect).</summary>
        public static XML_Skill_Effect DamageEffect(XML_Skill skill, int level)
        {
            var info = skill?.getLevelInfo(level);
            return info != null && info.sk_effect.Count > 0 && info.sk_effect[0].se_damage.Count > 0 ? info.sk_effect[0].se_damage[0] : null;
        }

        /// <summary>One hit: the attack less a third of the defence (at least 1), times the skill's damage in 1/10000.</summary>
        public static int Damage(bool magic, int physicalDmg, int magicDmg, int physicalAc, int magicAc, int skillDamage)
        {
            int attack = magic ? magicDmg : physicalDmg, defence = magic ? magicAc : physicalAc;
            long hit = Math.Max(1, attack - defence / 3) * (long)(skillDamage > 0 ? skillDamage : 10000) / 10000;
            return (int)Math.Max(1, hit);
        }

        /// <summary>The distance between two places in tenths of a unit.</summary>
        public static double Distance(int x1, int z1, int x2, int z2) => Math.Sqrt((double)(x1 - x2) * (x1 - x2) + (double)(z1 - z2) * (z1 - z2));
    }

    sealed partial class GameSession
    {
        bool m_BagSized;
        int m_RefusedCast;   // the skill whose cast was refused: its hit does nothing

        /// <summary>The stats of G2C_ATTRIBUTE from the class's ClassData row at the character's level.</summary>
        void FillStats(int[] stats)
        {
            var c = m_Pc;
            var row = Combat.Stats(c);
            stats[0] = c.level; stats[1] = (int)c.exp; stats[2] = c.curHp; stats[3] = c.maxHp; stats[4] = c.curMp; stats[5] = c.maxMp;
            if (row == null) return;
            stats[6] = row.hp_absorb; stats[8] = row.move_speed; stats[9] = row.attack_speed;   // speeds in 1/10000
            stats[10] = row.physical_dmg; stats[12] = row.physical_dmg_per; stats[13] = row.magic_dmg; stats[15] = row.magic_dmg_per;
            stats[16] = row.physical_ac; stats[18] = row.physical_ac_per; stats[19] = row.magic_ac; stats[21] = row.magic_ac_per;
            stats[22] = row.dmg_all_per; stats[23] = row.dmg_all_reduced_per;
            stats[24] = row.critical_prob; stats[25] = row.critical_prob_resist; stats[26] = row.critical_dmg; stats[27] = row.critical_dmg_resist;
            stats[28] = row.accuracy; stats[29] = row.dodge; stats[30] = row.recovery_hp; stats[31] = row.recovery_mp;
            stats[32] = row.gold_inc; stats[33] = row.exp_inc; stats[34] = row.skill_cooltime_dec; stats[35] = SkillPoints;
        }

        static string NpcName(NpcObject npc) => $"{Combat.Npc(npc.index)?.name ?? "NPC"} (object {npc.oid})";

        /// <summary>C2G_TARGET: the character's target (0: none), kept and shown to the others on the map.</summary>
        void Target(int active, int target)
        {
            if (m_Pc == null) return;
            m_Pc.targetOid = target;
            var npc = World.Npcs(m_Pc.mapId).FirstOrDefault(n => n.oid == target);
            Console.Out.WriteLine($"[GameServer] target: {m_Pc.name} {(target == 0 ? "has no target" : "targets " + (npc != null ? NpcName(npc) : "object " + target))}");
            foreach (var other in World.OnMap(this)) other.Send(P(G2C_PROTOCOL.G2C_TARGET).d(m_Oid).d(target));
        }

        /// <summary>The level at which the character uses a skill (a signature skill: its weapon's, Signature.cs).</summary>
        int SkillLevel(XML_Skill skill) => m_Pc.skills.TryGetValue(skill.index, out int level) ? level : SignatureLevel(skill);

        /// <summary>SP_EXECUTE_READY: the cast starts. A skill that is not a normal attack waits out its
        /// cooldown (cool_time, in ms) and takes its MP (spend_value of st_mp); the others on the map see
        /// the cast (G2C_SKILL 2, no effects).</summary>
        void SkillReady(int index)
        {
            var skill = Combat.Skill(index);
            if (m_Pc == null || skill == null) { Console.Out.WriteLine($"[GameServer] skill ready: no skill {index}"); return; }
            int level = SkillLevel(skill);
            var info = skill.getLevelInfo(level);
            long now = Environment.TickCount64;
            if (skill._default != 1)
            {
                if (m_Pc.skillReadyAt.TryGetValue(index, out long ready) && now < ready)
                {
                    Console.Out.WriteLine($"[GameServer] skill ready refused: {m_Pc.name}'s {skill.name_string} cools down for {(ready - now) / 1000.0:0.0} s");
                    m_RefusedCast = index;
                    return;
                }
                int mp = info != null && info.spend_type == "st_mp" ? info.spend_value : 0;
                if (mp > m_Pc.curMp)
                {
                    Console.Out.WriteLine($"[GameServer] skill ready refused: {m_Pc.name} has {m_Pc.curMp} MP, {skill.name_string} needs {mp}");
                    m_RefusedCast = index;
                    return;
                }
                if (m_RefusedCast == index) m_RefusedCast = 0;
                if (skill.cool_time > 0) m_Pc.skillReadyAt[index] = now + skill.cool_time;
                if (mp > 0)
                {
                    int before = m_Pc.curMp;
                    m_Pc.curMp -= mp;
                    Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_MP).d(m_Pc.curMp).d(0));
                    Console.Out.WriteLine($"[GameServer] skill ready: {m_Pc.name} casts {skill.name_string} ({index}), MP {before} -> {m_Pc.curMp}, cooldown {skill.cool_time / 1000.0:0.0} s");
                }
                else Console.Out.WriteLine($"[GameServer] skill ready: {m_Pc.name} casts {skill.name_string} ({index})");
            }
            else Console.Out.WriteLine($"[GameServer] skill ready: {m_Pc.name} attacks with {skill.name_string} ({index})");
            foreach (var other in World.OnMap(this))
                other.Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_EXECUTE_READY).d(index).b(level).d(m_Oid).d(m_Pc.targetOid).b(255));
        }

        /// <summary>SP_EXECUTE: the hit. Its targets (the target, or the monsters around the character
        /// for an area skill) lose the damage; the character and the others on the map get G2C_SKILL 3
        /// with the damage block; a monster at 0 HP dies.</summary>
        void SkillExecute(int index)
        {
            var skill = Combat.Skill(index);
            if (m_Pc == null || skill == null) { Console.Out.WriteLine($"[GameServer] skill hit: no skill {index}"); return; }
            if (m_RefusedCast == index)
            {
                m_RefusedCast = 0;
                Console.Out.WriteLine($"[GameServer] skill hit refused: {m_Pc.name}'s cast of {skill.name_string} ({index}) was refused");
                return;
            }
            int level = SkillLevel(skill);
            if (PkHit(skill, index, level)) return;   // at another character (Pk.cs)
            var effect = Combat.DamageEffect(skill, level);
            var row = Combat.Stats(m_Pc);
            var npcs = World.Npcs(m_Pc.mapId);
            var area = effect?.skill_target_info.FirstOrDefault();
            var hits = new List<(NpcObject npc, int damage, bool dead)>();
            var watchers = World.OnMap(this);
            lock (Combat.fightLock)
            {
                var targets = new List<NpcObject>();
                var target = npcs.FirstOrDefault(n => n.oid == m_Pc.targetOid && n.hp > 0);
                if (target != null) targets.Add(target);
                if (area != null && area.skill_effect_target_type != E_SKILL_EFFECT_TARGET_TYPE.sett_target)
                    targets.AddRange(npcs.Where(n => n != target && n.hp > 0 && Combat.Npc(n.index)?.hclass == "monster"
                        && Combat.Distance(n.x, n.z, m_Pc.x, m_Pc.z) <= area.radius + skill.attack_distance));
                foreach (var npc in targets.Take(Math.Max(1, skill.max_target_count)))
                {
                    var npcRow = Combat.Npc(npc.index);
                    if (npcRow == null || npcRow.hclass != "monster" || row == null) continue;
                    int damage = Combat.Damage(skill.attacktype == "magic", row.physical_dmg, row.magic_dmg, npcRow.physical_ac, npcRow.magic_ac, effect?.damage ?? 0);
                    int before = npc.hp;
                    npc.hp = Math.Max(0, npc.hp - damage);
                    hits.Add((npc, damage, npc.hp == 0));
                    Console.Out.WriteLine($"[GameServer] skill hit: {m_Pc.name}'s {skill.name_string} ({index}) hits {NpcName(npc)} for {damage}, HP {before} -> {npc.hp}, seen by {watchers.Count} others");
                }
            }
            var buffs = SelfBuffs(skill, level);
            if (hits.Count == 0) Console.Out.WriteLine($"[GameServer] skill hit: {m_Pc.name}'s {skill.name_string} ({index}) hits nothing");
            if (hits.Count == 0 && buffs.Count == 0) return;
            foreach (var hit in hits.Where(h => h.dead))
            {
                var dead = P(G2C_PROTOCOL.G2C_GSTATE_OPTION).d(hit.npc.oid).b(0).b(0).I((long)CGS.CGSF_DEAD).d(m_Oid);
                Send(dead);
                foreach (var other in watchers) other.Send(dead);
            }
            var p = P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_EXECUTE).d(index).b(level).d(m_Oid).d(m_Pc.targetOid);
            if (hits.Count > 0) p.b((int)SKILL_EFFECT.SE_DAMAGE).b(1).b(hits.Count);
            foreach (var hit in hits)
                p.d(hit.npc.oid).d(hit.dead ? 16 : 0).d(hit.damage).d(hit.damage).d(hit.npc.hp).d(0).d(0).d(0);
            AddSelfBuffs(p, skill, level, buffs);
            p.b(255);
            Send(p);
            foreach (var other in watchers) other.Send(p);
            foreach (var hit in hits)
            {
                if (hit.dead) MonsterDies(hit.npc);
                else FightBack(hit.npc);
            }
        }

        /// <summary>A monster that this character killed: the Npc row's exp and drop go to the
        /// character; the body is taken away after a while and the monster comes back at full HP.</summary>
        void MonsterDies(NpcObject npc)
        {
            var row = Combat.Npc(npc.index);
            int map = m_Pc.mapId;
            Console.Out.WriteLine($"[GameServer] monster dies: {NpcName(npc)}, killed by {m_Pc.name}, seen by {World.OnMap(this).Count} others");
            GainExp(row?.exp ?? 0);
            if (row != null && row.drop_item != 0) Drop(row.drop_item, Math.Max(1, row.drop_count));
            Task.Delay(BodyTime).ContinueWith(_ => { foreach (var s in World.OnMap(map)) s.Send(P(G2C_PROTOCOL.G2C_REMOVENPC).d(npc.oid)); });
            if (Tables.Map(map)?.map_sub_type == "mst_raid_dungeon") return;   // a raid's monsters come by its steps (Raid.cs)
            Task.Delay(RespawnTime).ContinueWith(_ =>
            {
                lock (Combat.fightLock) npc.hp = npc.maxHp;
                Console.Out.WriteLine($"[GameServer] monster respawns: {NpcName(npc)} on map {map}");
                foreach (var s in World.OnMap(map))
                    s.Send(P(G2C_PROTOCOL.G2C_CREATENPC).d(npc.oid).d(npc.index).d(0).d(npc.x).d(npc.z).d(npc.y).w(0)
                        .d(npc.hp).d(npc.maxHp).w(100).w(100).I(0).b(0).d(0).b(0));
            });
        }

        /// <summary>How long a dead monster's body stays, and when it comes back (ms).</summary>
        const int BodyTime = 3000, RespawnTime = 8000;

        /// <summary>Exp to the character (G2C_UPDATEATTR A_EXP); at the level's level_up_exp the
        /// character goes up a level (A_LEVEL) with the ClassData row's stats of the new level, HP and MP full.</summary>
        void GainExp(int exp)
        {
            if (exp <= 0) return;
            var c = m_Pc;
            long before = c.exp;
            int level = c.level;
            int[] was = AttributeStats();
            c.exp += exp;
            for (int need = Combat.LevelUpExp(c.level); need > 0 && c.exp >= need; need = Combat.LevelUpExp(c.level))
            {
                c.exp -= need;
                c.level++;
            }
            Console.Out.WriteLine($"[GameServer] exp: {c.name} gains {exp}, exp {before} -> {c.exp} of {Combat.LevelUpExp(c.level)} at level {c.level}");
            if (c.level != level)
            {
                Combat.SetLevelStats(c, true);
                Console.Out.WriteLine($"[GameServer] level up: {c.name} level {level} -> {c.level}, HP {c.maxHp}, MP {c.maxMp}");
                var up = P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_LEVEL).d(c.level).d(0);
                foreach (var other in World.OnMap(this)) other.Send(up);
                Send(up);
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_MAX_HP).d(c.maxHp).d(0));
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_HP).d(c.curHp).d(0));
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_MAX_MP).d(c.maxMp).d(0));
                Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_MP).d(c.curMp).d(0));
                // the row's other stats that change (attack, defence), and the combat point from them
                int[] stats = AttributeStats();
                for (int i = 6; i < StatAttributes.Length; i++)
                    if (stats[i] != was[i]) Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)StatAttributes[i]).d(stats[i]).d(0));
                SkillsOnLevelUp();
            }
            Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_EXP).d((int)c.exp).d(0));
        }

        /// <summary>A dropped item into the character's bag (G2C_ITEM IP_ADD_FORCE, result 10: from a
        /// drop), stacked on its kind when the Item table names a general item; the bag's size
        /// (IP_MAX_COUNT) goes first once.</summary>
        void Drop(int index, int count)
        {
            var item = Tables.Get<XML_Item_Table>("Table_Item").mapItem.TryGetValue(index, out var r) ? r : null;
            if (item == null) { Console.Out.WriteLine($"[GameServer] drop: no item {index}"); return; }
            var c = m_Pc;
            var stack = item.main_type == "ic_general" ? c.bag.FirstOrDefault(b => b.index == index) : null;
            if (stack == null)
            {
                int slot = 1;
                while (c.bag.Any(b => b.slot == slot)) slot++;
                stack = new BagItem { uid = c.NewItemUid(), index = index, slot = slot };
                c.bag.Add(stack);
            }
            stack.count += count;
            if (!m_BagSized)
            {
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_MAX_COUNT).b(1).w(0));
                m_BagSized = true;
            }
            var p = P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ADD_FORCE).b(10).d(index).I(stack.uid).b(0)
                .d(0).d(stack.count).b((int)INVEN_TYPE.IT_BASE).w(stack.slot).d(0)   // bit, count, inventory (bag), slot, data
                .b(0).b(0).b(0).b(0).d(0).b(0).b(0);                                   // grade, level, transcend count and bonus, exp, enchant, property
            for (int i = 0; i < 5; i++) p.b(0).d(0);                                    // options
            p.d(0).b(0).b(0);                                                           // skill, its level and bonus
            Send(p);
            Console.Out.WriteLine($"[GameServer] drop: {c.name} gets {item.name} x{count} (now {stack.count}) in bag slot {stack.slot}");
        }

        /// <summary>A monster that this character hit fights back: while it lives and the character
        /// stays on the map within its chase range, it strikes with the first skill of its Npc row
        /// every cycle seconds when the character is within the skill's reach.</summary>
        void FightBack(NpcObject npc)
        {
            var row = Combat.Npc(npc.index);
            var skillInfo = row?.skill_list.SelectMany(l => l.skill).FirstOrDefault();
            if (skillInfo == null) return;
            lock (Combat.fightLock)
            {
                if (s_Fights.ContainsKey(npc)) return;
                int map = m_Pc.mapId;
                var pc = m_Pc;
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!MonsterStrikes(npc, row, skillInfo.index, map, pc))
                        lock (Combat.fightLock) { s_Fights.Remove(npc); timer.Dispose(); }
                });
                s_Fights[npc] = timer;
                timer.Change(1000, Math.Max(1, skillInfo.cycle) * 1000);
            }
        }

        static readonly Dictionary<NpcObject, Timer> s_Fights = new Dictionary<NpcObject, Timer>();

        /// <summary>One strike of a monster at this character: damage from the Npc row's attack, the
        /// character's ClassData defence and the skill's damage; G2C_SKILL 2 from the monster to the
        /// character and the others on the map; at 0 HP the character's death (Die), before the killing
        /// hit. False when the fight is over.</summary>
        bool MonsterStrikes(NpcObject npc, XML_Npc row, int index, int map, Character pc)
        {
            if (m_Pc != pc || pc.mapId != map || npc.hp <= 0 || pc.curHp <= 0 || !World.OnMap(map).Contains(this)) return false;
            double distance = Combat.Distance(npc.x, npc.z, pc.x, pc.z);
            if (distance > row.chase_range) { Console.Out.WriteLine($"[GameServer] monster gives up: {NpcName(npc)}, {pc.name} is out of reach"); return false; }
            var skill = Combat.Skill(index);
            if (distance > (skill?.attack_distance ?? 0) + row.attack_range) return true;
            var stats = Combat.Stats(pc);
            int damage = Combat.Damage(skill?.attacktype == "magic", row.physical_dmg, row.magic_dmg, stats?.physical_ac ?? 0, stats?.magic_ac ?? 0, Combat.DamageEffect(skill, 1)?.damage ?? 0);
            int before;
            lock (Combat.fightLock) { before = pc.curHp; pc.curHp = Math.Max(0, pc.curHp - damage); }
            var watchers = World.OnMap(this);
            Console.Out.WriteLine($"[GameServer] monster hits: {NpcName(npc)}'s {skill?.name_string} hits {pc.name} for {damage}, HP {before} -> {pc.curHp}, seen by {watchers.Count} others");
            if (pc.curHp == 0) Die(npc.oid);
            var p = P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_EXECUTE_READY).d(index).b(1).d(npc.oid).d(m_Oid)
                .b((int)SKILL_EFFECT.SE_DAMAGE).b(1).b(1).d(m_Oid).d(pc.curHp == 0 ? 16 : 0).d(damage).d(damage).d(pc.curHp).d(0).d(0).d(0).b(255);
            Send(p);
            foreach (var other in watchers) other.Send(p);
            return pc.curHp > 0;
        }
    }
}
