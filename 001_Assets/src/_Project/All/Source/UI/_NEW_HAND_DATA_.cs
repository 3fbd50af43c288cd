/// <summary>
/// 新手教學群組 (NewHandWnd.ShowNewHand)
/// </summary>
public static class _NEW_HAND_DATA_
{
    public const uint OPERATION_MEMB = (uint)TELRELIN.GameData._NEWHAND_.GROUP.FIRST_SELL_HERO;  // 第一次賣英雄
}
