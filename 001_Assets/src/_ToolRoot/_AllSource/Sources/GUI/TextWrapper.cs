/*
 * One line of long text with its label and stored local position; Clone copies it under the same
 * parent.
 */
using UnityEngine;

/// <summary>
/// 長文的一行: 捲動時只顯示在窗內的行 (AgreementWnd, BuyPointLawWnd)
/// </summary>
public class TextWrapper : MonoBehaviour
{
    public UILabel m_Text;
    public string m_Line = string.Empty;
    public Vector3 m_LocalPosition;

    /// <summary>
    /// 同一父物體下的複本
    /// </summary>
    public TextWrapper Clone()
    {
        TextWrapper wrapper = UnityEngine.Object.Instantiate(this) as TextWrapper;
        // Instantiate leaves the copy unparented, so it is attached here to the original's parent.
        wrapper.transform.parent = this.transform.parent;
        return wrapper;
    }
}
