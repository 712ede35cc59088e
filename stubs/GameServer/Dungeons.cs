// Stand-in for the game's servers: the training dungeons (gold, exp, day of the week, equipment). An
// entry (C2G_ETC EP_IN_*) is refused below the GameData row's Level or with no entries left (its
// gct_*_dungeon const: value_1 entries, value_2 resets, value_3 the reset's red diamonds); else the
// entry counts (ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES), ETCP_*_PLAY_START and G2C_TELEPORT to the
// dungeon's map, where the scene's controller runs the fight. The result (EP_OUT_*) gives the reward
// the tables name and ETCP_*_PLAY_END (the result window); EP_OUT_PLAY takes the character back to
// where it came from. EP_DUNGEON_RESET gives the entries back for red diamonds.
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
        static readonly string[] s_DungeonNames = { "gold", "exp", "day", "equip" };
        static readonly string[] s_DungeonConsts = { "gct_gold_dungeon", "gct_exp_dungeon", "gct_day_dungeon", "gct_equip_dungeon" };

        /// <summary>A training dungeon's GameData const: value_1 entries, value_2 resets, value_3 the reset's price...</summary>
        static XML_GameData_general_const_value DungeonConst(DUNGEON_TYPE type) => Const(s_DungeonConsts[(int)type]);

        /// <summary>The entry level and the map of a training dungeon's GameData row of that difficulty (1-based; the day's rows by day too).</summary>
        static (int level, int map)? DungeonRow(DUNGEON_TYPE type, int difficulty, int day)
        {
            var g = GameData;
            int dayMap = Tables.Get<XML_Map_Table>("Table_Map").smap.Find(m => m.map_sub_type == "mst_day_dungeon")?.index ?? 0;
            switch (type)
            {
                case DUNGEON_TYPE.DT_GOLD: { var r = g.gold_dungeon_info[0].gold_dungeon.Find(s => s.difficulty == difficulty); return r == null ? null : (r.Level, r.map_index); }
                case DUNGEON_TYPE.DT_EXP: { var r = g.exp_dungeon_info[0].exp_dungeon.Find(s => s.difficulty == difficulty); return r == null ? null : (r.Level, r.map_index); }
                case DUNGEON_TYPE.DT_DAY: { var r = DayRow(day, difficulty); return r == null ? null : (r.Level, dayMap); }
                case DUNGEON_TYPE.DT_EQUIP: { var r = g.equip_dungeon_info[0].equip_dungeon.Find(s => s.difficulty == difficulty); return r == null ? null : (r.Level, r.map_index); }
            }
            return null;
        }

        static XML_GameData_day_dungeonData DayRow(int day, int difficulty)
            => GameData.day_dungeon_info[0].day_dungeon.Find(s => s.day == day && s.difficulty == difficulty);

        void SendEntrance(ETC_PROTOCOL kind, DUNGEON_TYPE type, int count)
            => Send(P(G2C_PROTOCOL.G2C_ETC).b((int)kind).d(m_Oid).b((int)type).b(count));

        /// <summary>EP_IN_GOLD/EXP/DAY_DUNGEON/EQUIPMENT (the 0-based difficulty; the day's first the day of the week).</summary>
        void EnterDungeon(DUNGEON_TYPE type, int difficulty, int day = 0)
        {
            if (m_Pc == null) return;
            var row = DungeonRow(type, difficulty + 1, day);
            int entries = DungeonConst(type)?.value_1 ?? 0, times = m_Pc.dungeonTimes[(int)type];
            string name = $"{s_DungeonNames[(int)type]} dungeon level {difficulty + 1}" + (type == DUNGEON_TYPE.DT_DAY ? $" on day {day}" : "");
            string refused = row == null ? "no such dungeon" : m_Pc.dungeon >= 0 ? "already in a dungeon"
                : m_Pc.level < row.Value.level ? $"needs level {row.Value.level}, is {m_Pc.level}"
                : times >= entries ? $"no entries left ({times} of {entries} used)" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] dungeon enter refused: {m_Pc.name} {name}: {refused}");
                return;
            }
            m_Pc.dungeonTimes[(int)type] = ++times;
            m_Pc.dungeon = (int)type;
            m_Pc.dungeonBack = (m_Pc.mapId, m_Pc.x, m_Pc.z, m_Pc.y, m_Pc.angle);
            SendEntrance(ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES, type, times);
            var start = P(G2C_PROTOCOL.G2C_ETC);
            switch (type)
            {
                case DUNGEON_TYPE.DT_GOLD: start.b((int)ETC_PROTOCOL.ETCP_DUNGEON_GOLD_PLAY_START).b(0); break;
                case DUNGEON_TYPE.DT_EXP: start.b((int)ETC_PROTOCOL.ETCP_DUNGEON_EXP_PLAY_START).b(0); break;
                case DUNGEON_TYPE.DT_DAY: start.b((int)ETC_PROTOCOL.ETCP_DUNGEON_DAY_PLAY_START).b(day).b(difficulty); break;
                default: start.b((int)ETC_PROTOCOL.ETCP_DUNGEON_EQUIP_PLAY_START); break;
            }
            Send(start);
            var map = Tables.Map(row.Value.map);
            Console.Out.WriteLine($"[GameServer] dungeon enter: {m_Pc.name} {name} (map {map.index}), entries {times} of {entries} used");
            Teleport(map.index, map.sp_x, map.sp_z, map.sp_y, 0);
        }

        /// <summary>EP_OUT_GOLD (difficulty, success, clear time, the gold the client counts): the gct_gold_dungeon
        /// const's start gold (value_4..8 by difficulty), on a clear its end gold (value_9..13) and, within
        /// value_14 seconds, the bonus value_15.</summary>
        void GoldDungeonResult(Reader r)
        {
            int difficulty = r.b(), success = r.b(), clearTime = r.d();
            r.d(); r.d(); r.d();
            int asked = r.d();
            var c = DungeonConst(DUNGEON_TYPE.DT_GOLD);
            int[] v = { c.value_4, c.value_5, c.value_6, c.value_7, c.value_8, c.value_9, c.value_10, c.value_11, c.value_12, c.value_13 };
            int bonus = success == 1 && clearTime <= c.value_14 ? c.value_15 : 0;
            int gold = v[difficulty] + (success == 1 ? v[difficulty + 5] + bonus : 0);
            int before = m_Pc.gold;
            GiveItem((int)VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, gold);
            Console.Out.WriteLine($"[GameServer] dungeon result: {m_Pc.name} gold dungeon level {difficulty + 1} {(success == 1 ? "cleared" : "failed")} in {clearTime} s: gold {before} -> {m_Pc.gold} (+{gold}, bonus {bonus}; the client counted {asked})");
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_GOLD_PLAY_END));
        }

        /// <summary>EP_OUT_EXP (difficulty, success, clear time, kills, the exp the client counts): kills times the
        /// gct_exp_dungeon const's exp per kill (value_4..8), at most its value_9..13.</summary>
        void ExpDungeonResult(Reader r)
        {
            int difficulty = r.b(), success = r.b(), clearTime = r.d(), kills = r.d(), asked = r.d();
            var c = DungeonConst(DUNGEON_TYPE.DT_EXP);
            int[] v = { c.value_4, c.value_5, c.value_6, c.value_7, c.value_8, c.value_9, c.value_10, c.value_11, c.value_12, c.value_13 };
            int exp = Math.Min(v[difficulty + 5], kills * v[difficulty]);
            Console.Out.WriteLine($"[GameServer] dungeon result: {m_Pc.name} exp dungeon level {difficulty + 1} {(success == 1 ? "cleared" : "failed")} in {clearTime} s: {kills} kills give {exp} exp (the client counted {asked})");
            GainExp(exp);
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_EXP_PLAY_END));
        }

        /// <summary>EP_OUT_DAY_DUNGEON (day, difficulty, success, clear time): on a clear the day_dungeon row's
        /// gold, exp and items.</summary>
        void DayDungeonResult(Reader r)
        {
            int day = r.b(), difficulty = r.b(), success = r.b(), clearTime = r.d();
            var row = DayRow(day, difficulty + 1);
            string what = "nothing";
            if (success == 1 && row != null)
            {
                what = DungeonRewards(new[] { ((int)VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, row.reward_gold),
                    (row.reward_item_index_1, row.reward_item_num_1), (row.reward_item_index_2, row.reward_item_num_2) }) + $", {row.reward_exp} exp";
            }
            Console.Out.WriteLine($"[GameServer] dungeon result: {m_Pc.name} day dungeon level {difficulty + 1} on day {day} {(success == 1 ? "cleared" : "failed")} in {clearTime} s: {what}");
            if (success == 1 && row != null) GainExp(row.reward_exp);
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_DAY_PLAY_END));
        }

        /// <summary>EP_OUT_EQUIPMENT (difficulty, success, play time): on a clear the equip_dungeon row's items.</summary>
        void EquipDungeonResult(Reader r)
        {
            int difficulty = r.b(), success = r.b(), clearTime = r.d();
            var row = GameData.equip_dungeon_info[0].equip_dungeon.Find(s => s.difficulty == difficulty + 1);
            string what = success == 1 && row != null ? DungeonRewards(new[] { (row.reward_item_index_1, row.reward_item_num_1), (row.reward_item_index_2, row.reward_item_num_2),
                (row.reward_item_index_3, row.reward_item_num_3), (row.reward_item_index_4, row.reward_item_num_4), (row.reward_item_index_5, row.reward_item_num_5) }) : "nothing";
            Console.Out.WriteLine($"[GameServer] dungeon result: {m_Pc.name} equip dungeon level {difficulty + 1} {(success == 1 ? "cleared" : "failed")} in {clearTime} s: {what}");
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_EQUIP_PLAY_END));
        }

        /// <summary>A dungeon's reward items into the bag; gives what they were.</summary>
        string DungeonRewards(IEnumerable<(int index, int count)> items)
            => string.Join(", ", items.Where(i => i.index != 0 && i.count > 0).Select(i =>
            {
                GiveItem(i.index, i.count);
                return $"{ItemRow(i.index)?.name ?? i.index.ToString()} x{i.count}";
            }));

        /// <summary>EP_OUT_PLAY (C2G_Exit_Dungeon, from a result window): the character leaves the training dungeon,
        /// challenge room (Towers.cs), arena (Battle.cs) or quest instance (QuestInstances.cs, through EP_TELEPORT_QUEST)
        /// it is in for the place it entered from.</summary>
        void ExitDungeon()
        {
            string place = m_Pc == null ? null : m_Pc.dungeon >= 0 ? $"{s_DungeonNames[m_Pc.dungeon]} dungeon"
                : m_Pc.towers.room != 0 ? RoomName(m_Pc.towers.room) : m_Pc.pvp.rival != 0 ? "arena"
                : m_Pc.questInstance != 0 ? $"quest {m_Pc.questInstance} instance" : m_Pc.raid != 0 ? "raid" : null;
            if (place == null)
            {
                Console.Out.WriteLine($"[GameServer] dungeon exit: {m_Pc?.name} is in no dungeon");
                return;
            }
            var (map, x, z, y, angle) = m_Pc.dungeonBack;
            Console.Out.WriteLine($"[GameServer] dungeon exit: {m_Pc.name} leaves the {place} for map {map}");
            m_Pc.dungeon = -1;
            m_Pc.towers.room = 0;
            m_Pc.pvp.rival = 0;
            m_Pc.questInstance = 0;
            m_Pc.raid = 0;
            Teleport(map, x, z, y, angle);
        }

        /// <summary>EP_DUNGEON_RESET (dungeon type): with the entries used up and a reset left, the reset's red
        /// diamonds give the entries back (ETCP_UPDATE_DUNGEON_ENTRANCE_INIT with the resets used, _TIMES with 0).</summary>
        void ResetDungeon(DUNGEON_TYPE type)
        {
            var c = (int)type < s_DungeonConsts.Length ? DungeonConst(type) : null;
            int t = (int)type;
            string refused = c == null ? "no such dungeon" : m_Pc.dungeonTimes[t] < c.value_1 ? $"entries left ({m_Pc.dungeonTimes[t]} of {c.value_1} used)"
                : m_Pc.dungeonInits[t] >= c.value_2 ? $"no resets left ({m_Pc.dungeonInits[t]} of {c.value_2} used)"
                : m_Pc.redDiamond < c.value_3 ? $"costs {c.value_3} red diamonds, has {m_Pc.redDiamond}" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] dungeon reset refused: {m_Pc.name} {type}: {refused}");
                return;
            }
            int red = m_Pc.redDiamond;
            m_Pc.redDiamond -= c.value_3;
            m_Pc.dungeonInits[t]++;
            m_Pc.dungeonTimes[t] = 0;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED), (byte)INVEN_TYPE.IT_MONEY, 0, m_Pc.redDiamond);
            SendEntrance(ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_INIT, type, m_Pc.dungeonInits[t]);
            SendEntrance(ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES, type, 0);
            Console.Out.WriteLine($"[GameServer] dungeon reset: {m_Pc.name} {s_DungeonNames[t]} dungeon entries 0 of {c.value_1} used, resets {m_Pc.dungeonInits[t]} of {c.value_2}, red diamonds {red} -> {m_Pc.redDiamond}");
        }
    }
}
