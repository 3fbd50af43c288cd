namespace SGameDefine
{
    /// <summary>
    /// 英雄屬性 (_HERODATA_.cAttrib: 1 槍, 2 劍, 3 弓)
    /// </summary>
    public enum ATTRIBUTE : byte
    {
        PHYSICAL    = 1,
        AGILE       = 2,
        INTELLIGENT = 3,
    }

    /// <summary>
    /// 新手教學群組 (_NEWHAND_.uGroup)
    /// </summary>
    public enum NEWHAND_EVENT_INDEX : uint
    {
        BATTLE_LOSE_NEW_HAND = (uint)TELRELIN.GameData._NEWHAND_.GROUP.TEACH_BATTLE_LOSE,
    }

    /// <summary>
    /// 研究效果種類 (PlayerParams.GetTechAdd, _WORKSHOPDATA_.cType)
    /// </summary>
    public enum EFFECT_PERCENT_TYPE : byte
    {
        EFFECT_TYPE_MELTING_EXP = (byte)TELRELIN.GameData._WORKSHOPDATA_.Type.MELTING_POT_CHANGE_EXP_UP,
    }
}
