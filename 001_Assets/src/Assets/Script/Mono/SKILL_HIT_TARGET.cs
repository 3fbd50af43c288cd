/// <summary>
/// 技能命中表現 (_SKILLPICDATA_.cHitType1..4, 與 _SKILLPICDATA_.HitType 同序)
/// </summary>
public enum SKILL_HIT_TARGET : byte
{
    SELF              = 1,    // 目標身上
    RANDOM_SELF       = 2,    // 目標腳下
    NORMAL_AREA       = 3,    // 範圍
    NORMAL_FULLSCREEN = 4,    // 全畫面
}
