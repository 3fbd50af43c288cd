/*
 * Loads the draw-card table and builds, for each draw type, a list of weighted hero entries, then
 * picks an entry from such a list by weight. Load sorts the raw rows by sort and then by hero id,
 * and builds one record per row with a nonzero hero id under sequential keys. It then fills the
 * static DrawCardProb lists with one DrawProb per record whose weight for that draw type is
 * positive. CumulativeDistribution takes one of those lists and returns the index of a random
 * entry, with each entry's chance proportional to its nProb.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace TELRELIN.GameData
{
    public class DrawProb
    {
        /// <summary>
        /// Copies the hero id, army flag, sort value and the single weight for draw type i, so each
        /// list entry carries only the weight it is drawn with.
        /// </summary>
        public DrawProb(byte i, _DRAWCARDDATA_ aDraw)
        {
            uHeroID = aDraw.uHeroID;
            nProb = aDraw.nRowProbs[i];
            bArmy2 = aDraw.bArmy2;
            nSort = aDraw.nSort;
        }
        public uint uHeroID;
        public int nProb;
        public bool bArmy2;
        public int nSort;
    }

    public class _DRAWCARDDATA_ : _GAMEDATA_<_DRAWCARDDATA_>
    {
        public enum Colume : byte
        {
            DRAW_MONEY = 0,
            DRAW_MONEYx10,
            DRAW_LINK,
            DRAW_LINKx10,
            DRAW_POINT,
            DRAW_POINTx10,
            DRAW_POINT_FIRST,
            DRAW_POINT_10th,
            DRAW_POINT_CH_DRAW4,
            DRAW_POINT_CH_DRAW6,
            DRAW_POINT_CH_DRAW10,
            DRAW_POINT_CH_DRAW100,
            DRAW_POINT_CH_DRAW200,
        }

        public enum Pickup : byte
        {
            POINT = 1,
            LINK,
            MONEY,
        }

        public uint uHeroID = GetUInt("heroid");
        /// <summary>
        /// Holds one weight per draw type, indexed by the Colume value, so its length matches the
        /// enum's 13 members.
        /// </summary>
        public int[] nRowProbs = GetintToArray("prob", Enum.GetValues(typeof(Colume)).Length);
        public bool bArmy2 = GetByte("army2") > 0;
        public int nSort = GetInt("sort");
        public byte uPickup = GetByte("pickup");

        /// <summary>
        /// Indexed by Colume value and rebuilt by Load; each list follows record key order, which
        /// is the sort-then-hero-id order.
        /// </summary>
        public static List<DrawProb>[] DrawCardProb = new List<DrawProb>[Enum.GetValues(typeof(Colume)).Length];

        /// <summary>
        /// 根据ProbList中的每个概率百分比而得出的结果数
        /// 例如：ProbList中的数为80 15 5。前面包含80表示，运算CumulativeDistribution后有80%的可能性得到结果数0。
        /// </summary>
        /// <param name="ProbList"></param>
        /// <returns></returns>
        public static int CumulativeDistribution(List<DrawProb> ProbList)
        {
            // Returns -1 for a null or empty list, or for one whose weights sum to zero.
            int result = -1;
            if (ProbList == null || ProbList.Count == 0)
            {
                return result;
            }
            int all = 0;
            foreach (DrawProb dprow in ProbList)
            {
                if (dprow != null)
                {
                    all += dprow.nProb;
                }
            }
            if (all == 0)
            {
                return result;
            }
            // Picks a point within the total weight and walks the running sum. With weights 80, 15
            // and 5 the total is 100: a draw below 80 returns 0, 80 to 94 returns 1, and 95 to 99
            // returns 2.
            int ran = Utility.GetRandomInt(0, all - 1);
            int cumu = 0;
            for (int i = 0; i < ProbList.Count; i++)
            {
                DrawProb dprow = ProbList[i];
                // Null entries add no weight but still take an index, so the returned index always
                // refers to ProbList itself.
                if (dprow == null)
                {
                    continue;
                }
                cumu += dprow.nProb;
                if (ran < cumu)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }
            if (m_datas != null)
            {
                m_datas.Clear();
            }
            // Sorting before keys are given makes key order equal sort-then-hero-id order.
            Data_list.Sort(delegate(Hashtable x, Hashtable y)
            {
                int val = GetInt(x, "sort").CompareTo(GetInt(y, "sort"));
                if (val == 0)
                    val = GetUInt(x, "heroid").CompareTo(GetUInt(y, "heroid"));
                return val;
            });
            uint k = 1;
            m_datas = new SortedList<uint, _DRAWCARDDATA_>();
            for (int i = 0; i < Data_list.Count; i++)
            {
                // The field initializers read the static current row, so m_Table and m_Key are set
                // before each record is built; rows with hero id 0 are skipped and use up no key.
                m_Table = Data_list[i];
                uint key = GetUInt("heroid");
                if (key > 0)
                {
                    m_Key = k;
                    m_datas.Add(k, new _DRAWCARDDATA_());
                    k++;
                }
            }
            m_Table = null;

            // Colume is byte-based, so its values cast straight to byte[]. They run 0 to 12
            // without gaps, so each value is also its index in DrawCardProb and nRowProbs.
            byte[] DarwTypes = (byte[])Enum.GetValues(typeof(Colume));
            for (byte i = 0; i < DarwTypes.Length; i++)
            {
                // Every Load replaces the lists, so entries from an earlier load do not remain.
                DrawCardProb[i] = new List<DrawProb>();
            }
            foreach (_DRAWCARDDATA_ aDraw in m_datas.Values)
            {
                foreach (byte i in DarwTypes)
                {
                    if (aDraw.nRowProbs[i] > 0)
                    {
                        DrawCardProb[i].Add(new DrawProb(i, aDraw));
                    }
                }
            }
        }
    }
}
