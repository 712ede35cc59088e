/*
 * Runs four sign-ins in sequence against one GameServer that lists three servers, keeps each run's
 * output and the log, and checks accounts, the server list and which server is kept. The Google
 * run and the following automatic start share one temporary player data folder, so the second
 * start finds what the first left there. The Facebook and desktop runs pass null for the folder
 * instead. Uid picks the nth 32-character hex id from the lobby login lines, which appear in run
 * order.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Sign-in and servers, on one GameServer listing three servers: a Google
    /// sign-in that picks the second server, makes a character and shows its link in the options; a second start
    /// with the same PLAYER_DATA, which signs in by itself onto the kept server; a Facebook sign-in; the desktop login.</summary>
    public class SignInTests : IClassFixture<SignInTests.Run>
    {
        public sealed class Run
        {
            public readonly string google, again, facebook, desktop, server, address;

            /// <summary>
            /// Shadows the imported Terms, which is why the shared terms script is written as
            /// WorldTests.Terms here; login names the button clicked before it.
            /// </summary>
            static string Terms(string login) => $"wait 450\nclick UIServerSelect_mobile.{login}\nwait 90\n" + WorldTests.Terms;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer(servers: "Local:0,Second:2,Closed:4");
                // Kept so that the desktop run can type it and its screen can be checked against
                // it.
                address = PlayerRun.Address;
                string data = Directory.CreateTempSubdirectory("player").FullName;
                // Written with semicolons and turned into newline commands by Replace below; it
                // opens the server list, picks row 2, closes the list and connects.
                string jobs = "screen; click UIServerSelect_mobile.OnClickServerSelect; wait 2; screen; "
                    + "click 2:UIServerSelectItem.OnClickServerList; click UIServerSelect_mobile.OnClickServerSelectClose; wait 2; screen; "
                    + "click UIServerSelect_mobile.ClickConnect; wait 150; ";
                google = PlayerRun.Run(Terms("OnClickGoogleLogin") + jobs.Replace("; ", "\n") + Create(1, "Goog") + "wait 400\n"
                    + ToCharSelect + "screen\nquit\n", data, true, 150);
                // No login button is clicked, only waiting and Connect, so the sign-in comes from
                // the data folder left by the Google run.
                again = PlayerRun.Run("wait 450\nscreen\n" + Connect + "screen\nquit\n", data, true, 100);
                facebook = PlayerRun.Run(Terms("OnClickFaceBookLogin") + Connect + "screen\nquit\n", null, true, 100);
                // Types the user id Desk1 and the server address instead of using a sign-in
                // service.
                desktop = PlayerRun.Run($"wait 450\nclick UIServerSelect.OnChangeID Desk1\nclick UIServerSelect.OnChangeIP {address}\n"
                    + "click UIServerSelect.ClickConnect\nwait 60\nscreen\nclick UIServerSelect.ClickStart\nwait 150\nscreen\nquit\n", null, true, 100);
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public SignInTests(Run run) { m_Run = run; }

        /// <summary>
        /// Desk1 doesn't match the 32-character hex pattern, so only the service logins are
        /// counted: 0 is Google, 1 is the second start and 2 is Facebook. An nth match that isn't
        /// there throws.
        /// </summary>
        static string Uid(string log, int nth) => Regex.Matches(log, @"lobby login: ([0-9a-f]{32})")[nth].Groups[1].Value;

        [Fact]
        public void GoogleSignInGivesItsOwnUidAndTheAccountTabShowsTheLink()
        {
            Assert.DoesNotContain("Exception", m_Run.google + m_Run.server);
            string uid = Uid(m_Run.server, 0);
            Assert.Contains($"game login: {uid}", m_Run.server);
            Assert.Contains("[Player] scene loaded: CharSelect_New2", m_Run.google);
            Assert.Contains("Options3/GoogleObj1: Google", m_Run.google);
            Assert.DoesNotContain("FacebookObj1", m_Run.google);
            Assert.Contains($"Options3/AccountLabel: {uid}", m_Run.google);
        }

        [Fact]
        public void TheNextStartSignsInByItselfWithTheSameUid()
        {
            Assert.DoesNotContain("Exception", m_Run.again);
            // The same id on both lines shows that the kept data signed the same account in again.
            Assert.Equal(Uid(m_Run.server, 0), Uid(m_Run.server, 1));
            Assert.Contains("[Player] scene loaded: CharSelect_New2", m_Run.again);
            Assert.Contains("selectBtnSlot/0/name_Label: Goog", m_Run.again);
        }

        [Fact]
        public void FacebookSignInGivesAnotherUidIntoCharacterSelect()
        {
            Assert.DoesNotContain("Exception", m_Run.facebook);
            string uid = Uid(m_Run.server, 2);
            Assert.NotEqual(Uid(m_Run.server, 0), uid);
            Assert.Contains($"game login: {uid}", m_Run.server);
            Assert.Contains("[Player] scene loaded: CharSelect_New2", m_Run.facebook);
        }

        [Fact]
        public void TheServerPageHoldsAnEntryPerListedServerWithItsBusyState()
        {
            Assert.Contains("lobby servers: 1 Local (SVR_BUSY_STATE_LOW, port 15101), 2 Second (SVR_BUSY_STATE_HIGH, port 15102), 3 Closed (SVR_BUSY_STATE_CHECK, port 15103)", m_Run.server);
            Assert.Contains("serverListGrid/1/serverNameLabel: Local", m_Run.google);
            Assert.Contains("serverListGrid/1/conditionLabel: 원활", m_Run.google);
            Assert.Contains("serverListGrid/2/conditionLabel: 혼잡", m_Run.google);
            Assert.Contains("serverListGrid/3/conditionLabel: 점검", m_Run.google);
            // Only three servers are listed, so no fourth row may appear.
            Assert.DoesNotContain("/4/serverNameLabel", m_Run.google);
        }

        [Fact]
        public void ThePickedSecondServerIsConnectedToAndKeptForTheNextStart()
        {
            var shown = Regex.Matches(m_Run.google, @"connectPage/mainGameServerLabel: (\w+)");
            Assert.Equal("Closed", shown[0].Groups[1].Value);   // none kept: the last listed
            // ^1 is the last match, the label shown after picking Second.
            Assert.Equal("Second", shown[^1].Groups[1].Value);
            Assert.Contains("connectPage/mainGameServerLabel: Second", m_Run.again);
            // Exactly two connects to Second: the Google run's and the second start's.
            Assert.Equal(2, Regex.Matches(m_Run.server, @"game server 2 \(Second\): .* connects").Count);
        }

        [Fact]
        public void TheDesktopLoginConnectsWithATypedUserId()
        {
            Assert.DoesNotContain("Exception", m_Run.desktop);
            Assert.Contains("qaServerIP/ipLabel: " + m_Run.address, m_Run.desktop);
            Assert.Contains("lobby login: Desk1", m_Run.server);
            Assert.Contains("game login: Desk1", m_Run.server);
            Assert.Contains("[Player] scene loaded: CharSelect_New2", m_Run.desktop);
        }
    }
}
