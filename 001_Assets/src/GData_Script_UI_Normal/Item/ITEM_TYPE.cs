/*
 * Byte constants that are compared against the cType of item and equip table rows. Most are taken
 * from the _ITEMDATA_.Type and _EQUIPDATA_.Type enums, so they follow those tables if the enum
 * values change. The literal ones (20–25 and 30–34) are kinds that the enums lack. Several
 * constants alias others. The equip kinds belong to _EQUIPDATA_.cType rather than
 * _ITEMDATA_.cType, so the same byte can mean different kinds depending on which field it is
 * tested against.
 */
namespace TELRELIN.GameConstDef
{
    /// <summary>
    /// 道具種類: _ITEMDATA_.cType / _EQUIPDATA_.cType 的比較值
    /// (與 _ITEMDATA_.Type, _EQUIPDATA_.Type 同名同義者取其值; 資料表沒有的種類另給不重疊的值)
    /// </summary>
    public static class ITEM_TYPE
    {
        // 道具 (_ITEMDATA_.cType)
        public const byte ITEM              = (byte)TELRELIN.GameData._ITEMDATA_.Type.ITEM;
        public const byte EQUIP             = (byte)TELRELIN.GameData._ITEMDATA_.Type.EQUIP;
        public const byte CHEST             = (byte)TELRELIN.GameData._ITEMDATA_.Type.ITEM_BOX;
        public const byte SUMMON_ITEM       = (byte)TELRELIN.GameData._ITEMDATA_.Type.MERC_BOX;
        public const byte ENERGY_ITEM       = (byte)TELRELIN.GameData._ITEMDATA_.Type.AP;
        public const byte BUY_ITEM          = (byte)TELRELIN.GameData._ITEMDATA_.Type.SHOP;
        public const byte POINT_ITEM        = (byte)TELRELIN.GameData._ITEMDATA_.Type.POINT;
        public const byte RANK_UP           = (byte)TELRELIN.GameData._ITEMDATA_.Type.RANKUP;
        public const byte EXP_ITME          = (byte)TELRELIN.GameData._ITEMDATA_.Type.ALCHEMY;
        /// <summary>
        /// The literal kinds here start at 20, and the later ones at 30. The compiler does not
        /// check them against the _ITEMDATA_.Type values, but two equal constants used as case
        /// labels in one switch would fail to compile.
        /// </summary>
        public const byte RANDOM_CHEST      = 20;
        public const byte FIXED_CHEST       = 21;
        public const byte RANKUP_CHEST      = 22;
        public const byte ITME_PRODUCT      = 23;
        public const byte CHANGE_NICK_NAME  = 24;
        public const byte HERO              = 25;

        // 道具選擇窗的分類 (_ITEMDATA_.cType)
        public const byte ITEM_NONE             = ITEM;
        /// <summary>
        /// These are aliases: ITEM_EQUIP equals EQUIP, so a test against either one matches the
        /// same rows.
        /// </summary>
        public const byte ITEM_EQUIP            = EQUIP;
        public const byte ITEM_ENERGY           = ENERGY_ITEM;
        public const byte ITEM_EXP              = EXP_ITME;
        public const byte ITEM_MERCENARY_MOVE   = SUMMON_ITEM;
        /// <summary>
        /// ITEM_SELL is the only constant in the class that is taken from MONEY.
        /// </summary>
        public const byte ITEM_SELL             = (byte)TELRELIN.GameData._ITEMDATA_.Type.MONEY;
        public const byte ITEM_MAIN             = 30;
        public const byte JEWEl                 = 31;
        public const byte ITEM_ENCHANT          = 32;
        public const byte HPOTION               = 33;
        public const byte SPOTION               = 34;
        /// <summary>
        /// ITEM_CROWNOFLOTUS, ITEM_COMBINATION and ITEM_SCROLL share their values with HELP, WEAPON
        /// and ARMOR below (SMITH_R, SMITH_G, SMITH_B).
        /// </summary>
        public const byte ITEM_CROWNOFLOTUS     = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_R;     // 強化石 (SelectReinforce)
        public const byte ITEM_COMBINATION      = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_G;
        public const byte ITEM_SCROLL           = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_B;

        // 裝備 (_EQUIPDATA_.cType)
        public const byte ITEM_WEAPON       = (byte)TELRELIN.GameData._EQUIPDATA_.Type.WEAPON;
        /// <summary>
        /// ITEM_WEAPON and ITEM_ARMOR come from _EQUIPDATA_.Type, so compare them with an equip
        /// row's cType. They differ from WEAPON and ARMOR below, which are _ITEMDATA_ kinds.
        /// </summary>
        public const byte ITEM_ARMOR        = (byte)TELRELIN.GameData._EQUIPDATA_.Type.ARMOR;

        // 裝備強化的材料 (_ITEMDATA_.cType): 強化石
        public const byte WEAPON            = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_G;
        public const byte ARMOR             = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_B;
        public const byte HELP              = (byte)TELRELIN.GameData._ITEMDATA_.Type.SMITH_R;
    }
}
