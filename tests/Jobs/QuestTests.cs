using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // J19 quests: MainWnd's quest button → the quest list (C2M_UpdateQuest) → main quests → a quest not done yet is
    // not handed in, a done one is (C2M_FinishQuest) and leaves the list.
    public class QuestTests
    {
        const string Accepted = ", \"lAccept\": 635556000000000000 }";

        [Fact]
        public void ListsMainQuestsAndHandsInOnlyADoneOne()
        {
            string replies =
                "\"C2M_UpdateQuest\": [ { \"protocol\": \"M2C_UpdateQuest\", \"fields\": { \"UpdateQuestData\": [" +
                "{ \"uQuestID\": 1, \"cStep\": 1, \"uFinCnt1\": 1" + Accepted + ", { \"uQuestID\": 2, \"cStep\": 0" + Accepted + " ] } } ]," +
                "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": {" +
                " \"accResData\": { \"nLevel\": 12, \"lExp\": 14050, \"nMoney\": 52500, \"nLink\": 340 }, \"UpdateQuestData\": [" +
                "{ \"uQuestID\": 1, \"cStep\": 2" + Accepted + ", { \"uQuestID\": 2, \"cStep\": 0" + Accepted + " ]," +
                " \"pRewardString\": \"50 EXP, 500 gold\" } } ]";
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
            string replies =
                "\"C2M_UpdateQuest\": [ { \"protocol\": \"M2C_UpdateQuest\", \"fields\": { \"UpdateQuestData\": [" +
                "{ \"uQuestID\": 5, \"cStep\": 1, \"uFinCnt1\": 3" + Accepted + ", { \"uQuestID\": 6, \"cStep\": 0" + Accepted + " ] } } ]," +
                "\"C2M_FinishQuest\": [ { \"protocol\": \"M2C_FinishQuest\", \"fields\": {" +
                " \"accResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 55000, \"nLink\": 340 }, \"UpdateQuestData\": [" +
                "{ \"uQuestID\": 5, \"cStep\": 2" + Accepted + ", { \"uQuestID\": 6, \"cStep\": 0" + Accepted + " ]," +
                " \"pRewardString\": \"3000 gold\" } } ]";
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 1\ntap 02\nwait 2\ntap MenuBtn01#1\nwait 2\n" +
                "tap m_ClickQuestBtn#2\nwait 1\ntap m_CloseQuestTipBtn\nwait 1\ntap m_AllGetBtn\nwait 1\nshow\n");
            Assert.Contains("<- C2M_FinishQuest {\"uQuestIDs\":[5]}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Reward received! 3000 gold\"", screen);
            Assert.Contains("QuestWnd/m_AllGetBtnLabel  \"Collect all\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
