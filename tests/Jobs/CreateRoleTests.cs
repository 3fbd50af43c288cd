/*
 * Checks that an account with an empty name is routed through the tutorial into role creation.
 * There the player picks a main hero and enters a name; the test expects a confirmation, then a
 * `C2M_CreateRole` request whose reply names the player. The main screen then shows that name and
 * the chosen leader.
 */
using Xunit;

namespace Tests
{
    // Create a role: a new account (no name yet) goes from the tutorial to CreateRoleWnd.
    public class CreateRoleTests
    {
        /// <summary>
        /// The server's answer to role creation: result 0, the new name and sex, and hero 1002 in
        /// the main party slot.
        /// </summary>
        const string Created = @"""C2M_CreateRole"": [
      { ""protocol"": ""M2C_CreateRole"", ""fields"": { ""cResult"": 0,
          ""SelfData"": { ""login_id"": 10001, ""pAccount"": ""ACC-0001"", ""pName"": ""Mira"", ""cSex"": 2, ""nLevel"": 1,
                          ""nMoney"": 1000, ""lLastAPTime"": 635556618000000000, ""lServerTimeTicks"": 635556672000000000 },
          ""UpdateData"": { ""HeroDats"": [ { ""lUniqID"": 1, ""lAccID"": 10001, ""uXID"": 1002, ""nLevel"": 1, ""uFlag"": 1, ""iPvE_HP"": -1 } ],
                            ""Party"": [ { ""lAID"": 10001, ""cNum"": 0, ""lMain1"": 1 } ] } } }
    ]";

        [Fact]
        public void AGoodNameCreatesTheRoleAndShowsTheMainScreen()
        {
            // The login template is reused with its `"pName": "Ayla"` text blanked, which makes
            // the account look new. If that exact text ever changes, `Replace` does nothing and
            // the flow goes straight to the main screen.
            string newAccount = JobRun.Login(Created).Replace("\"pName\": \"Ayla\"", "\"pName\": \"\"");
            string screen = JobRun.Run(newAccount, JobRun.ToMainScreen + "tap m_NextBtn\ntap m_NextBtn\ntap m_NextHeroBtn\nwait 1\nshow\n"
                + "tap m_SelectBtn\nwait 1\ntype m_Input Mira\ntap m_DecideBtn\nshow\ntap m_OK\nwait 1\nshow\n");
            Assert.Contains("m_SelectMainHeroWnd/m_HeroName  \"Bela\"", screen);
            Assert.Contains("AlertYesNo/m_Text  \"Create a role named Mira?\"", screen);
            // `cSex` 2 follows the hero picked after one tap on `m_NextHeroBtn` (Bela).
            Assert.Contains("<- C2M_CreateRole {\"pName\":\"Mira\",\"cSex\":2}", screen);
            Assert.Contains("MainScreen/m_PlayerName  \"Mira\"", screen);
            Assert.Contains("MainScreen/m_LeaderFace  sprite=100002", screen);
        }
    }
}
