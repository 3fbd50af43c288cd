/*
 * Holds per-asset version rows keyed by asset name and answers version and download-size queries.
 * Load keys each row by its asset column, GetVersion returns a row's version, and GetSpace adds up
 * the platform-specific size of one or many assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    /// <summary>
	/// GAMEDATA_KEY : key
	/// </summary>
    public class _VERSION_ : _GAMEDATA_<string, _VERSION_>
    {
        public static bool g_bPreloadToMemory = true;
        public static string g_Version = string.Empty;
        public enum VERS_TYPE
        {
            ANDROID = 1,
            IOS,
        }

        // key
        public int nVers = GetInt("version");
        /// <summary>
        /// Byte flags count as true only when they equal 1; bPatch is inverted, so it is true
        /// unless not_patch is 1.
        /// </summary>
        public bool bPreload = GetByte("preload") == 1 ? true : false;
        public bool bCanBeUnload = GetByte("open") == 1 ? true : false;
        public bool bPatch = GetByte("not_patch") == 1 ? false : true;
        public Int64 lAndroidSpace = GetLong("android_space");
        public Int64 lIosSpace = GetLong("ios_space");
        public UInt32 uAndroidCRC = GetUInt("Android_CRC");
        public UInt32 uiOSCRC = GetUInt("iOS_CRC");

        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }
            // A row with an empty asset column reports no key.
            Load(Data_list, (out string key) =>
            {
                key = GetString("asset");
                return key != string.Empty;
            });
        }

        public static int GetVersion(string asset)
        {
            _VERSION_ data = GetData(asset);
            if (data != null)
            {
                return data.nVers;
            }
            // An unknown asset reports version 0.
            return 0;
        }

        public static Int64 GetSpace(string[] keys, VERS_TYPE type)
        {
            // A null or empty array sums to 0, and each unknown key adds 0.
            if (keys == null || keys.Length == 0)
            {
                return 0;
            }
            Int64 lSpace = 0;
            foreach (string key in keys)
            {
                lSpace += GetSpace(key,type);
            }
            return lSpace;
        }

        /// <summary>
        /// Reads the size for the given platform; an unknown key, or a type other than ANDROID or
        /// IOS, gives 0.
        /// </summary>
        public static Int64 GetSpace(string key, VERS_TYPE type)
        {
            Int64 lSpace = 0;
            if (type == VERS_TYPE.ANDROID)
            {
                if (m_datas.ContainsKey(key))
                {
                    lSpace = m_datas[key].lAndroidSpace;
                }
            }
            else if (type == VERS_TYPE.IOS)
            {
                if (m_datas.ContainsKey(key))
                {
                    lSpace = m_datas[key].lIosSpace;
                }
            }
            return lSpace;
        }
    }
}
