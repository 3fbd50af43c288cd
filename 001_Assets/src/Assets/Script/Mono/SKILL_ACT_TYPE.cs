/// <summary>
/// 技能出手表現 (_SKILLPICDATA_.cType1..4, 與 _SKILLPICDATA_.Type 同序)
/// </summary>
public enum SKILL_ACT_TYPE : byte
{
    NORMAL              = 1,    // 原地
    NORMAL_TARGET       = 2,    // 目標腳下
    NORMAL_AREA         = 3,    // 範圍
    NORMAL_FULLSCREEN   = 4,    // 全畫面
    NORMAL_PROJECTILE   = 5,    // 飛行道具
    HOMING_PROJECTILE   = 6,    // 追蹤飛行道具
    NORMAL_PROJECTILE_2 = 7,    // 範圍飛行道具
}
