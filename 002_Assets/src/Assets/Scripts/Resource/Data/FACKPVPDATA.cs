/*
 * Describes a record with a hero ID array, a hero level and a player name.
 */
using UnityEngine;

namespace TELRELIN.GameData 
{
    public class _FACKPVPDATA_ : _GAMEDATA_<_FACKPVPDATA_>
    {
        public uint[] uHeroIDs = GetUIntToArray("heroid", 4);
        public int uHeroLv = GetInt("herolv");
        public string sNameString = GetString("playername");
    }
}
