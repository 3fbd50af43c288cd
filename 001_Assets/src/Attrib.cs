/// <summary>
/// 英雄屬性 (_HERODATA_.cAttrib: 1 槍, 2 劍, 3 弓)
/// </summary>
public enum Attrib : byte
{
    /// <summary>
    /// The 1, 2 and 3 codes pick BattleUnit's R, G and B job icons.
    /// </summary>
    RED   = 1,
    GREEN = 2,
    BLUE  = 3,
}
