using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Map and stages: the map button → main quest → an area → its stages → the friends to invite (Return goes back
    // to the stages) → the team → going to battle (C2M_CreateBattle opens the battle window with the server's teams).
    public class MapTests
    {
        // Ayla past the tutorial, with the first stages cleared (Green Forest opens after 100102) and tests/Jobs/scenarios/stage.json.
        internal static string Stages()
        {
            JObject scenario = JObject.Parse(TutorialDoneLogin.With("stage.json"));
            scenario["replies"]["C2M_LoadMainWndData"][0]["fields"]["MapDatas"] = JArray.Parse(
                "[ { \"uMapID\": 100101, \"cRate\": 3 }, { \"uMapID\": 100102, \"cRate\": 3 }, { \"uMapID\": 100201, \"cRate\": 3 }, { \"uMapID\": 100202, \"cRate\": 2 } ]");
            return scenario.ToString();
        }

        internal const string ToStage = JobRun.ToMainScreen + "tap m_MainMenu#2\nwait 1\ntap m_MapTypeBtn\nwait 1\nshow\ntap 98998\nwait 1\nshow\ntap 104\nwait 1\n";

        [Fact]
        public void ListsAreasAndStagesInvitesAFriendAndGoesToBattle()
        {
            string screen = JobRun.Run(Stages(), ToStage + "show\ntap m_ReturnBtn\nwait 1\nshow\ntap 104\nwait 1\n" +
                "tap m_InviteBtn\nwait 1\nshow\ntap m_GoBattleBtn\nwait 5\nshow\n");
            Assert.Contains("MapWnd/m_MapAreaGrid/98998/m_Text  \"Green Forest\"", screen);
            Assert.Contains("MapWnd/m_AreaNameParent/m_AreaName  \"Green Forest\"", screen);
            Assert.Contains("MapWnd/m_MapGrid/104/m_MapName  \"Forest Path\"", screen);
            Assert.Contains("MapWnd/m_MapGrid/104/m_MapStatus  sprite=MapClear", screen);
            Assert.Contains("MapWnd/m_MapGrid/102/m_MapStatus  sprite=MapNew", screen);
            Assert.Contains("<- C2M_GetInviteBattleFriend", screen);
            Assert.Contains("InviteFriendBattleWnd/m_Grid/4294967285/m_FriendName  \"Bram\"", screen);
            Assert.Contains("InviteFriendBattleWnd/m_AreaName  \"Forest Path\"", screen);
            // Return leaves the friends for the stage list
            string back = screen.Substring(screen.IndexOf("> tap m_ReturnBtn"));
            back = back.Substring(0, back.IndexOf("> tap 104"));
            Assert.Contains("MapWnd/m_MapGrid/104/m_MapName  \"Forest Path\"", back);
            Assert.DoesNotContain("MainScreen/InviteFriendBattleWnd/", back);
            Assert.Contains("PartyObj/m_Grid/1/m_HeroLv  \"Lv.10\"", screen);
            Assert.Contains("<- C2M_CreateBattle {\"uMapID\":100201,\"FriendInviteID\":20001,\"cPartyNum\":0,\"stamp\":77}", screen);
            Assert.Contains("BattleWnd/m_BattleUnitUIObj/BattleUnitUI/m_NameText  \"Elsa\"", screen);
            Assert.Contains("BattleWnd/m_TopInfoWave  \"Wave 1/2\"", screen);
        }

        // Raids with three sweep tickets: the many-raids button offers three, and asks for three.
        [Fact]
        public void RaidsAStageAsManyTimesAsTheButtonSays()
        {
            JObject scenario = JObject.Parse(Stages());
            scenario["replies"]["C2M_LoadMainWndData"][0]["fields"]["ItemDatas"] = JArray.Parse("[ { \"lUniqID\": 1, \"lAccID\": 10001, \"uXID\": 252, \"uNum\": 3 } ]");
            string screen = JobRun.Run(scenario.ToString(), JobRun.ToMainScreen + "tap m_MainMenu#2\nwait 1\ntap m_MapTypeBtn\nwait 1\ntap 98998\nwait 1\n" +
                "tap m_RaidsButton\nwait 1\ntap 101\nwait 1\nshow\ntap m_Cancel\nwait 1\n");
            Assert.Contains("AlertYesNo/m_CancelTitle  \"x3\"", screen);
            Assert.Contains("<- C2M_Raids {\"mapID\":100201,\"count\":3}", screen);
        }
    }
}
