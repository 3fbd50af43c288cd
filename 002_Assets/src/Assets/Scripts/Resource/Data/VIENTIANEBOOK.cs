/*
 * Defines a story book entry with a type byte, a precondition, two titles, and talk, picture and
 * condition ID arrays each requested with 20 entries.
 */
using UnityEngine;

namespace TELRELIN.GameData
{
	public class _VIENTIANEBOOK_ : _GAMEDATA_<_VIENTIANEBOOK_>
	{

	    /// <summary>
	    /// SUB and HERO alias SUB1 and SUB2, so cType 2 reads as HERO.
	    /// </summary>
	    public enum Type : byte 
        { 
            MAIN = 0, //主角
            SUB1 = 1, //頁籤1
            SUB2 = 2, //頁籤2
            SUB = SUB1, HERO = SUB2, //client names: sub story, hero story
        }
        
		
		public byte cType = GetByte("type");        
		public uint uPreCondition = GetUInt("precondition");
		public string sBigTitle = GetString("bigtitle");
		public string sLittleTitle = GetString("littletitle");
        public uint[] uTalkIDs = GetUIntToArray("talkid", 20);        
		public uint[] uPicIDs = GetUIntToArray("picid", 20);        
		public uint[] uConditions = GetUIntToArray("condition", 20);        
	}
}
