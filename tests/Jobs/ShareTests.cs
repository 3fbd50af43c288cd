using Xunit;

namespace Tests
{
    // Share (TW): a quest's reward raises the level to 15 → LvUpTip → its return button asks to share on
    // Facebook; accepting signs in to the Facebook stand-in, posts and sends C2M_FBShare as shared, and the server's
    // answer is shown; the invite page's share button does the same.
    public class ShareTests
    {
        /// <summary>
        /// C2M_FBShare answers in turn: the level-up share gets cResult 0 and the invite share gets
        /// cResult 3, which the page shows as "Sharing is not available.". The quest reward's
        /// nLevel 15 raises the level and opens LvUpTip.
        /// </summary>
        const string Replies =
            "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": { \"cResult\": 0, \"accResData\": { \"nLevel\": 15, \"lExp\": 21000, \"nMoney\": 52500, \"nLink\": 340 }," +
            " \"aPointsData\": { \"nPoints\": 120, \"nFreePoints\": 30 }, \"UpdateQuestData\": [ { \"uQuestID\": 1, \"cStep\": 2, \"lAccept\": 1 } ], \"pRewardString\": \"EXP 50\" } } ]," +
            "\"C2M_FBShare\": [ [ { \"protocol\": \"M2C_FBShare\", \"fields\": { \"cResult\": 0 } } ], [ { \"protocol\": \"M2C_FBShare\", \"fields\": { \"cResult\": 3 } } ] ]";

        [Fact]
        public void AcceptingToShareSendsFBShareAsShared()
        {
            // the invite page is there when the server switches it on (_16_INVITE_FRIEND)
            string scenario = TutorialDoneLogin.Scenario(Replies, systemSwitch: 1L << 16).Replace("\"Party\"", "\"QuestDatas\": [ { \"uQuestID\": 1, \"cStep\": 1, \"lAccept\": 1 } ], \"Party\"");
            string screen = JobRun.Run(scenario, "wait 1.5\n" + JobRun.ToMainScreen +
                "tap m_MainMenu\nwait 0.5\ntap 02\nwait 0.5\ntap MenuBtn01#2\nwait 0.5\ntap m_ClickQuestBtn\ntap m_GetRewardBtn\nwait 0.5\ntap m_OK\nwait 1\n" +
                "tap m_ReturnBtn\nshow\ntap m_OK\nwait 0.5\nshow\ntap m_OK\nkey Escape\nwait 0.5\nkey Escape\nwait 0.5\n" +
                "tap 06\nwait 1\ndrag m_DrawCardAllContents -240 0\nwait 0.5\ntap m_FBShareBtn\nwait 0.5\nshow\ntap m_OK\nwait 0.5\nshow\n", "TW");
            // shows[0] is the text before the first show, so shows[n] is the screen of the nth
            // show, followed by the log up to the next one.
            string[] shows = screen.Split("screen at");
            Assert.Contains("LvUpTip/m_NowLv  \"Lv.15\"", shows[1]);
            Assert.Contains("AlertYesNo/m_Text  \"Share your level up on Facebook?\"", shows[1]);
            // For the level-up share, lValue carries the new level, 15.
            Assert.Contains("<- C2M_FBShare {\"cShareType\":2,\"lValue\":15,\"cFBType\":1}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Shared on Facebook.\"", shows[2]);
            // Accepting closes LvUpTip before the result alert is shown.
            Assert.DoesNotContain("LvUpTip", shows[2]);
            Assert.Contains("AlertYesNo/m_Text  \"Share your invite code on Facebook?\"", shows[3]);
            // The invite share sends cShareType 1 with lValue 10001, the same number as the
            // account's lAccID in these scenarios.
            Assert.Contains("<- C2M_FBShare {\"cShareType\":1,\"lValue\":10001,\"cFBType\":1}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Sharing is not available.\"", shows[4]);
        }
    }
}
