/*
 * Holds text rows keyed by id, named ids used for lookups, and a lookup that returns the text for
 * an id.
 */
namespace TELRELIN.GameData
{
    /// <summary>
	/// GAMEDATA_KEY : KEY_ID
	/// </summary>
    public class _STRINGDATA_ : _GAMEDATA_<_STRINGDATA_>
    {
         // KEY_ID
         public string pString = GetString("text");

         // string ids
         public const uint SIDX_HERO_ALBUM_HERO_COST = 178;
         public const uint SIDX_HERO_DETAIL_GROUP_BOTH = 1173, SIDX_HERO_DETAIL_GROUP_CHL = 1174, SIDX_HERO_DETAIL_GROUP_ZONIA = 1175,
             SIDX_HERO_DETAIL_GROUP_NOERTH = 1176, SIDX_HERO_DETAIL_GROUP_BANDIT = 1177;
         public const uint SIDX_HERO_DETAIL_ACTIVE_SKILL = 4572;   // +0..3: the four skills
         public const uint SIDX_HERO_ALBUM_HERO_CV = 9401;
         public const uint SIDX_HERO_DETAIL_HG_SKILL_WITH_OTHERS = 9402;
         public const uint SIDX_SKILL_TIP_DMG = 9403, SIDX_SKILL_TIP_RECOVERY = 9404, SIDX_SKILL_TIP_BUFF = 9405;
         public const uint SIDX_SKILL_TIP_TARGET = 9410;   // +_SKILLDATA_.Target

         /// <summary>
         /// Takes a row id, unlike the column-name GetString that the field initializer calls, and
         /// returns an empty string when no row has that id.
         /// </summary>
         new public static string GetString(uint k)
         {
             _STRINGDATA_ data = GetData(k);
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
