using Xunit;

namespace Tests
{
    // Battle: from a stage (MapTests) the battle runs its turns by itself once started, wave after wave, to a win;
    // C2M_VerifyBattle, the report, and back to the stages.
    public class BattleTests
    {
        [Fact]
        public void FightsBothWavesVerifiesAndReports()
        {
            // wait 15 lets the automatic turns run through both waves before the screen is shown.
            string screen = JobRun.Run(MapTests.Stages(), MapTests.ToStage +
                "tap m_InviteBtn\nwait 0.5\ntap m_GoBattleBtn\nwait 3\ntap m_StartBtn\nwait 15\nshow\ntap BattleReportWnd\nwait 0.5\nshow\n");
            Assert.Contains("<- C2M_VerifyBattle {\"bWin\":true,", screen);
            Assert.Contains("BattleWnd/m_TopInfoWave  \"Wave 2/2\"", screen);
            Assert.Contains("BattleReportWnd/m_SpriteText01  sprite=text_win01", screen);
            Assert.Contains("BattleReportWnd/m_PlayerMoney  \"200\"", screen);
            Assert.Contains("BattleReportWnd/m_PlayerExp  \"20\"", screen);
            // Only what was printed after the report was closed; LastIndexOf gives -1 and
            // Substring throws if that tap was never echoed.
            string back = screen.Substring(screen.LastIndexOf("> tap BattleReportWnd"));
            Assert.Contains("MapWnd/m_MapGrid/104/m_MapName  \"Forest Path\"", back);
            Assert.DoesNotContain("MainScreen/BattleWnd/", back);
        }
    }
}
