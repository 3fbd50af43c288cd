using UnityEngine;

/// <summary>
/// 빌보드 이팩트: bStop 동안 멈춘다 (EffectAttributes 의 일시 정지)
/// </summary>
public class EffectBillBoard : MonoBehaviour
{
    public bool bStop = false;
}
