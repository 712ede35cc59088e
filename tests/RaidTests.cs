using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>The raid: two new users on one GameServer, taking turns as two people at their
    /// terminals would: the entry refused below level 40, level 40 from kills (one on the village's slime, the other
    /// in the field, at the same time), a matching cancelled, then both matched into the raid, fought to its end
    /// (the trigger doors, the boss) with its result, and back.</summary>
    public class RaidTests : IClassFixture<RaidTests.Run>
    {
        public sealed class Run
        {
            public readonly string a, b, server;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                using var pa = new PlayerRun.Live();
                using var pb = new PlayerRun.Live();
                Action<PlayerRun.Live, string, string, int> turn = (p, commands, done, times) => { p.Type(commands); p.WaitFor(done, gameServer, times); };
                // both run frames, at the clock's pace, until GameServer prints what matches
                Action<string, int> both = (pattern, seconds) =>
                {
                    for (var clock = Stopwatch.StartNew(); !Regex.IsMatch(gameServer.log, pattern); Thread.Sleep(500))
                    {
                        if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException(pattern + "\n" + gameServer.log);
                        pa.Type("wait 15");
                        pb.Type("wait 15");
                    }
                };
                const string OpenRaid = "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenRaid; wait 30; ";
                pa.Type(SignIn + Terms + Connect + Create(1, "Raida") + "wait 400");
                pb.Type(SignIn + Terms + Connect + Create(1, "Raidb") + "wait 400");
                pa.WaitFor("start: Raida", gameServer);
                pb.WaitFor("start: Raidb", gameServer);

                // level 1: the raid's window refuses the entry
                turn(pa, OpenRaid + "screen; click UIRaid.EnterDungeon; wait 10; screen; click UIGameMenu.Close_Window", "Available from level 40.", 1);
                // level 40 from kills, both at once: Raida on the village's slime, Raidb on the field's slime and wolf
                pa.Type("click CharAnimator.MoveNpcTask 2001 1; wait 150; click UIGame.ClickAutoBtn");
                pb.Type("click CharAnimator.MoveMapTask 2; wait 200; drag UIGame.uiStick 80 0 20; wait 200; click CharAnimator.MoveNpcTask 2001 2; wait 150; click UIGame.ClickAutoBtn");
                both(@"level up: Raida level \d+ -> 40(.|\n)*level up: Raidb level \d+ -> 40|level up: Raidb level \d+ -> 40(.|\n)*level up: Raida level \d+ -> 40", 420);
                pa.Type("click UIGame.ClickAutoBtn");
                pb.Type("click UIGame.ClickAutoBtn");

                // a matching cancelled: Raida waits alone, then cancels (the HUD's button sends the leave twice)
                turn(pa, "wait 30; " + OpenRaid + "screen; click UIRaid.EnterDungeon; wait 30; screen; click UIGame.OnRaid_Cancel; wait 30; screen", "nothing to leave", 1);
                // matched: Raida waits again, Raidb joins, the raid starts for both
                turn(pa, OpenRaid + "click UIRaid.EnterDungeon; wait 10", "raid matching: Raida waits", 2);
                turn(pb, "wait 30; " + OpenRaid + "click UIRaid.EnterDungeon; wait 10", "raid start:", 1);
                pa.Type("wait 150; screen; click UIGame.ClickAutoBtn");
                pb.Type("wait 150; click UIGame.ClickAutoBtn");
                both("raid clear:", 240);
                // the result, 3 s after the clear; its OK takes each back to where it came from
                pa.Type("wait 120; screen; click UIRaid_Result.ClickOkBtn");
                pb.Type("wait 120; screen; click UIRaid_Result.ClickOkBtn");
                both("dungeon exit: Raidb leaves the raid(.|\n)*dungeon exit: Raida leaves the raid|dungeon exit: Raida leaves the raid(.|\n)*dungeon exit: Raidb leaves the raid", 60);
                pa.Type("wait 150; screen");
                pb.Type("wait 150; screen");
                a = pa.Quit();
                b = pb.Quit();
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public RaidTests(Run run) { m_Run = run; }

        [Fact]
        public void TwoAreMatchedFightTheRaidToItsEndAndGoBackWithItsResult()
        {
            Assert.DoesNotContain("Exception", m_Run.a + m_Run.b + m_Run.server);
            Assert.Contains("24_UIRaid(Clone)/raidNameLabel: World serpent", m_Run.a);
            Assert.Contains("raid matching: Raidb waits for World serpent (2 of 2: Raida, Raidb)", m_Run.server);
            Assert.Contains("raid start: World serpent (map 104) with Raida, Raidb; step 0: Serpent Spawn x4", m_Run.server);
            Assert.Contains("Raid_Label: World serpent", m_Run.a);
            Assert.Matches(@"raid kill: Raid[ab] kills Serpent Spawn, told to Raida, Raidb", m_Run.server);
            Assert.Matches(@"raid trigger: Raid[ab] opens step 1 of World serpent: Serpent Spawn x6", m_Run.server);
            Assert.Matches(@"raid trigger: Raid[ab] opens step 2 of World serpent: World Serpent x1", m_Run.server);
            Assert.Contains("raid clear: World serpent cleared by Raida, Raidb", m_Run.server);
            Assert.Contains("UIRaidResult(Clone)/DungeonName: World serpent", m_Run.a);
            Assert.Contains("UIRaidResult(Clone)/DungeonName: World serpent", m_Run.b);
            Assert.Contains("raid reward: Raida World serpent: Gold x5000", m_Run.server);
            Assert.Contains("dungeon exit: Raida leaves the raid for map 1", m_Run.server);
            Assert.Contains("dungeon exit: Raidb leaves the raid for map 2", m_Run.server);
        }

        [Fact]
        public void AMatchingIsCancelled()
        {
            Assert.Contains("raid matching: Raida waits for World serpent (1 of 2: Raida)", m_Run.server);
            Assert.Contains("Raid_button/countLabel: 1 / 2", m_Run.a);
            Assert.Contains("raid matching leave: Raida stops waiting for World serpent (0 waiting)", m_Run.server);
            Assert.Contains("raid matching leave: Raida waits for no raid 1; nothing to leave", m_Run.server);
        }

        [Fact]
        public void BelowLevel40TheEntryIsRefused()
        {
            Assert.Contains("24_UIRaid(Clone)/levelLabel: 입장 [FF0000FF]Lv.40[-]", m_Run.a);
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Available from level 40.", m_Run.a);
        }
    }
}
