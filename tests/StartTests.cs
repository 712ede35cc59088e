/*
 * Two short Player runs check the Logo's timing: after 60 frames the Logo is still showing, and by
 * 200 the Patcher has loaded.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoPlaysItsGradeScreenThenLoadsThePatcher()
        {
            string early = PlayerRun.Run("wait 60\nquit\n");
            Assert.Contains("[Player] scene loaded: Logo", early);
            Assert.DoesNotContain("scene loaded: Patcher", early);

            string later = PlayerRun.Run("wait 200\nquit\n");
            Assert.Contains("[Player] scene loaded: Patcher", later);
            Assert.Contains("[Player] quit", later);
        }
    }
}
