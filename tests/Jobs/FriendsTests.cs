/*
 * Walks the friends screens against the scenario in `friends.json`, checking each request sent and
 * what the screen shows. It pushes a friend from their card, agrees to a request, and adds a
 * random player. Finally it searches with a non-numeric ID, which must be refused with an alert.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Friends: the social button → friends (a friend's card: push) → requests (agree) → random players (add) →
    // finding a player by an ID that is no number.
    public class FriendsTests
    {
        [Fact]
        public void ListsPushesAgreesAndAddsFriends()
        {
            // `MenuBtn01#1`, `#3` and `#2` open the friend list, the requests and the random
            // players, in that order. The final `abc` search comes last, so any request it sent
            // would show up after the add.
            string screen = JobRun.Run(TutorialDoneLogin.With("friends.json"), JobRun.ToMainScreen +
                "tap m_MainMenu#5\nwait 0.5\ntap MenuBtn01#1\nwait 0.5\nshow\ntap m_ShowTipBtn#1\nwait 0.5\ntap m_PushButton\nwait 0.5\nshow\ntap m_OK\n" +
                "tap MenuBtn01#3\nwait 0.5\nshow\ntap m_RightBtn#1\nwait 0.5\nshow\ntap m_OK\n" +
                "tap MenuBtn01#2\nwait 0.5\nshow\ntap m_RightBtn#1\nwait 0.5\ntap m_OK\n" +
                "tap m_OpenInputWndBtn\ntype m_Input abc\ntap m_FindFriendBtn\nwait 0.5\nshow\n");
            Assert.Contains("m_FriendName  \"Bren\"", screen);
            Assert.Contains("m_LastLoginTime  \"2 hours ago\"", screen);
            Assert.Contains("m_FriendName  \"Cora\"", screen);
            // The count starts at 2 friends and reaches 3 after the agree further down.
            Assert.Contains("FriendWnd/m_FriendNum  \"2 / 20\"", screen);
            Assert.Contains("FriendDataTip/m_HeroName  \"Bren\"", screen);
            Assert.Contains("<- C2M_PushFriend {\"lInviteID\":20002}", screen);
            Assert.Contains("AlertWnd/m_Text  \"AP +5\"", screen);
            Assert.Contains("m_FriendName  \"Dax\"", screen);
            Assert.Contains("m_LeftBtnName  \"Cancel\"", screen);
            Assert.Contains("<- C2M_AgreeFriend {\"lInviteID\":20004}", screen);
            Assert.Contains("AlertWnd/m_Text  \"You are now friends.\"", screen);
            Assert.Contains("FriendWnd/m_FriendNum  \"3 / 20\"", screen);
            Assert.Contains("<- C2M_GetRandomFriend {\"cOpenWhat\":1}", screen);
            Assert.Contains("m_FriendName  \"Gwen\"", screen);
            Assert.Contains("<- C2M_AddNewFriend {\"lInviteID\":20011}", screen);
            // Exactly one add request: the `abc` search must be stopped on the client, with the
            // alert below and no request sent.
            Assert.Single(Regex.Matches(screen, "<- C2M_AddNewFriend"));
            Assert.Contains("AlertWnd/m_Text  \"Enter a player ID.\"", screen);
        }
    }
}
