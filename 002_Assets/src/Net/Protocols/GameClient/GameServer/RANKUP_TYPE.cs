/*
 * Byte result codes 0 to 4 for a hero rank-up reply, 0 meaning success; being const, each value is
 * copied into the code that uses it.
 */
using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 武将升阶返回类型(M2C_RankUp.cType)
    /// </summary>
    public static class RANKUP_TYPE
    {
        /// <summary>
        /// 升阶成功
        /// </summary>
        public const byte RANKUP_TYPE0 = 0;
        public const byte RANKUP_TYPE1 = 1;
        public const byte RANKUP_TYPE2 = 2;
        public const byte RANKUP_TYPE3 = 3;
        public const byte RANKUP_TYPE4 = 4;
    }
}
