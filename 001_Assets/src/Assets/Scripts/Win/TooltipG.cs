using UnityEngine;

/// <summary>
/// 按鈕的提示文字: m_bActive 時才有提示 (沒有畫面顯示提示, 指定的物體不必留下)
/// </summary>
public class TooltipG : MonoBehaviour
{
    public string m_pTipText = string.Empty;
    public bool m_bActive = false;

    public void SetTransform(Transform target)
    {
    }
}
