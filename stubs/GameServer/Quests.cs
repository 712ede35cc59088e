// Stand-in for the game's servers: the character's quests (C2G_QUEST: accept, step, task value,
// complete, reward) answered from the Quest2 table (Assets/Table/XML/Table_quest.xml); the reward's
// exp, gold and items go through GainExp and GiveItem.
using System;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>A quest the character holds: its step (0 accepted, then the task's 1-based number),
    /// the task's value, and whether it is complete and rewarded.</summary>
    sealed class QuestState
    {
        public int index, step, value;
        public bool complete, reward;
    }

    sealed partial class GameSession
    {
        static XML_Quest2 QuestRow(int index) => Tables.Get<XML_Quest2_Table>("Table_quest").quest.Find(q => q.index == index);

        /// <summary>The goal of a task as the client counts it (QuestTaskBase.CreateTask's MaxValue).</summary>
        static int TaskGoal(XML_Quest2_Task_Info t) => t.task_type switch
        {
            E_TASK_TYPE2.npc_kill or E_TASK_TYPE2.npc_destroy => t.monster_count,
            E_TASK_TYPE2.npc_item or E_TASK_TYPE2.item_collect or E_TASK_TYPE2.item_delivery or E_TASK_TYPE2.item_equip or E_TASK_TYPE2.item_use => t.item_count,
            E_TASK_TYPE2.pc_LV => t.level,
            _ => 1,
        };

        /// <summary>G2C_QUEST UPDATE: the quest's type, index, step, complete flag, value and reward flag.</summary>
        Packet QuestUpdate(QuestState q) => P(G2C_PROTOCOL.G2C_QUEST).b((int)QUEST.UPDATE).b((int)QuestRow(q.index).quest_type).d(q.index)
            .d(q.step).b(q.complete ? 1 : 0).d(q.value).b(q.reward ? 1 : 0);

        /// <summary>With C2G_START: the quests the character holds (G2C_QUEST ACCEPT each), then INFO,
        /// on which a client that got none asks for the first main quest.</summary>
        void SendQuests()
        {
            foreach (var q in m_Pc.quests.Values)
                Send(P(G2C_PROTOCOL.G2C_QUEST).b((int)QUEST.ACCEPT).d(0).b((int)QuestRow(q.index).quest_type).d(q.index)
                    .d(q.step).b(q.complete ? 1 : 0).d(q.value).b(0));
            Send(P(G2C_PROTOCOL.G2C_QUEST).b((int)QUEST.INFO));
        }

        /// <summary>C2G_QUEST (sub, type, index, step, checkbit, value).</summary>
        void HandleQuest(Reader r)
        {
            var sub = (QUEST_PROTOCOL)r.b();
            r.b();
            int index = r.d(), step = r.d();
            r.b();
            int value = r.d();
            if (m_Pc == null) return;
            var row = QuestRow(index);
            m_Pc.quests.TryGetValue(index, out var q);
            string name = row == null ? index.ToString() : $"{index} ({row.quest_type})";
            switch (sub)
            {
                case QUEST_PROTOCOL.QP_ACCEPT:
                    {
                        if (row == null || q != null || m_Pc.questsDone.Contains(index))
                        {
                            Console.Out.WriteLine($"[GameServer] quest accept refused: {m_Pc.name} quest {index} {(row == null ? "not in the table" : "already taken")}");
                            return;
                        }
                        // one quest of a type at a time, as the client keeps them
                        foreach (var old in m_Pc.quests.Values.Where(o => QuestRow(o.index).quest_type == row.quest_type).ToList())
                            m_Pc.quests.Remove(old.index);
                        q = m_Pc.quests[index] = new QuestState { index = index };
                        Console.Out.WriteLine($"[GameServer] quest accept: {m_Pc.name} quest {name}, level {row.lv}");
                        Send(P(G2C_PROTOCOL.G2C_QUEST).b((int)QUEST.ACCEPT).d(0).b((int)row.quest_type).d(index).d(0).b(0).d(0).b(0));
                        return;
                    }
                case QUEST_PROTOCOL.QP_UPDATE:
                case QUEST_PROTOCOL.QP_UPDATE_VALUE:
                    {
                        if (q == null || q.complete) { Console.Out.WriteLine($"[GameServer] quest update refused: {m_Pc.name} quest {index} not running"); return; }
                        var tasks = row.task[0].task;
                        if (step < 0 || step > tasks.Count) { Console.Out.WriteLine($"[GameServer] quest update refused: {m_Pc.name} quest {index} has no step {step}"); return; }
                        int goal = step == 0 ? 1 : TaskGoal(tasks[step - 1]);
                        q.step = step; q.value = Math.Clamp(value, 0, goal);
                        string task = step == 0 ? "accepted" : tasks[step - 1].task_type.ToString();
                        Console.Out.WriteLine($"[GameServer] quest update: {m_Pc.name} quest {index} step {step} ({task}) {q.value}/{goal}");
                        Send(QuestUpdate(q));
                        return;
                    }
                case QUEST_PROTOCOL.QP_COMPLETE:
                    {
                        var tasks = row?.task[0].task;
                        int goal = q == null || q.step < 1 || q.step > tasks.Count ? -1 : TaskGoal(tasks[q.step - 1]);
                        if (q == null || goal < 0 || q.step != tasks.Count || Math.Min(value, goal) < goal)
                        {
                            Console.Out.WriteLine($"[GameServer] quest complete refused: {m_Pc.name} quest {index} value {value} of {goal}");
                            return;
                        }
                        q.value = goal; q.complete = true;
                        Console.Out.WriteLine($"[GameServer] quest complete: {m_Pc.name} quest {name}");
                        Send(QuestUpdate(q));
                        return;
                    }
                case QUEST_PROTOCOL.QP_REWARD:
                    {
                        if (q == null || !q.complete || q.reward)
                        {
                            Console.Out.WriteLine($"[GameServer] quest reward refused: {m_Pc.name} quest {index} {(q == null ? "not running" : q.reward ? "already rewarded" : "not complete")}");
                            return;
                        }
                        q.reward = true;
                        m_Pc.quests.Remove(index);
                        m_Pc.questsDone.Add(index);
                        var rw = row.reward.Count > 0 && row.reward[0].reward.Count > 0 ? row.reward[0].reward[0] : new XML_Quest2_Reward_Info();
                        var items = new[] { (rw.item_index_01, rw.item_num_01), (rw.item_index_02, rw.item_num_02), (rw.item_index_03, rw.item_num_03) };
                        // a gold item among them is the quest's gold in place of the row's money, as UIQuestReward shows it
                        int money = items.Any(i => ItemRow(i.Item1)?.sub_type == "isc_gold") ? 0 : rw.money;
                        Console.Out.WriteLine($"[GameServer] quest reward: {m_Pc.name} quest {name}: exp {rw.exp}, gold {money}"
                            + string.Concat(items.Where(i => i.Item1 != 0).Select(i => $", {ItemRow(i.Item1)?.name ?? i.Item1.ToString()} x{i.Item2}")));
                        if (money > 0) GiveItem((int)VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, money);
                        foreach (var (item, count) in items)
                            if (item != 0 && count > 0) GiveItem(item, count);
                        Send(QuestUpdate(q));
                        GainExp(rw.exp);
                        return;
                    }
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: C2G_QUEST {sub}");
                    return;
            }
        }
    }
}
