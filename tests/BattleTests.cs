using Xunit;
using static Tests.DungeonTests;

namespace Tests
{
    /// <summary>1:1 PvP: one run of a new Lancer, refused by the battle hub at level 1, to
    /// level 40 on the village's slime, then the rivals' list, a buff it can't pay, a fight against a rival's copy,
    /// its result, the ranking and the tier reward, taken once.</summary>
    public class BattleTests : IClassFixture<BattleTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, server;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                using var p = new PlayerRun.Live();
                const string Solo = "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenPvP; wait 10; click UIBattle.OpenSolo";
                ToLevel(p, gameServer, "Duelist", "28 -> 40", "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenPvP; wait 30; screen; click UIGameMenu.Close_Window; wait 5; ");
                // the list, a buff beyond the red diamonds, a refreshed list; the fight
                Until(p, gameServer, "wait 15; " + Solo, "pvp rivals: Duelist");
                Until(p, gameServer, "wait 30; screen; click UIBattleSolo.OnclickBuff 0; wait 10; screen; click UIBattleSolo.OnClickRefreshList", "pvp rivals: Duelist");
                Until(p, gameServer, "wait 30; click DungeonBattleSolo_Player.OnClickBattle", "map 107: Duelist sees");
                Until(p, gameServer, "wait 20; click UIGame.ClickAutoBtn", "against 100000050, ");
                Until(p, gameServer, "wait 20; screen; click UIPvpResult.OnClickOkBtn", "map 1: Duelist sees");
                // the ranking (the window shows the list it keeps); the tier reward, then once more
                Until(p, gameServer, "wait 30; " + Solo + "; wait 30; screen; click UIBattleSolo.OnClickRankBtn", "pvp ranking: Duelist");
                Until(p, gameServer, "wait 30; screen; click UIBattleRank.OnClickClose; click UIBattleSolo.OnClickRewardBtn; wait 10; click UIBattleReward.OnClickReward", "pvp reward: Duelist");
                p.Type("wait 30; screen; click UIBattleReward.OnClickReward; wait 10; screen");
                player = p.Quit();
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public BattleTests(Run run) { m_Run = run; }

        const string Solo = "[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UI_Battle_Solo(Clone)/";

        [Fact]
        public void OneOnOnePvpIsFoughtRankedAndRewardedOnce()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains("[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UIMessageBox_NonBtn(Clone)/label_Text: Available from level 40.", m_Run.player);
            // the list and a buff that costs more red diamonds than the character has
            Assert.Contains("pvp rivals: Duelist gets Honor rival 1 (dummy, Lv.15), Honor rival 2 (dummy, Lv.16), Honor rival 3 (dummy, Lv.17); score 1000, rank 1 of 1", m_Run.server);
            Assert.Contains(Solo + "playerList/UIBattlePlayerItem(Clone)/nameLabel: Honor rival 1", m_Run.player);
            Assert.Contains(Solo + "scoreLabel: 1,000점", m_Run.player);
            Assert.Contains("[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UIMessageBox_NonBtn(Clone)/label_Text: System message 5002", m_Run.player);
            // the fight against the first rival's copy and its result
            Assert.Contains("pvp enter: Duelist against Honor rival 1 (POG__HIGH), entries 1 of 5 used, buffs none, to map 107 (Arena)", m_Run.server);
            Assert.Contains("[Player] scene loaded: pvpdungeon", m_Run.player);
            Assert.Matches(@"pvp win: Duelist against 100000050, \d+ s left: score 1000 -> 1030, 1 wins 0 losses \(1 straight\), rank 1 -> 1 of 1, tier 1, reward tier 1", m_Run.server);
            Assert.Contains("[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UIPvpResult(Clone)/TitleLabel: 승리", m_Run.player);
            Assert.Contains("[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UIPvpResult(Clone)/HonorPointLabel: 1,030", m_Run.player);
            Assert.Contains("dungeon exit: Duelist leaves the arena for map 1", m_Run.server);
            Assert.Contains(Solo + "recordLabel: 1승 0무 0패", m_Run.player);
            Assert.Contains(Solo + "enterCountLabel: 4/5", m_Run.player);
            // the ranking and the tier reward; a second reward is refused with the code's message
            // the ranked row carries the character's combat power (its level 40 stats), as its own row counts it
            Assert.Contains("pvp ranking: Duelist gets ranks 1..1: 1. Duelist 1030 (power 25060)", m_Run.server);
            Assert.Contains(Solo + "rankPopup/rankList/UIBattleRankItem(Clone)(Clone)/nameLabel: Duelist", m_Run.player);
            Assert.Contains(Solo + "rankPopup/rankList/UIBattleRankItem(Clone)(Clone)/powerLabel: 25,060", m_Run.player);
            Assert.Contains(Solo + "powerLabel: 25,060", m_Run.player);
            Assert.Contains("pvp reward: Duelist takes the Tier 1 reward: Honor coin x100, Red diamond x50", m_Run.server);
            Assert.Contains(Solo + "rewardPopup/rewardList/UIBattleRewardItem(Clone)/rankLabel: 10등", m_Run.player);
            Assert.Contains("[screen] 00_UIGame_Menu(Clone)/goMenuRoot/UIMessageBox_NonBtn(Clone)/label_Text: System message 5501", m_Run.player);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(m_Run.server, "pvp reward: "));
        }
    }
}
