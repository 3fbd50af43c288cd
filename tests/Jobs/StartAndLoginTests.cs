/*
 * Starts the client at its title screen against scripted server replies and follows several login
 * paths. These are a normal JP login to the main screen, a refused login, a lost connection found
 * by a later request, and a channel login with a refusal and a reconnect push. The last test runs
 * the preload download twice against one shared data directory.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Start-up and log in, from GameMainObject through the servers stand-in.
    public class StartAndLoginTests
    {
        [Fact]
        public void StartsLogsInAndShowsThePlayerOnTheMainScreen()
        {
            // README's route: JP shows the terms of use before the login
            string screen = JobRun.Run(JobRun.Login(), "wait 5\nshow\n" + "tap m_BtnStart\ntap m_OKCollider\nshow\ntap m_OK\nwait 0.5\nshow\n", "JP");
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
            // login-refused.json replaces the whole scenario, so the account server answers with
            // A2C_Login but the player never reaches the main screen.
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
                + "tap m_GetFriendPointBtn\ntap m_OK\nwait 5\nshow\ntap m_Cancel\nwait 0.5\nshow\n");
            Assert.Contains("AlertYesNo/m_Text  \"Connection to the server was lost.\"", screen);
            // The login sent again keeps the same account and version, and the next check shows it
            // is marked as a reconnect.
            Assert.Contains("<- C2A_Login {\"uVersion\":27,\"pAccount\":\"ACC-0001\"", screen);
            Assert.Contains("\"bReconnect\":true", screen);
            Assert.Contains("#4 <- C2M_GetLinkBox", screen);
            // After logging in again, the friend points shown come from reconnect.json's replies.
            Assert.Contains("MainScreen/m_FPoint  \"352\"", screen);
        }

        [Fact]
        public void AChannelLogsInThroughTheChannelServerAndTheReconnectPushLogsInAgain()
        {
            // CH from the patch server on this machine; the channel refuses once, then lets the account login through,
            // which the account server first answers with the "Reconnect?" push (a protocol known by its number alone)
            JObject scenario = JObject.Parse(JobRun.Login());
            // Two reply lists are used in turn: msg "7" refuses the first start with that code,
            // and msg "0" lets the second start through.
            scenario["replies"]["C2A_BSGameLogin"] = JArray.Parse("[ [ { \"protocol\": \"A2C_BSGameLogin\", \"fields\": { \"msg\": \"7\" } } ]," +
                " [ { \"protocol\": \"A2C_BSGameLogin\", \"fields\": { \"msg\": \"0\" } } ] ]");
            // The first C2A_Login gets only a push with a numeric protocol, which brings the
            // Reconnect? alert. The next C2A_Login gets the scenario's original replies.
            scenario["replies"]["C2A_Login"] = new JArray(JArray.Parse("[ { \"protocol\": -726916257 } ]"), scenario["replies"]["C2A_Login"]);
            // Start is tapped twice, once for each BSGameLogin reply, and the run uses the CH
            // region with a channel argument.
            string screen = JobRun.Run(scenario.ToString(), "wait 5\nshow\ntap m_BtnStart\nwait 0.5\nshow\ntap m_OK\ntap m_BtnStart\nwait 0.5\nshow\n" +
                "tap m_OK\nwait 0.5\nshow\n", "CH", "--channel", "BILIBILI");
            Assert.Contains("BG/m_LogoSprite  sprite=logo_ch", screen);
            Assert.Contains("<- C2A_BSGameLogin {\"game_id\":0,\"merchant_id\":0,\"version\":\"1\"", screen);
            Assert.Contains("AlertWnd/m_Text  \"Login account failed code: 7\"", screen);
            Assert.Contains("<- C2A_Login {\"uVersion\":1029", screen);
            Assert.Contains("AlertWnd/m_Text  \"Reconnect?\"", screen);
            Assert.Contains("MainScreen/m_PlayerName  \"Ayla\"", screen);
        }

        [Fact]
        public void TheFirstStartDownloadsThePreloadPackAndTheNextFindsItCached()
        {
            // A fresh directory per run under the temp path means the first start never finds a
            // pack cached by another test.
            string data = Path.Combine(Path.GetTempPath(), "jobtest-data-" + Guid.NewGuid().ToString("N"));
            string first = JobRun.Run(JobRun.Login(), "wait 0.5\nshow\nwait 3\nshow\n", "FY", "--data", data);
            string second = JobRun.Run(JobRun.Login(), "wait 0.5\nshow\nwait 3\nshow\n", "FY", "--data", data);
            // The directory is deleted before the asserts, so a failing check doesn't leave it
            // behind.
            Directory.Delete(data, true);
            Assert.Contains("Not download file = ResDATA/BGM/05_lvup_take01", first);
            Assert.Contains("PreLoadingWnd/m_Numlabel  \"Loading 1/1\"", first);
            Assert.Contains("TitleWnd/m_BtnStart", first);
            // The second run, given the same directory, neither reports the file nor shows the
            // loading count.
            Assert.DoesNotContain("ResDATA/BGM/05_lvup_take01", second);
            Assert.DoesNotContain("PreLoadingWnd/m_Numlabel", second);
            Assert.Contains("TitleWnd/m_BtnStart", second);
        }
    }
}
