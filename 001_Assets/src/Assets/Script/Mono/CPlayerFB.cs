/// <summary>
/// 戰鬥中 C2M_FBShare 的分享種類與結果
/// </summary>
public class CPlayerFB
{
    public enum ConnectType : byte
    {
        NORMAL = 1,     // 一般關卡
        ELITE  = 2,     // 精英關卡
        REVIEW = 3,     // 評價
    }

    public enum FBType : byte
    {
        FB_CALL    = 1,     // 呼叫好友
        FB_SHARE   = 2,     // 分享成功
        FB_CANCEL  = 3,     // 取消
        REVIEW_YES = 4,     // 前往評價
    }
}
