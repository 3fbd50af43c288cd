/*
 * Drives the client to the ranking board and checks three boards in turn. Each C2M_GetRanking
 * request takes the next reply list in Replies, so the requests' eType order (2, then 0, then 1)
 * must match the order of the lists.
 */
using Xunit;

namespace Tests
{
    // Rankings: map → PvP → the ranking board (arena ranking, C2M_GetRanking), then the player ranking and an
    // empty guild ranking chosen from the sort list.
    public class RankingTests
    {
        /// <summary>
        /// These are the identity fields shared by both boards. Ayla carries ID 10001 and ranks
        /// second on both filled boards.
        /// </summary>
        const string Ayla = "\"lPlayerID\": 10001, \"uMainHeroID\": 1001, \"sNameString\": \"Ayla\", \"sLevelString\": \"12\"";
        const string Kira = "\"lPlayerID\": 20001, \"uMainHeroID\": 1003, \"sNameString\": \"Kira\", \"sLevelString\": \"30\"";
        /// <summary>
        /// The three reply lists come in request order: the arena board with team hero IDs, the
        /// player board with condition values, and a guild board with no cRankingDatas, which is
        /// what leaves it empty.
        /// </summary>
        const string Replies = "\"C2M_GetRanking\": [" +
            " [ { \"protocol\": \"M2C_GetRanking\", \"fields\": { \"eType\": 2, \"cRankingDatas\": [ { " + Kira + ", \"iRankingInt\": 1, \"uPvPTeamHeroID\": [ 1003 ] }," +
            " { " + Ayla + ", \"iRankingInt\": 2, \"uPvPTeamHeroID\": [ 1001, 1002 ] } ] } } ]," +
            " [ { \"protocol\": \"M2C_GetRanking\", \"fields\": { \"eType\": 0, \"cRankingDatas\": [ { " + Kira + ", \"iRankingInt\": 1, \"sConditionValueString\": \"9800\" }," +
            " { " + Ayla + ", \"iRankingInt\": 2, \"sConditionValueString\": \"3100\" } ] } } ]," +
            " [ { \"protocol\": \"M2C_GetRanking\", \"fields\": { \"eType\": 1 } } ] ]";

        [Fact]
        public void ShowsTheArenaAndPlayerRankingsAndAnEmptyGuildRanking()
        {
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(Replies), JobRun.ToMainScreen +
                "tap m_MainMenu#2\nwait 0.5\ntap m_MapTypePVPBtn\nwait 0.5\ntap m_RankingBoardBtn\nwait 0.5\nshow\n" +
                "tap m_TypeChangeBtn\ntap m_SortByRank\nwait 0.5\nshow\ntap m_TypeChangeBtn\ntap m_SortByGuild\nwait 0.5\nshow\n");
            // Each show starts a section after "screen at". shows[0] is everything before the
            // first show, and shows[1] to shows[3] are the arena, player and guild boards.
            string[] shows = screen.Split("screen at");
            Assert.Contains("<- C2M_GetRanking {\"eType\":2}", screen);
            Assert.Contains("RankingBoardWnd/m_TypeChangeLabel  \"Arena ranking\"", shows[1]);
            Assert.Contains("RankingPVPObj/m_RankingLabel  \"2nd\"", shows[1]);
            Assert.Contains("<- C2M_GetRanking {\"eType\":0}", screen);
            Assert.Contains("RankingBoardWnd/m_MyPlaceLabel  \"Your rank: 2\"", shows[2]);
            Assert.Contains("RankingBoardWnd/m_TopTwo/m_NameLabel  \"Ayla\"", shows[2]);
            // Kira, ranked 1 with condition value 9800, fills the top slot.
            Assert.Contains("RankingBoardWnd/m_TopOne/m_ConditionValueLabel  \"9800\"", shows[2]);
            Assert.Contains("<- C2M_GetRanking {\"eType\":1}", screen);
            Assert.Contains("RankingBoardWnd/m_TypeChangeLabel  \"Guild ranking\"", shows[3]);
            Assert.Contains("RankingBoardWnd/m_MyPlaceLabel  \"Not in the top ranks.\"", shows[3]);
            // With no ranking data, the top slot never appears on the guild board.
            Assert.DoesNotContain("m_TopOne", shows[3]);
        }
    }
}
