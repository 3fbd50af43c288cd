/// <summary>
/// 英雄屬性 (_HERODATA_.cAttrib), 0 為未定
/// </summary>
public enum ClassAttrib : byte
{
    UNKNOW = 0,
}
