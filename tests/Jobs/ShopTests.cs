/*
 * Drives the shop street with scripted shop replies. A buy costing more gems than the player has
 * is stopped in the client, while one within them passes through the count window and a
 * confirmation before C2M_BuyShopItem goes out. The second test gives the main-screen data a close
 * time so the random shop's button opens it.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Shops: the shop tab → ShopStreetWnd → the gem shop (C2M_GetShopProduct) → a buy beyond the player's gems is
    // refused; one within them goes through SelectNumWnd and the confirmation (C2M_BuyShopItem). Back on the shop street,
    // the charm shop (a second C2M_GetShopProduct).
    public class ShopTests
    {
        [Fact]
        public void RefusesABuyWithoutEnoughGemsBuysOneWithinThenOpensTheCharmShop()
        {
            // C2M_GetShopProduct holds two reply lists used in request order: the gem shop (type
            // 1, prices 100 and 500), then the charm shop (type 2, one product at 300). The buy is
            // answered with M2C_UseItem, and its pComment is the text shown after buying.
            string replies =
                "\"C2M_GetShopProduct\": [ [ { \"protocol\": \"M2C_GetShopProduct\", \"fields\": { \"ProductType\": 1, \"pointProducts\": [" +
                " { \"uShopProductID\": 101, \"pShopProductName\": \"Summon Ticket\", \"uShopProductLimit\": 10, \"cShopProductType\": 1," +
                " \"uShopItemID\": 1001, \"cShopProductCurrency\": 1, \"uShopProductPrice\": 100, \"pShopProductContent\": \"Summon one hero.\" }," +
                " { \"uShopProductID\": 102, \"pShopProductName\": \"Rank-up Stone\", \"uShopProductLimit\": 10, \"cShopProductType\": 1," +
                " \"uShopItemID\": 1003, \"cShopProductCurrency\": 1, \"uShopProductPrice\": 500, \"pShopProductContent\": \"Raise a hero's rank.\" } ] } } ]," +
                " [ { \"protocol\": \"M2C_GetShopProduct\", \"fields\": { \"ProductType\": 2, \"charmProducts\": [ { \"uShopProductID\": 410, \"pShopProductName\": \"Dain's Contract\"," +
                " \"uShopProductLimit\": 10, \"cShopProductType\": 2, \"uShopItemID\": 80000010, \"cShopProductCurrency\": 2, \"uShopProductPrice\": 300 } ] } } ] ]," +
                "\"C2M_BuyShopItem\": [ { \"protocol\": \"M2C_UseItem\", \"fields\": { \"aAccResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 52000," +
                " \"nLink\": 340 }, \"UpdateItem\": [ { \"lUniqID\": 501, \"uXID\": 1001, \"uNum\": 1 } ], \"pComment\": \"You bought 1 Summon Ticket.\" } } ]";
            // Ayla has 150 gems and 500 charms; the charm shop switched on
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(replies, systemSwitch: 1L << 14), JobRun.ToMainScreen +
                "tap m_BackBtn\nwait 0.5\ntap m_MainMenu#4\nwait 0.5\ntap m_BuyShopBtn\nwait 0.5\nshow\n" +
                "tap m_BuyBtn#2\nwait 0.5\nshow\ntap m_OK\n" +
                "tap m_BuyBtn#1\nwait 0.5\nshow\ntap m_BuyBtn#3\nwait 0.5\nshow\ntap m_OK\nwait 0.5\nshow\n" +
                "tap m_OK\nkey Escape\nwait 0.5\nkey Escape\nwait 0.5\ntap m_CharmShopBtn\nwait 0.5\nshow\n");
            // shows[1] is the gem shop, [2] the refused Rank-up Stone, [3] the count window, [4]
            // the confirmation, [5] the result and [6] the charm shop.
            string[] shows = screen.Split("screen at");
            Assert.Contains("BuyShopWnd/mGrid/ShopObj/m_ItemName  \"Rank-up Stone\"", screen);
            Assert.Contains("BuyShopWnd/mGrid/ShopObj/m_Price  \"500\"", screen);
            // 500 gems against the player's 150, so the buy is refused without a request.
            Assert.Contains("AlertWnd/m_Text  \"Not enough gems.\"", screen);
            // One Summon Ticket at 100 gives a total of 100, within the 150 held.
            Assert.Contains("m_SelectNumWnd/m_PriceTotle  \"100\"", screen);
            Assert.Contains("AlertYesNo/m_Text  \"Pay 100Gems for 1 pcsSummon Ticket?\"", screen);
            // A single request proves the refused buy sent nothing.
            Assert.Single(Regex.Matches(screen, "<- C2M_BuyShopItem"));
            Assert.Contains("<- C2M_BuyShopItem {\"cCurrency\":1,\"uCount\":1,\"uShopID\":101,\"uIndex\":0}", screen);
            Assert.Contains("AlertWnd/m_Text  \"You bought 1 Summon Ticket.\"", shows[5]);
            // a second shop in the same run, seconds after the first (PlayerParams.CanClickBtn(2))
            Assert.Contains("<- C2M_GetShopProduct {\"ProductType\":2}", screen);
            // The charm shop shows 300, the price of its one product.
            Assert.Contains("CharmShopWnd/m_CharmTargetNumber  \"300\"", shows[6]);
        }

        // The random shop, open until an hour past the server's time: its button on the shop street opens it.
        [Fact]
        public void OpensTheRandomShopWhileItIsOpen()
        {
            string replies =
                "\"C2M_GetShopProduct\": [ { \"protocol\": \"M2C_GetShopProduct\", \"fields\": { \"ProductType\": 4, \"randomProducts\": [" +
                " { \"uShopProductID\": 501, \"pShopProductName\": \"Rank-up Stone\", \"uShopProductLimit\": 1, \"cShopProductType\": 1," +
                " \"uShopItemID\": 1003, \"cShopProductCurrency\": 4, \"uShopProductPrice\": 800 } ] } } ]";
            JObject scenario = JObject.Parse(TutorialDoneLogin.Scenario(replies));
            // ShopFlag is written into the first main-window data reply, and the close time it
            // carries is what keeps the random shop open.
            scenario["replies"]["C2M_LoadMainWndData"][0]["fields"]["ShopFlag"] = JObject.Parse("{ \"lAccID\": 10001, \"lCloseTime\": 635556708000000000 }");
            string screen = JobRun.Run(scenario.ToString(), JobRun.ToMainScreen + "tap m_BackBtn\nwait 0.5\ntap m_MainMenu#4\nwait 0.5\ntap m_RandomShopBtn\nwait 0.5\nshow\n");
            Assert.Contains("<- C2M_GetShopProduct {\"ProductType\":4}", screen);
            // Only the start of the counter is matched, so seconds passing during the run don't
            // break the check.
            Assert.Contains("RandomShopWnd/m_OpenTimeCounter  \"Closes in 00:5", screen);
        }
    }
}
