/*
 * Describes one item row and derives from its type whether the item is directly usable. Two static
 * helpers support smithing: one gives the money cost of upgrading with a set of items, the other
 * the upgrade chance those items give a hero's weapon or armor. Both look up each DB_ITEM_DATA by
 * uXID and skip ids with no row. The odds helper also reads the hero's equipment row through
 * _EQUIPDATA_, together with the hero's reinforcement counts.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;

namespace TELRELIN.GameData
{
    public class _ITEMDATA_ : _GAMEDATA_<_ITEMDATA_>
    {
        public enum Type : byte
        {
            ITEM      = 0,
            ALCHEMY   = 1,
            EQUIP     = 2,
            ITEM_BOX  = 3,
            MONEY     = 4,
            LINK      = 5,
            MERC_BOX  = 6,
            AP        = 7,
            SHOP      = 8,
            SMITH_R   = 9,
            SMITH_G   = 10,
            SMITH_B   = 11,
            FRIEND_FEEL = 12,
            POINT     = 13,
            RANKUP    = 14,
        }

        // values of the type column as the client names them (M_ITEM = Type.ITEM, EQUIP = Type.EQUIP)
        public enum ITEM_TYPE : byte
        {
            M_ITEM = 0, M_GOLDBAR = 15, M_LOOP, M_TREAS, M_TREASKEY, M_TREAS_MISSION, M_SCROLL, M_EXPITEM, M_PRAYER, M_REGENERATE,
        }

        public enum ItemType : byte
        {
            EQUIP = 2, CARDITEM = 24, MATERIALITEM, UNLOCKEQUIP, RARE,
        }

        public enum EquipType : byte
        {
            WEAPON  = 1,
            ARMOR   = 2,
        }

        /// <summary>
        /// Set only in the constructor, from cType.
        /// </summary>
        public bool bCanUse;

        public string   pIcon           = GetString("icon");
        public byte     cRadio          = GetByte("radio");
        public string   pName           = GetString("name");
        public byte     cRank           = GetByte("rank");
        public byte     cType           = GetByte("type");
        public int      nMoneyPrice     = GetInt("money_price");
        public uint     uStackNum       = GetUInt("stack_num");
        public uint     uMergeID        = GetUInt("merge_id");
        public int      nSPVal          = GetInt("sp_val");
        public int      nOpenMoney      = GetInt("open_money");
        public int      nOpenPoint      = GetInt("open_point");
        public string   pComment        = GetString("comment");
        public _ITEMDATA_()
        {
            // Runs after the field initializers, so cType is already read. Eight types count as
            // usable: ALCHEMY, ITEM_BOX, MONEY, LINK, MERC_BOX, AP, SHOP and POINT. ITEM, EQUIP,
            // the smithing types, FRIEND_FEEL, RANKUP and values outside the enum do not.
            bCanUse = cType == (byte)Type.ALCHEMY ||
                      cType == (byte)Type.ITEM_BOX ||
                      cType == (byte)Type.MONEY ||
                      cType == (byte)Type.LINK ||
                      cType == (byte)Type.MERC_BOX ||
                      cType == (byte)Type.AP ||
                      cType == (byte)Type.SHOP ||
                      cType == (byte)Type.POINT;
        }
        /// <summary>
        /// Has the same shape as the hero melting fee: a rank table for ranks 1 to 7 (2500 up to
        /// 90000), scaled by (2 / n) to the 1/4 power. Two rank-1 items cost 5000, and one costs
        /// about 2973.
        /// </summary>
        public static int GetUpgradeCostMoney(DB_ITEM_DATA[] totalItem)
        {
            if (totalItem == null || totalItem.Length == 0)
                return 0;

            float fTotalMoney = 0;
            foreach(DB_ITEM_DATA item in totalItem)
            {
                _ITEMDATA_ itemData = GetData(item.uXID);
                if (itemData == null) continue;
                switch (itemData.cRank)
                {
                    case 1:
                        fTotalMoney += 2500;
                        break;
                    case 2:
                        fTotalMoney += 6000;
                        break;
                    case 3:
                        fTotalMoney += 15500;
                        break;
                    case 4:
                        fTotalMoney += 28000;
                        break;
                    case 5:
                        fTotalMoney += 35000;
                        break;
                    case 6:
                        fTotalMoney += 55000;
                        break;
                    case 7:
                        fTotalMoney += 90000;
                        break;
                }
            }

            return System.Convert.ToInt32( fTotalMoney * System.Math.Pow(2f / totalItem.Length, 0.25));
        }

        public static int GetGetUpgradeOdds(DB_ITEM_DATA[] totalItem, DB_HERO_DATA dbHeroData, byte equipType)
        {
            // Null or empty items, a null hero, or an equipType of 0 give 0.
            if (totalItem == null || totalItem.Length == 0 || dbHeroData == null || equipType == 0)
                return 0;

            float fHeroRein = 0;
            _EQUIPDATA_ equipData = new _EQUIPDATA_();
            // equipType 1 reads the weapon and its four reinforcement counts, and 2 reads the
            // armor; any other value keeps the freshly built record and a count of 0.
            if (equipType == 1)
            {
                equipData = _EQUIPDATA_.GetData(dbHeroData.uWeapon);
                fHeroRein = dbHeroData.uWReinATK + dbHeroData.uWReinDEF + dbHeroData.uWReinHP + dbHeroData.uWReinCRIT;
            }
            else if(equipType == 2)
            {
                equipData = _EQUIPDATA_.GetData(dbHeroData.uArmor);
                fHeroRein = dbHeroData.uAReinATK + dbHeroData.uAReinDEF + dbHeroData.uAReinHP + dbHeroData.uAReinCRIT;
            }
            
            double Odds = 0;
            for (int i = 0; i < totalItem.Length; i++)
            {
                _ITEMDATA_ itemData = GetData(totalItem[i].uXID);
                // Only SMITH_R, SMITH_G and SMITH_B items add odds; all others are skipped.
                if (itemData == null || (itemData.cType != (byte)Type.SMITH_R && itemData.cType != (byte)Type.SMITH_G && itemData.cType != (byte)Type.SMITH_B))
                    continue;

                float tTotalOdds = 0;
                // Ranks 1 to 7 give 0.2 to 0.8, a tenth of rank plus one, each divided by
                // sqrt(reinforcements + 1), so more reinforcement lowers each item's share; other
                // ranks give 0.
                switch (itemData.cRank)
                {
                    case 1:
                        tTotalOdds += 0.2f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 2:
                        tTotalOdds += 0.3f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 3:
                        tTotalOdds += 0.4f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 4:
                        tTotalOdds += 0.5f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 5:
                        tTotalOdds += 0.6f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 6:
                        tTotalOdds += 0.7f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                    case 7:
                        tTotalOdds += 0.8f / (float)System.Math.Sqrt(fHeroRein + 1);
                        break;
                }

                // && binds tighter than ||, so this tests three pairs. Items whose color matches
                // the equipment's cAttrib value 1, 2 or 3 (compared through the EffectType HP, ATK
                // and DEF values) count double.
                if (itemData.cType == (byte)Type.SMITH_R && equipData.cAttrib == (byte)_EQUIPDATA_.EffectType.HP ||
                    itemData.cType == (byte)Type.SMITH_G && equipData.cAttrib == (byte)_EQUIPDATA_.EffectType.ATK ||
                    itemData.cType == (byte)Type.SMITH_B && equipData.cAttrib == (byte)_EQUIPDATA_.EffectType.DEF)
                    Odds += tTotalOdds * 2;
                else
                    Odds += tTotalOdds;
            }
            // Sums the odds and returns them as a truncated percentage. One rank-3 SMITH_R item on
            // a weapon with cAttrib 1 and 3 reinforcements gives 0.4 / 2 * 2 = 0.4, returned as
            // 40.
            return (int)(Odds * 100);
        }

    }
}
