/// <summary>
/// 裝備種類 (_EQUIPDATA_.cType)
/// </summary>
public static class EQUIP_TYPE
{
    public const byte ET_WEAPON = (byte)TELRELIN.GameData._EQUIPDATA_.Type.WEAPON;  // 武器
    public const byte ET_RET    = (byte)TELRELIN.GameData._EQUIPDATA_.Type.ARMOR;   // 防具
}
