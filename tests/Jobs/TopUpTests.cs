using Xunit;

namespace Tests
{
    // Top-up: the main screen's gem button → BuyPointWnd lists the gem packs of iab.xml; a pack asks the store,
    // which the billing stand-in never completes, so no C2M_InAppBilling is sent and no gems are added.
    // Then the events' VIP page (VIPChargeWnd): what is left to top up this month, this month's gifts of quests
    // 100021-100025; a gift not yet earned is refused, an earned one is claimed (C2M_FinishQuest).
    public class TopUpTests
    {
        const string Claim = "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": { \"cResult\": 0, \"aPointsData\": { \"nPoints\": 130, \"nFreePoints\": 30 }," +
            " \"UpdateQuestData\": [ { \"uQuestID\": 100021, \"cStep\": 2, \"lAccept\": 1 } ], \"pRewardString\": \"Gems 10\" } } ]";

        [Fact]
        public void ListsTheGemPacksAndAnUnpaidPurchaseAddsNothing()
        {
            // Quest 100021 is at step 1, so its gift can be claimed. Quest 100022 is at step 0, so
            // it is refused. The VIP points are 400.
            string scenario = TutorialDoneLogin.Scenario(Claim, "{ \"nCurrentVIPPoints\": 400 }", systemSwitch: 1L << 22 | 1L << 7).Replace("\"Party\"",
                "\"QuestDatas\": [ { \"uQuestID\": 100021, \"cStep\": 1, \"lAccept\": 1 }, { \"uQuestID\": 100022, \"cStep\": 0, \"lAccept\": 1 } ], \"Party\"");
            string screen = JobRun.Run(scenario, JobRun.ToMainScreen +
                "tap m_BuyPointBtn\nwait 0.5\ntap 4294967145\nshow\ntap m_OK\nwait 0.5\nshow\n" +
                "tap m_BackBtn\nwait 0.5\ntap m_BackBtn\nwait 0.5\ntap 06\nwait 0.5\ndrag m_DrawCardAllContents 240 0\nwait 0.5\ntap m_Items#2\nwait 0.5\nshow\ntap m_OK\ntap m_Items#1\nwait 0.5\n");
            string[] shows = screen.Split("screen at");
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294967265/m_LabelTitle  \"[00FF00]Gems:120\"", screen);
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294967145/m_LabelTradeComment  \"300 gems + 20 free\"", screen);
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294966805/m_LabelTradeNum  \"490\"", screen);
            Assert.Contains("AlertYesNo/m_Text  \"Buy this pack?\"", screen);
            Assert.DoesNotContain("C2M_InAppBilling", screen);
            // Ayla's 150 gems are unchanged after the unpaid purchase.
            Assert.Contains("MainScreen/m_Point  \"150\"", shows[2]);
            Assert.Contains("VIPChargeWnd/m_Money  \"Top up 600 more this month\"", shows[3]);
            Assert.Contains("VIPChargeWnd/m_Items/m_TakeLable  \"Gem Summon Ticket\"", shows[3]);
            // m_Items#2 is the gift not yet earned, and m_Items#1 is the earned one.
            Assert.Contains("AlertWnd/m_Text  \"Not yet.\"", shows[3]);
            // The claim is sent after the last show, so it sits in the log tail that shows[3]
            // holds.
            Assert.Contains("<- C2M_FinishQuest {\"uQuestIDs\":[100021]}", shows[3]);
        }
    }
}
