/*
 * Byte result codes 0 to 3 for a save-party reply, 0 meaning success; being const, each value is
 * copied into the code using it.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 保存队伍返回类型(M2C_SaveParty.cType)
    /// </summary>
    public static class SAVE_PARTY_TYPE
    {
        /// <summary>
        /// 保存成功
        /// </summary>
        public const byte SAVE_PARTY_TYPE0 = 0;
        public const byte SAVE_PARTY_TYPE1 = 1;
        public const byte SAVE_PARTY_TYPE2 = 2;
        public const byte SAVE_PARTY_TYPE3 = 3;
    }
}
