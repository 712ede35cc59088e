// Stand-in for the game's servers: the challenge rooms. The infinity tower and
// the honor tower (one floor a run, the floor rises on a clear; the infinity tower's cleared floors
// are mopped up for a ticket), the elite and the shadow (crystal) rooms; each room's daily entries,
// counted against GameData's gct_*_dungeon; each room's rewards from its GameData row; the way
// back (C2G_Exit_Dungeon) to the place the character entered from.
using System;
using System.Collections.Generic;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>A character's challenge-room state for the run.</summary>
    sealed class TowerState
    {
        public int towerFloor = 1, honorFloor = 1;             // the floor to fight next
        public readonly Dictionary<int, int> entries = new Dictionary<int, int>();   // ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES type -> entries today
        public int room;                                       // the room the character is in (its entrance type), 0 none
    }

    sealed partial class GameSession
    {
        // the entrance-count types of ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES
        const int TowerRoom = 5, HonorRoom = 6, ShadowRoom = 8, EliteRoom = 9;

        static XML_GameData RoomData => GameData;

        static string RoomName(int room) => room switch { TowerRoom => "infinity tower", HonorRoom => "honor tower", ShadowRoom => "shadow room", _ => "elite room" };

        /// <summary>The daily entries of a room: GameData's gct_*_dungeon value_1, as the client reads it.</summary>
        static int RoomEntries(int room) => GameConst(room switch { TowerRoom => "gct_infinitytower_dungeon", HonorRoom => "gct_infinity_honor_dungeon",
            ShadowRoom => "gct_shadow_dungeon", _ => "gct_elite_dungeon" });

        /// <summary>With the start: the floors the character is on (ETCP_UPDATE_INFINITY_TOWER_FLOOR, _HONOR_FLOOR).</summary>
        void SendTowerFloors()
        {
            var t = m_Pc.towers;
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_INFINITY_TOWER_FLOOR).d(t.towerFloor));
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_INFINITY_HONOR_FLOOR).d(t.honorFloor));
            foreach (var e in t.entries)
                Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES).d(m_Oid).b(e.Key).b(e.Value));
        }

        /// <summary>An entry into a room: refused with no entries left or, on a tower, at another floor than the
        /// character's; else one entry more (ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES), the room's PLAY_START and the
        /// teleport to its instance map, where the scene's controller runs the fight.</summary>
        void EnterRoom(int room, int map, int floor, int level, Packet start)
        {
            var t = m_Pc.towers;
            t.entries.TryGetValue(room, out int used);
            int max = RoomEntries(room);
            int own = room == TowerRoom ? t.towerFloor : room == HonorRoom ? t.honorFloor : floor;
            string what = room == TowerRoom || room == HonorRoom ? $"floor {floor}" : $"difficulty {level + 1}";
            if (used >= max || floor != own)
            {
                Console.Out.WriteLine($"[GameServer] {RoomName(room)} refused: {m_Pc.name} {what}, {used} / {max} entries, floor {own}");
                return;
            }
            t.entries[room] = ++used;
            t.room = room;
            m_Pc.dungeonBack = (m_Pc.mapId, m_Pc.x, m_Pc.z, m_Pc.y, m_Pc.angle);
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES).d(m_Oid).b(room).b(used));
            Send(start);
            var row = Tables.Map(map);
            Console.Out.WriteLine($"[GameServer] {RoomName(room)} enter: {m_Pc.name} {what}, entries {used} / {max}, to map {map} ({row.name})");
            Teleport(map, row.sp_x, row.sp_z, row.sp_y, 0);
        }

        /// <summary>A room's result (the towers send the seconds left, the elite and shadow rooms the seconds played):
        /// on a clear its rewards (GiveItem) and, on a tower, the next floor; then the
        /// room's PLAY_END, which opens the result screen.</summary>
        void RoomResult(int room, int floor, int clear, int seconds, IEnumerable<(int index, int count)> rewards, ETC_PROTOCOL end)
        {
            var t = m_Pc.towers;
            string what = room == TowerRoom || room == HonorRoom ? $"floor {floor}" : $"difficulty {floor + 1}";
            if (t.room != room)
            {
                Console.Out.WriteLine($"[GameServer] {RoomName(room)} result refused: {m_Pc.name} is not in it");
                return;
            }
            string got = "";
            if (clear == 1)
            {
                var given = rewards.Where(r => r.index != 0).ToList();
                foreach (var (index, count) in given) GiveItem(index, count);
                got = ", rewards " + string.Join(", ", given.Select(r => $"{ItemRow(r.index)?.name ?? r.index.ToString()} x{r.count}"));
                if (room == TowerRoom && floor == t.towerFloor)
                {
                    t.towerFloor++;
                    Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_INFINITY_TOWER_FLOOR).d(t.towerFloor));
                    got += $", floor {floor} -> {t.towerFloor}";
                }
                if (room == HonorRoom && floor == t.honorFloor)
                {
                    t.honorFloor++;
                    Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_UPDATE_INFINITY_HONOR_FLOOR).d(t.honorFloor));
                    got += $", floor {floor} -> {t.honorFloor}";
                }
            }
            Console.Out.WriteLine($"[GameServer] {RoomName(room)} {(clear == 1 ? "clear" : "fail")}: {m_Pc.name} {what}, {(room == TowerRoom || room == HonorRoom ? $"{seconds} s left" : $"in {seconds} s")}{got}");
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)end));
        }

        void EnterTower(int floor)
            => EnterRoom(TowerRoom, 105, floor, 0, P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_PLAY_START).d(floor));

        void TowerResult(int floor, int clear, int seconds)
        {
            var row = RoomData.infinitytower_dungeon_info[0].infinitytower_dungeon.Find(d => d.index == floor);
            RoomResult(TowerRoom, floor, clear, seconds, row == null ? new (int, int)[0] : new[] { (row.clear_item_index_1, row.clear_item_num_1) },
                ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_PLAY_END);
        }

        /// <summary>EP_INFINITY_TOWER_MOPUP (floor): a cleared floor is mopped up for one mop-up ticket (the bag's
        /// item of sub type isc_infinity_tower_dungeon_mop_up_ticket): its row's mop-up reward (GiveItem), then
        /// ETCP_DUNGEON_INFINITY_TOWER_MOP_UP, which shows it in the item receive popup.</summary>
        void MopUpTower(int floor)
        {
            var row = RoomData.infinitytower_dungeon_info[0].infinitytower_dungeon.Find(d => d.index == floor);
            var ticket = m_Pc.bag.Find(i => i.count > 0 && ItemRow(i.index)?.sub_type == "isc_infinity_tower_dungeon_mop_up_ticket");
            if (row == null || floor >= m_Pc.towers.towerFloor || ticket == null)
            {
                Console.Out.WriteLine($"[GameServer] mop-up refused: {m_Pc.name} floor {floor} (floor {m_Pc.towers.towerFloor}), {(ticket == null ? "no" : "a")} ticket");
                return;
            }
            ticket.count--;
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(ticket.uid).b(ticket.inventory).w(ticket.slot).d(ticket.count));
            if (ticket.count == 0)
            {
                m_Pc.bag.Remove(ticket);
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_DEL).b(0).I(ticket.uid).b(ticket.inventory).w(ticket.slot));
            }
            GiveItem(row.mopup_item_index_1, row.mopup_item_num_1);
            Console.Out.WriteLine($"[GameServer] mop-up: {m_Pc.name} floor {floor} for one {ItemRow(ticket.index)?.name} ({ticket.count} left): "
                + $"{ItemRow(row.mopup_item_index_1)?.name} x{row.mopup_item_num_1}");
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_MOP_UP).d(floor));
        }

        /// <summary>EP_PLAYERLIST_INFINITY_HONOR: the honor tower's rivals, the other characters this server
        /// knows (pid, name, class, level, combat point, rank), by level; the client puts their names and
        /// classes on its dummy table's rows.</summary>
        void HonorRivals()
        {
            var rivals = World.Locked(() => World.Characters().Where(c => c != m_Pc).OrderByDescending(c => c.level).Take(50).ToList());
            var p = P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_REQUEST_PLAYER_LIST_BY_INFINITY_HONOR).b(rivals.Count);
            int rank = 0;
            foreach (var c in rivals) p.d(c.pid).s(c.name).b(c.cls).b(c.level).d(c.combatPoint).d(++rank);
            Console.Out.WriteLine($"[GameServer] honor rivals: {m_Pc.name} gets {rivals.Count} characters{(rivals.Count > 0 ? " (" + string.Join(", ", rivals.Select(c => c.name)) + ")" : "")}");
            Send(p);
        }

        void EnterHonor(int floor)
            => EnterRoom(HonorRoom, 106, floor, 0, P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_HONOR_PLAY_START).d(floor));

        void HonorResult(int floor, int clear, int seconds)
        {
            var row = RoomData.infinity_honor_dungeon_info[0].infinity_honor_dungeon.Find(d => d.index == floor);
            RoomResult(HonorRoom, floor, clear, seconds, row == null ? new (int, int)[0] : new[] { (row.clear_item_index_1, row.clear_item_num_1) },
                ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_HONOR_PLAY_END);
        }

        /// <summary>The reward_item_index_N / reward_item_num_N pairs of an elite or shadow row.</summary>
        static IEnumerable<(int, int)> RowRewards(object row)
        {
            for (int i = 1; row != null && row.GetType().GetField("reward_item_index_" + i) != null; i++)
                yield return ((int)row.GetType().GetField("reward_item_index_" + i).GetValue(row), (int)row.GetType().GetField("reward_item_num_" + i).GetValue(row));
        }

        void EnterElite(int level)
        {
            var row = RoomData.elite_dungeon_info[0].elite_dungeon.Find(d => d.difficulty == level + 1);
            EnterRoom(EliteRoom, row?.map_index ?? 108, level, level, P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_ELITE_PLAY_START));
        }

        void EliteResult(int level, int clear, int seconds)
            => RoomResult(EliteRoom, level, clear, seconds, RowRewards(RoomData.elite_dungeon_info[0].elite_dungeon.Find(d => d.difficulty == level + 1)),
                ETC_PROTOCOL.ETCP_DUNGEON_ELITE_PLAY_END);

        void EnterShadow(int level)
        {
            var row = RoomData.shadow_dungeon_info[0].shadow_dungeon.Find(d => d.difficulty == level + 1);
            EnterRoom(ShadowRoom, row?.map_index ?? 109, level, level, P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_DUNGEON_SHADOW_PLAY_START));
        }

        void ShadowResult(int level, int clear, int seconds)
            => RoomResult(ShadowRoom, level, clear, seconds, RowRewards(RoomData.shadow_dungeon_info[0].shadow_dungeon.Find(d => d.difficulty == level + 1)),
                ETC_PROTOCOL.ETCP_DUNGEON_SHADOW_PLAY_END);
    }
}
