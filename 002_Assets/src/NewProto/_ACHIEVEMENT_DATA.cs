/*
 * Holds one achievement record whose fields are filled from named columns when the instance is
 * built, and turns its money and item rewards into a display string with one reward per line.
 */
namespace TELRELIN
{
	namespace GameData
	{
		using UnityEngine;


        /// <summary>
        /// AchievementData
        /// </summary>
        public class _ACHIEVEMENT_ : _GAMEDATA_<_ACHIEVEMENT_>
        {
            public uint   uCost                 = GetUInt("cost");                // 花費
            public string pComment              = GetString("comment");           // 說明
            public int    nGetMoney             = GetInt("money");                // 獲得資金
            public uint[] uItems                = GetUIntToArray("item",3);       // 獲得道具

            /// <summary>
            /// Builds the reward text. A nonzero nGetMoney adds a line made of a newline, the
            /// amount and the pString of string record 101. Each item id found in the item table
            /// then adds its name, with a newline before it when text already exists. Example:
            /// money 500 with items A and B gives "\n500…\nA\nB". No rewards gives an empty string.
            /// </summary>
            public string GetRewardString()
            {
                string strResult = string.Empty;

                if(nGetMoney != 0)
                {
                    strResult += "\n" + nGetMoney + _GAMEDATA_<uint,_STRINGDATA_>.GetData(101).pString;
                }

                foreach(uint uValue in uItems)
                {
                    _ITEMDATA_ item = _GAMEDATA_<uint,_ITEMDATA_>.GetData(uValue);
                    if(item == null)
                        continue;

                    if(strResult != string.Empty)
                        strResult += "\n";

                    strResult += item.pName;
                }
                return strResult;
            }
        }
	}
}
