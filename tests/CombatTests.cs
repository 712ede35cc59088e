/*
 * Drives a new Lancer named Fita through her first fights in a single scripted client session, and
 * lets eight tests check what that session left behind. Run starts a server, builds one
 * newline-separated command script and passes it whole to PlayerRun.Run, which returns the
 * client's text, while the server's log is read afterwards. xUnit builds Run only once for the
 * class and hands it to every test, so each test just searches the two strings. The order of the
 * script matters: later steps depend on what earlier ones left behind, such as the levels that
 * unlock skills, the skill points spent and reset, the potions used up and the deaths needed for
 * the revival choices.
 */
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Combat: one run of a new Lancer through the jobs in order.</summary>
    public class CombatTests : IClassFixture<CombatTests.Run>
    {
        public sealed class Run
        {
            /// <summary>
            /// player is the client's text and server is the server log, both stored once the
            /// script has quit.
            /// </summary>
            public readonly string player, server;

            public Run()
            {
                // The using declaration keeps the server alive until the constructor ends, which
                // is after its log has been read.
                using var gameServer = PlayerRun.StartServer();
                // This script uses newline-separated commands, unlike the semicolon strings given
                // to PlayerRun.Live in ChallengeTests; the prefix opens the game menu and then the
                // skill window.
                const string Menu = "click UIGame.ClickOpenMenu\nwait 5\nclick UIMenu.OpenSkill\nwait 3\n";
                // Opening the skills first, at level 1, gives the "Available from level 3."
                // refusal. Four attacks on the slime and a potion follow, then auto battle is
                // tried next to NPC 1002 and again at NPC 2001, with eight screens taken 75 apart
                // while it runs. Later come the skill, inventory, buff and two deaths on map 2
                // with their revivals, and at the end the signature skill is clicked twice, 1700
                // apart.
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Fita") + "wait 400\n"
                    + Menu + "screen\nclick UIGameMenu.Close_Window\nwait 5\n"
                    + "click UIGamePad.ClickAttack\nwait 25\nscreen\n"
                    + "click UIGamePad.ClickAttack\nwait 45\nclick UIGamePad.ClickAttack\nwait 45\nclick UIGamePad.ClickAttack\nwait 45\nscreen\n"
                    + "click UIPotionSlot.OnClickBtn\nwait 10\n"
                    + "click CharAnimator.MoveNpcTask 1002 1\nwait 150\nclick UIGame.ClickAutoBtn\nwait 5\nscreen\n"
                    + "click CharAnimator.MoveNpcTask 2001 1\nwait 150\nclick UIGame.ClickAutoBtn\n" + string.Concat(System.Linq.Enumerable.Repeat("wait 75\nscreen\n", 8)) + "click UIGame.ClickAutoBtn\nwait 30\nscreen\n"
                    + Menu + "click UISkill.OnClickEquipSkill skill_1\nwait 2\nclick UISkill.OnClickEquipSkill skill_0\nwait 2\nclick UISkill.OnClickSkillUp\nwait 10\nclick UISkill.OnClickSkillUp\nwait 3\nscreen\n"
                    + "click UISkill.OnClickEquipSkill skill_0\nwait 2\nclick UISkill.OnClickSave arrSkillSlot0\nwait 40\nscreen\nclick UIGameMenu.Close_Window\nwait 10\n"
                    + "click CharAnimator.MoveNpcTask 2001 1\nwait 150\nclick _skillBtn0:UISkillSlot.OnClickBtn\nwait 45\nscreen\n"
                    + Menu + "click UISkill.OpenInitPopup\nwait 2\nclick UISkill.SkillInit\nwait 10\nscreen\nclick UIGameMenu.Close_Window\nwait 10\n"
                    + "click UIGame.ClickOpenInventory\nwait 10\nclick UIInventory.ClickTab 3\nwait 5\n"
                    + "click UIInventory.ClickItem UIInventoryItem(Clone)#7\nwait 5\nclick UIInventoryInfoPage.EquipItem\nwait 30\n"
                    + "click UIInventory.ClickItem UIInventoryItem(Clone)#7\nwait 5\nclick UIInventoryInfoPage.EquipItem\nwait 5\nscreen\n"
                    + "click UIInventory.OnClose\nwait 10\nclick UIBuffItem.OnClickIcon\nwait 5\nscreen\nclick UIBuffToolTip.AuraCancel\nwait 10\n"
                    + "click CharAnimator.MoveMapTask 2\nwait 200\ndrag UIGame.uiStick 80 0 20\nwait 200\nclick CharAnimator.MoveNpcTask 2003 2\nwait 200\n"
                    + "click UIGame.ClickAutoBtn\nwait 1500\nscreen\nclick UIMessageBox_Revival.ClickCashRevival\nwait 10\nscreen\n"
                    + "click UIMessageBox_Revival.ClickTownRevival\nwait 250\nscreen\n"
                    + "click CharAnimator.MoveMapTask 2\nwait 200\ndrag UIGame.uiStick 80 0 20\nwait 200\nclick CharAnimator.MoveNpcTask 2003 2\nwait 200\n"
                    + "click UIGame.ClickAutoBtn\nwait 1500\nclick UIMessageBox_Revival.ClickSafeZoneRevival\nwait 250\nscreen\n"
                    + "click UIGame.ClickOpenInventory\nwait 10\nclick UIInventory.ClickTab 0\nwait 5\nclick UIInventory.ClickItem UIInventoryItem(Clone)\nwait 5\n"
                    + "click UIInventoryInfoPage.EquipItem\nwait 30\nclick UIInventory.OnClose\nwait 10\nclick CharAnimator.MoveNpcTask 2001 1\nwait 150\n"
                    + "click UIGamePad.ClickAttack\nwait 45\nclick UISignatureSlot.OnClickSkill\nwait 1700\nclick UISignatureSlot.OnClickSkill\nwait 25\nscreen\nquit\n", null, true, 1500);
                // The log is read while the server is still running, before the using disposal at
                // the end of the constructor.
                server = gameServer.log;
            }
        }

        /// <summary>
        /// This is the shared fixture instance; the tests only read it.
        /// </summary>
        readonly Run m_Run;
        public CombatTests(Run run) { m_Run = run; }

        [Fact]
        public void TheAttackHitsTheSlimeUntilItDiesAndGivesExpLevelAndItsDrop()
        {
            // The two logs are joined, so the word Exception in either one fails this test.
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains("target: Fita targets Slime", m_Run.server);
            // One hit of 97 takes the slime's 500 HP to 403.
            Assert.Contains("hits Slime (object 5004) for 97, HP 500 -> 403", m_Run.server);
            // The client shows the player's own damage as a white label, [FFFFFF], and the slime's
            // damage to her as a red one, [FF0000].
            Assert.Contains("damageLabel: [FFFFFF]97[-]", m_Run.player);
            Assert.Contains("monster dies: Slime (object 5004), killed by Fita", m_Run.server);
            // Starting from 0 and gaining 250 leaves 150 at level 2, so 100 of the gain went into
            // the level-up.
            Assert.Contains("exp: Fita gains 250, exp 0 -> 150 of 400 at level 2", m_Run.server);
            // the level-up popup goes 3 s after it shows: of the screens 2.5 s apart, one or two show it
            Assert.InRange(System.Text.RegularExpressions.Regex.Matches(m_Run.player, @"Level_Up\(Clone\)/levelLabel: 2").Count, 1, 2);
            Assert.Contains("DropItemSlot/UIDropItem(Clone)/itemName: Weapon enchant scroll", m_Run.player);
        }

        [Fact]
        public void TheSlimeHitsBack()
        {
            // The slime's strike of 4 takes Fita's 1100 HP to 1096.
            Assert.Contains("monster hits: Slime (object 5004)'s Monster strike hits Fita for 4, HP 1100 -> 1096", m_Run.server);
            Assert.Contains("damageLabel: [FF0000]4[-]", m_Run.player);
        }

        [Fact]
        public void ASlottedSkillCastsForItsMpAndTheWeaponsSignatureOnceTheRageIsFull()
        {
            // MP 2\d\d allows any cost from 1 to 100 out of 300 without fixing the exact number.
            Assert.Matches(@"skill ready: Fita casts Lancer skill 1 \(204\), MP 300 -> 2\d\d, cooldown 8.0 s", m_Run.server);
            Assert.Matches(@"userMPLabel: 2\d\d / 300", m_Run.player);
            // the first click, before the rage is full, sends nothing
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(m_Run.server, @"skill ready: Fita casts Lancer signature \(251\)"));
            Assert.Contains("skill buff: Fita's Lancer signature (251) puts Lancer fever (251) on Fita for 30 s, rage mode", m_Run.server);
        }

        [Fact]
        public void AutoBattleFightsOnItsOwnButNotInTheSafeZone()
        {
            // The system message comes from switching on auto battle next to NPC 1002.
            Assert.Contains("textLabel: [ffffff][System] System message 20043", m_Run.player);
            // The auto battle at NPC 2001 brings Fita from level 2 to 3, which is the level the
            // skill window asks for.
            Assert.Contains("level up: Fita level 2 -> 3", m_Run.server);
            Assert.Contains("userLevelLabel: Lv.3", m_Run.player);
        }

        [Fact]
        public void SkillsUnlockAtLevelThreeAndAreLearntSlottedAndReset()
        {
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Available from level 3.", m_Run.player);
            // skill_1 then skill_0 picked: the second's level is learnt
            Assert.Contains("skill learn: Fita skill 204 Lv.1 -> Lv.2, skill points 2 -> 0", m_Run.server);
            Assert.Contains("label_Text: Level too low.", m_Run.player);
            // The label is compared in its localized form; it is what skill_0's button shows once
            // the slot is saved.
            Assert.Contains("skill_0/activeBtnLabel: 장착해제", m_Run.player);
            // The reset gives back exactly the 2 points that the learning spent.
            Assert.Contains("skill reset: Fita skill 204 Lv.2 -> Lv.1, skill points 0 -> 2", m_Run.server);
        }

        [Fact]
        public void APotionHealsAndItsCountFalls()
        {
            // HP 1\d\d\d means anything from 1000 to 1999 before the potion, since the slime's
            // hits left Fita below her full 1100.
            Assert.Matches(@"item use: Fita uses HP potion \(4 left\), HP 1\d\d\d -> 1100", m_Run.server);
            Assert.Contains("_potionSlot0/cooltimeLabel: 4", m_Run.player);
            // on the field the HUD uses them up on its own, then lets the slot go: nothing more is sent
            Assert.Contains("item use: Fita uses HP potion (0 left)", m_Run.server);
            Assert.DoesNotContain("item use refused", m_Run.server);
            // Only the client text after the last arrival in the village is checked; if that scene
            // line were missing, LastIndexOf would give -1 and Substring would throw.
            Assert.DoesNotContain("_potionSlot0/cooltimeLabel", m_Run.player.Substring(m_Run.player.LastIndexOf("scene loaded: town_village")));
        }

        [Fact]
        public void ABuffShowsAndIsCancelled()
        {
            // The buff item gives buff 9101 for 600 s and leaves one potion.
            Assert.Contains("item use: Fita uses Potion of might (1 left), buff 9101 for 600 s", m_Run.server);
            Assert.Contains("label_Text: System message 20083", m_Run.player);
            Assert.Contains("UIBuffToolTip/title: Potion of might", m_Run.player);
            // The cancel comes from the AuraCancel click in the buff tooltip.
            Assert.Contains("buff cancel: Fita drops Potion of might (9101)", m_Run.server);
        }

        [Fact]
        public void TheDeadCharacterRevivesInTownOrTheSafeZoneAndTheCashRevivalNeedsItsDiamonds()
        {
            Assert.Contains("death: Fita on map 2", m_Run.server);
            // The revival box shows 100 as the field money figure.
            Assert.Contains("UIMessageBox_Revival(Clone)/FieldMoneyLabel: 100", m_Run.player);
            // The cash revival is refused with this message, and the town revival is chosen next.
            Assert.Contains("label_Text: System message 5002", m_Run.player);
            Assert.Contains("teleport: Fita to place 1 (map 1)", m_Run.server);
            // the town revival, then after a second death the safe-zone one: both to the field's place 1 in the village
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(m_Run.server, @"death: Fita on map 2").Count);
            // Both revivals land at (80.0, 20.0) on map 1 with full HP, 1100/1100.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(m_Run.server, @"revival: Fita \(town or safe zone\) at \(80\.0, 20\.0\) on map 1, HP 1100/1100").Count);
            string back = m_Run.player.Substring(m_Run.player.LastIndexOf("scene loaded: town_village"));
            Assert.Contains("mapName: Village", back);
            // The backreference \1 makes the current HP equal the maximum; commas are allowed in
            // the number.
            Assert.Matches(@"userHPLabel: ([\d,]+) / \1", back);
        }
    }
}
