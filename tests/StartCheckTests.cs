/*
 * Drives one GameServer through settings typed on its stdin and meets each with a Player run,
 * keeping the printed output for the facts below. xUnit builds Run once for the class, and its
 * constructor does every step in order. First come one-shot runs against servercheck's answers
 * (maintenance, version, bundle size). Then one live character goes through a pause, a reconnect,
 * two kicks and a maintenance found on reconnect. Last, a full server and a blocked account share
 * one data directory. Command waits for the server's answer and Screen for the player's text, so a
 * step starts only once the previous setting holds.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Start checks, reconnect and forced close: GameServer's settings, typed on its
    /// stdin, set what servercheck answers, pause it, kick, fill it and block an account; short Player runs meet each.</summary>
    public class StartCheckTests : IClassFixture<StartCheckTests.Run>
    {
        public sealed class Run
        {
            /// <summary>
            /// Each field but server holds the Player output of one step; server is GameServer's
            /// whole log, read once every step is done.
            /// </summary>
            public readonly string maintenance, update, askQuit, askDownload, box, back, kick, serverSelect, check, full, blocked, server;

            /// <summary>
            /// Gives the patcher 300 frames to meet servercheck's answer, then a screen dump so its
            /// box's labels are printed.
            /// </summary>
            const string Patcher = "wait 300\nscreen\n";

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                // job 2: each start meets servercheck's answer of the moment, and the bundles' size
                Command(gameServer, "maintenance Regular maintenance.", "maintenance on");   // GAMESERVER_MAINTENANCE at start does the same
                // With maintenance on, the patcher's box is quit from, so this run never loads
                // StarGate.
                maintenance = PlayerRun.Run(Patcher + "click PatchLuncher.OnClickQuit\nwait 5\nquit\n", null, true, 90);
                Command(gameServer, "maintenance off", "maintenance off");
                // A version other than the client's makes the patcher show its update box, whose
                // store button this run clicks.
                Command(gameServer, "version 1.0.0.1", "for servercheck: 1.0.0.1");
                update = PlayerRun.Run(Patcher + "click PatchLuncher.OnClickMoveStore\nwait 5\nquit\n", null, true, 90);
                // The version goes back before the bundle steps, so those runs pass the version
                // check; askDownload reaches ServerSelect_mobile only because of this.
                Command(gameServer, "version 1.0.0.0", "for servercheck: 1.0.0.0");
                // A nonzero bundle size makes the patcher ask before downloading: askQuit declines
                // from that box, askDownload accepts and goes on to server select.
                Command(gameServer, "bundles 1048576", "bundle size");
                askQuit = PlayerRun.Run(Patcher + "click PatchLuncher.OnClickQuit\nwait 5\nquit\n", null, true, 90);
                askDownload = PlayerRun.Run(Patcher + "click PatchLuncher.OnClickDownload\nwait 90\nscreen\nquit\n", null, true, 90);
                // With no bundles to fetch, the live runs below go straight past the patcher.
                Command(gameServer, "bundles 0", "bundle size: 0");

                // job 3: in the world, GameServer pauses; the box's reconnect brings the character back once it answers
                using (var a = new PlayerRun.Live())
                {
                    a.Type(SignIn + Terms + Connect + Create(1, "Kaya") + "wait 400");
                    // Waits for the first start of Kaya before anything is paused or kicked.
                    a.WaitFor("start: Kaya", gameServer);
                    a.Type("wait 60");
                    // For 15 s the lobby and game server answer nothing, so the client's pings
                    // fail and it shows the reconnect box.
                    Command(gameServer, "pause 15", "pause: ");
                    box = Screen(a, "screen", "UIReconnectBox(Clone)/btnRoot/reconnectBtn");
                    a.Type("click UIReconnectBox.ClickReconnect");
                    // The 2 asks for Kaya's second start line, since the first is already in the
                    // log; 406 asks for the third.
                    a.WaitFor("start: Kaya", gameServer, 2);
                    // Captured after the reconnect: the facts check that no box is left and that
                    // each NPC name is shown once, not doubled.
                    back = Screen(a, "wait 30; screen", "mapName: Village");
                    // a kick; its OK leaves the character offline, so the pings go unanswered and the box comes again:
                    // back to server select, and in again
                    Command(gameServer, "kick Kaya", "kick: Kaya");
                    // The kick closes the connection with CC_KICK, which the client shows as its
                    // forced close box.
                    kick = Screen(a, "wait 5; screen", "UIForcedWarnning(Clone)/label");
                    a.Type("click UIForcedWarnning.ClickOk");
                    Screen(a, "screen", "UIReconnectBox(Clone)/btnRoot/reconnectBtn");
                    // Leaving through the box's server select must still load that scene after the
                    // earlier reconnect.
                    serverSelect = Screen(a, "click UIReconnectBox.ClickServerSelect", "scene loaded: ServerSelect_mobile");
                    a.Type(Connect + "click UICharacterSelect.ClickSelectCharacter 0\nclick UICharacterSelect.ClickStart\nwait 300");
                    a.WaitFor("start: Kaya", gameServer, 3);
                    // kicked again, the box comes in a maintenance
                    Command(gameServer, "kick Kaya", "kick: Kaya");
                    Screen(a, "wait 5; screen", "UIForcedWarnning(Clone)/label");
                    a.Type("click UIForcedWarnning.ClickOk");
                    // Marks the output's length before maintenance goes on, so check holds only
                    // the box and store step that follow.
                    int mark = a.output.Length;
                    Command(gameServer, "maintenance Regular maintenance.", "maintenance on");
                    Screen(a, "screen", "UIReconnectBox(Clone)/btnRoot/reconnectBtn");
                    a.Type("click UIReconnectBox.ClickReconnect");
                    Screen(a, "wait 10; screen", "UIServerCheck(Clone)/desc");
                    a.Type("click UIServerCheck.ClickOkBtn; wait 5");   // its OK opens the store and quits
                    // No quit is typed here: the Player quits by itself after the OK, so this
                    // polls up to 60 s for its quit line.
                    for (int i = 0; i < 60 && !a.output.Contains("[Player] quit"); i++) Thread.Sleep(1000);
                    check = a.output.Substring(mark);
                }
                // Maintenance must be off again, or the runs below would stop at the patcher's
                // maintenance box.
                Command(gameServer, "maintenance off", "maintenance off");

                // a full server closes the game login; a blocked account's next start is refused at the lobby
                string data = Directory.CreateTempSubdirectory("player").FullName;
                // With a capacity of 0, the game login is refused as overpopulated ("0 of 0 in the
                // world") and the client shows "The server is full."
                Command(gameServer, "capacity 0", "capacity: 0");
                // The data directory is kept for the next run, so the account made here is the one
                // blocked below.
                full = PlayerRun.Run(SignIn + Terms + Connect + "screen\nquit\n", data, true, 120);
                // The refused user's name is read from the refusal line, the only \w+ group in the
                // pattern.
                string user = Regex.Match(gameServer.log, @"game login refused: (\w+)").Groups[1].Value;
                Command(gameServer, "block " + user, "blocked: ");
                // No sign-in is typed: sharing the data directory, this run starts with the saved
                // account and is refused at lobby login.
                blocked = PlayerRun.Run("wait 500\nscreen\nquit\n", data, true, 120);
                server = gameServer.log;
            }

            /// <summary>Types the commands, then more frames and screens until the text shows; gives what was printed since.</summary>
            static string Screen(PlayerRun.Live p, string commands, string text)
            {
                // Output printed before the commands is left out of the result.
                int from = p.output.Length;
                p.Type(commands);
                // Up to 60 rounds of one second, each adding 15 frames and a screen dump; if the
                // text never shows, the output is returned anyway and the facts judge it.
                for (int i = 0; i < 60 && !p.output.Substring(from).Contains(text); i++) { Thread.Sleep(1000); p.Type("wait 15; screen"); }
                return p.output.Substring(from);
            }

            /// <summary>A line typed on GameServer's stdin, then until its answer shows.</summary>
            static void Command(PlayerRun.Server s, string line, string answer)
            {
                // Counts earlier matches first, because answers such as "maintenance on" already
                // appear in the log; the wait ends when the count grows.
                int seen = Regex.Matches(s.log, Regex.Escape(answer)).Count;
                s.Type(line);
                // Polls for at most 50 × 100 ms = 5 s, then returns whether or not the answer
                // came.
                for (int i = 0; i < 50 && Regex.Matches(s.log, Regex.Escape(answer)).Count == seen; i++) Thread.Sleep(100);
            }
        }

        readonly Run m_Run;
        public StartCheckTests(Run run) => m_Run = run;

        [Fact]
        public void MaintenanceShowsItsBoxWithItsTextAndDates()
        {
            Assert.Contains("servercheck: maintenance on", m_Run.server);
            // The box's text is the typed message, then a line with a start and end time, each
            // four-digit year, month, day, hour and minute.
            Assert.Matches(@"PatchLuncher/serverCheckBox/serverCheckDec: Regular maintenance\.\n\d{4}/\d\d/\d\d \d\d:\d\d~\d{4}/\d\d/\d\d \d\d:\d\d", m_Run.maintenance);
            Assert.DoesNotContain("scene loaded: StarGate", m_Run.maintenance);
            Assert.Contains("[Player] quit", m_Run.maintenance);
        }

        [Fact]
        public void AnotherVersionShowsTheUpdateBoxWhoseButtonOpensTheStore()
        {
            Assert.Contains("servercheck: maintenance off, app version 1.0.0.1", m_Run.server);
            Assert.Contains("PatchLuncher/versionMsgBox/storeBtn/Label: Update", m_Run.update);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.velmevia.now", m_Run.update);
            Assert.DoesNotContain("scene loaded: StarGate", m_Run.update);
        }

        [Fact]
        public void BundlesNotInTheCacheAreAskedForFirst()
        {
            // Both bundle runs meet the same size box before their choice differs.
            foreach (var run in new[] { m_Run.askQuit, m_Run.askDownload }) Assert.Contains("PatchLuncher/msgBox/msgLabel: 2MB", run);
            Assert.DoesNotContain("scene loaded: StarGate", m_Run.askQuit);
            Assert.Contains("[Player] scene loaded: ServerSelect_mobile", m_Run.askDownload);
        }

        [Fact]
        public void WhenGameServerStopsAnsweringTheReconnectBoxBringsTheCharacterBack()
        {
            Assert.Contains("pause: the lobby and the game server answer nothing for 15 s", m_Run.server);
            Assert.Contains("00_UIGame_Menu(Clone)/goMenuRoot/UIReconnectBox(Clone)/btnRoot/reconnectBtn/Label: Reconnect", m_Run.box);
            // the start, the reconnect, and the start from server select (below)
            Assert.Equal(3, Regex.Matches(m_Run.server, "enter: Kaya as object").Count);
            Assert.Contains("mapName: Village", m_Run.back);
            Assert.DoesNotContain("UIReconnectBox", m_Run.back);
            Assert.Equal(Regex.Matches(m_Run.back, "mapName: Village").Count, Regex.Matches(m_Run.back, "/name: Merchant").Count);   // each NPC's name once
            Assert.DoesNotContain("Exception", m_Run.server);
        }

        [Fact]
        public void AfterAReconnectTheBoxsServerSelectStillGoesBackToServerSelect()
        {
            Assert.Contains("[Player] scene loaded: ServerSelect_mobile", m_Run.serverSelect);
            Assert.DoesNotContain("Exception", m_Run.serverSelect);
        }

        [Fact]
        public void AKickOrAFullServerClosesTheConnectionWithTheForcedCloseBox()
        {
            Assert.Contains("kick: Kaya (G2C_CLOSE CC_KICK)", m_Run.server);
            Assert.Contains("00_UIGame_Menu(Clone)/goMenuRoot/UIForcedWarnning(Clone)/label: Another device logged in.", m_Run.kick);
            // The 0 of 0 comes from the capacity 0 set for the full run.
            Assert.Matches(@"game login refused: \w+, 0 of 0 in the world \(G2C_CLOSE CC_OVERPOPULATION\)", m_Run.server);
            Assert.Contains("UIServerSelect_mobile/UIForcedWarnning(Clone)/label: The server is full.", m_Run.full);
            Assert.DoesNotContain("Exception", m_Run.full);
        }

        [Fact]
        public void ABlockedAccountIsRefusedAtLobbyLogin()
        {
            Assert.Contains("is blocked (ANS_ERR_BLOCKEDUSER_AUTH)", m_Run.server);
            Assert.Contains("UIServerSelect_mobile/UIForcedWarnning(Clone)/label: Your account is blocked.", m_Run.blocked);
            Assert.DoesNotContain("Exception", m_Run.blocked);
        }

        [Fact]
        public void AMaintenanceFoundOnReconnectShowsUIServerCheck()
        {
            Assert.Contains("00_UIGame_Menu(Clone)/goMenuRoot/UIServerCheck(Clone)/desc: Regular maintenance.", m_Run.check);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.game", m_Run.check);
            // None of the one-shot patcher runs or the maintenance found on reconnect may print an
            // exception.
            Assert.DoesNotContain("Exception", m_Run.check + m_Run.maintenance + m_Run.update + m_Run.askQuit + m_Run.askDownload);
        }
    }
}
