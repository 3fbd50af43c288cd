using UnityEngine;

/// <summary>
/// 按鈕的提示文字: m_bActive 時才有提示, 提示顯示在 SetTransform 指定的物體旁
/// </summary>
public class TooltipG : MonoBehaviour
{
    public string m_pTipText = string.Empty;
    public bool m_bActive = false;

    private Transform m_Target = null;

    public void SetTransform(Transform target)
    {
        m_Target = target;
    }
}
