/*
 * Drives the summon screen against canned replies. It checks the draw log, the odds list, a single
 * draw that shows a new-hero window, and a ten draw that runs the draw animation. The replies for
 * `C2M_DrawCard` are given in order: the first answers the single draw and the second answers the
 * ten draw.
 */
using Xunit;

namespace Tests
{
    // Draw cards: shop → summon: the draw log, the gem list with its odds, a single draw (a new hero), a ten draw.
    public class DrawCardTests
    {
        [Fact]
        public void ShowsTheListAndDrawsOneAndTenHeroes()
        {
            // An unfinished hero object that ends at the `lUniqID` value, so each use appends an
            // id, a `uXID` and the closing brace.
            string hero = "{ \"lAccID\": 10001, \"nLevel\": 1, \"iPvE_HP\": -1, \"lUniqID\": ";
            string[] drawn = { "2001", "2002", "3001", "2001", "2002", "3001", "2001", "2002", "3001", "2001" };
            string ten = "";
            // This builds the ten-hero list with ids 20 to 29 and a comma before every entry but
            // the first. For example, i = 0 gives `... "lUniqID": 20, "uXID": 2001 }`.
            for (int i = 0; i < drawn.Length; i++)
                ten += (i > 0 ? ", " : "") + hero + (20 + i) + ", \"uXID\": " + drawn[i] + " }";
            // The odds list shows the 75 from `nProbs` as "75%".
            string replies =
                "\"C2M_GetDrawCardLog\": [ { \"protocol\": \"M2C_GetDrawCardLog\", \"fields\": { \"drawCardLogsByLink\": [], \"drawCardLogsByMoney\": [], " +
                "\"drawCardLogsByPoint\": [ { \"xid\": 2003, \"playerName\": \"Bram\" } ] } } ], " +
                "\"C2M_GetDrawCardList\": [ { \"protocol\": \"M2C_GetDrawCardList\", \"fields\": { \"cDrawCardType\": 1, " +
                "\"uDrawCardList\": [ { \"uHeroID\": 2001, \"nSort\": 1 }, { \"uHeroID\": 2003, \"nSort\": 2 } ], \"nProbs\": [ 0, 75, 0, 25 ] } } ], " +
                "\"C2M_DrawCard\": [ [ { \"protocol\": \"M2C_DrawCard\", \"fields\": { \"dbHeroData\": [ " + hero + "11, \"uXID\": 2003 } ] } } ], " +
                "[ { \"protocol\": \"M2C_DrawCard\", \"fields\": { \"dbHeroData\": [ " + ten + " ] } } ] ]";
            // The shop specials passed to the login. The screen is expected to show 50, the price
            // of product 9001, as the point-draw price.
            string specials = "{ \"uShopProductID\": 9001, \"uShopProductPrice\": 50 }, { \"uShopProductID\": 9002, \"uShopProductPrice\": 450 }";
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies, "{}", specials), JobRun.ToMainScreen +
                "tap m_MainMenu#4\nwait 0.5\ntap m_DrawCardBtn\nwait 0.5\ntap m_DrawListBtn\nwait 0.5\nshow\nkey Escape\nwait 0.5\n" +
                "tap m_DrawBtn\nwait 0.5\ntap m_OK\nwait 3\nshow\ntap m_SkipBtn\nwait 0.5\ntap HeroDetailWnd\nwait 0.5\n" +
                "tap m_DrawX10Btn\nwait 0.5\ntap m_OK\nwait 3\ntap m_SkipBtn\nwait 0.5\nshow\n");
            Assert.Contains("DrawCardWnd/m_PointDrawPrice  \"50\"", screen);
            Assert.Contains("m_DrawCardLogGrid/HeroBall/m_Face  sprite=110003", screen);
            Assert.Contains("DrawHeroMenuWnd/m_DrawCardOddsGrid/4294967293/m_Odds  \"75%\"", screen);
            Assert.Contains("DrawHeroMenuWnd/m_MenuBallGrid/2/m_Pic  sprite=110003", screen);
            // The single draw goes out as type 1 and the ten draw as type 4.
            Assert.Contains("<- C2M_DrawCard {\"cType\":1}", screen);
            Assert.Contains("NewHeroWnd/m_HeroName  \"Fenn\"", screen);
            Assert.Contains("<- C2M_DrawCard {\"cType\":4}", screen);
            Assert.Contains("DrawCardAnim/m_HeroBallWnd/HeroBall/m_Face  sprite=120001", screen);
            Assert.Contains("DrawCardAnim/m_Icons  sprite=110002w-00", screen);
        }
    }
}
