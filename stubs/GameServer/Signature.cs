// Stand-in for the game's servers: the weapon's signature skill and the rage ("fever") mode. The
// client casts a signature skill through the normal skill packets (Combat.cs) once its rage gauge
// is full, which it fills itself; the skill's level is that of the worn weapon that carries it
// (BagItem.skillLevel, raised at the blacksmith). A skill's buffs on the caster (its level's se_buff
// aimed at sett_self, such as the signature skill's fever buff, whose Buff row has special_effect
// sp_feverMode) go to the caster with the hit (G2C_SKILL SE_BUFF) and come off when their buff_time
// is over (G2C_BUFF BUFF_REMOVE), which ends the fever mode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>The level of a skill that the character has not learnt: a signature skill's is that
        /// of the worn weapon that carries it, any other's 1.</summary>
        int SignatureLevel(XML_Skill skill)
            => m_Pc.bag.FirstOrDefault(i => i.inventory == (byte)INVEN_TYPE.IT_WEAR && i.skill == skill.index && i.skillLevel > 0)?.skillLevel ?? 1;

        /// <summary>The skill's buffs on the caster at that level: its se_buff effects aimed at sett_self.</summary>
        static List<XML_Skill_Effect> SelfBuffs(XML_Skill skill, int level)
            => skill.getLevelInfo(level)?.sk_effect.SelectMany(e => e.se_buff)
                .Where(b => b.skill_target_info.FirstOrDefault()?.skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_self).ToList()
               ?? new List<XML_Skill_Effect>();

        /// <summary>Puts the buffs on the character for their buff_time: the SE_BUFF block of the hit's
        /// G2C_SKILL (the character, buff, seconds, level, 1: it took), and each comes off when its
        /// time is over.</summary>
        void AddSelfBuffs(Packet p, XML_Skill skill, int level, List<XML_Skill_Effect> buffs)
        {
            if (buffs.Count == 0) return;
            p.b((int)SKILL_EFFECT.SE_BUFF).b(buffs.Count);
            foreach (var buff in buffs)
            {
                p.d(m_Oid).d(buff.buff_index).d(buff.buff_time).b(level).b(1);
                var row = Tables.Get<XML_Buff_Table>("Table_Buff").buff.Find(b => b.index == buff.buff_index);
                Console.Out.WriteLine($"[GameServer] skill buff: {m_Pc.name}'s {skill.name_string} ({skill.index}) puts {row?.name_string} ({buff.buff_index}) on {m_Pc.name} for {buff.buff_time} s"
                    + (row?.special_effect == (int)E_BUFF_SPECIAL_EFFECT.sp_feverMode ? ", rage mode" : ""));
                KeepBuff(buff, row?.name_string);
            }
        }

        /// <summary>Keeps a skill's buff on the character for its buff_time; then it comes off (BuffEnds).</summary>
        void KeepBuff(XML_Skill_Effect buff, string name)
        {
            var pc = m_Pc;
            long until = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + buff.buff_time * 1000L;
            lock (pc.buffs) pc.buffs[buff.buff_index] = until;
            int index = buff.buff_index;
            Task.Delay(buff.buff_time * 1000).ContinueWith(_ => BuffEnds(pc, index, until, name));
        }

        /// <summary>A skill buff's time is over: unless it was cancelled or put on again since, it comes
        /// off the character (G2C_BUFF BUFF_REMOVE to it and the others on the map).</summary>
        void BuffEnds(Character pc, int index, long until, string name)
        {
            lock (pc.buffs)
            {
                if (!pc.buffs.TryGetValue(index, out long now) || now != until) return;
                pc.buffs.Remove(index);
            }
            if (m_Pc != pc) return;
            var remove = P(G2C_PROTOCOL.G2C_BUFF).b((int)NetEventState.BUFF_REMOVE).d(m_Oid).d(index);
            Send(remove);
            foreach (var other in World.OnMap(this)) other.Send(remove);
            Console.Out.WriteLine($"[GameServer] buff ends: {pc.name}'s {name} ({index})");
        }
    }
}
