using Xunit;

namespace Tests
{
    // J22 top-up: the main screen's gem button → BuyPointWnd lists the gem packs of iab.xml; a pack asks the store,
    // which the billing stand-in never completes, so no C2M_InAppBilling is sent and no gems are added.
    public class TopUpTests
    {
        [Fact]
        public void ListsTheGemPacksAndAnUnpaidPurchaseAddsNothing()
        {
            string screen = JobRun.Run(TutorialDoneLogin.Scenario("", systemSwitch: 1L << 22), JobRun.ToMainScreen +
                "tap m_BuyPointBtn\nwait 1\ntap 4294967145\nshow\ntap m_OK\nwait 2\nshow\n");
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294967265/m_LabelTitle  \"[00FF00]Gems:120\"", screen);
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294967145/m_LabelTradeComment  \"300 gems + 20 free\"", screen);
            Assert.Contains("BuyPointWnd/m_DragPanelGrid/4294966805/m_LabelTradeNum  \"490\"", screen);
            Assert.Contains("AlertYesNo/m_Text  \"Buy this pack?\"", screen);
            Assert.DoesNotContain("C2M_InAppBilling", screen);
            Assert.Contains("MainScreen/m_Point  \"150\"", screen.Substring(screen.LastIndexOf("screen at")));
        }
    }
}
