using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Announcements, help and info (JP, where the settings list offers the game info): the announcements that
    // open at login (an empty list), then from the settings list, the help entries and the various info.
    public class AnnounceHelpInfoTests
    {
        [Fact]
        public void ShowsAnnouncementsHelpAndVariousInfo()
        {
            // Two lists for C2M_LoadAnnounces: the empty one answers the request at login, the
            // filled one the request from the settings list.
            string replies =
                "\"C2M_LoadAnnounces\": [ [ { \"protocol\": \"M2C_LoadAnnounces\" } ], [ { \"protocol\": \"M2C_LoadAnnounces\", \"fields\": { \"aAnnounces\": [" +
                "  { \"uID\": 1, \"uFlag\": 127, \"wPicture\": -1, \"pTitle\": \"Spring festival\", \"pContent\": \"Double drops all week.\" }," +
                "  { \"uID\": 2, \"uFlag\": 127, \"wPicture\": -1, \"pTitle\": \"Sound settings\", \"pContent\": \"Music can now be turned off.\", \"pUrl\": \"SETTING\" } ] } } ] ]," +
                "\"C2M_GetVariousInfo\": [ { \"protocol\": \"M2C_GetVariousInfo\", \"fields\": { \"variousInfos\": [" +
                "  { \"nOrder\": 2, \"pUrl\": \"http://127.0.0.1/info/2\", \"nPicID\": 12 }, { \"nOrder\": 1, \"pUrl\": \"http://127.0.0.1/info/1\", \"nPicID\": 11 } ] } } ]";
            // 32: CUSTOM_SMILETIPS, the switch that adds the game info to the settings list
            string scenario = TutorialDoneLogin.Scenario(replies, systemSwitch: 32);
            // JP gets its own start with wait 5, since its title can take up to 4.5 s, past
            // ToMainScreen's wait 3.
            string screen = JobRun.Run(scenario, "wait 5\ntap m_BtnStart\ntap m_OKCollider\ntap m_OK\nwait 1\nshow\n" +
                "key Escape\nwait 1\ntap 05\nwait 1\nshow\ntap MenuBtn01#1\nwait 1\nshow\n" +
                "key Escape\nwait 1\ntap MenuBtn01#3\nwait 1\nshow\nkey Escape\nwait 1\ntap MenuBtn01#4\nwait 1\nshow\n", "JP");

            // the list at login is empty: the window opens with no announcement in it
            string atLogin = screen.Substring(0, screen.IndexOf("[host] > key Escape"));
            Assert.Contains("MainScreen/m_WndTitle  \"Announcements\"", atLogin);
            Assert.DoesNotContain("m_LabelTitle", atLogin);
            // Exactly two requests, one at login and one from the settings list; a third would
            // also consume no reply.
            Assert.Equal(2, Regex.Matches(screen, "<- C2M_LoadAnnounces").Count);
            Assert.Contains("MenuBtn01/m_Text  \"Help\"", screen);
            // Rows are named from uID: 1 gives 000000100, 2 gives 000000200.
            Assert.Contains("AnnounceWnd/m_DragPanelGrid/000000100/m_LabelTitle  \"Spring festival\"", screen);
            Assert.Contains("AnnounceWnd/m_DragPanelGrid/000000200/m_LabelContent  \"Music can now be turned off.\"", screen);
            Assert.Contains("000000200/m_LinkBtn  (tap)", screen);
            // pUrl "SETTING" is what turns the link into a "Settings" button.
            Assert.Contains("000000200/m_LabelLinkName  \"Settings\"", screen);
            Assert.Contains("HelpWnd/m_Table/003/m_Title  \"AP\"", screen);
            Assert.Contains("HelpWnd/m_Table/004/m_Content  \"Join a guild to use the money tree and guild techs.\"", screen);
            Assert.Contains("<- C2M_GetVariousInfo", screen);
            Assert.Contains("MainScreen/m_WndTitle  \"Game info\"", screen);
            // The reply lists nOrder 2 before nOrder 1; both rows must appear, named by nOrder.
            Assert.Contains("VariousInfoWnd/m_DragPanelGrid/000000001  (tap)", screen);
            Assert.Contains("VariousInfoWnd/m_DragPanelGrid/000000002  (tap)", screen);
        }
    }
}
