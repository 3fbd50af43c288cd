/// <summary>
/// 裝備屬性 (_EQUIPDATA_.cAttrib: 1 槍, 2 劍, 3 弓)
/// </summary>
public enum ATTRIB_TYPE : byte
{
    ATTRIB_R = 1,
    ATTRIB_G = 2,
    ATTRIB_B = 3,
}
