using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 好友类型(DB_FRIEND_DATA.uFlag / uStatus)
    /// </summary>
    public enum FriendType : uint
    {
        PRESENT_ENERGY = 1,     //今日已赠送体力(uFlag)
        FRIEND = 3,             //好友(uStatus)
    }
}
