namespace OBLEFEN.Defines
{
    /// <summary>
    /// 이팩트 기본 속성 (EffectAttributes.AttributeModify 의 플래그)
    /// </summary>
    public enum EFFECTATTRIBUTES : uint
    {
        EFFECT_HIDE  = 1 << 0,   // 숨김
        EFFECT_PAUSE = 1 << 1,   // 일시 정지
    }

    /// <summary>
    /// 이팩트 행동 (EffectAttributes 의 m_uBehaviourFlag)
    /// </summary>
    public enum EFFECTBEHAVIOUR : uint
    {
        EFFECT_KEEP_SCALE       = 1 << 0,   // 부모 크기 유지
        EFFECT_CAMERA_BILL      = 1 << 1,   // 카메라 빌보드
        EFFECT_ROATE            = 1 << 2,   // 회전
        EFFECT_SELF_ROATE       = 1 << 3,   // 자전
        EFFECT_TARGET_ROTATE    = 1 << 4,   // 목표 주위 회전
        EFFECT_MOVE             = 1 << 5,   // 이동
        EFFECT_TARGET_MOVE      = 1 << 6,   // 목표로 이동
        EFFECT_DIRECT           = 1 << 7,   // 진행 방향을 바라봄
        EFFECT_DIRECT_MOVE      = 1 << 8,   // 직선 이동
        EFFECT_POINT_MOVE       = 1 << 9,   // 지점으로 이동
        EFFECT_COLLIDEDESTROY   = 1 << 10,  // 충돌 시 삭제
    }

    /// <summary>
    /// 자식 이팩트가 부모를 따르는 방식 (EffectAttributes 의 m_uChildFlag)
    /// </summary>
    public enum CHILDACTIONS : uint
    {
        SP_CHILD_SCALE   = 1 << 0,
        SP_CHILD_ROTATE  = 1 << 1,
        SP_CHILD_MOVE    = 1 << 2,
        SP_CHILD_DESTROY = 1 << 3,
    }
}
