using Xunit;

namespace Tests
{
    // Heroes: main screen → hero tab (HeroWnd, HeroSelectWnd) → a hero's menu → level up, then rank up.
    public class HeroTests
    {
        // A player at the given level, tutorial done, the equipment button switched on, with these heroes; the job's replies first.
        internal static string Player(int level, string heroes, string more, string replies)
        {
            // The comma is added only when replies is non-empty, since a leading comma would make
            // the JSON invalid.
            return "{ \"replies\": { " + replies + (replies.Length > 0 ? ", " : "") +
                "\"C2A_Login\": [ { \"protocol\": \"A2C_EntryWorld\", \"fields\": { \"id\": 1, \"pAccount\": \"ACC-0001\", \"login_id\": 10001, \"pIP\": \"127.0.0.1\", \"wPort\": 9000, \"pVerify\": \"V\" } } ]," +
                "\"C2M_MapLogin\": [ { \"protocol\": \"M2C_MapLogin\", \"fields\": { \"is_succeeded\": true, \"lSystemSwitch\": 1073741824, \"SelfData\": { \"login_id\": 10001, \"pName\": \"Ayla\", " +
                "\"nLevel\": " + level + ", \"lExp\": 14000, \"nMoney\": 52000, \"nLink\": 340, \"nMeltingPotExp\": 5000, \"lFlag\": 72057594037927935, " +
                "\"lLastAPTime\": 635556618000000000, \"lServerTimeTicks\": 635556672000000000 } } } ]," +
                "\"C2M_LoadMainWndData\": [ { \"protocol\": \"M2C_LoadMainWndData\", \"fields\": { \"HeroDats\": [ " + heroes + " ]" + more + " } } ] } }";
        }

        /// <summary>
        /// more is spliced in before the closing brace, so it must begin with ", ".
        /// </summary>
        internal static string Hero(int uid, int xid, int level, int exp, string more = "")
        {
            return "{ \"lUniqID\": " + uid + ", \"lAccID\": 10001, \"uXID\": " + xid + ", \"nLevel\": " + level + ", \"lExp\": " + exp +
                ", \"iPvE_HP\": -1, \"uWeapon\": 5001, \"uArmor\": 5002" + more + " }";
        }

        /// <summary>
        /// Res differs from Player's data in nMeltingPotExp only: 4000 against 5000.
        /// </summary>
        internal const string Res = "{ \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52000, \"nLink\": 340, \"nMeltingPotExp\": 4000, \"lLastAPTime\": 635556618000000000 }";

        [Fact]
        public void LevelsUpAndRanksUpAHero()
        {
            // Hero 1 carries uFlag 1; hero 2 (uXID 2002, level 3) is the one levelled to 4 and
            // ranked up to uXID 2003.
            string heroes = Hero(1, 1001, 12, 6800, ", \"uFlag\": 1") + ", " + Hero(2, 2002, 3, 300);
            string replies =
                "\"C2M_LevelUpHero\": [ { \"protocol\": \"M2C_UpdataLevelUp\", \"fields\": { \"cResultType\": 1, \"accResData\": " + Res + ", \"HeroData\": " + Hero(2, 2002, 4, 600) + " } } ]," +
                "\"C2M_ReloadItemData\": [ { \"protocol\": \"M2C_ReloadItemData\", \"fields\": { \"ItemData\": [ { \"lUniqID\": 901, \"uNum\": 3, \"uXID\": 1003 } ] } } ]," +
                "\"C2M_RankUp\": [ { \"protocol\": \"M2C_RankUp\", \"fields\": { \"accResData\": " + Res + ", \"HeroDBdata\": " + Hero(2, 2003, 1, 0) + " } } ]";
            string screen = JobRun.Run(Player(12, heroes, "", replies), JobRun.ToMainScreen +
                "tap m_MainMenu#3\nwait 0.5\nshow\ntap m_HeroBallBtn#2\nwait 0.5\ntap m_Btns#1\nwait 0.5\ntap m_OK\nwait 5\nshow\n" +
                "key Escape\nwait 0.5\ntap m_Btns#2\nwait 1\ntap 1\nwait 0.5\nshow\ntap m_BackgroundClick\nwait 0.5\ntap m_MoneyRankUpBtn\ntap m_OK\nwait 3\nshow\n");
            Assert.Contains("HeroSelectWnd/m_LabelHeroNum  \"2/30\"", screen);
            Assert.Contains("m_HeroLv  \"Lv.3\"", screen);
            Assert.Contains("<- C2M_LevelUpHero {\"lUniqID\":2,\"type\":1}", screen);
            Assert.Contains("HeroLevelUpWnd/m_Level_L  \"4\"", screen);
            // 4000 matches the nMeltingPotExp that Res sends back after the level-up.
            Assert.Contains("HeroLevelUpWnd/m_MaxLevelExpTip  \"4000\"", screen);
            // the first needed item's slot (named 1 in the prefab): its tip
            Assert.Contains("HeroRankUpWnd/ItemTipWnd/m_ItemName  \"Rank-up Stone\"", screen);
            Assert.Contains("<- C2M_RankUp {\"lRankUpHeroUID\":2}", screen);
            Assert.Contains("HeroRankUpWnd/m_RankUpHeroRank  sprite=rank4", screen);
            Assert.Contains("HeroRankUpWnd/m_LabelNeedNum  \"X4\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
