/// <summary>
/// 排行榜字串表編號 (_STRINGDATA_.GetString)
/// </summary>
public enum CouldStringId : uint
{
    /// <summary>
    /// The ids run consecutively from 9201 to 9214. This block is separate from the mail window's
    /// 9101–9117, so both enums can key the same string table.
    /// </summary>
    _RANKING_BOARD_         = 9201,
    _RANKING_HERO_          = 9202,
    _RANKING_GUILD_         = 9203,
    _RANKING_ARENA_         = 9204,
    _RANKING_NO1_POWER_     = 9205,
    _RANKING_LEVEL_         = 9206,
    _RANKING_RANK_          = 9207,
    _RANKING_PLAYER_CNT_    = 9208,
    _RANKING_GUILD_LEVEL_   = 9209,
    _RANKING_NOVALUE_       = 9210,
    _RANKING_1_POWER_       = 9211,
    _RANKING_2_POWER_       = 9212,
    _RANKING_3_POWER_       = 9213,
    _RANKING_X_POWER_       = 9214,
}
