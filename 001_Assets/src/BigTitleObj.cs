/*
 * Builds one selectable big-title row for a vientiane book entry. Create loads the prefab, fills
 * its label from the _VIENTIANEBOOK_ table and wires the button. A click then reports the stored
 * ID back through the delegate given at creation.
 */
using UnityEngine;
using TELRELIN.GameData;

/// <summary>
/// 大标题物体
/// </summary>
public class BigTitleObj : MonoBehaviour
{
    public delegate void SelectBigTitle(uint uID);

    public UILabel m_Title;
    public GameObject m_SelectBtn;
    public uint m_ID;

    private SelectBigTitle m_SelectBigTitle;

    public static BigTitleObj Create(Transform parent, Vector3 pos, uint id, SelectBigTitle selectBigTitle)
    {
        BigTitleObj btt = GData.dataLoadManager.LoadObject("BigTitleObj", "ResGUI/VientianeBookWnd/")
            .GetComponent<BigTitleObj>();
        btt.transform.parent = parent;
        btt.transform.localPosition = pos;
        btt.gameObject.name = id.ToString();
        btt.m_ID = id;
        btt.m_SelectBigTitle = selectBigTitle;

        _VIENTIANEBOOK_ data = _GAMEDATA_<uint, _VIENTIANEBOOK_>.GetData(id);
        // An ID with no table row gets an empty title instead of failing, so the row still appears
        // and can still be selected.
        btt.m_Title.text = (data != null) ? data.sBigTitle : string.Empty;
        UIEventListener.Get(btt.m_SelectBtn).onClick = btt.OnSelect;
        btt.gameObject.AddComponent<UIDragPanelContents>();
        NGUITools.SetActive(btt.gameObject, true);
        return btt;
    }

    public void OnSelect(GameObject obj)
    {
        if (m_SelectBigTitle != null)
        {
            m_SelectBigTitle(m_ID);
        }
    }
}
