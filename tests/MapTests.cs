/*
 * Plays one scripted session for a character named Mapa while a second character, Mapb, stands on
 * the same map. Mapa moves with the stick, attacks, uses the minimap and the world map, goes
 * through a portal, escapes twice and makes two paid teleports. The fixture's constructor does all
 * the playing once, and xUnit shares that single Run across every fact. The facts only search the
 * three strings it keeps: Mapa's output, Mapb's output and the GameServer log. Stops pulls the
 * coordinates out of each logged stop, so position checks can allow a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>The world: one run of a new user through the jobs in order, beside a
    /// second user on the same map.</summary>
    public class MapTests : IClassFixture<MapTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, other, server;

            public Run()
            {
                // Disposed when the constructor returns, after both runs have ended and the log
                // has been copied.
                using var gameServer = PlayerRun.StartServer();
                // Started on another task before Mapa's run so that both characters are signed in
                // at once. Its wait 700 outlasts Mapa's first wait 400, so each character's screen
                // can list the other.
                var second = Task.Run(() => PlayerRun.Run(SignIn + Terms + Connect + Create(0, "Mapb") + "wait 700\nscreen\nquit\n", null, true, 400));
                // Mapa's script, in order: a stick run and an attack, the minimap toggled twice,
                // the world map opened and a walk to an area of map 1, a portal move, NPC task
                // 1001, a walk to the second row of map 2's list, two escapes through character
                // select, then two paid immediate moves.
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Mapa") + "wait 400\nscreen\n"
                    + "drag UIGame.uiStick 0 -80 30\nwait 15\nclick UIGamePad.ClickAttack\nwait 60\n"
                    + "click UIGame.ClickMiniMap minimapBtn\nwait 2\nclick UIGame.ClickMiniMap minimapBtn\n"
                    + "click UIGame.ClickWorldMap\nwait 10\nclick UIWorldMap.ClickWorldMap\nwait 2\nscreen\n"
                    + "click UIWorldMap.ClickMap 1\nclick UIWorldMap.ClickMapTabInfo 1\nclick UIAreaItem.MoveArea\nwait 2\nclick UIMessageBox_Chase.ClickMove\nwait 400\n"
                    + "click UIGame.ClickWorldMap\nwait 10\nclick UIWorldMap.ClickMapTabInfo 0\nclick UIAreaItem.MoveArea\nwait 2\nclick UIMessageBox_Chase.CilckPortalMove\nwait 200\n"
                    + "click CharAnimator.MoveNpcTask 1001 1\nwait 200\nclick UIGame.ClickWorldMap\nwait 10\nclick UIWorldMap.ClickMap 2\nclick UIWorldMap.ClickMapTabInfo 2\n"
                    + "click UIAreaItem(Clone)#1:UIAreaItem.MoveArea\nwait 2\nclick UIMessageBox_Chase.ClickMove\nwait 300\nscreen\n"
                    + ToCharSelect + "click UIOption_Account.EscapeMap\nwait 200\n" + ToCharSelect + "click UIOption_Account.EscapeMap\nwait 2\nscreen\n"
                    + "click UIGame.ClickMapInfo\nwait 10\nclick UIWorldMap.ClickMapTabInfo 1\nclick UIAreaItem.MoveArea\nwait 2\nclick UIMessageBox_Chase.ClickImmediatelyMove\nwait 160\n"
                    + "click UIGame.ClickMapInfo\nwait 5\nscreen\nclick UIWorldMap.ClickMapTabInfo 1\nclick UIAreaItem.MoveArea\nwait 2\nclick UIMessageBox_Chase.ClickImmediatelyMove\nwait 5\nscreen\nquit\n",
                    null, true, 600);
                // Blocks until Mapb's run ends; an exception thrown inside that task is rethrown
                // here wrapped in an AggregateException.
                other = second.Result;
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public MapTests(Run run) { m_Run = run; }

        /// <summary>The places at which the character stopped, as GameServer kept them.</summary>
        static IEnumerable<(float x, float z)> Stops(string log)
            => Regex.Matches(log, @"move: Mapa stop at \(([\d.]+), ([\d.]+)\)")
                .Select(m => (float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)));

        [Fact]
        public void TheMapsMonstersNpcsAndOtherCharactersAppearWithTheirNames()
        {
            // Joining the three strings lets one check catch an exception shown by either player
            // or logged by GameServer.
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.other + m_Run.server);
            Assert.Contains("map 1: Mapa sees 3 monsters and NPCs", m_Run.server);
            Assert.Contains("/name: Merchant", m_Run.player);
            Assert.Contains("/name: Elder", m_Run.player);
            Assert.Contains("/name: Mapb", m_Run.player);
            Assert.Contains("/name: Mapa", m_Run.other);
        }

        [Fact]
        public void TheStickRunsTheCharacterAndGameServerKeepsThePlace()
        {
            // x is fixed at 80.0 and z may be anything from 10.0 to 19.9 with one decimal, for
            // example (80.0, 14.6).
            Assert.Matches(@"move: Mapa run to \(80\.0, 1\d\.\d\) on map 1", m_Run.server);
            // x must equal 80 exactly, as parsed from 80.0, and z must stay under 17: a stop at
            // (80.0, 15.2) passes and one at (80.0, 17.3) does not.
            Assert.Contains(Stops(m_Run.server), s => s.x == 80f && s.z < 17f);
            // the attack button dashes to the Slime at (73, 13)
            Assert.Contains(Stops(m_Run.server), s => Math.Abs(s.x - 73f) < 5f && Math.Abs(s.z - 13f) < 5f);
        }

        [Fact]
        public void TheWorldMapWalksTheCharacterToAnNpc()
        {
            Assert.Contains("worldMap/Area01/1: Village", m_Run.player);
            Assert.Contains("worldMap/Area01/2: Field", m_Run.player);
            // the other tabs' rows are parked in the shut hideObj, out of the list
            Assert.Contains("03_UImap(Clone)/areaListBox/UIAreaItem(Clone)/areaName: Elder", m_Run.player);
            Assert.DoesNotContain("03_UImap(Clone)/hideObj/", m_Run.player);
            // the Merchant stands at (83, 23), the Elder at (82, 22)
            Assert.Contains(Stops(m_Run.server), s => Math.Abs(s.x - 82.5f) < 3f && Math.Abs(s.z - 22.5f) < 3f);
        }

        [Fact]
        public void WalkingIntoThePortalLoadsTheField()
        {
            Assert.Contains("teleport: Mapa to place 2 (map 2)", m_Run.server);
            Assert.Contains("map 2: Mapa sees 4 monsters and NPCs", m_Run.server);
            Assert.Contains("[Player] scene loaded: field_01", m_Run.player);
            Assert.Contains("00_UIGame_Main3(Clone)/mapName: Field", m_Run.player);
            // the world map's second monster of the field (the Wolf at (110, 90)), walked to from the village: through the portal and on to it
            Assert.Matches(@"move: Mapa stop at \(10[78]\.\d, 9[12]\.\d\) on map 2", m_Run.server);
        }

        [Fact]
        public void EscapeBringsTheCharacterBackToTownOncePerCooldown()
        {
            // Only the output after the first field load is searched, so the village loaded at
            // sign-in can't satisfy these checks. If field_01 never loaded, IndexOf returns -1 and
            // Substring throws instead of failing an assertion.
            string back = m_Run.player.Substring(m_Run.player.IndexOf("scene loaded: field_01"));
            Assert.Contains("[Player] scene loaded: town_village", back);
            Assert.Contains("teleport: Mapa to place 1 (map 1)", m_Run.server);
            Assert.Contains("mapName: Village", back);
            Assert.Contains("label_Text: System message 20079", back);
        }

        [Fact]
        public void APaidTeleportTakesItsDiamondsAndRefusesWhenTooFew()
        {
            Assert.Contains("cash teleport: Mapa to map 1", m_Run.server);
            // By these numbers each immediate move costs 30: the first takes 50 down to 20, which
            // is too few for the second move, so that one shows the message below.
            Assert.Contains("blue diamonds 50 -> 20", m_Run.server);
            Assert.Contains("UIMoney_Box/label_freeCash: 20", m_Run.player);
            Assert.Contains("label_Text: Not enough blue diamonds.", m_Run.player);
        }
    }
}
