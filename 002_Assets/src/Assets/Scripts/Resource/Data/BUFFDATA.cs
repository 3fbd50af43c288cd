/*
 * Defines a buff record whose field initializers each call a base-class getter with a column key,
 * plus a BuffType enum and three static map IDs.
 */
using UnityEngine;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    public class _BUFFDATA_ : _GAMEDATA_<_BUFFDATA_>
    {
        /// <summary>
        /// Values run 1 to 15 in declaration order (ATK_ADD 1, DEF_ADD 2, up to RESIST_DAMAGE 15),
        /// so 0 names no member; cBuffType holds the raw byte to compare against these.
        /// </summary>
        public enum BuffType : byte
        {
            ATK_ADD = 1,
            DEF_ADD,
            HP_RECOVERY,
            DIZZY,
            STONE,
            SILENT,
            SLEEP,
            SP_RECOVERY,
            TREASURE_ADD,
            ANTI_DEBUFF,
            RESIST_DIZZY,
            RESIST_STONE,
            RESIST_SILENT,
            RESIST_SLEEP,
            RESIST_DAMAGE,
        }
        public static uint MapPoison = 99993;
        public static uint MapSilent = 99992;
        public static uint MapSleep = 99991;

        public string pName = GetString("name");
        public string pIcon = GetString("icon");
        public string pEffect = GetString("effect");
        public byte cFoot = GetByte("foot");
        public byte cDebuff = GetByte("debuff");
        public byte cBuffType = GetByte("bufftype");
        public float fBuffScale = GetFloat("buffscale");
        public float fBuffAdd = GetFloat("buffadd");
        public int nBuffDur = GetInt("buffdur");

    }
}
