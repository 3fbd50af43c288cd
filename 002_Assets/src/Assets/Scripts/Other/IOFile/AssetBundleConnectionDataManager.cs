/*
 * Holds server connection rows keyed by their id column and chooses which connection to use. Load
 * rebuilds the table itself, and GetNewsetConnection prefers the highest-keyed row marked new.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    /// <summary>
	/// GAMEDATA_KEY : KEY_ID
	/// </summary>
    public class _CONNECTION_ : _GAMEDATA_<_CONNECTION_>
    {
        // KEY_ID
        public string pName = GetString("connection_name");
        public string pIP = GetString("connection_ip");
        public ushort wPort = GetUShort("connection_port");
        public string pState = GetString("state");
        public string pChannelID = GetString("channel_id");

        public static _CONNECTION_ GetNewsetConnection()
        {
            // Scans from the highest key down, so the highest-keyed row in state new wins. Without
            // such a row the highest-keyed row is returned, and an empty table gives null.
            for (int i = m_datas.Count - 1; i >= 0; i--)
            {
                if (m_datas.Values[i].pState == "new")
                {
                    return m_datas.Values[i];
                }
            }
            if (m_datas.Count > 0)
            {
                return m_datas.Values[m_datas.Count-1];
            }
            else
            {
                return null;
            }
        }

        public static void Load(List<Hashtable> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }
            // Rows whose id is missing or 0 are skipped.
            KeyFunc keyFunc = (out uint key) =>
            {
                key = GetUInt("id", 0);
                return key != 0;
            };
            if (m_datas != null)
            {
                m_datas.Clear();
            }
            m_datas = new SortedList<uint, _CONNECTION_>(Data_list.Count);
            foreach (Hashtable table in Data_list)
            {
                // The row must be made current before construction so that the field initializers
                // read its columns; m_Key is set the same way.
                _GAMEDATA_.m_Table = table;
                uint key;
                if (keyFunc(out key))
                {
                    m_Key = key;
                    // A repeated id replaces the earlier row.
                    m_datas.Remove(key);
                    m_datas.Add(key, new _CONNECTION_());
                }
            }
            // Clears the current row once all rows are built.
            _GAMEDATA_.m_Table = null;
        }
    }
}
