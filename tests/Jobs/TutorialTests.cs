using Xunit;

namespace Tests
{
    // J25 tutorial: the login scenario's lFlag 0 → NewHandWnd talks at the main screen (a tap on another button is
    // ignored), leads to the team, asks for a tap in its box, and at the end sets the party-edit flag (C2M_ModifyFlag).
    public class TutorialTests
    {
        [Fact]
        public void TalksAsksForTheBoxAndSetsTheFlag()
        {
            string screen = JobRun.Run(JobRun.Login(), JobRun.ToMainScreen +
                "tap m_BuyPointBtn\nwait 1\nshow\ntap m_NextBtn\nwait 1\nshow\ntap m_ClickArea\nwait 1\nshow\ntap m_NextBtn\nwait 1\n");
            string[] shows = screen.Split("screen at");
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"Well done. Now build your team.\"", shows[1]);
            Assert.DoesNotContain("BuyPointWnd", screen);
            Assert.Contains("NewHandWnd/m_ClickBoxPlayer/m_Comment  \"Tap the first slot to choose a hero.\"", shows[2]);
            Assert.Contains("EditTeamWnd/m_LabelTeam  \"Team 1\"", shows[2]);
            Assert.Contains("EditTeamWnd/AlertHeroSelectWnd/HeroSelectWnd", shows[3]);
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"Good. Put your best heroes in the front line.\"", shows[3]);
            Assert.Contains("<- C2M_ModifyFlag {\"add\":131072}", screen);
        }
    }
}
