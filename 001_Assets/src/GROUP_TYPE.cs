/// <summary>
/// 英雄陣營 (_HEROGROUPDATA_.cGroup) 的點星特效分類
/// </summary>
public enum GROUP_TYPE : byte
{
    /// <summary>
    /// cGroup values other than these three pick the glow by hero id modulo 3 in
    /// HeroDetailWnd.SetFaceEffect.
    /// </summary>
    GT_BLUE  = 1,
    GT_RED   = 2,
    GT_GREEN = 3,
}
