/*
 * Loads drop data per hero with keys that put the hero id in the high part and a running counter
 * in the low part, so all rows of one hero fall into a single key block. Range returns that block,
 * and GetThisLevelData picks the row whose level span covers a given level.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace TELRELIN.GameData
{
    public class _EXPLODEDATA_ : _GAMEDATA_<_EXPLODEDATA_>
    {
        public uint uHeroID             = GetUInt("hero_id");
        public string pAccordLevel      = GetString("accord_level");
        public uint[] uCertainlyGet     = GetUIntToArray("certainly_get", 3);
        public int nEffectValue         = GetInt("effect_value");
        public uint[] uItem             = GetUIntToArray("item", 10);
        public uint[] uOdds             = GetUIntToArray("odds", 10);

        private static uint m_qLastKey;
        /// <summary>
        /// The key is hero_id * 65536, but when the previous key belongs to the same hero the last
        /// key is incremented instead; hero 3 yields 196608, then 196609, and so on. Rows of one
        /// hero must be adjacent for keys to stay unique, and a hero id of 0 returns false.
        /// </summary>
        private static KeyFunc func = delegate(out uint key)
            {
                key = GetUInt("hero_id") * (uint)65536;

                if (key == 0)
                {
                    return false;
                }

                //确保Key的唯一性
                if ((m_qLastKey / (uint)65536) == (key / (uint)65536))
                {
                    key = ++m_qLastKey;
                }
                else
                {
                    m_qLastKey = key;
                }
                return true;
            };
        protected new static KeyFunc m_KeyFunc = func;


        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }
            Load(Data_list, m_KeyFunc);
        }

        public static List<_EXPLODEDATA_> Range(uint id)
        {
            return RangeData(id * (uint)65536, id * (uint)65536 + 65535);
        }

        public static _EXPLODEDATA_ GetThisLevelData(uint id, int level)
        {
            List<_EXPLODEDATA_> listData = Range(id);
            foreach (_EXPLODEDATA_ data in listData)
            {
                // pAccordLevel must hold two integers around '~', such as "10~20", which matches
                // levels 10 through 20 inclusive. The first matching row in key order wins, and
                // null means no row covers the level.
                string[] levels = data.pAccordLevel.Split(new char[] { '~' });
                int largeLevel = Convert.ToInt32(levels[0]);
                int smallLevel = Convert.ToInt32(levels[1]);
                if (level >= largeLevel && level <= smallLevel)
                {
                    return data;
                }
            }
            return null;
        }



    }
}
