using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 武将所在PvP队伍栏位标志(DB_HERO_DATA.uFlag)
    /// </summary>
    public enum PARTY_CARDSLOT_TYPE : uint
    {
        PVP1STON = 128,     //PvP队伍第1栏
        PVP2NDON = 256,     //PvP队伍第2栏
        PVP3RDON = 512,     //PvP队伍第3栏
        PVP4THON = 1024,    //PvP队伍第4栏
    }
}
