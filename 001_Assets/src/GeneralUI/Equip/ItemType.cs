/// <summary>
/// 道具種類 (_ITEMDATA_.cType)
/// </summary>
public enum ItemType : byte
{
    EQUIP = (byte)TELRELIN.GameData._ITEMDATA_.Type.EQUIP,
}
