using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Quest instances: one run of a new Edgewalker through the first quests to quest 9, whose
    /// npc_destroy task takes it onto the field's quest sub-map (Table_Map 111, mst_quest), where the task spawns and
    /// fights its monster in single mode; the result window brings it back to the field and the quest completes.</summary>
    public class QuestInstanceTests : IClassFixture<QuestInstanceTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, server;

            const string Reward = "click UIQuestReward.ClickReward; wait 60; ";

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                string jobs =
                    // quests 1, 2, 101, 5 and 7 as tests/QuestTests.cs runs them; quest 7's reward accepts quest 9
                    "click GameTalkUI.OnClickTalkSkip; wait 2; click GameTalkUI.OnClickTalkSkip; wait 300; "
                    + $"click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenQuest; wait 5; click UIQuestListItem.OnClickQuestItem; wait 300; {Reward}"
                    + $"click QuestItem.ClickQuest; wait 600; {Reward}click QuestItem.ClickQuest; wait 400; {Reward}"
                    + "wait 30; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 0; wait 5; click UIInventory.ClickItem UIInventoryItem(Clone); wait 5; "
                    + $"click UIInventoryInfoPage.EquipItem; wait 10; click UIInventory.OnClose; wait 60; {Reward}"
                    + $"click QuestItem.ClickQuest; wait 600; {Reward}"
                    // quest 9: the task walks to the Guard and asks; OK takes the character onto the sub-map, where it fights the totem
                    + "wait 60; click QuestItem.ClickQuest; wait 300; screen; click UIQuestMessageBox.ClickOk; wait 300; screen; "
                    // the result window's OK brings it back; the quest's completion and reward follow
                    + "click UIDestroyQuestResult.ClickOk; wait 150; screen; quit";
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(2, "Inst") + "wait 90\n" + jobs.Replace("; ", "\n") + "\n", null, true, 300);
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public QuestInstanceTests(Run run) { m_Run = run; }

        [Fact]
        public void AQuestTaskTakesTheCharacterIntoItsInstanceWhereItFightsTheTasksMonster()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains("item move: Inst equips Edgewalker weapon +6 in slot 1", m_Run.server);
            Assert.Contains("UIQuestMessageBox(Clone)/textLabel: 권장 [00F616]Lv.6[-]", m_Run.player);
            Assert.Matches(@"quest instance enter: Inst quest 9 step 1 \(npc_destroy\) from map 2 to map 111 \(Quest Ruins\)", m_Run.server);
            Assert.Contains("00_UIGame_Main3(Clone)/mapName: Quest Ruins", m_Run.player);
            Assert.Matches(@"damageLabel: \[FFFFFF\]\d+", m_Run.player);
            Assert.Contains("QuestItem(Clone)/questTaskCountLabel: 1/1", m_Run.player);
            Assert.Contains("quest update: Inst quest 9 step 1 (npc_destroy) 1/1", m_Run.server);
        }

        [Fact]
        public void TheResultWindowBringsItBackAndTheQuestIsDone()
        {
            string s = m_Run.server;
            int exit = s.IndexOf("dungeon exit: Inst leaves the quest 9 instance for map 2");
            Assert.InRange(exit, s.IndexOf("quest update: Inst quest 9 step 1 (npc_destroy) 1/1") + 1, s.IndexOf("quest complete: Inst quest 9 (qt_main)") - 1);
            Assert.Contains("quest reward: Inst quest 9 (qt_main): exp 600, gold 0, HP potion x2, Gold x100", s);
            Assert.Contains("UIQuestReward(Clone)/questNameLabel: Quest 9", m_Run.player);
            // back on the field, where it stands: GameServer sends what is around it there (the quest's talk then hides the HUD)
            Assert.InRange(s.IndexOf("map 2: Inst sees", exit), exit + 1, int.MaxValue);
        }
    }
}
