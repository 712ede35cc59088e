// Stand-in for the game's servers: quest instances. A quest's npc_destroy task names an instance map
// (move_map, an mst_quest map that shares the scene of the task's map_id: a sub-map of it). Its
// C2G_ETC EP_TELEPORT_QUEST (map, x, z, y, quest, step) puts the character on that sub-map where it
// stands, and the task spawns and fights its monsters there in single mode; the result window's
// EP_TELEPORT_QUEST to the task's map_id brings it back, where it then stands (ExitDungeon).
using System;
using LantaRex;
using MiroZa;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>EP_TELEPORT_QUEST: onto the quest's instance map (the task's move_map) or, from there, back to the task's map_id,
        /// at the place sent (tenths, y in hundredths, as the moves).</summary>
        void TeleportQuest(int map, int x, int z, int y, int quest, int step)
        {
            if (m_Pc == null) return;
            var tasks = QuestRow(quest)?.task[0].task;
            var task = tasks != null && step >= 1 && step <= tasks.Count ? tasks[step - 1] : null;
            m_Pc.quests.TryGetValue(quest, out var q);
            if (m_Pc.questInstance != 0 && m_Pc.questInstance == quest && task != null && map == task.map_id)
            {
                m_Pc.dungeonBack = (map, x, z, y, m_Pc.angle);
                ExitDungeon();
                return;
            }
            var target = Tables.Map(map);
            string refused = task == null || task.move_map != map ? $"quest {quest} step {step} names no instance map {map}"
                : target?.map_sub_type != "mst_quest" ? $"map {map} is no quest instance"
                : q == null || q.step != step || q.complete ? $"quest {quest} not at step {step}"
                : m_Pc.dungeon >= 0 || m_Pc.towers.room != 0 || m_Pc.pvp.rival != 0 || m_Pc.questInstance != 0 ? "already in an instance" : null;
            if (refused != null)
            {
                Console.Out.WriteLine($"[GameServer] quest teleport refused: {m_Pc.name}: {refused}");
                return;
            }
            m_Pc.questInstance = quest;
            m_Pc.dungeonBack = (m_Pc.mapId, m_Pc.x, m_Pc.z, m_Pc.y, m_Pc.angle);
            Console.Out.WriteLine(FormattableString.Invariant($"[GameServer] quest instance enter: {m_Pc.name} quest {quest} step {step} ({task.task_type}) from map {m_Pc.mapId} to map {map} ({target.name}) at ({x / 10.0:0.0}, {z / 10.0:0.0})"));
            Teleport(map, x, z, y, m_Pc.angle);
        }
    }
}
