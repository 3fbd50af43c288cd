/*
 * Loads adventure rows, registers every constructed row in a static table grouped by its group
 * column, and picks rows from a group by level. GetAdvantureData returns one fixed row for a
 * level, GetRandomAdvantureData draws a weighted random row from the lowest qualifying level, and
 * GetExp rolls an experience reward from the row's range. Field initializers run before the
 * constructor body, so nGroup is already read when the row registers itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData
{
    /// <summary>
    /// GAMEDATA_KEY : KEY_ID
    /// </summary>
    public class _ADVANTRUE_ : _GAMEDATA_<_ADVANTRUE_>
    {
        /// <summary>
        /// Keyed by group id; each list keeps rows in construction order, and this class never
        /// clears it.
        /// </summary>
        public static SortedList<int, List<_ADVANTRUE_>> AdvantureGroupList = new SortedList<int,List<_ADVANTRUE_>>();
        public enum CostType
        {
            POINT,
            MONEY,
            Item,
            /// <summary>
            /// DIAMOND shares the value of POINT, and LABA_PLAYER that of MONEY.
            /// </summary>
            DIAMOND = POINT, LABA_PLAYER = MONEY,
        }
        /// <summary>
        /// KEY_ID group
        /// </summary>
        public int nGroup = GetInt("group");
        public int nMapType = GetInt("pic");
        public string pName = GetString("name");
        public CostType cCostType = (CostType)GetByte("cost_type");
        public int nCostNum = GetInt("cost_num");
        public int nCostTime = GetInt("cost_time");
        public int nLv = GetInt("lv");
        public int nEventProb = GetInt("event_prob");
        public string pExp = GetString("exp");
        public int nItemProb = GetInt("item_prob");
        public uint uItemID = GetUInt("item_id");
        public _ADVANTRUE_()
        {
            if (AdvantureGroupList.ContainsKey(nGroup))
            {
                AdvantureGroupList[nGroup].Add(this);
            }
            else
            {
                List<_ADVANTRUE_> list = new List<_ADVANTRUE_>();
                list.Add(this);
                AdvantureGroupList.Add(nGroup, list);
            }
        }

       

        /// <summary>
        /// Returns null for an unknown group. The level is capped at the group's highest level,
        /// then the first row in list order whose level is at or above it wins: with rows of level
        /// 10, 20, 30 in that order, 15 yields the 20 row and 50 is capped to 30 and yields the 30
        /// row.
        /// </summary>
        public static _ADVANTRUE_ GetAdvantureData(int nGroupID,int nLv)
        {
            if (!AdvantureGroupList.ContainsKey(nGroupID))
            {
                return null;
            }
            List<_ADVANTRUE_> list = AdvantureGroupList[nGroupID];
            // 取得最大等級
            int nMaxLv = 0;
            if (list != null)
            {
                foreach (var item in list)
                {
                    if (item.nLv > nMaxLv)
                    {
                        nMaxLv = item.nLv;
                    }
                }
            }
            nLv = nLv > nMaxLv ? nMaxLv : nLv;
            foreach (var item in AdvantureGroupList[nGroupID])
            {
                
                if (nLv <= item.nLv) {  
                    return item;
                }
            }

            // Falls back to the first row of the highest-keyed group.
            return AdvantureGroupList.Values[AdvantureGroupList.Values.Count - 1][0];
        }

        /// <summary>
        /// Throws on an unknown group, because the indexer is used without a key check.
        /// </summary>
        public static _ADVANTRUE_ GetRandomAdvantureData(int nGroupID, int nLv)
        {
                List<_ADVANTRUE_> getAdvantureList = new List<_ADVANTRUE_>();
                // 取得最大等級
                int nMaxLv = AdvantureGroupList[nGroupID].Max(r => r.nLv);
                nLv = nLv > nMaxLv ? nMaxLv : nLv;
                int nMinLv = 0;
                int nTatalProb=0;
                // Collects qualifying rows that share the level of the first qualifying row; a
                // qualifying row with a different level ends the scan.
                foreach (var item in AdvantureGroupList[nGroupID])
                {
                    if (nLv <= item.nLv)
                    {
                        if (nMinLv == 0)
                        {
                            nMinLv = item.nLv;
                        }
                        else
                        {
                            if (nMinLv != item.nLv) break;
                        }
                        nTatalProb += item.nEventProb;
                        getAdvantureList.Add(item);
                   }
                }

                // Weighted pick: with weights 30 and 70 the total is 100, and a roll of 45 passes
                // the running sum of 30 and stops at 100 on the second row.
                int nTProb = Utility.GetRandomInt(1, nTatalProb);
                int nSProb = 0;
                foreach (var item in getAdvantureList)
                {
                    nSProb += item.nEventProb;
                    if (nSProb >= nTProb)
                    {
                        return item;
                    }
                }

            return getAdvantureList[getAdvantureList.Count - 1];

        }

        public long GetExp()
        {
            // pExp must hold two integers joined by one hyphen, such as 100-200; fewer parts or
            // non-numeric text throw.
            string[] aryExp = pExp.Split('-');
            return Utility.GetRandomInt(int.Parse(aryExp[0]), int.Parse(aryExp[1]));
        }
    }
}
