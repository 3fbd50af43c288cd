using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Tutorial: the login scenario's lFlag 0 → NewHandWnd talks at the main screen (a tap on another button is
    // ignored), leads to the team, asks for a tap in its box, and at the end sets the party-edit flag (C2M_ModifyFlag);
    // the first map and battle play their own groups.
    public class TutorialTests
    {
        [Fact]
        public void TalksAsksForTheBoxAndSetsTheFlag()
        {
            // JobRun.Login() keeps lFlag 0, so the tutorial runs. The tap on m_BuyPointBtn must be
            // ignored, so BuyPointWnd never opens.
            string screen = JobRun.Run(JobRun.Login(), JobRun.ToMainScreen +
                "tap m_BuyPointBtn\nwait 1\nshow\ntap m_NextBtn\nwait 1\nshow\ntap m_ClickArea\nwait 1\nshow\ntap m_NextBtn\nwait 1\n");
            string[] shows = screen.Split("screen at");
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"Well done. Now build your team.\"", shows[1]);
            Assert.DoesNotContain("BuyPointWnd", screen);
            Assert.Contains("NewHandWnd/m_ClickBoxPlayer/m_Comment  \"Tap the first slot to choose a hero.\"", shows[2]);
            Assert.Contains("EditTeamWnd/m_LabelTeam  \"Team 1\"", shows[2]);
            Assert.Contains("EditTeamWnd/AlertHeroSelectWnd/HeroSelectWnd", shows[3]);
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"Good. Put your best heroes in the front line.\"", shows[3]);
            // The flag is added only at the end of the group, after the last m_NextBtn.
            Assert.Contains("<- C2M_ModifyFlag {\"add\":131072}", screen);
        }

        // The first map (flag 53 unset → group 4): click boxes lead to the Training Grounds, its first stage, a friend and the
        // battle (flags 45, 3), where a picture, a battle-only step and a talk play; after the battle (flag 4) group 5 talks.
        [Fact]
        public void LeadsTheFirstMapIntoTheFirstBattle()
        {
            JObject scenario = JObject.Parse(TutorialDoneLogin.With("stage.json"));
            // Every flag is set except 3, 4, 45 and 53. Those four make the first map, the battle
            // and the after-battle talk play their groups.
            scenario["replies"]["C2M_MapLogin"][0]["fields"]["SelfData"]["lFlag"] = ~(1L << 3 | 1L << 4 | 1L << 45 | 1L << 53);
            // The same stage in both replies, so the battle that is created and the one that is
            // verified are the first stage.
            scenario["replies"]["C2M_CreateBattle"][0]["fields"]["uMapID"] = 100101;
            scenario["replies"]["C2M_VerifyBattle"][0]["fields"]["uMapID"] = 100101;
            string screen = JobRun.Run(scenario.ToString(), JobRun.ToMainScreen + "tap m_MainMenu#2\nwait 2\ntap m_MapTypeBtn\nwait 2\nshow\n" +
                "tap m_ClickArea\nwait 2\ntap m_ClickArea\nwait 2\ntap m_ClickArea\nwait 1\ntap m_ClickArea\nwait 3\nshow\n" +
                // the battle-only step hands on after one frame (OnlyForBattle waits only in its own groups): frame by frame
                "wait 0.8\n" + string.Concat(Enumerable.Repeat("wait 0.0333\nshow\n", 21)) + "wait 1.5\nshow\n" +
                "tap m_NextBtn\ntap m_StartBtn\nwait 25\ntap BattleReportWnd\nwait 3\nshow\n");
            string[] shows = screen.Split("screen at");
            Assert.Contains("MapWnd/m_MapAreaGrid/98999/m_Text  \"Training Grounds\"", shows[1]);
            Assert.Contains("NewHandWnd/m_ClickBoxPlayer/m_Comment  \"Tap the Training Grounds.\"", shows[1]);
            Assert.Contains("<- C2M_CreateBattle {\"uMapID\":100101,", screen);
            Assert.Contains("NewHandWnd/m_PicPlayer/m_Pic  sprite=newhand_battle_start", shows[2]);
            Assert.Contains("NewHandWnd/m_OnlyForBattle/m_Comment  \"Your heroes fight on their own.\"", screen);
            // The second-to-last show is the one after the wait of 1.5 that follows the frames.
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"Tap Start to begin the battle.\"", shows[shows.Length - 2]);
            Assert.Contains("<- C2M_VerifyBattle {\"bWin\":true,", screen);
            // The last show comes after the battle report, once flag 4 has been reached.
            Assert.Contains("NewHandWnd/m_TalkPlayer/m_Comment  \"You won your first battle!\"", shows[shows.Length - 1]);
        }
    }
}
