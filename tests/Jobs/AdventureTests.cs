/*
 * Runs the adventure flow through a scripted session against canned server replies, then checks
 * both the requests the client sent and the text on the screen. A first adventure starts in slot 0
 * with hero 2. The reply to `C2M_LoadMainWndData` grants tech 701, which opens a second slot, and
 * "all go" starts hero 1 there. The first slot is then sped up to a finish time of 0 and
 * collected.
 */
using Xunit;

namespace Tests
{
    // Adventure: main screen → MainWnd's adventure button → pick a map and a hero → go, a second slot (workshop tech),
    // speed up, collect.
    public class AdventureTests
    {
        /// <summary>
        /// Hero 2 as the server sends it back after the adventure starts or finishes.
        /// </summary>
        const string Hero2 = "{ \"lUniqID\": 2, \"lAccID\": 10001, \"uXID\": 1002, \"nLevel\": 8, \"lExp\": 2900, \"iPvE_HP\": -1 }";
        /// <summary>
        /// The account-resource block shared by every reply below.
        /// </summary>
        const string Res = "\"accResData\": { \"nLevel\": 12, \"lExp\": 14000, \"nMoney\": 45999, \"nLink\": 340 }";
        /// <summary>
        /// An unfinished JSON object for slot 0 with hero 2. Each use appends the `lFinishTime`
        /// value and the closing brace, so `Slot + "0 }"` gives a slot whose finish time is 0.
        /// </summary>
        const string Slot = "{ \"cAdvantureIndex\": 0, \"uAdvantureGroupID\": 1, \"lHeroUniqueID\": 2, \"lFinishTime\": ";

        /// <summary>
        /// Each key is a request name and each value is its reply. `C2M_StartAdvanture` holds two
        /// replies, one per request in order: the first fills slot 0 and the second fills slot 1
        /// with hero 1.
        /// </summary>
        const string Replies =
            // the workshop's adventure-slot tech (701): a second slot
            "\"C2M_LoadMainWndData\": [ { \"protocol\": \"M2C_GetTechData\", \"fields\": { \"allTechDBData\": [ { \"lAccID\": 10001, \"uTechID\": 701 } ] } } ]," +
            "\"C2M_StartAdvanture\": [ [ { \"protocol\": \"M2C_StartAdvanture\", \"fields\": { \"AdvantureDBDatas\": [ " + Slot + "635556708000000000 } ], " + Res + ", \"HeroDBDatas\": [ " + Hero2 + " ] } } ]," +
            " [ { \"protocol\": \"M2C_StartAdvanture\", \"fields\": { \"AdvantureDBDatas\": [ { \"cAdvantureIndex\": 1, \"uAdvantureGroupID\": 1, \"lHeroUniqueID\": 1, \"lFinishTime\": 635556708000000000 } ], " + Res + " } } ] ]," +
            "\"C2M_UsePointFinishAdvanture\": [ { \"protocol\": \"M2C_AdvantureAddSpeed\", \"fields\": { \"UpdateData\": " + Slot + "0 }, " + Res + " } } ]," +
            "\"C2M_FinishAdvanture\": [ { \"protocol\": \"M2C_FinishAdvanture\", \"fields\": { \"HeroDatas\": [ " + Hero2 + " ], " + Res + ", \"cIndexs\": [ 0 ], \"ItemIDs\": [ 3003 ], \"pExp\": \"150\" } } ]";

        [Fact]
        public void StartsSpeedsUpAndCollectsAnAdventure()
        {
            string screen = JobRun.Run(TutorialDoneLogin.Scenario(Replies, specials: "{ \"uShopProductID\": 6002, \"uShopProductPrice\": 30 }"), JobRun.ToMainScreen +
                "tap m_MainMenu\nwait 0.5\ntap 04\nwait 0.5\ntap m_Map\ntap SelectMapObj#1\ntap m_ClickOpenSelectHeroWnd\nwait 0.5\ntap m_HeroBallBtn#2\nwait 0.5\n" +
                "tap m_GoOrGetBtn\nwait 0.5\nshow\n" +
                // the second slot: a map and a hero, then "all go" starts it
                "tap m_Map#2\ntap SelectMapObj#1\ntap m_ClickOpenSelectHeroWnd#2\nwait 0.5\ntap m_HeroBallBtn#1\nwait 0.5\ntap m_AllGoBtn\ntap m_OK\nwait 0.5\n" +
                "tap m_AddSpeedBtn\ntap m_OK\nwait 0.5\nshow\ntap m_GoOrGetBtn\nwait 0.5\nshow\n");
            // The first go sends one hero, one map group and slot index 0, matching the `Slot`
            // reply.
            Assert.Contains("<- C2M_StartAdvanture {\"lHeroUniqIDs\":[2],\"nGroupIDs\":[1],\"cIndexs\":[0]}", screen);
            Assert.Contains("AdvantureWnd/m_AdvantureObjGrid/00/m_Title  \"Scout the Forest(1H)\"", screen);
            // "1/2" shows one slot in use out of the two the tech allows.
            Assert.Contains("AdvantureWnd/m_AdvantureNum  \"1/2\"", screen);
            Assert.Contains("<- C2M_StartAdvanture {\"lHeroUniqIDs\":[1],\"nGroupIDs\":[1],\"cIndexs\":[1]}", screen);
            Assert.Contains("AdvantureWnd/m_AdvantureNum  \"2/2\"", screen);
            Assert.Contains("<- C2M_UsePointFinishAdvanture", screen);
            // After the speed-up reply sets the finish time to 0, the slot's button reads
            // "Collect" instead of "Go".
            Assert.Contains("00/m_GoOrGetBtnName  \"Collect\"", screen);
            Assert.Contains("<- C2M_FinishAdvanture {\"cIndexs\":[0]}", screen);
            // The alert joins `pExp` from the finish reply with the name of item 3003.
            Assert.Contains("AlertWnd/m_Text  \"Adventure finished.EXP +150\\nItems: Red Smith Stone \"", screen);
        }
    }
}
