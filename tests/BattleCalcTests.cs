using TELRELIN.Battle;
using TELRELIN.GameData;
using Xunit;

namespace Tests
{
    // BattleCalc's rules on two one-hero teams, with tables loaded from XML the way the game loads them.
    [Collection("GameData")]
    public class BattleCalcTests
    {
        private static void LoadTables()
        {
            // hero 1: player, always crits; hero 2: defender, front passive skill 31 (+50% ATK)
            _HERODATA_.Load(GameDataTests.Load(
                "<hero>" +
                "<row id=\"1\" pic_id=\"101\" attrib=\"1\" hp=\"1000\" atk=\"100\" def=\"50\" crit=\"1\" weapon=\"11\"/>" +
                "<row id=\"2\" pic_id=\"102\" attrib=\"1\" hp=\"1000\" atk=\"100\" def=\"50\" crit=\"0\" weapon=\"12\" pfskill=\"31\"/>" +
                "</hero>"));
            _HEROGROUPDATA_.Load(GameDataTests.Load("<herogroup><row id=\"101\"/><row id=\"102\"/></herogroup>"));
            _EQUIPDATA_.Load(GameDataTests.Load(
                "<equip><row id=\"11\" type=\"1\" nskill=\"1\"/><row id=\"12\" type=\"1\" nskill=\"2\"/></equip>"));
            // skill 1: normal hit on one enemy that dizzies; skill 2: plain normal hit; skill 31: passive ATK buff on self
            _SKILLDATA_.Load(GameDataTests.Load(
                "<skill>" +
                "<row id=\"1\" type=\"0\" target=\"2\" acttype=\"1\" atkscale=\"1\" buff1=\"601\" bprob1=\"1\"/>" +
                "<row id=\"2\" type=\"0\" target=\"2\" acttype=\"1\" atkscale=\"1\"/>" +
                "<row id=\"31\" type=\"2\" target=\"0\" acttype=\"0\" buff1=\"501\" bprob1=\"1\"/>" +
                "</skill>"));
            _BUFFDATA_.Load(GameDataTests.Load(
                "<buff>" +
                "<row id=\"501\" bufftype=\"1\" buffscale=\"0.5\"/>" +
                "<row id=\"601\" bufftype=\"4\" debuff=\"1\" buffdur=\"2\"/>" +
                "</buff>"));
        }

        [Fact]
        public void TeamsTakeTurnsWithCritDefenceAndBuffs()
        {
            LoadTables();
            byte right = BattleCalc.TeamIndex(false);
            byte left = BattleCalc.TeamIndex(true);
            CHero a = new CHero(1, 1, CTeamPos.Main_1, null, right);
            CHero b = new CHero(2, 1, CTeamPos.Main_1, null, left);

            BattleCalc calc = new BattleCalc();
            Assert.Equal(0, calc.StartNewPvPBattle(7, new[] { a }, new[] { b }));
            Assert.Equal(right, calc.cActTeam);
            Assert.Equal(50, b.m_BuffAttr.nATKAdd);                  // passive skill buff: 100 * 0.5
            Assert.Equal(0, a.m_BuffAttr.nATKAdd);

            // A hits B: DEF 50 at level 1 keeps 41% of 100 ATK -> 41, always crit x1.5 -> 62; B is dizzied for 2 turns
            Assert.True(calc.TeamAction(new TeamCmd(BattleCmd.HERO_ATK, right, CTeamPos.Main_1)));
            Assert.Equal(1000 - 62, b.nHP);
            Assert.Equal(1, a.nSP);
            Assert.Equal(1, b.nSP);
            Assert.True(b.bDizzy);
            Assert.Equal(left, calc.cActTeam);                          // A has acted: the turn passes
            Assert.Equal(2, calc.m_nRound);

            // B is still dizzy (2 turns): its command fails and the turn comes straight back
            Assert.False(calc.TeamAction(new TeamCmd(BattleCmd.HERO_ATK, left, CTeamPos.Main_1)));
            Assert.Equal(right, calc.cActTeam);
            Assert.Equal(3, calc.m_nRound);
            Assert.Equal(1000, a.nHP);

            Assert.Equal(1, b.m_Buffs[601].nDurTime);                  // counted down at B's turn start

            // A hits again: same damage; the dizzy is renewed to 2 turns, then counted down at B's turn start
            Assert.True(calc.TeamAction(new TeamCmd(BattleCmd.HERO_ATK, right, CTeamPos.Main_1)));
            Assert.Equal(1000 - 124, b.nHP);
            Assert.Equal(4, calc.m_nRound);
            Assert.True(b.bDizzy);
            Assert.Equal(1, b.m_Buffs[601].nDurTime);
            Assert.Equal(3, calc.m_TeamCmd.FindAll(c => c.BCmd == BattleCmd.CHECK_STATE).Count);   // one per change of turn
            Assert.Equal(2, calc.m_TeamCmd.FindAll(c => c.BCmd == BattleCmd.HERO_ATK).Count);
        }
    }
}
