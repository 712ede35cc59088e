// Stand-in for the game's servers: the 1:1 PvP. The rival list (the other characters
// this server knows, by PvP score, then PvpDummy rows of the ids the client reads as dummies, pids above
// 100000000, to three), a real rival's copy (C2G_PlayerInfo → ETCP_REQUEST_PLAYER_ALL_INFO), the entry
// (GameData gct_pvp_dungeon entries a day, the gct_pvp_dungeon_buff buffs paid in red diamonds), the
// result (score, record, straight wins, rank among the characters, the pvp_tier_info tier and its
// reward tier), the ranking list and the tier reward; C2G_Exit_Dungeon back to where the character
// entered from.
using System;
using System.Collections.Generic;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>A character's PvP figures for the run.</summary>
    sealed class PvpState
    {
        public int score = PvpStartScore, dailyScore, win, draw, lose, straight, rewardTier, entries;
        public bool rewardTaken;                               // the tier reward taken (one a run)
        public int rival;                                      // the pid fought in the arena, 0: not in it
        public const int PvpStartScore = 1000;
    }

    sealed partial class GameSession
    {
        const int PvpRoom = 7, PvpMap = 107, PvpListSize = 3;
        // the score a win gives by the rival's grade (PVP_OPPONENT_GRADE high, middle, low); a loss takes LossScore
        static readonly int[] s_WinScore = { 30, 20, 10 };
        const int LossScore = 10;

        static List<XML_DummyPlayer> PvpDummies => Tables.Get<XML_DummyPlayer_Table>("Table_PvpDummy").pvpdummy;

        /// <summary>The characters this server knows, by PvP score (the rank is the place in it, from 1).</summary>
        static List<Character> PvpRanking()
            => World.Locked(() => World.Characters().OrderByDescending(c => c.pvp.score).ThenBy(c => c.pid).ToList());

        /// <summary>The pvp_tier_info row of a rank: the first whose rank reaches it.</summary>
        static XML_GameData_pvpv_tier_infoData PvpTier(int rank)
            => GameData.pvp_tier_info[0].pvp_tier_info.OrderBy(t => t.rank).FirstOrDefault(t => rank <= t.rank);

        (int rank, int total, int tier) PvpPlace()
        {
            var ranking = PvpRanking();
            int rank = ranking.IndexOf(m_Pc) + 1;
            return (rank, ranking.Count, PvpTier(rank)?.tier ?? 0);
        }

        /// <summary>The ten figures of ETCP_PVP_INFO and PVP_PLAY_END.</summary>
        Packet PvpFigures(Packet p)
        {
            var s = m_Pc.pvp;
            var (rank, total, tier) = PvpPlace();
            return p.d(s.score).d(s.dailyScore).d(rank).d(total).d(tier).d(s.win).d(s.draw).d(s.lose).d(s.straight).d(s.rewardTier);
        }

        /// <summary>EP_PLAYERLIST_PVP: the rivals (pid, name, class, level, combat point, rank) and the character's own figures.</summary>
        void PvpRivals()
        {
            var ranking = PvpRanking();
            var others = ranking.Where(c => c != m_Pc).Take(PvpListSize).ToList();
            var p = P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_REQUEST_PLAYER_LIST_BY_PVP);
            var dummies = PvpDummies.Where(d => d.pid > 100000000).OrderBy(d => d.combat_point).Take(PvpListSize - others.Count).ToList();
            p.b(others.Count + dummies.Count);
            foreach (var c in others) p.d(c.pid).s(c.name).b(c.cls).b(c.level).d(c.combatPoint).d(ranking.IndexOf(c) + 1);
            foreach (var d in dummies) p.d(d.pid).s(d.name).b(d._class).b(d.level).d(d.combat_point).d(d.rank);
            Send(p);
            Send(PvpFigures(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_PVP_INFO)));
            Console.Out.WriteLine($"[GameServer] pvp rivals: {m_Pc.name} gets " + string.Join(", ", others.Select(c => $"{c.name} (Lv.{c.level})").Concat(dummies.Select(d => $"{d.name} (dummy, Lv.{d.level})")))
                + $"; score {m_Pc.pvp.score}, rank {PvpPlace().rank} of {ranking.Count}");
        }

        /// <summary>EP_PLAYERLIST_INFO (name, REQUEST_PLAYER_ALL_INFO_TYPE): a character's copy, its stats from its
        /// ClassData row, its worn items and its skills (ETCP_REQUEST_PLAYER_ALL_INFO).</summary>
        void PlayerInfo(string name, int type)
        {
            var c = World.Find(x => x.name == name);
            if (c == null)
            {
                Console.Out.WriteLine($"[GameServer] player info: {m_Pc.name} asks for {name}: no such character");
                return;
            }
            var row = Combat.Stats(c);
            var p = P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_REQUEST_PLAYER_ALL_INFO).d(type).b(0).d(c.pid).s(c.name).b(c.cls).b(c.shape).b(c.level).d(c.combatPoint)
                .d(c.maxHp).d(c.maxMp).d(row?.hp_absorb ?? 0).d(0).d(row?.move_speed ?? 0).d(row?.attack_speed ?? 0);
            int[] v = row == null ? new int[24] : new[] { row.physical_dmg, 0, row.physical_dmg_per, row.magic_dmg, 0, row.magic_dmg_per, row.physical_ac, 0, row.physical_ac_per,
                row.magic_ac, 0, row.magic_ac_per, row.dmg_all_per, row.dmg_all_reduced_per, row.critical_prob, row.critical_prob_resist, row.critical_dmg, row.critical_dmg_resist,
                row.accuracy, row.dodge, row.recovery_hp, row.recovery_mp, row.gold_inc, row.exp_inc };
            foreach (int x in v) p.d(x);
            p.d(row?.skill_cooltime_dec ?? 0);
            var (worn, skills) = World.Locked(() => (c.bag.Where(i => i.inventory == 0).ToList(), c.skills.ToList()));
            p.b(worn.Count);
            foreach (var item in worn) Record(p.d(item.index).I(item.uid).b(0), item, true);
            p.b(skills.Count);
            foreach (var s in skills) p.d(s.Key).b(s.Value);
            Send(p);
            Console.Out.WriteLine($"[GameServer] player info: {m_Pc.name} gets {c.name}'s copy (Lv.{c.level}, HP {c.maxHp}, {worn.Count} worn items, {skills.Count} skills) for type {type}");
        }

        /// <summary>EP_IN_PVP (rival pid, grade, a byte per buff): refused with no entries left or with too few
        /// red diamonds for the buffs; else one entry more, the buffs paid, PVP_PLAY_START and the arena.</summary>
        void EnterPvp(int rival, int grade, Reader r)
        {
            var s = m_Pc.pvp;
            var buffs = new List<int>();
            for (int i = 0; i < 5; i++) if (r.b() == 1) buffs.Add(i);
            var c = Const("gct_pvp_dungeon_buff");
            int price = buffs.Sum(i => (int)(c?.GetType().GetField("value_" + (2 * i + 2))?.GetValue(c) ?? 0));
            int max = GameConst("gct_pvp_dungeon");
            string name = rival > 100000000 ? PvpDummies.Find(d => d.pid == rival)?.name : World.Find(x => x.pid == rival)?.name;
            string refused = name == null ? "no such rival" : s.rival != 0 ? "already in the arena" : s.entries >= max ? $"no entries left ({s.entries} of {max} used)"
                : m_Pc.redDiamond < price ? $"buffs cost {price} red diamonds, has {m_Pc.redDiamond}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] pvp enter refused: {m_Pc.name} against {name ?? rival.ToString()}: {refused}");
                return;
            }
            s.entries++;
            s.rival = rival;
            m_Pc.dungeonBack = (m_Pc.mapId, m_Pc.x, m_Pc.z, m_Pc.y, m_Pc.angle);
            if (price > 0)
            {
                m_Pc.redDiamond -= price;
                SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.redDiamond);
            }
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES).d(m_Oid).b(PvpRoom).b(s.entries));
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_PVP_PLAY_START));
            var map = Tables.Map(PvpMap);
            Console.Out.WriteLine($"[GameServer] pvp enter: {m_Pc.name} against {name} ({(PVP_OPPONENT_GRADE)grade}), entries {s.entries} of {max} used, "
                + $"buffs {(buffs.Count == 0 ? "none" : string.Join(",", buffs) + $" for {price} red diamonds")}, to map {map.index} ({map.name})");
            Teleport(map.index, map.sp_x, map.sp_z, map.sp_y, 0);
        }

        /// <summary>EP_OUT_PVP (clear, seconds left, rival pid, grade, buffs): the score (a win by the grade, a loss
        /// takes some), the record and the straight wins, the reward tier of the rank reached (while the reward is
        /// not taken); PVP_PLAY_END with the figures, which opens the result.</summary>
        void PvpResult(int clear, int seconds, int rival, int grade)
        {
            var s = m_Pc.pvp;
            if (s.rival == 0 || s.rival != rival)
            {
                Console.Out.WriteLine($"[GameServer] pvp result refused: {m_Pc.name} is not fighting {rival}");
                return;
            }
            int before = s.score, rankBefore = PvpPlace().rank;
            int gain = clear == 1 ? s_WinScore[Math.Clamp(grade, 0, 2)] : -Math.Min(LossScore, s.score);
            s.score += gain;
            s.dailyScore += Math.Max(0, gain);
            if (clear == 1) { s.win++; s.straight++; } else { s.lose++; s.straight = 0; }
            var (rank, total, tier) = PvpPlace();
            if (!s.rewardTaken) s.rewardTier = tier;
            Console.Out.WriteLine($"[GameServer] pvp {(clear == 1 ? "win" : "loss")}: {m_Pc.name} against {rival}, {seconds} s left: score {before} -> {s.score}, "
                + $"{s.win} wins {s.lose} losses ({s.straight} straight), rank {rankBefore} -> {rank} of {total}, tier {tier}, reward tier {s.rewardTier}");
            Send(PvpFigures(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_PVP_PLAY_END).b(clear)));
        }

        /// <summary>EP_PVP_RANKING_LIST (first rank): the characters from that rank on (pid, name, class, level,
        /// combat point, rank, score), at most 50.</summary>
        void PvpRankingList(int first)
        {
            var ranking = PvpRanking();
            var page = ranking.Skip(Math.Max(0, first - 1)).Take(50).ToList();
            var p = P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_PVP_REQUEST_RANKING_LIST).b(page.Count);
            foreach (var c in page) p.d(c.pid).s(c.name).b(c.cls).b(c.level).d(c.combatPoint).d(ranking.IndexOf(c) + 1).d(c.pvp.score);
            Send(p);
            Console.Out.WriteLine($"[GameServer] pvp ranking: {m_Pc.name} gets ranks {first}..{first + page.Count - 1}: "
                + string.Join(", ", page.Select(c => $"{ranking.IndexOf(c) + 1}. {c.name} {c.pvp.score} (power {c.combatPoint})")));
        }

        /// <summary>EP_PVP_REWARD (tier): the reward of the character's reward tier (its pvp_tier_info row's items),
        /// once; then PVP_REQUEST_RECEIVE_REWARD and the figures with no reward tier left.</summary>
        void PvpReward(int tier)
        {
            var s = m_Pc.pvp;
            var row = GameData.pvp_tier_info[0].pvp_tier_info.Find(t => t.tier == tier);
            if (row == null || tier != s.rewardTier || s.rewardTaken)
            {
                Console.Out.WriteLine($"[GameServer] pvp reward refused: {m_Pc.name} asks for tier {tier}, reward tier {s.rewardTier}{(s.rewardTaken ? ", taken" : "")}");
                return;
            }
            s.rewardTaken = true;
            s.rewardTier = 0;
            string got = DungeonRewards(new[] { (row.reward_item_index_01, row.reward_item_num_01), (row.reward_item_index_02, row.reward_item_num_02),
                (row.reward_item_index_03, row.reward_item_num_03) });
            Console.Out.WriteLine($"[GameServer] pvp reward: {m_Pc.name} takes the {row.desc} reward: {got}");
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_PVP_REQUEST_RECEIVE_REWARD).b(tier));
            Send(PvpFigures(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_PVP_INFO)));
        }
    }
}
