/*
 * Builds several level-to-experience tables from rows that hold a level column and one exp column
 * per table, then exposes the first five as static globals. Each table is an array indexed by
 * level, and the lookups assume its values rise with level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Util;
using System.Linq;

namespace TELRELIN.GameData
{
	/// <summary>
	/// GAMEDATA_KEY : KEY_ID
	/// </summary>
	public class _EXPDATA_ : _GAMEDATA_<_EXPDATA_>
    {
		public static _EXPDATA_ g_PlayerExp = null;
		public static _EXPDATA_ g_HeroExp;
		public static _EXPDATA_ g_PartyCostPoint;
		public static _EXPDATA_ g_TechPoint;
		public static _EXPDATA_ g_GuildExp;

        private long[] qExp;

		/// <summary>
		/// 初始化角色經驗表
		/// </summary>
		public static void Load(List<Hashtable> Data_list)
        {
			if(Data_list == null)	return;
			
			//先移除原來的資料
			if(m_datas != null)
				m_datas.Clear();
			
			//建立浮動經驗表
			m_datas = new SortedList<uint, _EXPDATA_>(Data_list[0].Count-1);
			// The first row's column count minus one gives the table count, so that row must hold
			// the level column and every exp column.
			int[] MAX = new int[Data_list[0].Count-1];
			for(uint i = 0; i < MAX.Length; i++) {
                _EXPDATA_ exp = new _EXPDATA_();
                // Levels must stay below 300 until the array is trimmed.
                exp.qExp = new long[300];
                m_datas.Add(i, exp);
				MAX[i] = 0;
			}

			foreach(Hashtable entity in Data_list) {
                if (!entity.Contains("level"))
					continue;
				
				int level = Convert.ToInt32(entity["level"]);
				foreach(String key in entity.Keys) {
                    if (!key.StartsWith("exp"))
						continue;

					// The text after exp is the table index, so exp0 fills table 0.
					uint ID = Convert.ToUInt32(key.Substring(3));
                    m_datas[ID].qExp[level] = Convert.ToInt64(entity[key]);

					if( MAX[ID] < level ) {
						MAX[ID] = level;
					}
				}
			}

            foreach (KeyValuePair<uint, _EXPDATA_> item in m_datas)
            {
               // Trims each array to its highest level plus two and copies the top value into the
               // extra slot: levels 1 to 3 with 0, 100 and 300 give [0, 0, 100, 300, 300], a max
               // level of 3.
               Array.Resize<long>(ref item.Value.qExp, MAX[item.Key] + 2);
               item.Value.qExp[item.Value.qExp.Length - 1] = item.Value.qExp[item.Value.qExp.Length - 2];
           }
			
			//建立角色經驗表
			g_PlayerExp = m_datas[0];
			g_HeroExp = m_datas[1];
			g_PartyCostPoint = m_datas[2];
			g_TechPoint = m_datas[3];
			g_GuildExp = m_datas[4];
		}

		/// <summary>
		/// Returns the highest level whose requirement does not exceed exp: with the array above,
		/// 150 gives 2 and 500 gives the max level, 3.
		/// </summary>
		public int FindLevel(long exp)
        {
			int n = Array.BinarySearch<long>(qExp, exp);
            if (~n >= qExp.Length - 1)
                return qExp.Length - 2;
            if (n > 0)
                return n;
            if (n == 0)
                return 1;
            return ~n - 1;
		}

		public long GetExp(int level)
        {
			//超出最高等級的等級經驗值為最大值
			if(level > GetMaxLevel())	level = GetMaxLevel();
			return qExp[level];
		}

		public int GetMaxLevel()
        {
			return qExp.Length -2;
		}

		public long GetMaxExp()
        {
			return GetExp( (byte)(GetMaxLevel()+1) );
		}
	}
}
