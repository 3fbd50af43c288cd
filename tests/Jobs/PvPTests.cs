using Xunit;

namespace Tests
{
    // PvP: the map's PvP button → C2M_GetPvPBattleData → PvPWnd with the opponents; a battle with no count left
    // offers to buy one (C2M_BuyPvPBattleCount); then a team → C2M_StartPvPBattle and the battle's start.
    public class PvPTests
    {
        const string Hero1 = "{ \"lUniqID\": 1, \"lAccID\": 10001, \"uXID\": 1001, \"nLevel\": 12, \"lExp\": 6800, \"uFlag\": 129, \"iPvE_HP\": -1 }";
        const string Opponent = "{ \"lUniqID\": 901, \"lAccID\": 20002, \"uXID\": 1002, \"nLevel\": 14, \"uFlag\": 128 }";

        static string Mine(int count)
        {
            return "{ \"sNameString\": \"Ayla\", \"uMainHeroID\": 1001, \"iRank\": 50, \"iPvPPoint\": 300, \"bPvPCount\": " + count +
                ", \"iCanBuy\": 1, \"cHeroDatas\": [ " + Hero1 + " ] }";
        }

        static readonly string Replies =
            "\"C2M_GetPvPBattleData\": [ { \"protocol\": \"M2C_GetPvPBattleData\", \"fields\": { \"playerPvPData\": " + Mine(0) + ", \"defenderPvPDatas\": [" +
            " { \"sNameString\": \"Bran\", \"uMainHeroID\": 1002, \"iRank\": 45, \"cHeroDatas\": [ " + Opponent + " ] }," +
            " { \"sNameString\": \"Cora\", \"uMainHeroID\": 1001, \"iRank\": 48, \"cHeroDatas\": [ { \"lUniqID\": 911, \"uXID\": 1001, \"nLevel\": 11, \"uFlag\": 128 } ] } ] } } ]," +
            "\"C2M_BuyPvPBattleCount\": [ { \"protocol\": \"M2C_BuyPvPBattleCount\", \"fields\": { \"playerPvPData\": " + Mine(5) + "," +
            " \"aAccResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52000, \"nLink\": 340 } } } ]," +
            "\"C2M_StartPvPBattle\": [ { \"protocol\": \"M2C_StartPvPBattle\", \"fields\": { \"bWinOrLose\": true, \"iChangeRank\": 45," +
            " \"pPvPBattle\": { \"nSeed\": 777, \"cPlayerHeros\": [ " + Hero1 + " ], \"cDefenderHeros\": [ " + Opponent + " ] } } } ]";

        [Fact]
        public void BuysABattleThenFightsAnOpponent()
        {
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(Replies, specials: "{ \"uShopProductID\": 9003, \"uShopProductPrice\": 20 }"),
                JobRun.ToMainScreen + "tap m_MainMenu#2\nwait 1\ntap m_MapTypePVPBtn\nwait 1\n" +
                "tap m_BattleStart#1\nwait 1\nshow\ntap m_OK\nwait 1\nshow\ntap m_OK\n" +
                "tap m_BattleStart#1\nwait 1\ntap m_EditTemObjs#1\nwait 1\ntap m_HeroBallBtn#1\nwait 1\nshow\ntap m_PvPBattleStartBtn\nwait 2\nshow\n");
            Assert.Contains("<- C2M_GetPvPBattleData", screen);
            Assert.Contains("m_PvPWnd/m_MyPvPRankLabel  \"Rank 50\"", screen);
            Assert.Contains("m_PvPWnd/m_DefendersNameLabel  \"Cora\"", screen);
            Assert.Contains("m_PvPWnd/m_AdviceLvLabel  \"14\"", screen);
            // no battle left: the window offers one for the special offer's price before anything is sent
            Assert.Contains("AlertYesNo/m_Text  \"Buy 1 battles for 20 gems?\"", screen);
            Assert.Contains("<- C2M_BuyPvPBattleCount {}", screen);
            Assert.Contains("m_PvPWnd/m_SurplusCountLabel  \"Left: 5\"", screen);
            Assert.Contains("AlertWnd/m_Text  \"Battles bought.\"", screen);
            Assert.Contains("m_PvPWnd/m_PvPEditTeamTitleLabel  \"Attack team\"", screen);
            Assert.Contains("m_PvPWnd/m_EditTemObjs/m_HeroName  \"Aren\"", screen);
            Assert.Contains("<- C2M_StartPvPBattle {\"login_id\":10001,\"playerHeroData\":[{\"lUniqID\":1,", screen);
            Assert.Contains("BattleWnd/m_TopInfoWave  \"Wave 1/1\"", screen);
            Assert.Contains("BattleWnd/m_BattleUnitUIObj/BattleUnitUI/m_NameText  \"Aren\"", screen);
        }
    }
}
