/*
 * Holds the battle-report lines for an id, made of up to ten win texts, one fail text and a name,
 * and picks which line to show. A win line is chosen at random among the non-empty win texts.
 */
namespace TELRELIN
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	namespace GameData
	{
        public class _REPORTTALK_ : _GAMEDATA_<_REPORTTALK_>
        {
            public uint     uID    = GetUInt("id");
            public string   pName  = GetString("name");
            public string[] pText  = GetStringToArray("text",10);
            public string   pfailText = GetString("failtext");

            /// <summary>
            /// Returns the index of a random non-empty entry in pText, or -1 when the id is unknown
            /// or every entry is empty. Example: non-empty entries at 0, 2 and 5 with a random
            /// value of 7 give 7 % 3 = 1, which picks index 2.
            /// </summary>
            public static int GetReportTalkRandomIndex(uint uID)
            {
                int nResult = -1;
                var data = _GAMEDATA_<uint, _REPORTTALK_>.GetData(uID);
                if (data != null)
                {
                    List<int> availableIndex = new List<int>();
                    for (int i = 0; i < data.pText.Length; ++i)
                    {
                        if (string.IsNullOrEmpty(data.pText[i])){
                            continue;
                        }
                        availableIndex.Add(i);
                    }
                    if (availableIndex.Count == 0)
                    {
                        return nResult;
                    }
                    else
                    {
                        int randomIndex = Utility.GetRandomInt() % availableIndex.Count();
                        nResult = availableIndex[randomIndex];
                    }
                }
                return nResult;
            }

			/// <summary>
			/// A loss returns pfailText as stored. A win returns a random non-empty pText entry,
			/// and the bounds check guards against the -1 result. An unknown id, or a win with no
			/// text, gives an empty string.
			/// </summary>
			public static string GetReportTalk(uint uID, bool bWinOrLose)
			{
				_REPORTTALK_  Data = _GAMEDATA_<uint, _REPORTTALK_>.GetData(uID );
				if(Data != null)
                {
                    if (!bWinOrLose)
                    {
                        return Data.pfailText;
                    }
                    else
                    {
                        int nRandomTxtIndex = GetReportTalkRandomIndex(uID);
                        if (nRandomTxtIndex >= 0 && nRandomTxtIndex < Data.pText.Length)
                        {
                            return Data.pText[nRandomTxtIndex];
                        }
                    }
                }
                return string.Empty;
			}
        }
    }
}
