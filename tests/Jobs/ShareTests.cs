using Xunit;

namespace Tests
{
    // J26 share (TW): a quest's reward raises the level to 15 → LvUpTip → its return button asks to share on
    // Facebook; declining sends C2M_FBShare and shows the server's answer.
    public class ShareTests
    {
        const string Replies =
            "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": { \"cResult\": 0, \"accResData\": { \"nLevel\": 15, \"lExp\": 21000, \"nMoney\": 52500, \"nLink\": 340 }," +
            " \"aPointsData\": { \"nPoints\": 120, \"nFreePoints\": 30 }, \"UpdateQuestData\": [ { \"uQuestID\": 1, \"cStep\": 2, \"lAccept\": 1 } ], \"pRewardString\": \"EXP 50\" } } ]," +
            "\"C2M_FBShare\": [ { \"protocol\": \"M2C_FBShare\", \"fields\": { \"cResult\": 1 } } ]";

        [Fact]
        public void LevelUpAsksToShareAndDecliningSendsFBShare()
        {
            string scenario = TutorialDoneLogin.Scenario(Replies).Replace("\"Party\"", "\"QuestDatas\": [ { \"uQuestID\": 1, \"cStep\": 1, \"lAccept\": 1 } ], \"Party\"");
            string screen = JobRun.Run(scenario, "wait 1.5\n" + JobRun.ToMainScreen +
                "tap m_MainMenu\nwait 0.5\ntap 02\nwait 0.5\ntap MenuBtn01#2\nwait 0.5\ntap m_ClickQuestBtn\ntap m_GetRewardBtn\nwait 0.5\ntap m_OK\nwait 0.5\n" +
                "tap m_ReturnBtn\nshow\ntap m_Cancel\nwait 0.5\nshow\n", "TW");
            string[] shows = screen.Split("screen at");
            Assert.Contains("LvUpTip/m_NowLv  \"Lv.15\"", shows[1]);
            Assert.Contains("AlertYesNo/m_Text  \"Share your level up on Facebook?\"", shows[1]);
            Assert.Contains("<- C2M_FBShare {\"cShareType\":2,\"lValue\":15,\"cFBType\":2}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Sharing failed.\"", shows[2]);
            Assert.DoesNotContain("LvUpTip", shows[2]);
        }
    }
}
