using Xunit;

namespace Tests
{
    // Events: MainWnd's gift button → EventWnd on its activity page → swipe to the invite page → a wrong invite code
    // is refused, a right one (C2M_EnterInviteRewardCode) makes the invite quest ready to claim.
    public class EventTests
    {
        /// <summary>
        /// Accepted closes a quest object, so the quest strings stay open until it is appended.
        /// </summary>
        const string Accepted = ", \"lAccept\": 635556000000000000 }";

        [Fact]
        public void ShowsActivityAndTakesAnInviteCodeAfterAWrongOne()
        {
            // quests ends on quest 8's cStep, so each use appends the step: 0 before the code, 1
            // with uFinCnt1 1 after it.
            string quests = "{ \"uQuestID\": 80001, \"cStep\": 1, \"uFinCnt1\": 1" + Accepted + ", { \"uQuestID\": 8, \"cStep\": ";
            // C2M_EnterInviteRewardCode answers first with cResult 1 (refused), then with cResult
            // 0 and quest 8 finished.
            string replies =
                "\"C2M_UpdateQuest\": [ { \"protocol\": \"M2C_UpdateQuest\", \"fields\": { \"UpdateQuestData\": [" + quests + "0" + Accepted + " ] } } ]," +
                "\"C2M_EnterInviteRewardCode\": [ [ { \"protocol\": \"M2C_EnterInviteRewardCode\", \"fields\": { \"cResult\": 1 } } ]," +
                " [ { \"protocol\": \"M2C_EnterInviteRewardCode\", \"fields\": { \"cResult\": 0, \"QuestData\": [" +
                quests + "1, \"uFinCnt1\": 1" + Accepted + " ] } } ] ]";
            // the invite page is there when the server switches it on (_16_INVITE_FRIEND)
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies, systemSwitch: 1L << 16), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 0.5\ntap 06\nwait 0.5\nshow\ndrag m_DrawCardAllContents -240 0\nwait 0.5\n" +
                "tap m_PutInviteCodeBtn\nwait 0.5\ntype m_Input 99999\ntap m_OK\nwait 0.5\nshow\ntap m_OK\n" +
                "tap m_PutInviteCodeBtn\nwait 0.5\ntype m_Input 12345\ntap m_OK\nwait 0.5\nshow\n");
            Assert.Contains("ActivityWnd/m_MissonText  \"Clear a stage\"", screen);
            Assert.Contains("ActivityWnd/m_MissonCount  \"Done\"", screen);
            Assert.Contains("EventWnd/m_EventTitles  \"Invite code\"", screen);
            Assert.Contains("<- C2M_EnterInviteRewardCode {\"lCode\":99999}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Invalid code.\"", screen);
            // Only the last screen, so "Code accepted." and the 1/1 counter are checked after the
            // second code, not the first.
            string after = screen.Substring(screen.LastIndexOf("---- screen at"));
            Assert.Contains("<- C2M_EnterInviteRewardCode {\"lCode\":12345}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Code accepted.\"", after);
            Assert.Contains("InviteRewardWnd/m_GridParent/m_Grid/00-CanComplete8/m_Counter  \"1/1\"", after);
        }

        // The story book (MainWnd's atlas button): a chapter not yet reached lists its quests; the side stories open
        // from the hero stories' tab with the book kept open.
        [Fact]
        public void ListsTheStoryBook()
        {
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(""), JobRun.ToMainScreen +
                "tap m_MainMenu\nwait 0.5\ntap m_AtlasBtn\nwait 0.5\ntap m_SelectBtn\nwait 0.5\nshow\ntap m_HeroStoryBtn\nwait 0.5\ntap m_SubStoryBtn\nwait 0.5\nshow\n");
            Assert.DoesNotContain("Exception", screen);
            Assert.Contains("VientianeBookWnd/m_LittleTitleGrid/4/m_Title  \"First Steps\"", screen);
            Assert.Contains("VientianeBookWnd/m_SubStoryBg  sprite=StoryBtnLight", screen.Substring(screen.LastIndexOf("---- screen at")));
        }
    }
}
