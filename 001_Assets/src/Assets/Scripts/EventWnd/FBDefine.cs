namespace TELRELIN
{
    /// <summary>
    /// C2M_FBShare 的分享種類與結果
    /// </summary>
    public class FBDefine
    {
        public enum FBCustomAction : byte
        {
            SHARE_TRIGGER_INVITE_CD = 1,    // 分享邀請碼
        }

        public enum FBType : byte
        {
            FB_SHARE_SECCUSS = 1,   // 分享成功
            FB_SHARE_CANCEL  = 2,   // 分享失敗或取消
            FB_SHARE_KONG    = 3,   // 不分享
        }
    }
}
