using System.IO;
using Xunit;

namespace Tests
{
    // J1 start-up and J2 log in, from GameMainObject through the servers stand-in.
    public class StartAndLoginTests
    {
        [Fact]
        public void StartsLogsInAndShowsThePlayerOnTheMainScreen()
        {
            string screen = JobRun.Run(JobRun.Login(), "wait 8\nshow\n" + "tap m_BtnStart\nwait 3\nshow\n");
            Assert.Contains("TitleWnd/m_BtnStart", screen);
            Assert.Contains("C2A_Login", screen);
            Assert.Contains("C2M_LoadMainWndData", screen);
            Assert.Contains("MainScreen/m_PlayerName  \"Ayla\"", screen);
            Assert.Contains("MainScreen/m_Money  \"52000\"", screen);
            Assert.Contains("MainScreen/m_Level  \"12\"", screen);
        }

        [Fact]
        public void ARefusedLoginStaysOnTheTitleScreen()
        {
            string refused = JobRun.Scenario("login-refused.json");
            string screen = JobRun.Run(refused, JobRun.ToMainScreen + "show\n");
            Assert.Contains("A2C_Login", screen);
            Assert.DoesNotContain("m_PlayerName", screen);
            Assert.Contains("TitleWnd/m_BtnStart", screen);
        }
    }
}
