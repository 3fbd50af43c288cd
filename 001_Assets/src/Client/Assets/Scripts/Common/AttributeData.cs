using UnityEngine;

namespace Effect.Data
{
    /// <summary>
    /// 이팩트 행동 구조체 (EffectAttributes.m_ActionDatas)
    /// </summary>
    public class AttributeData
    {
        public Vector3   m_SelfAxis = Vector3.up;       // 자전 축
        public float     m_fSelfAngle;                  // 자전 각도
        public float     m_fSelfRotationSpeed;          // 자전 속도

        public Transform m_WatchAt;                     // 목표
        public Vector3   m_WatchAtPosition;             // 목표가 없을 때의 목표 위치
        public Vector3   m_TargetAxis = Vector3.up;     // 목표 주위 회전 축
        public float     m_fTargetAngle;                // 목표 주위 회전 각도
        public float     m_fTargetRotationSpeed;        // 목표 주위 회전 속도

        public Vector3   m_MoveStart;                   // 이동 시작 위치
        public Vector3   m_MoveDirect;                  // 직선 이동 방향
        public Vector3   m_MovePosition;                // 지점 이동 위치
        public Vector3   m_PositionOffset;              // 목표 위치 보정
        public float     m_fMoveSpeed;                  // 이동 속도
        public float     m_fCollideRange;               // 충돌 범위 (0 이면 충돌 없음)
    }
}
