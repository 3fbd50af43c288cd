/*
 * Holds one hero row read from the table, plus static rules computed from hero rank and stats:
 * rank-up chance, rank experience, level caps, rank and picture names, team cost, charm, and the
 * experience and money involved in melting heroes. Most helpers take DB_HERO_DATA records, look up
 * the matching row through GetData by uXID, and skip ids that have no row. Several of them share
 * rank-indexed tables for ranks 1 to 10, where ranks outside that range add nothing.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameClient;
using System;

namespace TELRELIN.GameData
{
    public class _HERODATA_ : _GAMEDATA_<_HERODATA_>
    {
        //上阶概率
        public const int RANK_UP_PROB_PER_RANK_MONEY = 100;
        public const int RANK_UP_PROB_PER_RANK_POINT = 100;
        /// <summary>
        /// Money rank-ups start from a base of 50 and point rank-ups from 100; both add 100 per
        /// rank by which the sub hero's rank exceeds the main hero's, as used in RankUpProb.
        /// </summary>
        public const int RANK_UP_PROB_BASE_RANK_MONEY = 50;
        public const int RANK_UP_PROB_BASE_RANK_POINT = 100;

        /// <summary>
        /// HERO_LIMIT_UP_RANK is the player rank from which the instance GetLvMax raises the cap by
        /// HERO_LIMIT_UP. HERO_LIMIT_UP is also the per-attribute count that earns the larger
        /// melting bonus, so changing it affects both.
        /// </summary>
        public const int HERO_LIMIT_UP_RANK = 58;
        public const int HERO_LIMIT_UP = 10;

        /// <summary>
        /// Together these give a level cap of rank * 5 + 20, as used by GetLvMax.
        /// </summary>
        public const uint MAX_LV_PER_RANK = 5;
        public const uint MAX_LV_BASE_RANK = 20;

        public static uint[] SP_RANKUP_HERO = new uint[] { 1, 101, 201, 301, 401, 501, 601 };

        public enum Rank : byte
        {
            GOD = 1,  //神速
            IMMORTAL,  //无双
            EMPEROR,  //帝王
            PRIMEMINISTER, //丞相
            COMMANDER,  //统帅
            GENERAL,  //远征将
            SOLDIER,  //出征士
        }

        public enum ATTRIB : byte       //cAttrib
        {
            R = 1, G = 2, B = 3,
        }

        public enum HERO_GROUP : byte   //GroupData.cGroup
        {
            DARK = 1, HEAVEN = 2, ELF = 3, HUMAN = 4, MONSTER = 5,
        }

        #region Protected
        public uint uPicid = GetUInt("pic_id");
        public string pName = GetString("name");
        public byte cRank = GetByte("rank");
        public uint uCost = GetUInt("cost");

        private int nMoneyPrice = GetInt("money_price");
        public byte cAttrib = GetByte("attrib");    //属性1:枪，2:剑，3:弓
        public byte cRadio = GetByte("radio");      //阵种


        public uint uAFSkill = GetUInt("afskill");
        public uint uARSkill = GetUInt("arskill");
        public uint uPFSkill = GetUInt("pfskill");
        public uint uPRSkill = GetUInt("prskill");

        public float fHPRate = GetFloat("hprate");
        public float fATKRate = GetFloat("atkrate");
        public float fDEFRate = GetFloat("defrate");
        public float fCRIT = GetFloat("crit");

        public string pComment = GetString("comment");

        public uint uRankUp = GetUInt("rankup");
        public uint[] uRankUpItems = GetUIntToArray("rankup_item", 5);
        public int[] nRankUpItemNum = GetintToArray("rankup_item_num", 5);
        public int nATK = GetInt("atk");
        public int nDEF = GetInt("def");
        public int nHP = GetInt("hp");
        public uint uExp = GetUInt("exp");
        public uint uWeapon = GetUInt("weapon");
        public uint uArmor = GetUInt("armor");
        #endregion
        public _HERODATA_()
        {
            // The field initializers have already run here, so this lifts a zero or negative price
            // to 1, and SellPrice and GetTotalMoney never count less than 1 per hero.
            if (nMoneyPrice <= 0)
            {
                nMoneyPrice = 1;
            }
        }



        /// <summary>
        /// 武将上阶概率
        /// </summary>
        /// <param name="t_cMainRank">主武将品阶</param>
        /// <param name="t_cSubRank">副武将品阶</param>
        /// <param name="bPoint">是否由积分获得</param>
        /// <returns></returns>
        public static int RankUpProb(byte t_cMainRank, byte t_cSubRank, bool bPoint = false)
        {

            // A main rank above the sub rank returns 0 without further math.
            if (t_cMainRank > t_cSubRank)
            {
                return 0;
            }
            int nProb = 0;
            if (bPoint)
            {
                // The sum is divided by the main rank in integer arithmetic before ToInt, so
                // fractions are dropped. With money, main 2 and sub 3 give (100 + 50) / 2 = 75;
                // with points they give (100 + 100) / 2 = 100.
                nProb = Utility.ToInt(((t_cSubRank - t_cMainRank) * RANK_UP_PROB_PER_RANK_POINT + RANK_UP_PROB_BASE_RANK_POINT) / t_cMainRank);
            }
            else
            {
                nProb = Utility.ToInt(((t_cSubRank - t_cMainRank) * RANK_UP_PROB_PER_RANK_MONEY + RANK_UP_PROB_BASE_RANK_MONEY) / t_cMainRank);
            }
            // Capped at 100; for example, money with main 1 and sub 3 gives 250 and returns 100.
            if (nProb > 100)
            {
                nProb = 100;
            }
            return nProb;
        }
        /// <summary>
        /// 武将品阶经验值
        /// </summary>
        /// <param name="t_cRank"></param>
        /// <returns></returns>
        public static uint RankExp(byte t_cRank)
        {
            // Doubles with each rank: rank 1 needs 300 and rank 3 needs 1200.
            return (uint)(Math.Pow(2, t_cRank) * 150);
        }

        public int SellPrice()
        {
            return nMoneyPrice;
        }

        public int nLvMax
        {
            // Uses the static cap, without the player-rank bonus of the instance overload.
            get { return GetLvMax(cRank); }
        }

        public static uint GetTotalCost(DB_HERO_DATA[] totalHeros)
        {
            if (totalHeros == null)
                return 0;
            uint totalCost = 0;
            // Builds a ProtoHero per record to read its team position and table row, and adds the
            // cost of each hero not placed in Sub_1 or Sub_2; a null array gives 0.
            foreach (DB_HERO_DATA hero in totalHeros)
            {
                ProtoHero teamHero = new ProtoHero(hero);
                if (teamHero.TeamPos != CTeamPos.Sub_1 && teamHero.TeamPos != CTeamPos.Sub_2)
                    totalCost += teamHero.XmlData.uCost;
            }
            return totalCost;
        }
        public int GetCommission(DB_HERO_DATA aHeros)
        {
            if (aHeros == null)
                return 0;

            int totalMoney = 0;
            //每级基础价格2500
            totalMoney = aHeros.nLevel * 2500 + GetData(aHeros.uXID).cRank * 10000;
            return totalMoney;
        }

        /// <summary>
        /// 根据品阶，获得可达到的最大等级
        /// </summary>
        /// <param name="cInputRank">品阶</param>
        /// <returns></returns>
        public static int GetLvMax(byte cInputRank)
        {
            // Rank 3 gives 3 * 5 + 20 = 35.
            return (int)(cInputRank * MAX_LV_PER_RANK + MAX_LV_BASE_RANK);
        }

        public static string GetRankString(byte cInputRank)
        {
            // Ranks 1 to 10 map to consecutive string ids in _STRINGDATA_; any other rank gives an
            // empty string.
            switch (cInputRank)
            {
                case 1:
                    return _STRINGDATA_.GetString(0x89);
                case 2:
                    return _STRINGDATA_.GetString(0x8A);
                case 3:
                    return _STRINGDATA_.GetString(0x8B);
                case 4:
                    return _STRINGDATA_.GetString(0x8C);
                case 5:
                    return _STRINGDATA_.GetString(0x8D);
                case 6:
                    return _STRINGDATA_.GetString(0x8E);
                case 7:
                    return _STRINGDATA_.GetString(0x8F);
                case 8:
                    return _STRINGDATA_.GetString(0x90);
                case 9:
                    return _STRINGDATA_.GetString(0x91);
                case 10:
                    return _STRINGDATA_.GetString(0x92);
                default:
                    break;
            }
            return string.Empty;
        }

        public int GetLvMax(byte cInputRank, int nPlayerRank)
        {
            // Adds 10 levels once the player rank reaches 58, so rank 3 gives 45 instead of 35.
            if (nPlayerRank >= HERO_LIMIT_UP_RANK)
                return (int)(cInputRank * MAX_LV_PER_RANK + MAX_LV_BASE_RANK + HERO_LIMIT_UP);
            return (int)(cInputRank * MAX_LV_PER_RANK + MAX_LV_BASE_RANK);
        }



        /// <summary>
        /// Sums each hero's table price, which the constructor keeps at 1 or more; null or empty
        /// input gives 0.
        /// </summary>
        public static int GetTotalMoney(DB_HERO_DATA[] totalHero)
        {
            if (totalHero == null || totalHero.Length == 0)
                return 0;
            int totalMoney = 0;
            for (int i = 0; i < totalHero.Length; i++)
            {
                _HERODATA_ heroData = GetData(totalHero[i].uXID);
                if (heroData == null)
                    continue;
                totalMoney += heroData.nMoneyPrice;

            }
            return totalMoney;
        }

        /// <summary>
        /// Adds a fixed charm per rank: 0 for ranks 1 and 2, rising to 200 at rank 10. Unknown ids
        /// and ranks outside 1 to 10 add nothing.
        /// </summary>
        public static int GetTotalCharm(DB_HERO_DATA[] totalHero)
        {
            if (totalHero == null || totalHero.Length == 0)
                return 0;
            int totalCharm = 0;
            for (int i = 0; i < totalHero.Length; i++)
            {
                _HERODATA_ heroData = GetData(totalHero[i].uXID);
                if (heroData == null)
                    continue;
                switch (heroData.cRank)
                {
                    case 1:
                        totalCharm += 0;
                        break;
                    case 2:
                        totalCharm += 0;
                        break;
                    case 3:
                        totalCharm += 3;
                        break;
                    case 4:
                        totalCharm += 7;
                        break;
                    case 5:
                        totalCharm += 16;
                        break;
                    case 6:
                        totalCharm += 35;
                        break;
                    case 7:
                        totalCharm += 80;
                        break;
                    case 8:
                        totalCharm += 125;
                        break;
                    case 9:
                        totalCharm += 165;
                        break;
                    case 10:
                        totalCharm += 200;
                        break;
                }
            }

            return totalCharm;
        }

        /// <summary>
        /// Uses the same rank table as GetTotalCharm for a single hero; a null record or an unknown
        /// id gives 0.
        /// </summary>
        public static int GetCharm(DB_HERO_DATA dBheroData)
        {
            if (dBheroData == null)
                return 0;
            _HERODATA_ heroData = GetData(dBheroData.uXID);
            if (heroData == null)
                return 0;
            int totalCharm = 0;
            switch (heroData.cRank)
            {
                case 1:
                    totalCharm = 0;
                    break;
                case 2:
                    totalCharm = 0;
                    break;
                case 3:
                    totalCharm = 3;
                    break;
                case 4:
                    totalCharm = 7;
                    break;
                case 5:
                    totalCharm = 16;
                    break;
                case 6:
                    totalCharm = 35;
                    break;
                case 7:
                    totalCharm = 80;
                    break;
                case 8:
                    totalCharm = 125;
                    break;
                case 9:
                    totalCharm = 165;
                    break;
                case 10:
                    totalCharm = 200;
                    break;
            }
            return totalCharm;
        }

        public static int GetMeltingExp(DB_HERO_DATA[] totalHero, C2M_EatHero.COST_TYPE type)
        {
            if (totalHero == null || totalHero.Length == 0)
                return 0;

            // Counts heroes per cAttrib value 1, 2 and 3 for the bonus below; other values are not
            // counted.
            int[] attrib = new int[3];

            double fReturnExp = 0;
            for (int i = 0; i < totalHero.Length; i++)
            {
                _HERODATA_ heroData = GetData(totalHero[i].uXID);
                if (heroData == null)
                    continue;
                float tempExp = 0;
                switch (heroData.cRank)
                {
                    case 1:
                        tempExp += 250;
                        break;
                    case 2:
                        tempExp += 600;
                        break;
                    case 3:
                        tempExp += 1550;
                        break;
                    case 4:
                        tempExp += 2800;
                        break;
                    case 5:
                        tempExp += 3500;
                        break;
                    case 6:
                        tempExp += 5500;
                        break;
                    case 7:
                        tempExp += 9000;
                        break;
                    case 8:
                        tempExp += 11500;
                        break;
                    case 9:
                        tempExp += 14500;
                        break;
                    case 10:
                        tempExp += 19000;
                        break;
                }
                // Each hero adds a rank base, plus 70% of its current lExp, plus the table's uExp.
                fReturnExp += tempExp + Convert.ToDouble(totalHero[i].lExp) * 0.7 + heroData.uExp;
                if (heroData.cAttrib == 1)
                {
                    attrib[0]++;

                }
                else if (heroData.cAttrib == 2)
                {
                    attrib[1]++;

                }
                else if (heroData.cAttrib == 3)
                {
                    attrib[2]++;

                }
            }
            // Each attribute adds 0.5 at 10 or more heroes, or 0.2 at 5 to 9, so the bonuses add
            // up to at most 1.5.
            double nBonus = 0;
            if (attrib[0] >= HERO_LIMIT_UP)
            {
                nBonus += 0.5;
            }
            else if (attrib[0] >= 5)
            {
                nBonus += 0.2;
            }
            if (attrib[1] >= HERO_LIMIT_UP)
            {
                nBonus += 0.5;
            }
            else if (attrib[1] >= 5)
            {
                nBonus += 0.2;
            }
            if (attrib[2] >= HERO_LIMIT_UP)
            {
                nBonus += 0.5;
            }
            else if (attrib[2] >= 5)
            {
                nBonus += 0.2;
            }

            // Money returns exp * (1 + bonus), and points a further 1.2 times that; any other cost
            // type returns 0. Five rank-1 heroes of attribute 1, with no exp and a table uExp of
            // 0, give 1250 * 1.2 = 1500 by money and 1800 by points.
            if(type == C2M_EatHero.COST_TYPE.MONEY)
                return Convert.ToInt32(fReturnExp * (1 + nBonus));
            else if(type == C2M_EatHero.COST_TYPE.POINT)
                return Convert.ToInt32(fReturnExp * (1 + nBonus) * 1.2);
            else
                return 0;

        }

        public static int GetMeltingCostMoney(DB_HERO_DATA[] totalHero)
        {
            if (totalHero == null || totalHero.Length == 0)
                return 0;

            float fTotalMoney = 0;
            foreach (DB_HERO_DATA hero in totalHero)
            {
                _HERODATA_ heroData = GetData(hero.uXID);
                if (heroData == null) continue;
                // Each rank's fee is one tenth of the base experience for that rank in
                // GetMeltingExp.
                switch (heroData.cRank)
                {
                    case 1:
                        fTotalMoney += 25;
                        break;
                    case 2:
                        fTotalMoney += 60;
                        break;
                    case 3:
                        fTotalMoney += 155;
                        break;
                    case 4:
                        fTotalMoney += 280;
                        break;
                    case 5:
                        fTotalMoney += 350;
                        break;
                    case 6:
                        fTotalMoney += 550;
                        break;
                    case 7:
                        fTotalMoney += 900;
                        break;
                    case 8:
                        fTotalMoney += 1150;
                        break;
                    case 9:
                        fTotalMoney += 1450;
                        break;
                    case 10:
                        fTotalMoney += 1900;
                        break;
                }
            }
            // Scales the fee by (2 / n) to the 1/4 power. Two heroes pay the plain sum, one pays
            // about 1.19 times it, and sixteen rank-1 heroes pay 400 * 0.595, about 238.
            return System.Convert.ToInt32(fTotalMoney * System.Math.Pow(2f / totalHero.Length, 0.25));

        }

        public static bool CanDelete(uint uXmlID)
        {
            // Ids strictly between 1000 and 2000 cannot be deleted; 1000 and 2000 themselves can.
            if (uXmlID < 2000 && uXmlID > 1000)
                return false;
            return true;
        }

        public static bool CanInTeam(uint uXmlID)
        {
            _HERODATA_ heroData = GetData(uXmlID);
            if (heroData == null)
                return false;
            // Unknown ids are refused. Two specific picture ids are kept out of teams, and CanSell
            // and CanEat each refuse one of them.
            if (heroData.uPicid == 110024 || heroData.uPicid == 100022)
                return false;
            return true;
        }

        public static bool CanSell(uint uXmlID)
        {
            _HERODATA_ heroData = GetData(uXmlID);
            if (heroData == null)
                return false;
            if (heroData.uPicid == 110024)
                return false;
            return true;
        }

        public static bool CanEat(uint uXmlID)
        {
            _HERODATA_ heroData = GetData(uXmlID);
            if (heroData == null)
                return false;
            if (heroData.uPicid == 100022)
                return false;
            return true;
        }

        public static string GetPicName(byte cRank, string pCountry)
        {
            // Only the country codes CH, CHT and CHL with ranks 2, 3, 6 or 8 get the _ch suffix:
            // rank 3 under CH gives "rank3_ch", while rank 4 gives "rank4".
            if (pCountry == "CH" || pCountry == "CHT" || pCountry == "CHL")
            {
                if (cRank == 2 || cRank == 3 || cRank == 6 || cRank == 8)
                    return "rank" + cRank + "_ch";
            }
            return "rank" + cRank;
        }

    }
}
