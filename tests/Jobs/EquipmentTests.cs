using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Equipment: a hero's menu → EquipWnd → EquipUpgradeWnd: pick smith stones (ItemSelectWnd), pay; once refused (result 6).
    public class EquipmentTests
    {
        [Fact]
        public void UpgradesAWeaponWithSmithStones()
        {
            // Two stone stacks (903 with 3004, 905 with 3003) and one rank-up stone (906, 1003)
            // that ItemSelectWnd must leave out.
            string items = ", \"ItemDatas\": [ { \"lUniqID\": 903, \"uNum\": 2, \"uXID\": 3004 }, { \"lUniqID\": 905, \"uNum\": 3, \"uXID\": 3003 }, { \"lUniqID\": 906, \"uNum\": 1, \"uXID\": 1003 } ]";
            // The first C2M_SmithEquip is refused with cResult 6; the second succeeds with cResult
            // 5 and a hero carrying uWReinATK 1, shown as "ATK + 1".
            string replies = "\"C2M_SmithEquip\": [ [ { \"protocol\": \"M2C_SmithEquip\", \"fields\": { \"cResult\": 6, \"cEquipType\": 1 } } ], " +
                "[ { \"protocol\": \"M2C_SmithEquip\", \"fields\": { \"cResult\": 5, \"cEquipType\": 1, \"accResData\": " + HeroTests.Res +
                ", \"uUpgradeStatus\": [ 0, 1, 0, 0 ], \"uBouns\": 1, \"aHeroDBData\": " + HeroTests.Hero(1, 1001, 12, 6800, ", \"uFlag\": 1, \"uWReinATK\": 1") + " } } ] ]";
            // m_Bg#2 and m_Bg#3 pick the two stone stacks, hence lUpgradeItemUIDs [903,905].
            string screen = JobRun.Run(HeroTests.Player(35, HeroTests.Hero(1, 1001, 12, 6800, ", \"uFlag\": 1"), items, replies), JobRun.ToMainScreen +
                "tap m_MainMenu#3\nwait 0.5\ntap m_HeroBallBtn#1\nwait 0.5\ntap m_Btns#2\nwait 0.5\nshow\ntap m_EquipBtns#1\nwait 0.5\n" +
                "tap m_TheEightL\nwait 0.5\ntap m_Section#2\nwait 0.5\nshow\ntap m_Bg#2\ntap m_Bg#3\ntap m_BtnConfirm\nwait 0.5\nshow\n" +
                "tap m_MoneyBtn\ntap m_OK\nwait 0.5\nshow\ntap m_OK\ntap m_MoneyBtn\ntap m_OK\nwait 0.5\nshow\n");
            Assert.Contains("EquipWndObj1/m_EquipName  \"Iron Sword\"", screen);
            Assert.Contains("EquipWndObj2/m_EquipName  \"Leather Armor\"", screen);
            // the stones only: the rank-up stone is no upgrade material
            Assert.Contains("ItemSelectWnd/m_Grid/3004/m_ItemNum  \"X2\"", screen);
            Assert.DoesNotContain("ItemSelectWnd/m_Grid/1003", screen);
            Assert.Contains("EquipUpgradeWnd/m_UpgradeEquipSpend  \"Gold5000\"", screen);
            Assert.Contains("EquipUpgradeWnd/m_SuccessOdds  \"60%\"", screen);
            Assert.Contains("<- C2M_SmithEquip {\"lHeroUID\":1,\"lUpgradeItemUIDs\":[903,905],\"nCostMoney\":5000,\"cEquipType\":1}", screen);
            Assert.Contains("AlertWnd/m_Text  \"This cannot be done now.\"", screen);
            Assert.Contains("AlertWnd/m_Text  \"Equipment upgraded.\\nATK + 1\"", screen);
            Assert.Contains("EquipUpgradeWnd/m_HeroEquipStatusArea/Equip_GrGrowed0", screen);
        }

        // The sharp-weapon forge (ExplodeWnd, switched on by the server) of a hero who can be fired: a tip on a sure
        // item and on an odds item (the prefab names each slot by its number from 1).
        [Fact]
        public void TipsTheForgesItems()
        {
            // "1#2" is the second object named 1: the first tap hits a sure item, the second an
            // odds item.
            string screen = Forge("", "tap 1\nwait 1\nshow\ntap m_BackgroundClick\nwait 1\ntap 1#2\nwait 1\nshow\n");
            Assert.Contains("ExplodeWnd/ItemTipWnd/m_ItemName  \"Green Smith Stone\"", screen);
            Assert.Contains("ExplodeWnd/ItemTipWnd/m_ItemName  \"Red Smith Stone\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }

        // The forge after an explode: the window is emptied for the next hero, and its item slots answer a tap.
        [Fact]
        public void ExplodesAHeroThenTakesATapOnAnItem()
        {
            string replies = "\"C2M_Explode\": [ { \"protocol\": \"M2C_Explode\", \"fields\": { \"cType\": 0, \"accResData\": " + HeroTests.Res +
                ", \"HeroDBdata\": { \"lUniqID\": 2 }, \"pComment\": \"Forged!\", \"GetItemIDs\": [ 3003 ] } } ]";
            // wait 5 covers the explode before its alert; the final tap on slot 1 must not raise
            // an exception in the emptied window.
            string screen = Forge(replies, "tap m_MoneyExplodeBtn\nwait 0.5\ntap m_OK\nwait 5\ntap m_OK\nwait 0.5\ntap 1\nwait 1\n");
            Assert.Contains("<- C2M_Explode {\"lExplodeHeroUID\":2,\"cCurrecyType\":0}", screen);
            Assert.DoesNotContain("Exception", screen);
        }

        // The forge (ExplodeWnd, switched on by the server) opened on the second hero, with the replies given, then the script.
        static string Forge(string replies, string script)
        {
            JObject scenario = JObject.Parse(HeroTests.Player(35, HeroTests.Hero(1, 1001, 12, 6800, ", \"uFlag\": 1") + ", " + HeroTests.Hero(2, 2002, 10, 4500), "", replies));
            // Player writes lSystemSwitch as 1073741824; the forge needs this value, so it is
            // overwritten on the parsed JSON.
            scenario["replies"]["C2M_MapLogin"][0]["fields"]["lSystemSwitch"] = 1090519040;
            return JobRun.Run(scenario.ToString(), JobRun.ToMainScreen + "tap m_MainMenu#3\nwait 1\ntap m_HeroBallBtn#2\nwait 1\ntap m_Btns#6\nwait 2\n" + script);
        }
    }
}
