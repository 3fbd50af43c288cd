using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Main screen: marquee, the back key, the rename button, MainWnd's counters (C2M_GetCountByBtnMenuWnd), buying AP in RecoverApWnd,
    // the quest list's MenuBtn01 counters and the level-up tip after a quest.
    public class MainScreenTests
    {
        const long Accept = 635556600000000000L;

        static string Quest(int id, int step)
        {
            return "{ \"uQuestID\": " + id + ", \"cStep\": " + step + ", \"lAccept\": " + Accept + " }";
        }

        [Fact]
        public void ShowsCountersBuysApAndTipsALevelUp()
        {
            // lFlag: the tutorial done and bit 61, a name to change (the main screen's rename button);
            // 5 AP at login (15 min since the last point); buying the 10 AP drink sets it 30 min further back: 15 AP
            string replies =
                "\"C2M_Rename\": [ { \"protocol\": \"M2C_Rename\", \"fields\": { \"result\": 0, \"new_name\": \"Aylin\" } } ]," +
                "\"C2M_GetCountByBtnMenuWnd\": [ { \"protocol\": \"M2C_GetCountByBtnMenuWnd\", \"fields\": { \"nNewMailCount\": 3 } } ]," +
                "\"C2M_BuyShopItem\": [ { \"protocol\": \"M2C_ReloadItemData\", \"fields\": { \"ItemData\": [ { \"lUniqID\": 501, \"uNum\": 1, \"uXID\": 101 } ] } }," +
                "  { \"protocol\": \"M2C_AccResData\", \"fields\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52000, \"nLink\": 340, \"lLastAPTime\": 635556645000000000 } }," +
                "  { \"protocol\": \"M2C_BuyShopItem\" } ]," +
                "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": { \"accResData\": { \"nLevel\": 13, \"lExp\": 15650, \"nMoney\": 52500, \"nLink\": 340, \"lLastAPTime\": 635556645000000000 }," +
                "  \"aPointsData\": { \"nPoints\": 120, \"nFreePoints\": 30 }, \"UpdateQuestData\": [ " + Quest(1, 2) + ", " + Quest(2, 0) + ", " + Quest(3, 0) + ", " + Quest(5, 0) + ", " + Quest(6, 0) + " ]," +
                "  \"pRewardString\": \" 50 EXP, 500 gold\" } } ]";
            JObject scenario = JObject.Parse(TutorialDoneLogin.Scenario(replies, "{ \"lLastAPTime\": 635556663000000000, \"lFlag\": 2377900603251621887 }",
                "{ \"uShopProductID\": 101, \"pShopProductName\": \"AP Drink\", \"uShopProductPrice\": 5 }, { \"uShopProductID\": 102, \"pShopProductName\": \"AP Tonic\", \"uShopProductPrice\": 20 }, { \"uShopProductID\": 103, \"pShopProductName\": \"AP Elixir\", \"uShopProductPrice\": 50 }"));
            JArray main = (JArray)scenario["replies"]["C2M_LoadMainWndData"];
            main[0]["fields"]["ItemDatas"] = JArray.Parse("[ { \"lUniqID\": 501, \"uNum\": 2, \"uXID\": 101 } ]");
            main[0]["fields"]["QuestDatas"] = JArray.Parse("[ " + Quest(1, 1) + ", " + Quest(2, 0) + ", " + Quest(3, 0) + ", " + Quest(5, 0) + ", " + Quest(6, 0) + " ]");
            main.Add(JObject.Parse("{ \"protocol\": \"M2C_MARQUEE_DATA\", \"fields\": { \"marquee\": [ { \"cType\": 1, \"pContent\": \"Server maintenance at 3:00\" } ] } }"));
            scenario["replies"]["C2M_LoadAnnounces"] = JArray.Parse("[ { \"protocol\": \"M2C_LoadAnnounces\" } ]");

            string screen = JobRun.Run(scenario.ToString(), JobRun.ToMainScreen +
                "key Escape\nwait 0.5\nshow\n" +
                "tap m_BuyAPBtn\nwait 0.5\ntap m_BuyBtns\nwait 0.5\nshow\ntap m_OK\nwait 0.5\nshow\n" +
                "key Escape\nwait 0.5\ntap 02\nwait 0.5\nshow\n" +
                "tap MenuBtn01#2\nwait 0.5\ntap m_ClickQuestBtn\nwait 0.5\ntap m_GetRewardBtn\nwait 0.5\ntap m_OK\nwait 0.5\nshow\n" +
                "tap m_ReturnBtn\nwait 0.5\ntap m_Rename\nwait 0.5\ntype m_Input Aylin\ntap m_OK\nwait 0.5\nshow\n");

            Assert.Contains("MainScreen/m_MarqueeWnd/m_LabelMarquee  \"Server maintenance at 3:00\"", screen);
            // after the last marquee the bar fades out and closes
            Assert.DoesNotContain("m_MarqueeWnd", screen.Substring(screen.LastIndexOf("---- screen at")));
            // the back key closes the announcements that open at login: MainWnd asks for its counters
            Assert.Contains("<- C2M_GetCountByBtnMenuWnd", screen);
            Assert.Contains("MainWnd/m_MailCounterLabel  \"3\"", screen);
            Assert.Contains("MainScreen/m_AP  \"5[-]/20\"", screen);
            Assert.Contains("RecoverApWnd/m_Ap10Num  \"X2\"", screen);
            Assert.Contains("AlertYesNo/m_Text  \"Use AP Drink?\"", screen);
            Assert.Contains("<- C2M_BuyShopItem {\"cCurrency\":7,\"uCount\":1,\"uShopID\":101", screen);
            Assert.Contains("RecoverApWnd/m_Ap10Num  \"X1\"", screen);
            Assert.Contains("MainScreen/m_AP  \"15[-]/20\"", screen);
            // daily 5 and 6 are under way (main 2 and side 3 one each)
            Assert.Contains("QuestWndList/m_DragPanelGrid/MenuBtn01/m_CounterLabel  \"2\"", screen);
            Assert.Contains("<- C2M_FinishQuest {\"uQuestIDs\":[1]}", screen);
            Assert.Contains("LvUpTip/m_OldLv  \"Lv.12\"", screen);
            Assert.Contains("LvUpTip/m_NowLv  \"Lv.13\"", screen);
            Assert.Contains("MainScreen/m_EXP  \"50/2600\"", screen);
            Assert.Contains("<- C2M_Rename {\"new_name\":\"Aylin\"}", screen);
            Assert.Contains("MainScreen/m_PlayerName  \"Aylin\"", screen);
        }
    }
}
