/*
 * Describes one battle command: its kind from BattleCmd plus, depending on the constructor used,
 * an acting team and position, a target team and position, or a bubble index.
 */
using TELRELIN.GameData;

namespace TELRELIN.Battle
{
    /// <summary>
    /// 戰鬥指令
    /// </summary>
    public enum BattleCmd : byte
    {
        HERO_ATK = 0,           // 英雄攻擊
        HERO_SKILL_CAST = 1,    // 英雄施放技能
        HERO_SWITCH_POS = 2,    // 英雄交換位置
        TOUCH_BUBBLE = 3,       // 點擊氣泡
        CHECK_STATE = 4,        // 檢查狀態
        REBIRTH = 5,            // 再起一戰
        /// <summary>
        /// The BC_ names are aliases with the same byte values, so a switch cannot list an alias
        /// and its original as separate cases.
        /// </summary>
        BC_NORMAL = HERO_ATK, BC_CAST = HERO_SKILL_CAST, BC_SWITCH = HERO_SWITCH_POS, BC_REBIRTH = REBIRTH,
    }

    /// <summary>
    /// 隊伍行動指令
    /// </summary>
    public class TeamCmd
    {
        public BattleCmd BCmd;
        public byte cActTeam;
        public CTeamPos ActTeamPos;
        public byte cTargetTeam;
        public CTeamPos TargetTeamPos;
        public int bubbleIndex;

        public TeamCmd(BattleCmd t_BCmd)
        {
            BCmd = t_BCmd;
        }

        /// <summary>
        /// Fields a constructor does not set keep their defaults, for example cActTeam 0 and
        /// bubbleIndex 0.
        /// </summary>
        public TeamCmd(BattleCmd t_BCmd, int t_bubbleIndex)
        {
            BCmd = t_BCmd;
            bubbleIndex = t_bubbleIndex;
        }

        public TeamCmd(BattleCmd t_BCmd, byte t_cActTeam, CTeamPos t_ActTeamPos)
        {
            BCmd = t_BCmd;
            cActTeam = t_cActTeam;
            ActTeamPos = t_ActTeamPos;
        }

        public TeamCmd(BattleCmd t_BCmd, byte t_cActTeam, CTeamPos t_ActTeamPos, byte t_cTargetTeam, CTeamPos t_TargetTeamPos)
        {
            BCmd = t_BCmd;
            cActTeam = t_cActTeam;
            ActTeamPos = t_ActTeamPos;
            cTargetTeam = t_cTargetTeam;
            TargetTeamPos = t_TargetTeamPos;
        }
    }
}
