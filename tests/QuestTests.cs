using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Quests: one run of a new Lancer through the first quests (a talk, a kill, a
    /// gathering, a weapon worn, a move), then back to character select and through the first-time tutorial.</summary>
    public class QuestTests : IClassFixture<QuestTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, server;

            const string Reward = "click UIQuestReward.ClickReward; wait 60; ";
            const string Skip = "click GameTalkUI.OnClickTalkSkip; wait 2; click GameTalkUI.OnClickTalkSkip; wait 5; ", Attack = "click UIGamePad.ClickAttack; wait 45; ";

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                string jobs =
                    // quest 1's accept talk (the Elder's two lines) plays on entering: its first line shows from about
                    // 45 to 135 frames after createNewCharacter (a second's opening, then 3 s a line); a skip shows the next
                    "screen; click GameTalkUI.OnClickTalkSkip; wait 2; screen; click GameTalkUI.OnClickTalkSkip; wait 300; "
                    // quest 1 from the quest window: talk to the Elder; the completion talk shows 50..140 frames later
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenQuest; wait 5; screen; "
                    + $"click UIQuestListItem.OnClickQuestItem; wait 100; screen; wait 200; screen; {Reward}"
                    // kill a slime from the quest window's second row; gather the relic from the tracker
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenQuest; wait 5; click UIQuestListItem(Clone)#1:UIQuestListItem.OnClickQuestItem; "
                    + $"wait 600; screen; {Reward}click QuestItem.ClickQuest; wait 400; {Reward}"
                    // quest 5: wear a weapon (the inventory's first weapon)
                    + "wait 30; screen; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 0; wait 5; click UIInventory.ClickItem UIInventoryItem(Clone); wait 5; "
                    + $"click UIInventoryInfoPage.EquipItem; wait 10; click UIInventory.OnClose; wait 60; screen; {Reward}"
                    // go to the field
                    + $"click QuestItem.ClickQuest; wait 600; screen; {Reward}"
                    // back to character select; the next start plays the tutorial through (README: its cut scenes, walks to the
                    // guide, the gate, the hounds, Mara, the guardian guide, the raiders, Bellow and the road out)
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenOption; wait 5; click UIOptionManager.OnclickOptionTab 3; wait 2; click UIOption_Account.GotoCharSelect; wait 200; "
                    + "click UICharacterSelect.ClickSelectCharacter 0; click UICharacterSelect.ClickStart; wait 60; screen; wait 60; screen; "
                    + $"drag UIGame.uiStick -69 -40 81; wait 50; screen; {Skip}drag UIGame.uiStick -80 4 232; wait 150; {Attack}{Attack}wait 105; "
                    + $"drag UIGame.uiStick -31 -74 70; wait 50; screen; {Skip}drag UIGame.uiStick -80 23 150; wait 600; {Attack}wait 125; screen; {Skip}"
                    + $"drag UIGame.uiStick -71 37 520; wait 10; click UIGuardianSkillTutorial.Touch; wait 2; click UIGuardianSkillTutorial.OnClickGuarianSkill; wait 90; "
                    + $"{Attack}{Attack}{Attack}wait 125; screen; {Skip}drag UIGame.uiStick -38 71 380; wait 450; {Attack}wait 15; click UIGuardianSkillTutorial.Touch; wait 2; "
                    + $"click UIGuardianSkillTutorial.OnClickGuarianSkillFinish; wait 160; screen; {Skip}drag UIGame.uiStick -35 72 30; wait 50; screen; {Skip}"
                    + "drag UIGame.uiStick -32 73 90; wait 300; screen; "
                    // this second entry opens the event package, whose button opens the store
                    + "click UIOpenEventPackage.OnClickOpenShop; wait 30; screen; quit";
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Ques") + "wait 90\n" + jobs.Replace("; ", "\n") + "\n", null, true, 600);
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public QuestTests(Run run) { m_Run = run; }

        [Fact]
        public void ANewCharacterEntersTheWorldAndItsNextStartPlaysTheTutorial()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.DoesNotMatch(@"\[Player\] (click|drag) ", m_Run.player);
            Assert.Contains("[Player] scene loaded: tutorial_field", m_Run.player);
            Assert.Contains("[Player] scene loaded: TutorialScene (additive)", m_Run.player);
            // played through, scene by scene: a cut scene, the helper's and the talks' lines, into the world with Tutorial 1
            Assert.Contains("TutorialManager/skipBtn/Label: Skip", m_Run.player);
            foreach (var line in new[] { "helperText: The gate is breaking, hold it!", "cinemaLeftText: You made it. Follow me, Ques.", "cinemaLeftText: Use your skills on them.",
                "cinemaLeftText: More of them are coming!", "cinemaLeftText: The guardian answers you.", "cinemaLeftText: It is over for now.", "cinemaLeftText: Well fought. The village waits." })
                Assert.Contains("GameTalkUI/uiRoot/" + (line.StartsWith("helper") ? "helperRoot/" : "cinemaRoot/cinemaLeft/") + line, m_Run.player);
            Assert.Equal(2, Regex.Matches(m_Run.server, @"enter: Ques as object").Count);
            Assert.Matches(@"enter: Ques as object \d+, tutorial 1", m_Run.server);
        }

        [Fact]
        public void AReturnVisitOpensTheEventPackageWhoseButtonOpensTheStore()
        {
            Assert.DoesNotContain("[Player] click UIOpenEventPackage", m_Run.player);
            Assert.Contains("goMenuRoot/05_UIStore(Clone)/UIMoney_Box/label_gold: ", m_Run.player);
        }

        [Fact]
        public void TheQuestsAreAcceptedTrackedAndRewarded()
        {
            Assert.Contains("ListGrid/UIQuestListItem(Clone)/TitleLabel: - Quest 1", m_Run.player);
            Assert.Contains("quest accept: Ques quest 1 (qt_main), level 1", m_Run.server);
            Assert.Contains("UIQuestReward(Clone)/questNameLabel: Quest 1", m_Run.player);
            // the row's Gold item is the quest's gold, in place of its money, as the window shows it
            Assert.Contains("UIQuestReward(Clone)/moneyLabel: 100", m_Run.player);
            Assert.Contains("quest reward: Ques quest 1 (qt_main): exp 100, gold 0, HP potion x2, Gold x100", m_Run.server);
            Assert.Contains("QuestItem(Clone)/qusetTaskLabel: Task of quest 1 (npc_talk)", m_Run.player);
            Assert.Contains("quest complete: Ques quest 7", m_Run.server);
            Assert.Contains("quest reward: Ques quest 7 (qt_main)", m_Run.server);
        }

        [Fact]
        public void TalkingToTheElderAndKillingASlimeDoTheirTasks()
        {
            Assert.Contains("quest update: Ques quest 1 step 1 (npc_talk)", m_Run.server);
            Assert.Contains("quest complete: Ques quest 1", m_Run.server);
            Assert.Contains("quest update: Ques quest 2 step 1 (npc_kill) 1/1", m_Run.server);
        }

        [Fact]
        public void GatheringTheRelicDoesTheCollectTask()
        {
            Assert.Contains("move: Ques collect_start", m_Run.server);
            Assert.Contains("move: Ques collect_end", m_Run.server);
            Assert.Contains("quest update: Ques quest 101 step 1 (item_collect) 1/1", m_Run.server);
        }

        [Fact]
        public void TheTalksShowTheirSpeakersAndLines()
        {
            const string Left = "[screen] GameTalkUI/uiRoot/cinemaRoot/cinemaLeft/";
            Assert.Contains($"{Left}cinemaNameLeft: Elder\n{Left}cinemaLeftText: Welcome to the village, Ques.", m_Run.player);
            Assert.Contains($"{Left}cinemaNameLeft: Elder\n{Left}cinemaLeftText: Slimes trouble our fields.", m_Run.player);
            Assert.Contains($"{Left}cinemaNameLeft: Merchant\n{Left}cinemaLeftText: Bring me wolf pelts and I will pay.", m_Run.player);
            // the talk's ui root hides it while it opens: no empty or left-over line is shown
            Assert.DoesNotMatch(@"cinema(Left|Right|Name)\w*: *\r?\n", m_Run.player);
        }

        [Fact]
        public void WearingAWeaponDoesTheEquipTask()
        {
            Assert.Contains("QuestItem(Clone)/qusetTaskLabel: Task of quest 5 (item_equip)", m_Run.player);
            Assert.Contains("quest update: Ques quest 5 step 1 (item_equip) 1/1", m_Run.server);
            Assert.Contains("quest complete: Ques quest 5 (qt_main)", m_Run.server);
            Assert.Contains("UIQuestReward(Clone)/questNameLabel: Quest 5", m_Run.player);
            Assert.Contains("quest reward: Ques quest 5 (qt_main)", m_Run.server);
            Assert.InRange(m_Run.server.IndexOf("quest accept: Ques quest 7"), m_Run.server.IndexOf("quest reward: Ques quest 5 (qt_main)") + 1, int.MaxValue);
        }
    }
}
