// Stand-in for the game's servers: the raid (C2G_ETC EP_IN/OUT_RAID_MATCHING, EP_TRIGGER_EXECUTE,
// EP_OUT_RAID_CLEAR/FAIL, EP_OUT_RAID). Characters queue for a raid of GameData's raid_dungeon_info
// (its Level and the gct_raid_dungeon entries); each one waiting is told how many wait
// (ETCP_DUNGEON_RAID_MATCHING_STATE), and at the row's max_party_member they go in together
// (ETCP_DUNGEON_RAID_DUNGEON_START, G2C_TELEPORT to its map). The row's Trigger gives the steps: step 0's
// monsters stand there at the start; a kill comes as the killer's party chat "RAID_KILL npc oid", which
// goes to the raid's members as guild chat (RaidDungeon.MonsterDead counts it); once a step's monsters
// are dead the client asks for the next step, whose monsters come and whose door opens
// (ETCP_TRIGGER_EXECUTE); past the last step the raid is cleared (ETCP_DUNGEON_RAID_DUNGEON_CLEAR), and
// at limit_play_time it fails (..._FAIL). The result's close gives a clear the row's rewards, and takes
// the character back where it came from (ExitDungeon).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LantaRex;
using MiroZa;

namespace GameServer
{
    /// <summary>A raid being played: its GameData row, its members, the trigger step it is at.</summary>
    sealed class RaidRoom
    {
        public XML_GameData_raid_dungeonData row;
        public readonly List<GameSession> members = new List<GameSession>();
        public int step;
        public bool cleared, over;
        public Timer limit;
    }

    /// <summary>The raid queues (raid index -> the characters waiting, in order) and the raids being played.</summary>
    static class Raids
    {
        public static readonly object Lock = new object();
        public static readonly Dictionary<int, List<GameSession>> Queues = new Dictionary<int, List<GameSession>>();
        public static readonly List<RaidRoom> Rooms = new List<RaidRoom>();

        public static XML_GameData_raid_dungeonData Row(int index)
            => Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(r => r.index == index);

        public static XML_Trigger Trigger(int index) => Tables.Get<XML_Trigger_Table>("Table_Trigger").trigger.Find(t => t.index == index);
    }

    sealed partial class GameSession
    {
        static Packet RaidPacket(ETC_PROTOCOL kind, int raid) => P(G2C_PROTOCOL.G2C_ETC).b((int)kind).b(raid);

        /// <summary>EP_IN_RAID_MATCHING (raid index): the character waits for that raid (ETCP_DUNGEON_RAID_MATCHING_ENTER);
        /// the queue's count goes to those waiting; a full queue goes in.</summary>
        void RaidMatchEnter(int index)
        {
            if (m_Pc == null) return;
            var row = Raids.Row(index);
            int entries = Const("gct_raid_dungeon")?.value_1 ?? 0, times = m_Pc.dungeonTimes[(int)DUNGEON_TYPE.DT_RAID];
            List<GameSession> queue;
            lock (Raids.Lock)
            {
                string refused = row == null ? "no such raid" : m_Pc.level < row.Level ? $"needs level {row.Level}, is {m_Pc.level}"
                    : times >= entries ? $"no entries left ({times} of {entries} used)"
                    : m_Pc.raid != 0 || Raids.Queues.Values.Any(q => q.Contains(this)) ? "already in a raid or its queue" : null;
                if (refused != null)
                {
                    Console.Out.WriteLine($"[GameServer] raid matching refused: {m_Pc.name} raid {index}: {refused}");
                    return;
                }
                if (!Raids.Queues.TryGetValue(index, out queue)) Raids.Queues[index] = queue = new List<GameSession>();
                queue.Add(this);
                Console.Out.WriteLine($"[GameServer] raid matching: {m_Pc.name} waits for {row.desc} ({queue.Count} of {row.max_party_member}: {string.Join(", ", queue.Select(s => s.pc.name))})");
                Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_ENTER, index));
                RaidQueueState(index, queue);
                if (queue.Count >= row.max_party_member && !Raids.Rooms.Any(r => r.row.map_index == row.map_index))
                {
                    var room = new RaidRoom { row = row };
                    room.members.AddRange(queue.Take(row.max_party_member));
                    queue.RemoveRange(0, row.max_party_member);
                    Raids.Rooms.Add(room);
                    RaidStart(room);
                }
            }
        }

        /// <summary>ETCP_DUNGEON_RAID_MATCHING_STATE (raid, how many wait) to each one waiting.</summary>
        static void RaidQueueState(int index, List<GameSession> queue)
        {
            foreach (var s in queue) s.Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_STATE, index).d(queue.Count));
        }

        /// <summary>EP_OUT_RAID_MATCHING (raid index): the character stops waiting (ETCP_DUNGEON_RAID_MATCHING_LEAVE); one
        /// that waits for nothing has nothing to leave (UIGame.OnRaid_Cancel asks twice).</summary>
        void RaidMatchLeave(int index)
        {
            if (m_Pc == null) return;
            lock (Raids.Lock)
            {
                if (!Raids.Queues.TryGetValue(index, out var queue) || !queue.Remove(this))
                {
                    Console.Out.WriteLine($"[GameServer] raid matching leave: {m_Pc.name} waits for no raid {index}; nothing to leave");
                    return;
                }
                Console.Out.WriteLine($"[GameServer] raid matching leave: {m_Pc.name} stops waiting for {Raids.Row(index)?.desc} ({queue.Count} waiting)");
                Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_LEAVE, index));
                RaidQueueState(index, queue);
            }
        }

        /// <summary>The raid starts: step 0's monsters on its map; each member uses an entry, gets
        /// ETCP_DUNGEON_RAID_DUNGEON_START and goes to the map's start; the time limit runs.</summary>
        static void RaidStart(RaidRoom room)
        {
            var map = Tables.Map(room.row.map_index);
            lock (Combat.fightLock) World.Npcs(map.index).Clear();
            var spawned = RaidSpawn(room, 0);
            Console.Out.WriteLine($"[GameServer] raid start: {room.row.desc} (map {map.index}) with {string.Join(", ", room.members.Select(s => s.pc.name))}; step 0: {spawned}");
            foreach (var s in room.members)
            {
                var c = s.pc;
                c.raid = room.row.index;
                c.dungeonBack = (c.mapId, c.x, c.z, c.y, c.angle);
                s.SendEntrance(ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES, DUNGEON_TYPE.DT_RAID, ++c.dungeonTimes[(int)DUNGEON_TYPE.DT_RAID]);
                s.Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_START, room.row.index));
                s.Teleport(map.index, map.sp_x, map.sp_z, map.sp_y, 0);
            }
            room.limit = new Timer(_ => RaidFail(room), null, room.row.limit_play_time * 1000, Timeout.Infinite);
        }

        /// <summary>The monsters of a trigger step onto the raid's map, in rows ahead of its start (to the members
        /// there: G2C_CREATENPC); gives what came.</summary>
        static string RaidSpawn(RaidRoom room, int step)
        {
            var map = Tables.Map(room.row.map_index);
            var info = Raids.Trigger(room.row.trigger_index)?.trigger_step_info_list[0].trigger_step_info.Find(s => s.step == step);
            var made = new List<NpcObject>();
            foreach (var e in info?.execute_list[0].execute ?? new List<XML_Execute_Info>())
                for (int n = 0; n < e.max; n++)
                {
                    int hp = Combat.Npc(e.npc)?.max_hp ?? 1, i = made.Count;
                    made.Add(new NpcObject { oid = World.NewOid(), index = e.npc, hp = hp, maxHp = hp, x = map.sp_x - 40 + 20 * (i % 5), z = map.sp_z + 50 + 20 * (i / 5), y = map.sp_y });
                }
            lock (Combat.fightLock) World.Npcs(map.index).AddRange(made);
            foreach (var s in World.OnMap(map.index))
                foreach (var npc in made)
                    s.Send(P(G2C_PROTOCOL.G2C_CREATENPC).d(npc.oid).d(npc.index).d(0).d(npc.x).d(npc.z).d(npc.y).w(0)
                        .d(npc.hp).d(npc.maxHp).w(100).w(100).I(0).b(0).d(0).b(0));
            return string.Join(", ", made.GroupBy(n => n.index).Select(g => $"{Combat.Npc(g.Key)?.name} x{g.Count()}"));
        }

        /// <summary>A party chat line "RAID_KILL npc oid" (the killer's report, Network_Recv's death state): to the raid's
        /// members, or else to the party, as guild chat, which the client reads as the kill (ChatManager.RecvChat).</summary>
        void RaidKill(string text)
        {
            RaidRoom room;
            lock (Raids.Lock) room = Raids.Rooms.Find(r => r.members.Contains(this));
            var to = room?.members.ToList() ?? PartyMembers().ToList();
            if (!to.Contains(this)) to.Add(this);
            var words = text.Split(' ');
            string what = words.Length > 1 && int.TryParse(words[1], out int npc) ? Combat.Npc(npc)?.name ?? words[1] : text;
            Console.Out.WriteLine($"[GameServer] raid kill: {m_Pc.name} kills {what}, told to {string.Join(", ", to.Select(s => s.pc.name))}");
            var p = P(G2C_PROTOCOL.G2C_R_CHAT).b((int)CHAT_TYPE.CT_GUILD).s(m_Pc.name).s(text);
            foreach (var s in to) s.Send(p);
        }

        /// <summary>EP_TRIGGER_EXECUTE (trigger, step): with the raid's step's monsters dead, the next step: its monsters
        /// and ETCP_TRIGGER_EXECUTE to the members; past the last step the raid is cleared. A member that asks for a
        /// step already given is told nothing.</summary>
        void RaidTrigger(int trigger, int step)
        {
            if (m_Pc == null) return;
            lock (Raids.Lock)
            {
                var room = Raids.Rooms.Find(r => r.members.Contains(this));
                int alive = room == null ? 0 : World.Npcs(room.row.map_index).Count(n => n.hp > 0);
                string refused = room == null ? "is in no raid" : room.over ? $"asks step {step}, the raid is over" : trigger != room.row.trigger_index ? $"asks trigger {trigger}, the raid's is {room.row.trigger_index}"
                    : step != room.step + 1 ? $"asks step {step}, the raid is at step {room.step}" : alive > 0 ? $"asks step {step}, {alive} monsters of step {room.step} live" : null;
                if (refused != null)
                {
                    Console.Out.WriteLine($"[GameServer] raid trigger: {m_Pc.name} {refused}; nothing to do");
                    return;
                }
                room.step = step;
                if (Raids.Trigger(trigger).trigger_step_info_list[0].trigger_step_info.Exists(s => s.step == step))
                {
                    Console.Out.WriteLine($"[GameServer] raid trigger: {m_Pc.name} opens step {step} of {room.row.desc}: {RaidSpawn(room, step)}");
                    foreach (var s in room.members) s.Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_TRIGGER_EXECUTE).d(trigger).d(step));
                    return;
                }
                room.cleared = room.over = true;
                room.limit.Dispose();
                Console.Out.WriteLine($"[GameServer] raid clear: {room.row.desc} cleared by {string.Join(", ", room.members.Select(s => s.pc.name))}");
                foreach (var s in room.members) s.Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_CLEAR, room.row.index));
            }
        }

        /// <summary>The time limit passed before the clear: ETCP_DUNGEON_RAID_DUNGEON_FAIL to the members.</summary>
        static void RaidFail(RaidRoom room)
        {
            lock (Raids.Lock)
            {
                if (room.over) return;
                room.over = true;
                Console.Out.WriteLine($"[GameServer] raid fail: {room.row.desc} not cleared in {room.row.limit_play_time} s");
                foreach (var s in room.members) s.Send(RaidPacket(ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_FAIL, room.row.index));
            }
        }

        /// <summary>EP_OUT_RAID_CLEAR, EP_OUT_RAID_FAIL (the result's close) and EP_OUT_RAID (given up): a cleared raid's
        /// rewards (the row's exp, gold and items), then out of the raid (ExitDungeon); the last one out empties its map.</summary>
        void RaidOut(EVENT_PROTOCOL how, int index)
        {
            if (m_Pc == null) return;
            RaidRoom room;
            lock (Raids.Lock)
            {
                room = Raids.Rooms.Find(r => r.members.Contains(this));
                if (room == null)
                {
                    Console.Out.WriteLine($"[GameServer] raid out: {m_Pc.name} is in no raid ({how} {index})");
                    return;
                }
                room.members.Remove(this);
                if (room.members.Count == 0)
                {
                    room.limit.Dispose();
                    Raids.Rooms.Remove(room);
                    lock (Combat.fightLock) World.Npcs(room.row.map_index).Clear();
                }
            }
            var row = room.row;
            if (how == EVENT_PROTOCOL.EP_OUT_RAID_CLEAR && room.cleared && index == row.index)
            {
                // the reward slots reward_item_index_N with reward_item_num_N, N = 1..10, as UIRaid reads them
                string items = DungeonRewards(Enumerable.Range(1, 10).Select(i => ((int)typeof(XML_GameData_raid_dungeonData).GetField("reward_item_index_" + i).GetValue(row),
                    (int)typeof(XML_GameData_raid_dungeonData).GetField("reward_item_num_" + i).GetValue(row)))
                    .Prepend(((int)VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, row.reward_gold)));
                Console.Out.WriteLine($"[GameServer] raid reward: {m_Pc.name} {row.desc}: {items}, {row.reward_exp} exp");
                GainExp(row.reward_exp);
            }
            else Console.Out.WriteLine($"[GameServer] raid out: {m_Pc.name} leaves {row.desc} ({how}), no reward");
            ExitDungeon();
        }
    }
}
