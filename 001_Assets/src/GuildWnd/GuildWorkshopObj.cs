/*
 * One tech button in the guild workshop list, holding the row it shows and whether that row is
 * learned. UpdateData sets its icon, name and level, and grays the icon when the row is unlearned.
 * UpdateSelf re-reads the player's highest learned row. A click passes the stored row and flag to
 * GuildWorkShopWnd.OpenWorkShopMenu, while GetSortNum and GetWorkShopDataID feed that window's
 * filters and name-based ordering.
 */
using UnityEngine;

using TELRELIN.GameData;




public class GuildWorkshopObj : MonoBehaviour
{
    public GuildWorkShopWnd m_GuildWorkShopWnd;

    public UISprite m_book;
    public UILabel m_NAME;
    public UILabel m_Level;//建築物等級

    public UIDragPanelContents m_DragPanelContents;

    bool m_bUnlearn = false;
    _WORKSHOPDATA_ m_WorkShopData = null;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick += OnClickEvt;//點擊觸碰事件
    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnClickEvt(GameObject go)
    {
        if (this.m_GuildWorkShopWnd != null && m_WorkShopData != null)
        {
            // Clicks before UpdateData has stored a row, or before the window is linked, do
            // nothing.
            this.m_GuildWorkShopWnd.OpenWorkShopMenu(m_WorkShopData, m_bUnlearn);
        }

    }

    public byte GetSortNum()
    {
        // Without a row, 0 is returned, which matches neither the cSort 1 nor the cSort 2 filter.
        return m_WorkShopData != null ? m_WorkShopData.cSort : (byte)0;
    }

    public uint GetWorkShopDataID()
    {
        return m_WorkShopData != null ? m_WorkShopData.id : 0;
    }
    public void UpdateSelf()
    {
        if (m_WorkShopData == null)
        {
            return;
        }

        // Nothing is redone when the id is 0 or when the button already shows this learned row. An
        // unlearned button whose row has since been learned passes this check and switches to the
        // learned row.
        uint maxLearnedWorkShopId = GData.PlayerParams.GetMaxLevelTechID(m_WorkShopData.uTech);

        //不需使用更新
        if (maxLearnedWorkShopId == 0 || (m_WorkShopData.id == maxLearnedWorkShopId && !m_bUnlearn))
            return;

        _WORKSHOPDATA_ LearnedWorkShopData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(maxLearnedWorkShopId);

        // If no row exists for the id, the button falls back to the 01 row of the same block, e.g.
        // 1205 → 1201, shown as unlearned.
        if (LearnedWorkShopData != null)
        {
            //更新開啟的科技等級
            UpdateData(LearnedWorkShopData, false);
        }
        else
        {
            //更新未開啟的科技等級
            UpdateData(_GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(maxLearnedWorkShopId / 100 * 100 + 1), true);
        }
    }

    /// <summary>
    /// 更新建築物資料
    /// </summary>
    /// <param name="workShopData"></param>
    /// <param name="bUnlearn"></param>
    public void UpdateData(_WORKSHOPDATA_ workShopData, bool bUnlearn)
    {
        if (workShopData == null)
            return;

        m_WorkShopData = workShopData;
        m_bUnlearn = bUnlearn;
        m_book.spriteName = "work_" + m_WorkShopData.pPic + "_on";
        m_NAME.text = workShopData.pName;

        // A learned row shows its uLv, while an unlearned one shows "0" with a gray icon.
        if (bUnlearn == false)//開啟已學習科技
        {
            m_Level.text = workShopData.uLv.ToString();
            m_book.ChangeParentColor();
        }
        else
        {
            m_Level.text = "0";
            m_book.ChangeGray();
        }

    }
}
