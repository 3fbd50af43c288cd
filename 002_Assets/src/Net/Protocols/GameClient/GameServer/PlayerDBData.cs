/*
 * Defines the tutorial-step bits kept in a 64-bit player flag value, one bit per step from bit 0
 * to bit 55. Some steps have two names on the same bit, such as DRAW_CARD with BIT_POS_3 and
 * NHF_LEVEL10 with LEVELUP_HERO_LV10, so either name tests or sets the same bit.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 玩家数据定义
    /// </summary>
    public class PlayerDBData
    {
        /// <summary>
        /// 新手引导完成标志位(M2C_SelfData.lFlag)
        /// </summary>
        public enum NEW_HAND_FLAG : long
        {
            ACHIEVEMENTWND = 1L << 0,
            QUESTWND = 1L << 1,
            ADVANTURE = 1L << 2,
            BIT_POS_3 = 1L << 3,
            /// <summary>
            /// Shares value 8 with BIT_POS_3, so a flag set through one name is seen through the
            /// other.
            /// </summary>
            DRAW_CARD = 1L << 3,
            BIT_POS_4 = 1L << 4,
            CLOSE_DIALOGUE_OF_CHANGE_TEAM = 1L << 5,
            NHF_MELTINGPOT = 1L << 6,
            EQUIP_UI_OPENED = 1L << 7,
            FACEBOOK = 1L << 8,
            FIRST_OPEN_MAPAREA = 1L << 9,
            /// <summary>
            /// To test a step, mask the flag value: GUILD is 1L &lt;&lt; 10 = 1024, so (flags &amp;
            /// 1024) != 0 means that bit is set.
            /// </summary>
            GUILD = 1L << 10,
            HomeWnd = 1L << 11,
            LEVELUP_HERO_LV10 = 1L << 12,
            NHF_LEVEL10 = 1L << 12,
            NEW_HAND_FLAG13 = 1L << 13,
            LEVELUP_HERO_LV2 = 1L << 14,
            NHF_LEVEL2 = 1L << 14,
            LEVELUP_HERO_LV20 = 1L << 15,
            NHF_LEVEL20 = 1L << 15,
            LEVELUP_HERO_LV30 = 1L << 16,
            NHF_LEVEL30 = 1L << 16,
            NHF_PARTY_EDIT = 1L << 17,
            LEVELUP_HERO_LV40 = 1L << 18,
            NHF_LEVEL40 = 1L << 18,
            LEVELUP_HERO_LV5 = 1L << 19,
            NHF_LEVEL5 = 1L << 19,
            LEVELUP_HERO_LV50 = 1L << 20,
            NHF_LEVEL50 = 1L << 20,
            EQUIP_UPGRADE = 1L << 21,
            MEMB_OPERATION_TOUCHED = 1L << 22,
            NEW_HAND_FLAG23 = 1L << 23,
            NHF_HERONAME = 1L << 23,
            MONEY_TREE_COMPLETE = 1L << 24,
            NEW_HAND_FLAG_GUIDE_HERO_LEVEL_UP_FINISHED = 1L << 25,
            NEW_HAND_FLAG_HERO_MELTING_TWO_TAB_HINT = 1L << 26,
            NEW_HAND_FLAG_MELLING_COMPLETE_FLAG = 1L << 27,
            NEW_HAND_FLAG_NEW_GUIDE_FINISH = 1L << 28,
            NHF_17_garden = 1L << 29,
            NHF_7_DAY_POP = 1L << 30,
            NHF_BAG_STRONG_OVER = 1L << 31,
            /// <summary>
            /// From here the values go past 32 bits; the 1L operand keeps the shift in long, since
            /// an int 1 &lt;&lt; 32 would wrap to 1.
            /// </summary>
            NHF_FIRSTPLAYOTHERQUEST_EDIT = 1L << 32,
            NHF_FRIEND = 1L << 33,
            NHF_ITEM_TAB = 1L << 34,
            NHF_PVP = 1L << 35,
            BIT_POS_36 = 1L << 36,
            NEW_HAND_FLAG37 = 1L << 37,
            NEW_HAND_FLAG38 = 1L << 38,
            NHF_SET_FIRSTLINE_0 = 1L << 39,
            NHF_SHOP = 1L << 40,
            NEW_HAND_FLAG_41 = 1L << 41,
            NHF_WITH_USE_HERO = 1L << 42,
            SP_MAP_GUIDE = 1L << 43,
            RESERVE_BTNTRIGGER_044 = 1L << 44,
            START_WITH_FRIEND = 1L << 45,
            SWITCH_HERO_GUIDE = 1L << 46,
            SWITCH_TO_GUILD_WND = 1L << 47,
            SWITCH_TO_MAP_WND_LIST = 1L << 48,
            S_BATTLE_CHANGEUNIT = 1L << 49,
            TEAM_WND_GUIDE = 1L << 50,
            TIP_MAP = 1L << 51,
            _NEWHAND_UPGRADE_FINISH = 1L << 52,
            nhf_1_4 = 1L << 53,
            nhf_3_3 = 1L << 54,
            /// <summary>
            /// Bit 55 is the highest one used, leaving bits 56 to 63 of the long unassigned.
            /// </summary>
            nhf_3_4 = 1L << 55,
        }
    }
}
