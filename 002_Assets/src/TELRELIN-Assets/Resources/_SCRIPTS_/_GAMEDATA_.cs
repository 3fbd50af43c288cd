/*
 * Turns XML tables into typed lookup tables keyed by id. LoadVersion and LoadResourcesData look
 * for a text asset under Resources first and then in an asset bundle, and wrap its text in an
 * XmlTextReader. LoadData flattens each element into a Hashtable row, applying DEFINE value
 * substitutions, ALIAS renames and summed bit-flag groups. LoadDataFromXML passes each named table
 * through LoadData into a data class's Load. The generic Load points the shared static m_Table at
 * one row at a time and constructs V, whose field initializers and constructor pull values out of
 * that row through the Get helpers. It then files the object in a per-type SortedList; after Load
 * returns m_Table is null again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using UnityEngine;
using Ionic.Zlib;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    using Debug = UnityEngine.Debug;
    public class _GAMEDATA_
    {
        /// <summary>
        /// Sentinels a data cell can hold to mean no limit; GetLong widens the int pair to the long
        /// pair, and GetULong widens only the positive one.
        /// </summary>
        public const int INT_POS_UNLIMITED = 0x00FFFFFF;
        public const int INT_NEG_UNLIMITED = -0x01000000;

        public const float FLOAT_POS_UNLIMITED = 0x00FFFFFF;
        public const float FLOAT_NEG_UNLIMITED = -0x01000000;

        public const long LONG_POS_UNLIMITED = 0x00FFFFFFFFFFFFFF;
        public const long LONG_NEG_UNLIMITED = -0xFFFFFFFFFFFFFE;

        public static bool m_bLoadPreXmlEnd = false;
        public static bool m_bLoadXmlEnd = false;
        /// <summary>
        /// One flag defined by a __name__ element: FlagName is the aliased element name that
        /// becomes the summed column, and nFlag is the bit value parsed from hex.
        /// </summary>
        private class FlagData
        {
            public string FlagName;
            public uint nFlag;

            public FlagData() { }
        }

        /// <summary>
        /// Maps a table name such as "hero" to a reader; LoadResourcesData has this shape, and a
        /// null result makes that table keep its previous data.
        /// </summary>
        public delegate XmlTextReader XmlReaderFunc(string name);

        public static AssetBundle g_DownloadAssetBundle;
        public static AssetBundle g_AssetVersion;

        public _GAMEDATA_()
        {
        }

        /// <summary>
        /// The row currently being turned into an object, shared by every data type; Load sets it
        /// for each row and resets it to null at the end, and every single-argument Get helper
        /// reads it.
        /// </summary>
        protected static Hashtable m_Table = null;

        /// <summary>
        /// Tries Resources first and the g_AssetVersion bundle second, with ".xml" appended,
        /// logging and swallowing load exceptions. It stores Utility.GetMD5Hash of the text in
        /// _VERSION_.g_Version before returning a reader over that text.
        /// </summary>
        public static XmlTextReader LoadVersion(string filename)
        {
            TextAsset asset = null;
            
            if (asset == null)
            {
                try
                {
                    asset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
			
            if (asset == null && g_AssetVersion != null)
            {
                try
                {
                    asset = (TextAsset)g_AssetVersion.Load(filename + ".xml", typeof(TextAsset));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }

            _VERSION_.g_Version = Utility.GetMD5Hash(asset.text);

            StringReader stringReader = new StringReader(asset.text);
            
            XmlTextReader reader = new XmlTextReader(stringReader);
            // Leaving the resolver null keeps the reader from fetching any external DTD or entity
            // named in the text.
            reader.XmlResolver = null;
           
            stringReader = null;
            
            return reader;
        }

        /// <summary>
        /// Same lookup order as LoadVersion but against g_DownloadAssetBundle. It returns null when
        /// neither source has the asset; LoadData and Load pass that through, so the table keeps
        /// its old contents.
        /// </summary>
        public static XmlTextReader LoadResourcesData(string filename)
        {
            TextAsset asset = null;
            
            if (asset == null)
            {
                try
                {
                    asset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            if (asset == null && g_DownloadAssetBundle != null)
            {
                try
                {
                    asset = (TextAsset)g_DownloadAssetBundle.Load(filename + ".xml", typeof(TextAsset));
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            if (asset == null)
            {
                return null;
            }

            StringReader stringReader = new StringReader(asset.text);
            XmlTextReader reader = new XmlTextReader(stringReader);
            reader.XmlResolver = null;
            
            stringReader = null;

            return reader;
        }

        /// <summary>
        /// Produces one Hashtable for each element that ends up with at least one plain attribute.
        /// DEFINE, ALIAS and flag-definition elements, and nodes that are not elements, add no row.
        /// The reader is disposed on return, so a given reader can be passed here only once. A null
        /// reader returns null rather than an empty list.
        /// </summary>
        public static List<Hashtable> LoadData(XmlTextReader reader)
        {
            
            if (reader == null)
            {
                return null;
            }
            List<Hashtable> data = new List<Hashtable>();
            using (reader)
            {
                // define maps a token to its replacement value, alias maps a name as written to
                // the name used, and flagAlias maps a flag attribute name to its group and bit.
                // All three fill in document order and affect only the elements after them.
                Hashtable define = new Hashtable();
                Hashtable alias = new Hashtable();
                Hashtable flagAlias = new Hashtable();

                

                while (reader.Read())
                {
                    Hashtable read = new Hashtable();

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:                           
                            if (reader.Name == "DEFINE")
                            {
                                
                                while (reader.MoveToNextAttribute())
                                {
                                    
                                    // Each DEFINE attribute name becomes a token, and a later
                                    // attribute whose value equals that token gets this value
                                    // instead. Defining the same token twice throws
                                    // ArgumentException.
                                    define.Add(reader.LocalName, reader.Value);
                                }
                            }
                            else if (reader.Name == "ALIAS")
                            {
                               
                                while (reader.MoveToNextAttribute())
                                {
                                    // Stored reversed: <ALIAS hp="h"/> makes an element or
                                    // attribute named h read as hp. Two aliases with the same
                                    // value throw ArgumentException.
                                    alias.Add(reader.Value, reader.LocalName);
                                }
                            }
                            else
                            {
                               
                                // Sums, per group name, the bits of this element's flag attributes
                                // that are set to "1".
                                Hashtable flagTable = new Hashtable();
                                string strKey = reader.Name;
                                if (alias[strKey] != null)
                                {
                                    strKey = (string)alias[strKey];
                                }
                                while (reader.MoveToNextAttribute())
                                {
                                    string strValue1 = reader.LocalName;
                                    string strVale = reader.Value;

                                    // A flag definition: the attribute after __name__ carries the
                                    // bit in hex. For example, <kind __name__="fly" bit="4"/>
                                    // makes a later attribute fly="1" add 4 to column kind. The
                                    // loop then stops, so later attributes on this element are
                                    // ignored.
                                    if (strValue1 == "__name__")
                                    {
                                        
                                        if (reader.MoveToNextAttribute())
                                        {
                                            FlagData fd = new FlagData();
                                            fd.FlagName = strKey;
                                            fd.nFlag = Convert.ToUInt32(reader.Value, 16);
                                            flagAlias.Add(strVale, fd);
                                            
                                        }
                                        break;
                                    }

                                    // The value is substituted before the flag test below, so a
                                    // token defined as 1 also switches a flag on.
                                    if (define[strVale] != null)
                                    {
                                        strVale = (string)define[strVale];
                                    }
                                    if (alias[strValue1] != null)
                                    {
                                        strValue1 = (string)alias[strValue1];
                                    }
                                    // A flag attribute with any value other than "1" falls through
                                    // and is kept as an ordinary column under its own name.
                                    if (flagAlias[strValue1] != null && strVale == "1")
                                    {
                                        if (flagTable[((FlagData)flagAlias[strValue1]).FlagName] == null)
                                        {
                                            flagTable.Add(((FlagData)flagAlias[strValue1]).FlagName, ((FlagData)flagAlias[strValue1]).nFlag);
                                        }
                                        else
                                        {
                                            // Bits are added, not OR-ed: fly="1" (4) and swim="1"
                                            // (1) in group kind give kind = 5, while two flags
                                            // that share bit 4 would sum to 8.
                                            flagTable[((FlagData)flagAlias[strValue1]).FlagName] = (uint)flagTable[((FlagData)flagAlias[strValue1]).FlagName] + ((FlagData)flagAlias[strValue1]).nFlag;
                                        }
                                    }
                                    else
                                    {
                                        // Two columns that end up with the same name after
                                        // aliasing throw ArgumentException here.
                                        read.Add(strValue1, strVale);
                                    }
                                }
                                // Flag columns are appended only when the element also has plain
                                // attributes, and a group name equal to an existing column throws.
                                // The sums are stored as uint, not string.
                                if (read.Count > 0)
                                {
                                    foreach (object obj in flagTable.Keys)
                                    {
                                        read.Add(obj, flagTable[obj]);
                                    }
                                }
                            }
                            break;
                    }
                    // Keeps only rows with content, which also drops every node that is not an
                    // element.
                    if (read.Count > 0)
                    {
                        data.Add(read);
                    }

                }
                
            }
            return data;
        }

        /// <summary>
        /// Loads every table in this fixed order, one call per name. Each data class's Load
        /// replaces its previous contents, and a null reader from func leaves that class untouched.
        /// IsReservedWord and IsFilterWord scan the reserved and filter tables loaded here.
        /// </summary>
        public static void LoadDataFromXML(XmlReaderFunc func)
        {
            _HERODATA_.Load(LoadData(func("hero")));
            _EQUIPDATA_.Load(LoadData(func("equip")));
            _SKILLDATA_.Load(LoadData(func("skill")));
            _SKILLPICDATA_.Load(LoadData(func("skillpic")));
            _BUFFDATA_.Load(LoadData(func("buff")));
            _AREADATA_.Load(LoadData(func("area")));
            _MAPDATA_.Load(LoadData(func("map")));
            _WAVEDATA_.Load(LoadData(func("wave")));
            _QUESTDATA_.Load(LoadData(func("quest")));
            _MAINTALKDATA_.Load(LoadData(func("maintalk")));
            _HEROGROUPDATA_.Load(LoadData(func("herogroup")));
            _STRINGDATA_.Load(LoadData(func("string")));
            _EXPLODEDATA_.Load(LoadData(func("explode")));
            _DRAWCARDDATA_.Load(LoadData(func("drawcard")));
            _WORKSHOPDATA_.Load(LoadData(func("workshop")));
            _RESERVEDDATA_.Load(LoadData(func("reserved")));
            _FILTERDATA_.Load(LoadData(func("filter")));
            _ITEMDATA_.Load(LoadData(func("item")));
            _SPECIALITEMDATA_.Load(LoadData(func("specialitem")));
            _REPORTTALK_.Load(LoadData(func("reporttalk")));
            _EXPDATA_.Load(LoadData(func("exp")));
            _NEWHAND_.Load(LoadData(func("newhand")));
            _RANDOMNAME_.Load(LoadData(func("randomname")));
            _EVENTBOOKDATA_.Load(LoadData(func("eventbook")));
            _EVENTBOOKTALKDATA_.Load(LoadData(func("eventbooktalk")));
            _ADVANTRUE_.Load(LoadData(func("advanture")));
            _ACHIEVEMENT_.Load(LoadData(func("achievement")));
            _IAB_.Load(LoadData(func("iab")));
            _HELPDATA_.Load(LoadData(func("help")));
            _VIENTIANEBOOK_.Load(LoadData(func("vientianebook")));

            
        }


        /// <summary>
        /// Compares the byte count under Encoding.Default, not the character count, against nNum;
        /// it is true only when the count is strictly greater.
        /// </summary>
        public static bool IsStringLengthOver(string pText, int nNum)
        {
            return Encoding.Default.GetBytes(pText).Length > nNum;
        }

        /// <summary>
        /// An empty string also returns true; otherwise the result is true as soon as any character
        /// appears in the list below.
        /// </summary>
        public static bool IsSpecialWord(string pText)
        {
            // 发现 ` 会中断 xml 的解析 所以暂时放在这应该取消前后
            if (pText.Length > 0)
            {
                string spcial = "~`!@#$%^&*()=+|?<>/,;\'\"\\{}";

                for (int i = 0; i < pText.Length; ++i)
                {
                    for (int j = 0; j < spcial.Length; ++j)
                    {
                        if (pText[i] == spcial[j])
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Scans _RESERVEDDATA_ by id from 1 upward and stops at the first missing id, so entries
        /// after a gap are never checked. A hit is any case-sensitive substring occurrence.
        /// </summary>
        public static bool IsReservedWord(string pText)
        {
            string pReservedWord = null;
            for (int i = 1; null != _RESERVEDDATA_.GetData((uint)i); ++i)
            {
                pReservedWord = _RESERVEDDATA_.GetString((uint)i);
                
                if (pText.Contains(pReservedWord))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as IsReservedWord over _FILTERDATA_: ids must run 1, 2, 3 and so on without
        /// gaps, and a hit is any substring occurrence.
        /// </summary>
        public static bool IsFilterWord(string pText)
        {
            string pFilterWord = null;
            for (int i = 1; null != _FILTERDATA_.GetData((uint)i); ++i)
            {
                pFilterWord = _FILTERDATA_.GetString((uint)i);

                if (pText.Contains(pFilterWord))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Keyed store for data class V. Each V has its own static m_datas and m_Key, while m_Table is
    /// shared through the base class.
    /// </summary>
    public class _GAMEDATA_<K, V> : _GAMEDATA_ where V : class, new()
    {
        protected delegate bool KeyFunc(out K key);
        /// <summary>
        /// Key of the row being constructed. Load sets it before new V() so a constructor can call
        /// GetKey, and it keeps the last loaded key afterwards.
        /// </summary>
        protected static K m_Key;

        public _GAMEDATA_()
        {
        }

        /// <summary>
        /// Sorted ascending by key; it stays null until the first Load with a non-null list.
        /// </summary>
        protected static SortedList<K, V> m_datas = null;

        /// <summary>
        /// Returns null both before any load and for an unknown key.
        /// </summary>
        public static V GetData(K k)
        {
            V data;
            return (m_datas != null && m_datas.TryGetValue(k, out data)) ? data : null;
        }

        /// <summary>
        /// A live view of the values in key order. A later Load clears this same list before
        /// replacing it, so a view a caller still holds becomes empty.
        /// </summary>
        public static IList<V> GetDataList()
        {
            return m_datas.Values;
        }

        /// <summary>
        /// Delegates to BinarySearchList over the sorted table with the given bounds; RangeData
        /// below does the same for values only.
        /// </summary>
        public static List<KeyValuePair<K, V>> Range(K lower, K upper)
        {
            return BinarySearchList.Range(m_datas, lower, upper);
        }

        public static List<V> RangeData(K lower, K upper)
        {
            return BinarySearchList.RangeValue(m_datas, lower, upper);
        }

        public static K GetKey()
        {
            return m_Key;
        }

        /// <summary>
        /// Rebuilds the table: for each row, m_Table points at it and keyfunc decides the key. Rows
        /// that keyfunc rejects are skipped, and a repeated key throws ArgumentException from
        /// SortedList.Add, which stops the load.
        /// </summary>
        protected static void Load(List<Hashtable> Data_list, KeyFunc keyfunc)
        {

            if (Data_list == null)
            {
                return;
            }

            //현재 데이터는 갱신되고 새로운 데이터를 생성하기 위해서 현재 데이터를 삭제한다.
            if (m_datas != null)
            {
                m_datas.Clear();
            }

			m_datas = new SortedList<K, V>(Data_list.Count);
            foreach (Hashtable node in Data_list)
            {
                m_Table = node;
                K key;
                if (keyfunc(out key))
                {
                    m_Key = key;
                    // new V() runs V's field initializers and constructor at this point, while
                    // m_Table holds this row, and that is where the values are read.
                    m_datas.Add(key, new V());
                }
            }
            m_Table = null;
        }

        /// <summary>
        /// Indexes into key order; an index at or past the end returns null.
        /// </summary>
        public static V GetByIndex(int index)
        {
            return (index < m_datas.Count) ? m_datas.Values.ElementAt(index) : null;
        }

        /// <summary>
        /// Keys are sorted, so index 0 is the smallest and Count-1 the largest; both this and
        /// GetMaxKey throw on an empty table.
        /// </summary>
        public static K GetMinKey()
        {
            return m_datas.Keys[0];
        }

        public static K GetMaxKey()
        {
            return m_datas.Keys[(m_datas.Count - 1)];
        }

        public static K[] GetKeyArray()
        {
            return m_datas.Keys.ToArray();
        }

        /// <summary>
        /// Returns 0 before any load instead of failing.
        /// </summary>
        public static int GetMaxCount()
        {
            if (null == m_datas)
            {
                return 0;
            }
            return m_datas.Count;
        } 

        /// <summary>
        /// Packs R, G, B and an optional alpha into 0xAARRGGBB. For example, {0x10, 0x20, 0x30}
        /// gives 0xFF102030 and {0x10, 0x20, 0x30, 0x80} gives 0x80102030. Any other length returns
        /// uint.MaxValue.
        /// </summary>
        protected static uint GetUColor(byte[] cColor)
        {
            if (3 != cColor.Length
                && 4 != cColor.Length)
            {
                return uint.MaxValue;
            }

            uint uResult = 0;

            // 4자리가 다오면 알파값을 넘겨준다 없으면 255를 자동적으로 넘음
            if (4 == cColor.Length)
            {
                uResult += (uint)cColor[3] << 24;
            }
            else
            {
                uResult += 0xFF000000;
            }

            uResult += (uint)cColor[0] << 16;
            uResult += (uint)cColor[1] << 8;
            uResult += cColor[2];

            return uResult;
        }

        protected static int GetInt(string name)
        {
            return GetInt(name, 0);
        }

        /// <summary>
        /// A value starting with "0x" is parsed as hex from the rest, otherwise as decimal. "0x1F"
        /// gives 31, and "0xFFFFFFFF" gives -1 because base-16 parsing treats eight digits as a
        /// two's-complement pattern. A missing column, or no current row, gives Default.
        /// </summary>
        protected static int GetInt(string name, int Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;

            if (m_Table[name].ToString().StartsWith("0x"))
                return Convert.ToInt32(m_Table[name].ToString().Substring(2), 16);
           
            return (Convert.ToInt32(m_Table[name]));
        }

        protected static int GetInt(Hashtable aTable, string name)
        {
            return GetInt(aTable, name, 0);
        }

        /// <summary>
        /// Same rules as the single-name overload, applied to a table passed in instead of the
        /// current row.
        /// </summary>
        protected static int GetInt(Hashtable aTable, string name, int Default)
        {
            if (aTable == null || !aTable.Contains(name))
                return Default;

            if (aTable[name].ToString().StartsWith("0x"))
                return Convert.ToInt32(aTable[name].ToString().Substring(2), 16);

            return (Convert.ToInt32(aTable[name]));
        }

       

        /// <summary>
        /// Reads columns name1 to nameN without zero padding; for example, ("atk", 3) reads atk1,
        /// atk2 and atk3, with missing ones as 0.
        /// </summary>
        protected static int[] GetintToArray(string name, int nCount)
        {
            int[] result = new int[nCount];

            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetInt(name + (n + 1).ToString());
            }
            return result;
        }

        /// <summary>
        /// Column names nest both indices: ("lv", 2, "hp", 2) reads lv1hp1, lv1hp2, lv2hp1 and
        /// lv2hp2 into [0,0], [0,1], [1,0] and [1,1].
        /// </summary>
        protected static int[,] GetintToArray2(string name, int nCount, string name2, int nCount2)
        {
            int[,] result = new int[nCount, nCount2];

            for (int n = 0; n < nCount; ++n)
            {
                for (int n2 = 0; n2 < nCount2; ++n2)
                {
                    result[n, n2] = GetInt(name + (n + 1).ToString() + name2 + (n2 + 1).ToString());
                }
            }

            return result;
        }

        protected static uint GetUInt(string name)
        {
            return GetUInt(name, 0);
        }

        /// <summary>
        /// Same hex and default rules as GetInt but unsigned; a negative decimal value throws
        /// OverflowException.
        /// </summary>
        protected static uint GetUInt(string name, uint Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
			
            if (m_Table[name].ToString().StartsWith("0x"))
                return Convert.ToUInt32(m_Table[name].ToString().Substring(2), 16);
            
			return (Convert.ToUInt32(m_Table[name]));
        }

        protected static uint GetUInt(Hashtable aTable, string name)
        {
            return GetUInt(aTable, name, 0);
        }

        protected static uint GetUInt(Hashtable aTable, string name, uint Default)
        {
            if (aTable == null || !aTable.Contains(name))
                return Default;
            if (aTable[name].ToString().StartsWith("0x"))
                return Convert.ToUInt32(aTable[name].ToString().Substring(2), 16);
        
			return (Convert.ToUInt32(aTable[name]));
        }

        protected static uint[] GetUIntToArray(string name, int nCount)
        {
            uint[] result = new uint[nCount];
			
            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetUInt(name + (n + 1).ToString());
            }
			
            return result;
        }

        /// <summary>
        /// Stops at the first zero or missing column, so only the leading non-zero run is returned:
        /// slot1=5, slot2=0, slot3=7 gives [5].
        /// </summary>
        protected static List<uint> GetUIntToList(string name, int nCount)
        {
            List<uint> result = new List<uint>();

            for (int n = 0; n < nCount; ++n)
            {
                uint uValue = GetUInt(name + (n + 1).ToString());

                if (uValue == 0)
                    break;

                result.Add(uValue);
            }

            return result;
        }

        protected static long GetLong(string name)
        {
            return GetLong(name, 0);
        }

        /// <summary>
        /// Decimal only, with no "0x" form here. A cell holding INT_POS_UNLIMITED (16777215) comes
        /// back as LONG_POS_UNLIMITED and INT_NEG_UNLIMITED as LONG_NEG_UNLIMITED; other values
        /// pass through.
        /// </summary>
        protected static long GetLong(string name, long Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
            {
                long nResult = Convert.ToInt64(m_Table[name]);
                if (nResult == INT_POS_UNLIMITED)
                {
                    return LONG_POS_UNLIMITED;
                }
                if (nResult == INT_NEG_UNLIMITED)
                {
                    return LONG_NEG_UNLIMITED;
                }
                else
                {
                    return nResult;
                }
            }
        }

        protected static ulong GetULong(string name)
        {
            return GetULong(name, 0);
        }

        /// <summary>
        /// Only the positive sentinel is widened; a negative value throws OverflowException during
        /// conversion.
        /// </summary>
        protected static ulong GetULong(string name, ulong Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
            {
                ulong nResult = Convert.ToUInt64(m_Table[name]);
                if (nResult == INT_POS_UNLIMITED)
                {
                    return LONG_POS_UNLIMITED;
                }
                else
                {
                    return nResult;
                }
            }
        }

        protected static short GetShort(string name)
        {
            return GetShort(name, 0);
        }

        protected static short GetShort(string name, short Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
                return Convert.ToInt16(m_Table[name]);
        }

        protected static ushort GetUShort(string name)
        {
            return GetUShort(name, 0);
        }

        protected static ushort GetUShort(string name, ushort Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
                return Convert.ToUInt16(m_Table[name]);
        }

        protected static ushort[] GetUShortToArray(string name, int nCount)
        {
            ushort[] result = new ushort[nCount];

            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetUShort(name + (n + 1).ToString());
            }

            return result;
        }

        protected static string GetString(string name)
        {
            return GetString(name, string.Empty);
        }

        protected static string GetString(string name, string Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
                return Convert.ToString(m_Table[name]);
        }

        /// <summary>
        /// Splits on ';', space, parentheses, tab and line breaks and drops empty pieces: "(1;
        /// 2)(3)" gives ["1", "2", "3"]. A missing column gives an empty array.
        /// </summary>
        protected static string[] GetStringArray(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            return result;
        }

        protected static string[] GetStringToArray(string name, int nCount)
        {
            string[] result = new string[nCount];

            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetString(name + (n + 1).ToString(), string.Empty);
            }

            return result;
        }

        protected static float GetFloat(string name)
        {
            return GetFloat(name, 0.0f);
        }

        /// <summary>
        /// Parsed with the invariant culture, so "1.5" reads the same whatever the device locale.
        /// </summary>
        protected static float GetFloat(string name, float Default)
        {
            if (m_Table == null || !m_Table.Contains(name))
                return Default;
            else
                return Convert.ToSingle(m_Table[name], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses the same separators as GetStringArray; any piece that is not a number throws
        /// FormatException.
        /// </summary>
        protected static float[] GetFloatArray(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            float[] data = new float[result.Length];
            for (int n = 0; n < result.Length; ++n)
                data[n] = Convert.ToSingle(result[n], System.Globalization.CultureInfo.InvariantCulture);

            return data;
        }

        protected static float[] GetFloatToArray(string name, int nCount)
        {
            float[] result = new float[nCount];

            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetFloat(name + (n + 1).ToString());
            }

            return result;
        }

        protected static byte GetByte(string name)
        {
            return GetByte(name, 0);
        }

        protected static byte GetByte(string name, byte Default)
        {
            if (null != m_Table && m_Table.Contains(name))
            {
                return System.Convert.ToByte(m_Table[name]);
            }
            
            return Default;
        }

        protected static byte[] GetByteToArray(string name, int nCount)
        {
            byte[] result = new byte[nCount];

            for (int n = 0; n < nCount; ++n)
            {
                result[n] = GetByte(name + (n + 1).ToString());
            }

            return result;
        }

        /// <summary>
        /// Same separators as GetStringArray; a piece above 255 or below 0 throws
        /// OverflowException.
        /// </summary>
        protected static byte[] GetByteToArray(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            byte[] data = new byte[result.Length];
            for (int n = 0; n < result.Length; ++n)
                data[n] = System.Convert.ToByte(result[n]);

            return data;
        }

        protected static int[] GetIntArray(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            int[] data = new int[result.Length];
            for (int n = 0; n < result.Length; ++n)
                data[n] = System.Convert.ToInt32(result[n]);

            return data;
        }

        protected static uint[] GetUIntArray(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            uint[] data = new uint[result.Length];
            for (int n = 0; n < result.Length; ++n)
                data[n] = System.Convert.ToUInt32(result[n]);

            return data;
        }

        /// <summary>
        /// Reads name=value pairs, split like GetStringArray, into a list sorted by name:
        /// "hp=1.5;atk=2" gives atk 2 and hp 1.5. A piece without a name before '=', or with an
        /// unparsable value, is skipped. Because spaces also split, "hp = 1.5" yields nothing. A
        /// repeated name throws ArgumentException.
        /// </summary>
        protected static SortedList<string, float> GetFloatVariable(string name)
        {
            string[] result = GetString(name).Split(new char[] { ';', ' ', '(', ')', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            SortedList<string, float> data = new SortedList<string, float>(result.Length);
            foreach (string temp in result)
            {
                int index = temp.IndexOf('=');
                if (index <= 0)
                    continue;

                float r;
                if (float.TryParse(temp.Substring(index + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) == false)
                    continue;

                data.Add(temp.Substring(0, index), r);
            }

            return data;
        }
    }

    public class _GAMEDATA_<V> : _GAMEDATA_<uint, V> where V : class, new()
    {
        /// <summary>
        /// Set from the current row during Load's new V(), so it equals the key the object is
        /// stored under.
        /// </summary>
        public uint id = GetUInt("id");

        /// <summary>
        /// Rows whose id is missing or 0 are rejected and never stored.
        /// </summary>
        private static _GAMEDATA_<uint, V>.KeyFunc KeyFunc1 = (out uint key) =>
        {
            return (key = GetUInt("id", 0)) != 0;
        };

        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }
            _GAMEDATA_<uint, V>.Load(Data_list, KeyFunc1);
        }

        /// <summary>
        /// Expects a four-digit year followed by two digits each for month, day, hour, minute and
        /// second, and stores the DateTime ticks in lConvertTo. Strings shorter than 14 characters
        /// throw from Substring, and invalid parts throw from Int32.Parse or DateTime.
        /// </summary>
        protected static void ConvertTimeString(ref long lConvertTo, string ConvertTarget)
        {
            string[] separator = new string[] { "/", "  ", " ", ":" };
            string[] tok = new string[6] { ConvertTarget.Substring(0, 4), ConvertTarget.Substring(4, 2), ConvertTarget.Substring(6, 2), ConvertTarget.Substring(8, 2), ConvertTarget.Substring(10, 2), ConvertTarget.Substring(12, 2) };
            if (tok.Length != 6)
            {
                System.Console.WriteLine(" DateFormat " + ConvertTarget + " Error ");
                return;
            }
            lConvertTo = (new System.DateTime(Int32.Parse(tok[0]), Int32.Parse(tok[1]), Int32.Parse(tok[2]), Int32.Parse(tok[3]), Int32.Parse(tok[4]), Int32.Parse(tok[5]))).Ticks;

        }
    }
}
