/*
 * Defines table rows for the event book and its dialogue lines, plus a plain container that pairs
 * a hero id with a list of event ids. Each field initializer reads one column of the row being
 * built.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    public class HeroInEventList
    {
        public uint uHeroID;
        public List<uint> EventIDList = new List<uint>();
    }
    /// <summary>
     /// GAMEDATA_KEY : KEY_ID
     /// </summary>
    public class _EVENTBOOKDATA_ : _GAMEDATA_<_EVENTBOOKDATA_>
    {
        public enum SET_TYPE
        {
            HERO,
            EQUIP,
            NOT_SHOW,
            /// <summary>
            /// HERO_GET shares the value of HERO, and EQUIP_GET that of EQUIP.
            /// </summary>
            HERO_GET = HERO, EQUIP_GET = EQUIP
        }
        /// <summary>
        /// KEY_ID title
        /// </summary>
        public string pTitle = GetString("title");
        public string pComment = GetString("comment");
        public SET_TYPE cSetType = (SET_TYPE)GetByte("type");
        public uint uItem = GetUInt("item");
        public List<uint> uIDs = GetUIntToList("id",8);
    }
     /// <summary>
     /// GAMEDATA_KEY : KEY_ID
     /// </summary>
    public class _EVENTBOOKTALKDATA_ : _GAMEDATA_<_EVENTBOOKTALKDATA_>
    {
        /// <summary>
        /// Both enums start at 1; cType and cPos below store raw bytes, so comparing them needs a
        /// cast to these enums.
        /// </summary>
        public enum Type : byte
        {
           PLAYER = 1,
           DIRECT,
        }
        public enum Pos : byte
        {
            LEFT = 1,
            RIGHT,
        }
         // KEY_ID
         public byte cType = GetByte("type");
		 public string pName = GetString("name");
         public uint uHeroID = GetUInt("hero_id");
         public uint uNext = GetUInt("next");
         public byte cPos = GetByte("pos");
         public string pTalk = GetString("talk");
         public string pVpack = GetString("vpack");
         public string pVoice = GetString("voice");
    }
}
