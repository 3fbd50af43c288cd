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
            // README's route: JP shows the terms of use before the login
            string screen = JobRun.Run(JobRun.Login(), "wait 8\nshow\n" + "tap m_BtnStart\ntap m_OKCollider\nshow\ntap m_OK\nwait 3\nshow\n", "JP");
            Assert.Contains("TitleWnd/m_BtnStart", screen);
            Assert.Contains("AlertWnd/m_Text  \"You agreed to the terms of use.\"", screen);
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

        [Fact]
        public void ALostConnectionIsFoundByTheNextRequestAndRetryLogsInAgain()
        {
            string screen = JobRun.Run(JobRun.Scenario("reconnect.json"), JobRun.ToMainScreen
                + "tap m_GetFriendPointBtn\ntap m_OK\nwait 8\nshow\ntap m_Cancel\nwait 3\nshow\n");
            Assert.Contains("AlertYesNo/m_Text  \"Connection to the server was lost.\"", screen);
            Assert.Contains("<- C2A_Login {\"uVersion\":27,\"pAccount\":\"ACC-0001\"", screen);
            Assert.Contains("\"bReconnect\":true", screen);
            Assert.Contains("#4 <- C2M_GetLinkBox", screen);
            Assert.Contains("MainScreen/m_FPoint  \"352\"", screen);
        }
    }
}
