using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Training dungeons: one run of a new Lancer, refused by the training hub at
    /// level 1, to level 15 on the village's slime, then through the gold, exp, day and equipment dungeons, the
    /// old entry screen, a dungeon with no entries left and its paid reset, and an equipment dungeon run out of time.</summary>
    public class DungeonTests : IClassFixture<DungeonTests.Run>
    {
        /// <summary>Types the commands, lets their waits run, then runs frames (in real time) until the text shows
        /// in what the Player or GameServer printed after them.</summary>
        internal static void Until(PlayerRun.Live p, PlayerRun.Server s, string commands, string text, int seconds = 90)
        {
            int po = p.output.Length, so = s.log.Length;
            p.Type(commands);
            Thread.Sleep(Regex.Matches(commands, @"wait (\d+)").Sum(m => int.Parse(m.Groups[1].Value)) * 1000 / 30);
            for (var clock = Stopwatch.StartNew(); p.output.IndexOf(text, po, StringComparison.Ordinal) < 0 && s.log.IndexOf(text, so, StringComparison.Ordinal) < 0; Thread.Sleep(500))
            {
                if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException(text + "\n" + p.output + s.log);
                p.Type("wait 15");
            }
        }

        /// <summary>A new Lancer of that name in the village (the hub check typed before the fight), levelled on the slime until the level-up line shows.</summary>
        internal static void ToLevel(PlayerRun.Live p, PlayerRun.Server s, string name, string levelUp, string before)
        {
            // the character's first talk hides the HUD for about 230 frames after its creation
            Until(p, s, SignIn + Terms + Connect + Create(1, name) + "wait 400", $"start: {name}");
            Until(p, s, before + "click CharAnimator.MoveNpcTask 2001 1; wait 150; click UIGame.ClickAutoBtn", $"level up: {name} level {levelUp}", 300);
            Until(p, s, "click UIGame.ClickAutoBtn; wait 15", "");
        }

        public sealed class Run
        {
            public readonly string player, server;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                using var p = new PlayerRun.Live();
                const string Training = "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenTraining; wait 5; ";
                // a dungeon's fight: auto battle once its map is there, the result screen, back to the village
                Action<string, string, int> fight = (commands, name, map) =>
                {
                    Until(p, gameServer, commands, $"map {map}: Trainee sees");
                    Until(p, gameServer, "wait 20; click UIGame.ClickAutoBtn", $"dungeon result: Trainee {name} dungeon");
                    Until(p, gameServer, "wait 20; screen; click UIDungeon_Result.ClickOkBtn", "map 1: Trainee sees");
                };
                ToLevel(p, gameServer, "Trainee", "9 -> 15", Training + "screen; click UIGameMenu.Close_Window; wait 5; ");
                // gold: a difficulty above the level, then level 2
                fight(Training + "screen; click UITrainingManager.ClickList 0; wait 5; click UIGoldDungeon.ChangeDungeonLevel 2; wait 2; "
                    + "click UIGoldDungeon.EnterDungeon; wait 5; screen; click UIGoldDungeon.ChangeDungeonLevel 1; wait 2; click UIGoldDungeon.EnterDungeon", "gold", 101);
                // no entries left; the old entry screen's paid reset, and an entry from it
                Until(p, gameServer, "wait 30; " + Training + "click UITrainingManager.ClickList 0; wait 5; click UIGoldDungeon.EnterDungeon; wait 5; screen; "
                    + "click UIGameMenu.Close_Window; wait 5; click UIGameMenu.Close_Window; wait 5; click UIGameMenu.Close_Window; wait 5; "
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenDungeon; wait 5; click UIDungeon.ShowDungeonGold; wait 5; screen; click UIDungeon_Window.EnterDungeon", "dungeon reset: Trainee");
                fight("wait 15; screen; click UIDungeon_Window.EnterDungeon", "gold", 101);
                fight("wait 30; " + Training + "click UITrainingManager.ClickList 1; wait 5; click UIExpDungeon.EnterDungeon", "exp", 102);
                // the day of the week's dungeon: the tab of the server's day
                fight("wait 30; " + Training + "click UITrainingManager.ClickList 2; wait 5; click UIDailyDungeon.EnterDungeon", "day", 103);
                fight("wait 30; " + Training + "click UITrainingManager.ClickList 3; wait 5; click UIEquipDungeon.EnterDungeon", "equip", 110);
                // the equipment dungeon again, its time left to run out: a failure
                Until(p, gameServer, "wait 30; " + Training + "click UITrainingManager.ClickList 3; wait 5; click UIEquipDungeon.EnterDungeon", "map 110: Trainee sees");
                Until(p, gameServer, "wait 20", "dungeon result: Trainee equip dungeon level 2 failed", 420);
                Until(p, gameServer, "wait 20; screen; click UIDungeon_Result.ClickOkBtn", "map 1: Trainee sees");
                p.Type("wait 30; " + Training + "screen");
                player = p.Quit();
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public DungeonTests(Run run) { m_Run = run; }

        const string Menu = "[screen] 00_UIGame_Menu(Clone)/goMenuRoot/";
        const string Result = Menu + "11_UIDungeon_result(Clone)/";

        [Fact]
        public void TheTrainingHubAndAHigherDifficultyAreRefusedBelowTheirLevels()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: Available from level 10.", m_Run.player);
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: Available from level 20.", m_Run.player);
            Assert.DoesNotContain("dungeon enter refused", m_Run.server);
        }

        [Fact]
        public void EachTrainingDungeonIsEnteredFoughtAndLeftWithItsReward()
        {
            Assert.Contains("dungeon enter: Trainee gold dungeon level 2 (map 101), entries 1 of 1 used", m_Run.server);
            Assert.Matches(@"dungeon result: Trainee gold dungeon level 2 cleared in \d+ s: gold \d+ -> \d+ \(\+2700, bonus 500", m_Run.server);
            Assert.Contains(Result + "SuccessInfoGoldResultLabel: 2,700", m_Run.player);
            // the exp dungeon's exp: 20 a kill
            var exp = Regex.Match(m_Run.server, @"dungeon result: Trainee exp dungeon level 2 cleared in \d+ s: (\d+) kills give (\d+) exp");
            Assert.NotEqual("0", exp.Groups[1].Value);
            Assert.Equal(20 * int.Parse(exp.Groups[1].Value), int.Parse(exp.Groups[2].Value));
            Assert.Contains(Result + "SuccessInfoExpResultLabel: " + exp.Groups[2].Value, m_Run.player);
            Assert.Matches(@"dungeon result: Trainee day dungeon level 2 on day \d cleared in \d+ s: Gold x200, HP potion x2, Gold x4, 200 exp", m_Run.server);
            Assert.Contains(Result + "DungeonName: 요일 던전", m_Run.player);
            Assert.Matches(@"dungeon result: Trainee equip dungeon level 2 cleared in \d+ s: HP potion x2, Gold x4, Weapon enchant scroll x6", m_Run.server);
            Assert.Contains(Result + "SuccessObjArray2/UIPopupItemIcon(Clone)/nameLabel: Weapon enchant scroll", m_Run.player);
            foreach (var name in new[] { "exp", "day", "equip" })
                Assert.Contains($"dungeon exit: Trainee leaves the {name} dungeon for map 1", m_Run.server);
            Assert.Equal(2, Regex.Matches(m_Run.server, "dungeon exit: Trainee leaves the gold dungeon for map 1").Count);
            Assert.Equal(7, Regex.Matches(m_Run.player, "scene loaded: town_village").Count);
            // the entry counts left, as the hub shows them at the end
            var end = m_Run.player.Substring(m_Run.player.LastIndexOf("scene loaded: town_village"));
            Assert.Contains(Menu + "UI_Training(Clone)/countLabelArray0: 0 / 1", end);
            Assert.Contains(Menu + "UI_Training(Clone)/countLabelArray1: 2 / 3", end);
            Assert.Contains(Menu + "UI_Training(Clone)/countLabelArray2: 2 / 3", end);
            Assert.Contains(Menu + "UI_Training(Clone)/countLabelArray3: 1 / 3", end);
        }

        [Fact]
        public void AFailedEquipmentDungeonShowsItsOwnEntriesLeft()
        {
            Assert.Matches(@"dungeon result: Trainee equip dungeon level 2 failed in \d+ s: ", m_Run.server);
            Assert.Contains(Result + "FailInfoRestCountLabel: 남은 횟수 : 1", m_Run.player);
        }

        [Fact]
        public void ADungeonWithNoEntriesLeftIsRefusedThenResetForRedDiamondsOnTheOldEntryScreen()
        {
            Assert.Contains(Menu + "UIGoldDungeon(Clone)/DungeonCountLabel: 던전 입장 ( 0 / 1 )", m_Run.player);
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: System message 5502", m_Run.player);
            Assert.Contains(Menu + "10_UIDungeon(Clone)/arrUI0/root/enterBtnLabel: 던전입장초기화(0/2)", m_Run.player);
            Assert.Contains("dungeon reset: Trainee gold dungeon entries 0 of 1 used, resets 1 of 2, red diamonds 70 -> 20", m_Run.server);
            Assert.Contains(Menu + "10_UIDungeon(Clone)/arrUI0/root/enterBtnLabel: 던전입장(0/1)", m_Run.player);
            Assert.Contains(Menu + "10_UIDungeon(Clone)/Label_redDiamond: 20", m_Run.player);
            Assert.Equal(2, Regex.Matches(m_Run.server, @"dungeon result: Trainee gold dungeon level 2 cleared").Count);
        }
    }
}
