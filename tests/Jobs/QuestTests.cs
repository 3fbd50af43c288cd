using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Quests: MainWnd's quest button → the quest list (C2M_UpdateQuest) → main quests → a quest not done yet is
    // not handed in, a done one is (C2M_FinishQuest) and leaves the list.
    public class QuestTests
    {
        const string Accepted = ", \"lAccept\": 635556000000000000 }";

        // The quest list: quest done (done finCnt times) and quest open (not begun); handing in done gives exp, money and reward.
        static string Replies(int done, int finCnt, int open, long exp, int money, string reward)
        {
            return "\"C2M_UpdateQuest\": [ { \"protocol\": \"M2C_UpdateQuest\", \"fields\": { \"UpdateQuestData\": [" +
                "{ \"uQuestID\": " + done + ", \"cStep\": 1, \"uFinCnt1\": " + finCnt + Accepted + ", { \"uQuestID\": " + open + ", \"cStep\": 0" + Accepted + " ] } } ]," +
                "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": {" +
                " \"accResData\": { \"nLevel\": 12, \"lExp\": " + exp + ", \"nMoney\": " + money + ", \"nLink\": 340 }, \"UpdateQuestData\": [" +
                "{ \"uQuestID\": " + done + ", \"cStep\": 2" + Accepted + ", { \"uQuestID\": " + open + ", \"cStep\": 0" + Accepted + " ]," +
                " \"pRewardString\": \"" + reward + "\" } } ]";
        }

        [Fact]
        public void ListsMainQuestsAndHandsInOnlyADoneOne()
        {
            string replies = Replies(1, 1, 2, 14050, 52500, "50 EXP, 500 gold");
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 0.5\ntap 02\nwait 0.5\ntap MenuBtn01#2\nwait 0.5\nshow\n" +
                // the quest not done yet: its reward button takes no tap
                "tap m_ClickQuestBtn#2\nwait 0.5\ntap m_GetRewardBtn\ntap m_CloseQuestTipBtn\nwait 0.5\n" +
                "tap m_ClickQuestBtn#1\nwait 0.5\nshow\ntap m_GetRewardBtn\nwait 0.5\nshow\n");
            Assert.Contains("QuestWndList/m_DragPanelGrid/MenuBtn01/m_Text  \"Main quests\"", screen);
            Assert.Contains("m_Grid/00-CanComplete1/m_Title  \"First Steps\"", screen);
            Assert.Contains("m_Grid/01-ACCEPT2/m_Title  \"Into the Forest\"", screen);
            Assert.Contains("/m_QuestTipComment  \"Clear First Steps.\\nReward:\\n50EXP\\n500Gold\"", screen);
            Assert.Single(Regex.Matches(screen, "<- C2M_FinishQuest"));
            Assert.Contains("<- C2M_FinishQuest {\"uQuestIDs\":[1]}", screen);
            string after = screen.Substring(screen.LastIndexOf("---- screen at"));
            Assert.Contains("AlertWnd/m_Text  \"Reward received! 50 EXP, 500 gold\"", after);
            Assert.Contains("MainScreen/m_Money  \"52500\"", after);
            Assert.DoesNotContain("CanComplete1", after);
        }

        // The daily quests: a tip opened and closed hides again, so "Collect all" hands in the done ones (not the tip).
        [Fact]
        public void CollectsAllDoneDailyQuests()
        {
            string replies = Replies(5, 3, 6, 14000, 55000, "3000 gold");
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 1\ntap 02\nwait 2\ntap MenuBtn01#1\nwait 2\n" +
                "tap m_ClickQuestBtn#2\nwait 1\ntap m_CloseQuestTipBtn\nwait 1\ntap m_AllGetBtn\nwait 1\nshow\n");
            Assert.Contains("<- C2M_FinishQuest {\"uQuestIDs\":[5]}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Reward received! 3000 gold\"", screen);
            Assert.Contains("QuestWnd/m_AllGetBtnLabel  \"Collect all\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }

        // An event reward of an item and no hero: the note names the item with its own rank.
        [Fact]
        public void TakesAnEventRewardOfAnItem()
        {
            string bkEvent = "{ \"uID\": 3, \"pName\": \"Weekend gift\", \"cState\": 1, \"lExpiretime\": 635557000000000000, \"nMoney\": 100, \"uVitemID\": 252 }";
            string replies = "\"C2M_UpdateQuest\": [ { \"protocol\": \"M2C_UpdateQuest\", \"fields\": { \"BKEventData\": [ " + bkEvent + " ] } } ]," +
                "\"C2M_GetEventVitem\": [ { \"protocol\": \"M2C_GetEventVitem\", \"fields\": { \"accResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52100, \"nLink\": 340 }," +
                " \"bkEventData\": [ " + bkEvent + " ] } } ]";
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 0.5\ntap 02\nwait 0.5\ntap MenuBtn01#6\nwait 0.5\ntap m_ClickQuestBtn#1\nwait 0.5\ntap m_GetRewardBtn\nwait 0.5\nshow\n");
            Assert.Contains("<- C2M_GetEventVitem {\"uBKEventID\":[3]", screen);
            Assert.Contains("AlertWnd/m_Text  \"You got Raid Ticket(Rank 1).\\nGold +100\"", screen);
        }
    }
}
