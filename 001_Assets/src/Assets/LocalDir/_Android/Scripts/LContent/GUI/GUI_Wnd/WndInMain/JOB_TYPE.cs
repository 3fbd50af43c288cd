/// <summary>
/// 職業 (_EQUIPDATA_.cAttrib / _HERODATA_.cAttrib: 1 槍, 2 劍, 3 弓)
/// </summary>
public static class JOB_TYPE
{
    public const byte JT_WARRIOR = 1;
    public const byte JT_MAGE    = 2;
    public const byte JT_ROUGE   = 3;
}
