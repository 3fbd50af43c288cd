/*
 * Walks a JP player through the profile window opened from the leader face: a new main hero, a new
 * message, two renames, then the continue code and the sound settings. It checks both the requests
 * sent and what the windows show. The message reply is built from the login's own player data, so
 * it answers with a whole SelfData.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Settings and profile (JP): the leader face opens ChangeMainHeroWnd: another main hero, a new message,
    // a rename (an empty name is refused before anything is sent); the settings list issues a continue code.
    public class SettingsProfileTests
    {
        [Fact]
        public void ChangesMainHeroMessageAndNameAndIssuesAContinueCode()
        {
            // Each request name maps to its reply. The main-hero reply returns both heroes with
            // uFlag 1 on hero 2, the one the test picks, and the rename reply echoes the accepted
            // name.
            string replies =
                "\"C2M_LoadAnnounces\": [ { \"protocol\": \"M2C_LoadAnnounces\" } ]," +
                "\"C2M_EnterGuild\": [ { \"protocol\": \"M2C_EnterGuild\", \"fields\": { \"aResult\": 1 } } ]," +
                "\"C2M_ChangeMainHero\": [ { \"protocol\": \"M2C_ChangeMainHero\", \"fields\": { \"HeroDatas\": [" +
                "  { \"lUniqID\": 1, \"lAccID\": 10001, \"uXID\": 1001, \"nLevel\": 12, \"lExp\": 6800, \"iPvE_HP\": -1 }," +
                "  { \"lUniqID\": 2, \"lAccID\": 10001, \"uXID\": 1002, \"nLevel\": 8, \"lExp\": 2900, \"uFlag\": 1, \"iPvE_HP\": -1 } ] } } ]," +
                "\"C2M_Rename\": [ { \"protocol\": \"M2C_Rename\", \"fields\": { \"result\": 0, \"new_name\": \"Aylin\" } } ]," +
                "\"C2M_ProduceContinueCode\": [ { \"protocol\": \"M2C_ProduceContinueCode\", \"fields\": { \"pPassword\": \"ABCD1234EFGH5678\", \"lDeadLine\": 635563584000000000 } } ]";
            JObject scenario = JObject.Parse(TutorialDoneLogin.Scenario(replies));
            // DeepClone keeps the edit below off the login's own SelfData. Editing it in place
            // would make the login already show the new message, and the "Hello!" check would
            // fail.
            JObject self = (JObject)scenario["replies"]["C2M_MapLogin"][0]["fields"]["SelfData"].DeepClone();
            self["pMessage"] = "Off to battle!";
            // C2M_ChangeMessage gets a single reply carrying the edited copy.
            scenario["replies"]["C2M_ChangeMessage"] = new JArray(new JObject { { "protocol", "M2C_ChangeMessage" }, { "fields", new JObject { { "SelfData", self } } } });

            // The first rename types nothing after m_Input#2, an empty name; the second types
            // Aylin. The run uses the JP region.
            string screen = JobRun.Run(scenario.ToString(), "wait 5\ntap m_BtnStart\ntap m_OKCollider\ntap m_OK\nwait 1\nkey Escape\nwait 0.5\n" +
                "tap m_LeaderFaceBtn\nwait 1\nshow\ntap m_OpenSelectHeroWndBtn\nwait 1\ntap m_HeroBallBtn\nwait 1\n" +
                "type m_Input Off to battle!\nwait 0.5\n" +
                "tap m_Rename\nwait 0.5\ntype m_Input#2 \ntap m_OK\nwait 0.5\nshow\ntap m_OK\n" +
                "tap m_Rename\nwait 0.5\ntype m_Input#2 Aylin\ntap m_OK\nwait 0.5\nshow\ntap m_OK\n" +
                "key Escape\nwait 0.5\ntap 05\nwait 1\ntap MenuBtn01#5\nwait 1\ntap m_OK\nwait 0.5\nshow\n" +
                // Sound: the sound effects off, closed (saved) and opened again
                "tap m_OK\nwait 0.5\ntap MenuBtn01#2\nwait 1\ntap m_OffArea#2\nkey Escape\nwait 1\ntap MenuBtn01#2\nwait 1\nshow\n", "JP");

            Assert.Contains("ChangeMainHeroWnd/m_PlayerName  \"Ayla\"", screen);
            // Before any edit, the window shows the message carried by the login data.
            Assert.Contains("ChangeMainHeroWnd/m_Input/label  \"Hello!\"", screen);
            Assert.Contains("<- C2M_ChangeMainHero {\"lUniqID\":2}", screen);
            // The leader face switches sprite once the main-hero reply arrives.
            Assert.Contains("MainScreen/m_LeaderFace  sprite=100002", screen);
            Assert.Contains("<- C2M_ChangeMessage {\"pMessage\":\"Off to battle!\"}", screen);
            Assert.Contains("ChangeMainHeroWnd/m_Input/label  \"Off to battle!\"", screen);
            // the empty name: refused by the window, only the second name reaches the server
            Assert.Contains("AlertWnd/m_Text  \"That text cannot be used.\"", screen);
            Assert.Single(Regex.Matches(screen, "<- C2M_Rename"));
            Assert.Contains("<- C2M_Rename {\"new_name\":\"Aylin\"}", screen);
            Assert.Contains("ChangeMainHeroWnd/m_PlayerName  \"Aylin\"", screen);
            Assert.Contains("MainScreen/m_PlayerName  \"Aylin\"", screen);
            Assert.Contains("<- C2M_ProduceContinueCode", screen);
            // The 16-character password is shown in groups of four joined by dashes.
            Assert.Contains("AlertYesNo/m_Text  \"Continue code: ABCD-1234-EFGH-5678", screen);
            // Only the last section is checked: the settings window opened again after closing.
            // Its values therefore come from what was saved rather than from the taps.
            string sound = screen.Substring(screen.LastIndexOf("---- screen at"));
            Assert.Contains("SystemSettingWnd/BGMValue/m_Btn  sprite=ON_JP", sound);
            Assert.Contains("SystemSettingWnd/SEValue/m_Btn  sprite=OFF_JP", sound);
        }
    }
}
