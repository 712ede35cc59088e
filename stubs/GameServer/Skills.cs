// Stand-in for the game's servers: a character's skills and skill points. The skills it has at load
// (G2C_SKILL SP_LOAD, then SP_LOAD_COMPLETE), learning a skill or its next level (C2G_SKILL
// SKILL_LEARN) and resetting one (SKILL_INIT), with the costs that the Skill table's level rows name
// and the red-diamond price that UISkill.SkillInit checks.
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
        /// <summary>Skill points gained with each level above the first: the level-3 skill guide
        /// (UISkillTutorial) levels a skill up at level 3, whose level 2 costs 2 points.</summary>
        const int SkillPointsPerLevel = 1;

        /// <summary>The character's unspent skill points.</summary>
        int SkillPoints => (m_Pc.level - 1) * SkillPointsPerLevel - m_Pc.skillPointsSpent;

        /// <summary>The rows of the character's class skills: actives (_default 2) and passives (4).</summary>
        IEnumerable<XML_Skill> ClassSkills() => Tables.Get<XML_Skill_Table>("Table_Skill").skill
            .Where(s => s.class_type == m_Pc.cls && s.turn == "tbase" && (s._default == 2 || s._default == 4));

        /// <summary>The class's active skills that the character's level reaches, at level 1, as the
        /// tutorial gives them (TutorialManager); gives those new to it.</summary>
        List<int> GrantSkills()
        {
            var added = new List<int>();
            foreach (var s in ClassSkills().Where(s => s._default == 2 && !m_Pc.skills.ContainsKey(s.index)))
                if ((s.getLevelInfo(1)?.cond_player_level_for_learn ?? int.MaxValue) <= m_Pc.level) { m_Pc.skills[s.index] = 1; added.Add(s.index); }
            return added;
        }

        /// <summary>With the load: one SP_LOAD per skill the character has, then SP_LOAD_COMPLETE,
        /// which loads the quick slots that the client keeps.</summary>
        void SendSkills()
        {
            GrantSkills();
            foreach (var s in m_Pc.skills) Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_LOAD).d(s.Key).b(s.Value));
            Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_LOAD_COMPLETE));
            Console.Out.WriteLine($"[GameServer] skills: {m_Pc.name} has {string.Join(", ", m_Pc.skills.Select(s => $"{s.Key} Lv.{s.Value}"))}; {SkillPoints} skill points");
        }

        /// <summary>For the level-up: the active skills the new level reaches (SP_INSERT) and the
        /// skill points it brings (ETCP_UPDATE_SKILL_POINT).</summary>
        void SkillsOnLevelUp()
        {
            foreach (int index in GrantSkills()) Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_INSERT).d(index).b(1));
            SendSkillPoints();
        }

        void SendSkillPoints()
            => Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_SKILL_POINT).d(m_Oid).w(SkillPoints));

        /// <summary>G2C_ITEM IP_CHANGE_FORCE: the new count of a currency after a payment.</summary>
        void SendMoneyChange(VelveVio.ITEM_MONEY_TYPE money, int count)
            => Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(money))
                .b((int)INVEN_TYPE.IT_MONEY).w(0).d(count));

        /// <summary>SKILL_LEARN (skill, level): the next level of a class skill, when the character's
        /// level, skill points and gold meet that level row's conditions; pays them and answers
        /// SP_INSERT for a new skill or SP_LEVEL_UP, with the new gold and skill points.</summary>
        void LearnSkill(int index, int level)
        {
            var skill = ClassSkills().FirstOrDefault(s => s.index == index);
            m_Pc.skills.TryGetValue(index, out int current);
            var row = skill?.getLevelInfo(level);
            string refused = skill == null ? "not a skill of the class"
                : row == null || level != current + 1 ? $"level {level} does not follow {current}"
                : m_Pc.level < row.cond_player_level_for_learn ? $"needs level {row.cond_player_level_for_learn}"
                : SkillPoints < row.cond_skill_point_for_learn ? $"needs {row.cond_skill_point_for_learn} skill points, has {SkillPoints}"
                : m_Pc.gold < row.cond_gold_for_learn ? $"needs {row.cond_gold_for_learn} gold, has {m_Pc.gold}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] skill learn refused: {m_Pc.name} skill {index} level {level}: {refused}");
                return;
            }
            int points = SkillPoints, gold = m_Pc.gold;
            m_Pc.skills[index] = level;
            m_Pc.skillPointsSpent += row.cond_skill_point_for_learn;
            m_Pc.gold -= row.cond_gold_for_learn;
            Console.Out.WriteLine($"[GameServer] skill learn: {m_Pc.name} skill {index} Lv.{current} -> Lv.{level}, skill points {points} -> {SkillPoints}, gold {gold} -> {m_Pc.gold}");
            if (row.cond_gold_for_learn > 0) SendMoneyChange(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, m_Pc.gold);
            var reply = current == 0 ? SKILL_PROTOCOL.SP_INSERT : SKILL_PROTOCOL.SP_LEVEL_UP;
            Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)reply).d(index).b(level));
            SendSkillPoints();
        }

        /// <summary>SKILL_INIT (skill): an active skill goes back to level 1, a passive one is
        /// unlearnt (the levels the client's SP_INIT leaves); the skill points paid for the levels
        /// taken off come back. The price in red diamonds is UISkill.SkillInit's: level × (level − 1)
        /// for an active skill, level² for a passive one.</summary>
        void ResetSkill(int index)
        {
            var skill = ClassSkills().FirstOrDefault(s => s.index == index);
            m_Pc.skills.TryGetValue(index, out int level);
            int keep = skill?._default == 2 ? 1 : 0;
            int price = skill?._default == 2 ? level * (level - 1) : level * level;
            string refused = skill == null ? "not a skill of the class"
                : level <= keep ? $"at level {level}, nothing to reset"
                : m_Pc.redDiamond < price ? $"costs {price} red diamonds, has {m_Pc.redDiamond}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] skill reset refused: {m_Pc.name} skill {index}: {refused}");
                return;
            }
            int refund = skill.level_info[0].level.Where(l => l.level > keep && l.level <= level).Sum(l => l.cond_skill_point_for_learn);
            int points = SkillPoints, red = m_Pc.redDiamond;
            if (keep > 0) m_Pc.skills[index] = keep; else m_Pc.skills.Remove(index);
            m_Pc.skillPointsSpent -= refund;
            m_Pc.redDiamond -= price;
            Console.Out.WriteLine($"[GameServer] skill reset: {m_Pc.name} skill {index} Lv.{level} -> Lv.{keep}, skill points {points} -> {SkillPoints}, red diamonds {red} -> {m_Pc.redDiamond}");
            if (price > 0) SendMoneyChange(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED, m_Pc.redDiamond);
            Send(P(G2C_PROTOCOL.G2C_SKILL).b((int)SKILL_PROTOCOL.SP_INIT).d(index));
            SendSkillPoints();
        }
    }
}
