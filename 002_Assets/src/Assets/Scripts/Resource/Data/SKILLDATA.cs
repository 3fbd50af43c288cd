/*
 * Defines a skill record: enums for kind, target and action, a set of static skill IDs, and fields
 * filled through base-class getters, including two buff ID and value pairs.
 */
using UnityEngine;
using System;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    public class _SKILLDATA_ : _GAMEDATA_<_SKILLDATA_>
    {
        /// <summary>
        /// ATK and HEAL are aliases, equal to DMG (1) and RECOVERY (2); cActType holds the raw byte
        /// to compare.
        /// </summary>
        public enum ActType : byte
        {
            BUFF = 0,
            DMG,
            RECOVERY,
            ATK = DMG, HEAL = RECOVERY
        }

        public enum Type : byte
        {
            NORMAL = 0,
            ACTIVE,
            PASSIVE
        }
        /// <summary>
        /// Members run 0 to 8, and each alias on the last two lines equals an earlier member, e.g.
        /// ENEMY_PIERCE is ENEMY_THROUGH, 8, so a switch cannot list both as cases.
        /// </summary>
        public enum Target : byte
        {
            MYSELF = 0,
            MY_ONE,
            ENEMY_ONE,
            MY_ALL,
            ENEMY_ALL,
            MY_SWEEP,
            ENEMY_SWEEP,
            MY_THROUGH,
            ENEMY_THROUGH,
            SELF = MYSELF, ALLY = MY_ONE, ENEMY = ENEMY_ONE, ALLY_ALL = MY_ALL,
            ALLY_JN = MY_SWEEP, ENEMY_JN = ENEMY_SWEEP, ALLY_PIERCE = MY_THROUGH, ENEMY_PIERCE = ENEMY_THROUGH,
        }
        public static uint BerserkID = 9999999;
        public static uint BubbleHeal = 9999995;
        public static uint BubbleHeal2 = 9999996;
        public static uint BubbleBomb = 9999997;
        public static uint BubbleBomb2 = 9999998;
        public static uint RecommendBuff = 9999994;
        public static uint RecommendDebuff = 9999993;
        public string pName = GetString("name");
        public string pIcon = GetString("icon");
        public uint uEffect = GetUInt("effect");//EffectID
        public byte cType = GetByte("type");
        public byte cTarget = GetByte("target");
        public byte cActType = GetByte("acttype");
        public float fAtkScale = GetFloat("atkscale");
        public float fAtkAdd = GetFloat("atkadd");
        public uint uBuff1 = GetUInt("buff1");
        public float fBProb1 = GetFloat("bprob1");
        public uint uBuff2 = GetUInt("buff2");
        public float fBProb2 = GetFloat("bprob2");
    }




}
