/*
 * Opens team 1 in EditTeamWnd with three heroes placed and tries a hero that would pass the cost
 * limit. It then places one that fits and saves, checking the totals and the party sent.
 */
using Xunit;

namespace Tests
{
    // Team: hero tab → EditTeamWnd: fill a slot within the team's cost limit (a hero over it cannot be picked), save.
    public class TeamTests
    {
        [Fact]
        public void EditsTheTeamWithinItsCostLimitAndSavesIt()
        {
            // level 1: cost limit 21; Aren 0 + Orc Chief 8 + Fenn 6 in the team; Dain 3 fits, a second Orc Chief does not
            string heroes = HeroTests.Hero(1, 1001, 12, 6800, ", \"uFlag\": 1") + ", " + HeroTests.Hero(2, 1002, 8, 2900) + ", " +
                HeroTests.Hero(3, 2001, 1, 0) + ", " + HeroTests.Hero(4, 2003, 3, 300) + ", " + HeroTests.Hero(5, 3002, 5, 1000) + ", " + HeroTests.Hero(6, 3002, 2, 100);
            // Team 0 starts with heroes 1, 5 and 4 in its main slots.
            string party = ", \"Party\": [ { \"lAID\": 10001, \"cNum\": 0, \"lMain1\": 1, \"lMain2\": 5, \"lMain3\": 4 } ]";
            // The save reply returns parties cNum 1 and 2 empty, which is why the window reads
            // 0/21 once it shows Team 2.
            string replies = "\"C2M_SaveParty\": [ { \"protocol\": \"M2C_SaveParty\", \"fields\": { \"cType\": 0, \"LogParty\": [ " +
                "{ \"lAID\": 10001, \"cNum\": 0, \"lMain1\": 1, \"lMain2\": 5, \"lMain3\": 4, \"lSub1\": 3 }, { \"lAID\": 10001, \"cNum\": 1 }, { \"lAID\": 10001, \"cNum\": 2 } ] } } ]";
            string screen = JobRun.Run(HeroTests.Player(1, heroes, party, replies), JobRun.ToMainScreen +
                "tap m_MainMenu#3\nwait 0.5\ntap m_EditTeamBtn\nwait 0.5\nshow\ntap m_EditTemObjs#5\nwait 0.5\ntap m_HeroBallBtn#6\nwait 0.5\nshow\n" +
                "tap m_HeroBallBtn#3\nwait 0.5\nshow\ntap m_TitleRightBtn\nwait 0.5\nshow\n");
            Assert.Contains("EditTeamWnd/m_EditTemObjs/m_HeroName  \"Orc Chief\"", screen);
            Assert.Contains("EditTeamWnd/m_TotalCost  \"14/21\"", screen);
            // A second Orc Chief would bring the total to 14 + 8 = 22, over the limit of 21.
            Assert.Contains("m_DragPanelGrid/4294967293/m_StateLabel  \"Cost over\"", screen);
            Assert.Contains("EditTeamWnd/m_EditTemObjs/m_HeroName  \"Dain\"", screen);
            // The total of 14 plus Dain's 3 gives 17.
            Assert.Contains("EditTeamWnd/m_TotalCost  \"17/21\"", screen);
            Assert.DoesNotContain("m_HeroLevel  \"Level 2\"", screen);
            // The list holds three main slots, then three sub slots, with 0 for an empty slot:
            // Dain (hero 3) went into the first sub slot.
            Assert.Contains("<- C2M_SaveParty {\"HeroUniqIDs\":[1,5,4,0,3,0],\"cType\":0,\"cPartyNum\":0}", screen);
            Assert.Contains("EditTeamWnd/m_LabelTeam  \"Team 2\"", screen);
            Assert.Contains("EditTeamWnd/m_TotalCost  \"0/21\"", screen);
        }
    }
}
