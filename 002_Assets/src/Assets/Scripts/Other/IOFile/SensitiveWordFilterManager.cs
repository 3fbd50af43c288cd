/*
 * Holds filter word rows keyed by id; GetString returns a row's text, or an empty string when no
 * row has that id.
 */
using TELRELIN.Util;

namespace TELRELIN.GameData
{
    /// <summary>
	/// GAMEDATA_KEY : KEY_ID
	/// </summary>
    public class _FILTERDATA_ : _GAMEDATA_<_FILTERDATA_>
    {
        // KEY_ID
        public string pString = GetString("text");

        new public static string GetString(uint k)
        {
            _FILTERDATA_ data = GetData(k);
            if (data != null)
            {
                return data.pString;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
