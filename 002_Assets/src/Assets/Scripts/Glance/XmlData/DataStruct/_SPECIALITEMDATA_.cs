/*
 * Holds one special-item row, read when constructed: icon, name, sp value and comment, plus two
 * 60-entry int arrays read from the item and prob columns.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;




namespace TELRELIN.GameData
{
    public class _SPECIALITEMDATA_ : _GAMEDATA_<_SPECIALITEMDATA_>
    {
        public string pIcon             = GetString("icon");
        public string pName             = GetString("name");
        public int nSPVal               = GetInt("sp_val");
        public string pComment          = GetString("comment");
        public int[] nItem              = GetintToArray("item",60);
        public int[] nProbs            = GetintToArray("prob",60);


    }
}
