/*
 * Lists friend status codes stored in a byte status field.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 好友状态(DB_FRIEND_DATA.uStatus)
    /// </summary>
    public enum EM_FRIENDSTATUS : byte
    {
        FS_FR_REQUEST = 1,      //对方申请加我为好友
    }
}
