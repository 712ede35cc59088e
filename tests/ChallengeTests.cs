/*
 * Runs one long client session against a freshly started game server once, inside the Run fixture,
 * and lets the three tests search what it left behind. xUnit builds Run a single time for this
 * class and passes the same instance to each test's constructor, so every test reads the same two
 * strings and none of them drives the game. Run levels the character with ToLevel and then clears
 * four challenge rooms through the fight lambda, each room a chain of three Until steps taken from
 * DungeonTests. At the end it keeps the client's text from Quit and the server's log, and the
 * tests check them with Contains, DoesNotContain and Matches.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.DungeonTests;

namespace Tests
{
    /// <summary>Challenge rooms: one run of a new Lancer, refused by the challenge hub at
    /// level 1, to level 15 on the village's slime, then the infinity tower (floor 1, floor 2's level lock, the
    /// mop-up of floor 1), the honor tower, the elite and the shadow rooms.</summary>
    public class ChallengeTests : IClassFixture<ChallengeTests.Run>
    {
        /// <summary>
        /// All the game work happens in this constructor, so a failure anywhere in the run fails
        /// every test of the class before any assertion runs.
        /// </summary>
        public sealed class Run
        {
            /// <summary>
            /// player is the client's text and server is the server's log, both filled once the
            /// whole run is over.
            /// </summary>
            public readonly string player, server;

            public Run()
            {
                // Both using declarations dispose only when the constructor ends, so the client
                // and server are still running when the logs are read at the end.
                using var gameServer = PlayerRun.StartServer();
                using var p = new PlayerRun.Live();
                // Opens the game menu and then the challenge hub; every room entry below starts
                // with this prefix.
                const string Challenge = "click UIGame.ClickOpenMenu; click UIMenu.OpenChallenge; wait 5; ";
                // a room's fight: auto battle once its map is there, the result screen, back to the village
                Action<string, string, int> fight = (commands, room, map) =>
                {
                    // Each Until call pairs a command string with the log text that marks the step
                    // as reached; here that text is the character arriving on the room's map.
                    Until(p, gameServer, commands, $"map {map}: Towers sees");
                    // Auto battle is switched on only after the map text appears, and this step
                    // ends when the server reports the room cleared.
                    Until(p, gameServer, "wait 20; click UIGame.ClickAutoBtn", $"{room} clear: Towers");
                    // Confirming the result screen sends the character back to map 1, the village,
                    // so the next room starts from there.
                    Until(p, gameServer, "wait 20; screen; click UIDungeon_Result.ClickOkBtn", "map 1: Towers sees");
                };
                // The Challenge prefix given to ToLevel opens the hub while the character is still
                // below level 15; the first test expects the resulting "Available from level 15."
                // message.
                ToLevel(p, gameServer, "Towers", "9 -> 15", Challenge + "screen; click UIGameMenu.Close_Window; wait 5; ");
                // level 15's guide to the challenges, closed
                Until(p, gameServer, "wait 15; click UIMessageSmallBox_TwoButton.AnswerNo; wait 2; click UIChallengeTutorial.Touch; wait 2", "");
                // the infinity tower: no ticket to mop up yet; floor 1
                fight(Challenge + "click UIChallenge.OpenInfinitytower; wait 10; click UIChallengeTown.OnClickMopup; wait 5; screen; click UIChallengeTown.OnClickEnter", "infinity tower", 105);
                // floor 2 is locked below its level; floor 1 is mopped up with the ticket its clear gave
                Until(p, gameServer, "wait 30; " + Challenge + "click UIChallenge.OpenInfinitytower; wait 10; click UIChallengeTown.OnClickEnter; wait 5; screen; "
                    + "click UICenterOnChild.CenterOn UITowerItem(Clone)#48; wait 5; click UIChallengeTown.OnClickMopup", "mop-up: Towers");
                // Before the honor tower, the mop-up's reward popup is confirmed and two menu
                // windows are closed, so the hub can be opened from a clean screen.
                fight("wait 10; screen; click UIPopupReceive.ClickOk; wait 5; click UIGameMenu.Close_Window; wait 5; click UIGameMenu.Close_Window; wait 5; "
                    + Challenge + "click UIChallenge.OpenFreeFightTower; wait 20; screen; click UIChallengeTown.OnClickEnter", "honor tower", 106);
                fight("wait 30; " + Challenge + "click UIChallenge.OpenEliteDungeon; wait 10; screen; click UIEliteDungeon.EnterDungeon", "elite room", 108);
                // the shadow room: another class's shadow is not there yet
                fight("wait 30; " + Challenge + "click UIChallenge.OpenShadowDungeon; wait 10; click UIShadowDungeon.ChangeClass 4; wait 5; screen; "
                    + "click UIShadowDungeon.ChangeClass 1; wait 5; screen; click UIShadowDungeon.EnterDungeon", "shadow room", 109);
                // Quit is called before the constructor ends and p is disposed, so the client's
                // text is complete when it is stored.
                player = p.Quit();
                server = gameServer.log;
            }
        }

        /// <summary>
        /// This is the shared fixture instance; the tests only read it.
        /// </summary>
        readonly Run m_Run;
        public ChallengeTests(Run run) { m_Run = run; }

        /// <summary>
        /// Prefix of the client's screen dumps for windows under the game menu; each assertion
        /// appends a window and label path to it.
        /// </summary>
        const string Menu = "[screen] 00_UIGame_Menu(Clone)/goMenuRoot/";
        /// <summary>
        /// Result-screen path, used for the dungeon name shown after each room.
        /// </summary>
        const string Result = Menu + "11_UIDungeon_result(Clone)/";

        [Fact]
        public void TheInfinityTowerIsClimbedFloorTwoIsLockedAndFloorOneMoppedUp()
        {
            // The two logs are joined, so the word Exception anywhere in either one fails this
            // test.
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: Available from level 15.", m_Run.player);
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: System message 5504", m_Run.player);   // no ticket yet
            Assert.Contains("infinity tower enter: Towers floor 1, entries 1 / 5, to map 105", m_Run.server);
            // A regex is used because the seconds left on the clear vary from run to run; the
            // ticket in the rewards is what later makes the mop-up possible.
            Assert.Matches(@"infinity tower clear: Towers floor 1, \d+ s left, rewards Infinity tower dungeon mop up ticket x1, floor 1 -> 2", m_Run.server);
            // Compares the localized floor-1 name exactly as the result screen shows it.
            Assert.Contains(Result + "DungeonName: 차원의 틈새 1층", m_Run.player);
            Assert.Contains("dungeon exit: Towers leaves the infinity tower for map 1", m_Run.server);
            // The level-17 refusal comes from trying floor 2 at level 15.
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: Available from level 17.", m_Run.player);
            // No entry line for floor 2 means the lock stopped the request before the server
            // entered the floor.
            Assert.DoesNotContain("floor 2, entries", m_Run.server);
            Assert.Contains("mop-up: Towers floor 1 for one Infinity tower dungeon mop up ticket", m_Run.server);
            // The mop-up reward popup lists Gold among its items.
            Assert.Contains("UIPopupReceive(Clone)/itemListGrid/UIPopupItemIcon(Clone)/nameLabel: Gold", m_Run.player);
        }

        [Fact]
        public void TheHonorTowerIsFoughtAgainstARivalsCopy()
        {
            // The honor tower's opponent is shown at the player's own level, 15.
            Assert.Contains(Menu + "UI_Challenge_FreeFightTower(Clone)/charNameLabel: Lv.15 Honor rival 1", m_Run.player);
            Assert.Contains("honor tower enter: Towers floor 1, entries 1 / 5, to map 106 (Tower of Honor)", m_Run.server);
            Assert.Matches(@"honor tower clear: Towers floor 1, \d+ s left, rewards Honor coin x1, floor 1 -> 2", m_Run.server);
            Assert.Contains(Result + "DungeonName: 명예의 탑 1층", m_Run.player);
            Assert.Contains("dungeon exit: Towers leaves the honor tower for map 1", m_Run.server);
        }

        [Fact]
        public void TheEliteAndShadowRoomsAreFoughtAndLeft()
        {
            // The elite boss is shown at level 25, above the character's level 15.
            Assert.Contains(Menu + "UIEliteDungeon(Clone)/BossNameLabel: Lv.25 Elite Lord", m_Run.player);
            Assert.Contains("elite room enter: Towers difficulty 1, entries 1 / 3, to map 108 (Elite Dungeon)", m_Run.server);
            // The elite room loads its boss scene additively on top of the current one.
            Assert.Contains("[Player] scene loaded: elite_boss (additive)", m_Run.player);
            Assert.Matches(@"elite room clear: Towers difficulty 1, in \d+ s, rewards HP potion x1, Gold x2, Weapon enchant scroll x3", m_Run.server);
            Assert.Contains(Result + "DungeonName: 정예 던전", m_Run.player);
            Assert.Contains("dungeon exit: Towers leaves the elite room for map 1", m_Run.server);
            // This message comes from choosing class 4, whose shadow does not exist yet.
            Assert.Contains(Menu + "UIMessageBox_NonBtn(Clone)/label_Text: Coming soon.", m_Run.player);
            // This title appears after switching back to class 1, the new character's own class.
            Assert.Contains(Menu + "UI_Challenge_Shadow(Clone)/TitleLabel: 흑마법에 잠식당한 다른 차원의 랜서", m_Run.player);
            Assert.Contains("shadow room enter: Towers difficulty 1, entries 1 / 3, to map 109 (Crystal Dungeon)", m_Run.server);
            // The shadow room's clear line has the same reward list as the elite room.
            Assert.Matches(@"shadow room clear: Towers difficulty 1, in \d+ s, rewards HP potion x1, Gold x2, Weapon enchant scroll x3", m_Run.server);
            Assert.Contains(Result + "DungeonName: 그림자 던전", m_Run.player);
            Assert.Contains("dungeon exit: Towers leaves the shadow room for map 1", m_Run.server);
        }
    }
}
