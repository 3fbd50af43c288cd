using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Mail: MainWnd's mail button → the list (pages, unread filter) → read a mail, take its gifts, delete it → write one.
    public class MailTests
    {
        [Fact]
        public void ListsReadsTakesGiftsDeletesAndWritesMail()
        {
            string screen = JobRun.Run(TutorialDoneLogin.With("mail.json"), JobRun.ToMainScreen +
                "tap m_MainMenu#1\nwait 0.5\ntap m_MailBtn\nwait 0.5\nshow\n" +
                "drag m_DragConent#1 -80 0\nwait 0.5\nshow\ntap m_UnReadBtn\nwait 0.5\nshow\n" +
                "tap MailObj#1\nwait 0.5\nshow\ntap m_Respond\nwait 0.5\nshow\ntap m_Delete\nwait 0.5\n" +
                // a mail without a title is not sent
                "tap m_WriteMailBtn\nwait 0.5\ntype m_Receiver Bren\ntype m_Content Thanks!\ntap m_Send\nwait 0.5\nshow\ntap m_OK\n" +
                "type m_Title Re: Hi there\ntap m_Send\ntap m_SendConfirm\nwait 0.5\nshow\n");
            Assert.Contains("MailObj/m_MailTitle  \"Welcome gift\"", screen);
            Assert.Contains("MailObj/m_SenderName  \"Bren\"", screen);
            Assert.Contains("MailWnd/m_MailPage  \"2/2\"", screen);
            Assert.Contains("<- C2M_LoadMailList {\"bUnReadOnly\":true,\"nPage\":1}", screen);
            Assert.Contains("MailWnd/m_MailCount  \"1 mails\"", screen);
            Assert.Contains("MailRead/m_Content  \"Thanks for playing!\"", screen);
            Assert.Contains("GiftObj/m_Num  \"x500\"", screen);
            Assert.Contains("<- C2M_GetMailGift {\"lID\":12}", screen);
            Assert.Contains("GiftObj/m_Pic  sprite=attaendancebook_stamp", screen);
            Assert.Contains("MainScreen/m_Money  \"52500\"", screen);
            Assert.Contains("<- C2M_DeleteMail {\"lMaiIDs\":[12]}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Enter a title.\"", screen);
            Assert.Single(Regex.Matches(screen, "<- C2M_SendMail"));
            Assert.Contains("<- C2M_SendMail {\"pRName\":\"Bren\",\"pTitle\":\"Re: Hi there\",\"pContent\":\"Thanks!\",\"lFAid\":0}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Mail sent.\"", screen);
        }

        // Reply to a friend's mail read after an unclaimed gift mail, send to a friend picked from the list, then write
        // to a receiver typed by hand: each mail goes to its own receiver.
        [Fact]
        public void RepliesAndWritesEachMailToItsOwnReceiver()
        {
            JObject replies = JObject.Parse(JobRun.Scenario("../../tests/Jobs/scenarios/mail.json"));
            replies["C2M_LoadMainWndData"] = JObject.Parse(JobRun.Scenario("../../tests/Jobs/scenarios/friends.json"))["C2M_LoadMainWndData"];
            replies["C2M_LoadMailData"] = JArray.Parse("[ [ { \"protocol\": \"M2C_LoadMailData\", \"fields\": { \"aMail\": { \"lID\": 12, \"cType\": 2, \"pTitle\": \"Welcome gift\", \"iMoney\": 500 } } } ]," +
                " [ { \"protocol\": \"M2C_LoadMailData\", \"fields\": { \"aMail\": { \"lID\": 11, \"cType\": 1, \"pSName\": \"Bren\", \"pTitle\": \"Hi there\" } } } ] ]");
            string json = replies.ToString();
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(json.Substring(1, json.Length - 2), "{ \"lFlag\": -1 }"), JobRun.ToMainScreen +
                "tap m_MainMenu#1\nwait 0.5\ntap m_MailBtn\nwait 0.5\ntap MailObj#1\nwait 0.5\ntap MailObj#2\nwait 0.5\ntap m_Respond\nwait 0.5\n" +
                "tap m_ChooseFriendBtn\nwait 0.5\ntap m_ShowTipBtn#2\nwait 0.5\ntype m_Title Hello\ntype m_Content Hi!\ntap m_Send\ntap m_SendConfirm\nwait 0.5\ntap m_OK\n" +
                "tap m_WriteMailBtn\nwait 0.5\ntype m_Receiver Dax\ntype m_Title Hello\ntype m_Content Hi!\ntap m_Send\ntap m_SendConfirm\nwait 0.5\n");
            Assert.DoesNotContain("<- C2M_GetMailGift", screen);
            Assert.Contains("<- C2M_SendMail {\"pRName\":\"Cora\",\"pTitle\":\"Hello\",\"pContent\":\"Hi!\",\"lFAid\":20003}", screen);
            Assert.Contains("<- C2M_SendMail {\"pRName\":\"Dax\",\"pTitle\":\"Hello\",\"pContent\":\"Hi!\",\"lFAid\":0}", screen);
        }
    }
}
