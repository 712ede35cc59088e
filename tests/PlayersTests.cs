using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Between players (issue 17): two new users in the village, on one GameServer, taking turns.</summary>
    public class PlayersTests : IClassFixture<PlayersTests.Run>
    {
        public sealed class Run
        {
            public readonly string a, b, server;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                var pa = new PlayerRun.Live();
                var pb = new PlayerRun.Live();
                pa.Type(SignIn + Terms + Connect + Create(1, "Alfa"));
                pb.Type(SignIn + Terms + Connect + Create(0, "Beta"));
                pa.WaitFor("start: Alfa", gameServer);
                pb.WaitFor("start: Beta", gameServer);
                pa.Type("wait 300; screen");
                pb.Type("wait 300; screen");
                a = pa.Quit();
                b = pb.Quit();
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public PlayersTests(Run run) { m_Run = run; }

        [Fact]
        public void EachSeesTheOther()
        {
            Assert.DoesNotContain("Exception", m_Run.a + m_Run.b + m_Run.server);
            Assert.Contains("/name: Beta", m_Run.a);
            Assert.Contains("/name: Alfa", m_Run.b);
        }
    }
}
