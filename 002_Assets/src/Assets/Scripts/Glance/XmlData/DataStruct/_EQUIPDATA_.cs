/*
 * Describes one equipment row, read from the table's columns when constructed, along with
 * reinforcement tuning constants and two static helpers. GetReinProb shrinks a base value by the
 * square root of the reinforcement count plus one. GetChangeCostMoney prices a change by the
 * equipment's rank.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;

namespace TELRELIN.GameData
{
    public class _EQUIPDATA_ : _GAMEDATA_<_EQUIPDATA_>
    {
        public enum Type : byte             //种类
        {
            WEAPON   = 1, //武器
            ARMOR    = 2,  //防具
        }
        public enum EffectType : byte
        {
            HP      =1,                     //体力系数 
            ATK     =2,                     //攻击系数    
            DEF     =3,                     //防御系数
            CRIT    =4,                      //暴击系数
        }
        public enum ATTRIB : byte           //cAttrib
        {
            R = 1, G = 2, B = 3,
        }
        public const float HP_REIN_SCALE = 0.01f;
        public const float HP_REIN_ADD = 50f;     
        public const float ATK_REIN_SCALE = 0.01f;
        public const float ATK_REIN_ADD = 5;  
        public const float DEF_REIN_SCALE = 0.01f;
        public const float DEF_REIN_ADD = 5;    
        public const float CRIT_REIN_SCALE = 0.01f;
        public const float CRIT_REIN_ADD = 0.01f;

        public const float REIN_SPVAL_ATTRIB_SCALE = 2f;

        /// <summary>
        /// cType and cAttrib are read as raw bytes, so values outside the Type and ATTRIB enums are
        /// not checked here.
        /// </summary>
        public byte cType       = GetByte("type");
        public string pIcon     = GetString("icon");
        public string pName     = GetString("name");
        public byte cRank       = GetByte("rank");
        public byte cAttrib     = GetByte("attrib");
        public int nMoneyPrice  = GetInt("money_price");
        public uint uNSkill     = GetUInt("nskill");
        public uint uHPCap      = GetUInt("hp_cap");
        public uint uATKCap     = GetUInt("atk_cap");
        public uint uDEFCap     = GetUInt("def_cap");
        public uint uCRITCap    = GetUInt("crit_cap");
        public string pComment  = GetString("comment");

        public int nHP          = GetInt("hp");
        public float fHPRate     = GetFloat("hprate");
        public int nATK         = GetInt("atk");
        public float fATKRate    = GetFloat("atkrate");
        public int nDEF         = GetInt("def");
        public float fDEFRate    = GetFloat("defrate");
        public float fCRIT       = GetFloat("crit");
        /// <summary>
        /// Needs no body, because the field initializers above read the current table row as the
        /// record is created.
        /// </summary>
        public _EQUIPDATA_()
        {
		}
        /// <summary>
        /// Divides nSPVal by sqrt(uReinCnt + 1), so a count of 0 returns nSPVal unchanged; for
        /// example, 0.6 with 3 reinforcements gives 0.6 / 2 = 0.3.
        /// </summary>
        public static float GetReinProb(float nSPVal, uint uReinCnt)
        {
            return (float)(nSPVal / Math.Sqrt(uReinCnt + 1));
        }
        /// <summary>
        /// Costs 2000 per rank for ranks 1 to 7, so rank 4 costs 8000; a null record or any other
        /// rank returns 0.
        /// </summary>
        public static int GetChangeCostMoney(_EQUIPDATA_ equipData)
        {
            if (equipData == null)
                return 0;
            int tTotalMoney = 0;
            switch (equipData.cRank)
            {
                case 1:
                    tTotalMoney = 2000;
                    break;
                case 2:
                    tTotalMoney = 4000;
                    break;
                case 3:
                    tTotalMoney = 6000;
                    break;
                case 4:
                    tTotalMoney = 8000;
                    break;
                case 5:
                    tTotalMoney = 10000;
                    break;
                case 6:
                    tTotalMoney = 12000;
                    break;
                case 7:
                    tTotalMoney = 14000;
                    break;
            }

            return tTotalMoney;
        }
    }
}
