using System;

namespace TELRELIN.Network.Protocols.GameClient.GameServer
{
    /// <summary>
    /// 服务器与客户端共用的定义
    /// </summary>
    public static class SVR_DEFINE
    {
        /// <summary>
        /// 好友状态(DB_FRIEND_DATA.uStatus)
        /// </summary>
        public enum FriendStatus : uint
        {
            STATUS_ADD = 1,         //对方申请加我为好友
            STATUS_FRIEND = 3,      //好友
            STATUS_DELETED = 4,     //已删除
            STATUS_ADD_EX = 5,      //随机推荐(非好友)
        }

        /// <summary>
        /// 好友标志(DB_FRIEND_DATA.uFlag)
        /// </summary>
        public enum FriendFlag : uint
        {
            FRIEND_FLAG_CAN_NOT_PUSH = 1,   //今日已推过
        }

        /// <summary>
        /// PlayerPrefs键: 武将详细信息是否展开
        /// </summary>
        public const string PPKEYS_HERO_DETAIL_SCROLL = "PPKEYS_HERO_DETAIL_SCROLL";

        /// <summary>
        /// PlayerPrefs键: 武将选择排序方式
        /// </summary>
        public const string PPKEYS_HERO_SELECT_SORT = "PPKEYS_HERO_SELECT_SORT";

        /// <summary>
        /// 由ROLE ID取得邀请码(邀请码即ROLE ID)
        /// </summary>
        public static long LoginID2InviteID(long lLoginID)
        {
            return lLoginID;
        }
    }
}
