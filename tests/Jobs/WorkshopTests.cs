/*
 * Drives the workshop with three research replies used in order and one reset reply. It checks
 * each request's tech ID and the points and messages shown after it.
 */
using Xunit;

namespace Tests
{
    // Workshop: MainWnd's workshop button → WorkShopWnd → a tech → research (C2M_TechResearch), again without
    // tech points (the server refuses), a second tech, then reset (C2M_TechReset).
    public class WorkshopTests
    {
        /// <summary>
        /// The second research reply, cType 2, is the server's refusal that brings "Not enough tech
        /// points.". The first and third replies confirm techs 101 and 201.
        /// </summary>
        const string Replies =
            "\"C2M_TechResearch\": [ [ { \"protocol\": \"M2C_TechResearch\", \"fields\": { \"cType\": 0, \"TechData\": { \"lAccID\": 10001, \"uTechID\": 101 } } } ]," +
            " [ { \"protocol\": \"M2C_TechResearch\", \"fields\": { \"cType\": 2 } } ]," +
            " [ { \"protocol\": \"M2C_TechResearch\", \"fields\": { \"cType\": 0, \"TechData\": { \"lAccID\": 10001, \"uTechID\": 201 } } } ] ]," +
            "\"C2M_TechReset\": [ { \"protocol\": \"M2C_TechReset\", \"fields\": { \"cType\": 0, \"parties\": [ { \"lAID\": 10001, \"lMain1\": 1, \"lMain2\": 2 } ]," +
            " \"accResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52000, \"nLink\": 340 } } } ]";

        [Fact]
        public void ResearchesATechIsRefusedWithoutPointsAndResets()
        {
            // The specials argument adds a type 7 shop reply with one offer to the main-screen
            // data.
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(Replies, specials: "{ \"uShopProductID\": 9004, \"uShopProductPrice\": 50 }"),
                JobRun.ToMainScreen + "tap m_MainMenu\nwait 0.5\ntap 03\nwait 0.5\ntap 000000101\ntap m_LevelUpBtn\nwait 0.5\nshow\n" +
                "tap m_LevelUpBtn\nwait 0.5\nshow\ntap m_OK\ntap m_CancelBtn\nwait 0.5\ntap 000000201\ntap m_LevelUpBtn\nwait 0.5\nshow\n" +
                "tap m_ResetTectPointsBtn\ntap m_OK\nwait 0.5\nshow\n");
            // shows[1] to shows[4] follow the first research, the refused one, tech 201 and the
            // reset.
            string[] shows = screen.Split("screen at");
            Assert.Contains("<- C2M_TechResearch {\"uTechID\":101}", screen);
            Assert.Contains("WorkShopWnd/m_LabelTechPoints  \"Tech points 11/12\"", shows[1]);
            Assert.Contains("m_DragPanelGrid/000000101/m_Level  \"1\"", shows[1]);
            Assert.Contains("m_WorkShopMenu/m_CostPoint  \"2\"", shows[1]);
            Assert.Contains("AlertWnd/m_Text  \"Hero HP Up researched.\"", shows[1]);
            // A second tap on the level-up button asks for tech 102, which the scripted reply
            // refuses.
            Assert.Contains("<- C2M_TechResearch {\"uTechID\":102}", screen);
            Assert.Contains("AlertWnd/m_Text  \"Not enough tech points.\"", shows[2]);
            Assert.Contains("<- C2M_TechResearch {\"uTechID\":201}", screen);
            Assert.Contains("m_DragPanelGrid/000000201/m_Level  \"1\"", shows[3]);
            Assert.Contains("<- C2M_TechReset", screen);
            // After the reset, the points are back at the full 12 of 12.
            Assert.Contains("WorkShopWnd/m_LabelTechPoints  \"Tech points 12/12\"", shows[4]);
            Assert.Contains("AlertWnd/m_Text  \"Reset done.\"", shows[4]);
        }
    }
}
