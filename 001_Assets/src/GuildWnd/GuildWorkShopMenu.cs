/*
 * Shows the detail panel for one guild tech: its level, research cost, current and next effect
 * text and prerequisites, in a learned or an unlearned form. GuildWorkShopWnd fills it through
 * UpdateData. UpdateSelf re-reads the player's highest learned row for the same tech and refreshes
 * the panel from it. The confirm button passes either the shown row or the next row to
 * GuildWorkShopWnd.OpenWorkShopItemWnd, while cancel and the background close the panel through
 * ShowMenu. Row ids are handled in blocks of one hundred, with id + 1 taken as the next row.
 */
using System;
using System.Linq;
using UnityEngine;


using TELRELIN.GameData;

///每個公會科技詳細訊息視窗(未學習或已學習詳細訊息)
public class GuildWorkShopMenu : MonoBehaviour
{
    public UISprite m_WorkPic;
    public UILabel m_TechNowLevel;
    public UILabel m_TechName;
    public UILabel m_CostPoint;//研究科技所需科技點數
    public UILabel m_EffectMsg;
    public UIPanel m_DragPanel;
    public GameObject m_LevelUpBtn;
    public GameObject m_CancelBtn;
    public GameObject m_Bg;
    /// <summary>
    /// True when the shown row is not yet learned; it decides which row the confirm button opens
    /// and which text sections UpdateData builds.
    /// </summary>
    bool m_bUnlearn = false;
    _WORKSHOPDATA_ m_WorkShopData = null;//資料
    public GuildWorkShopWnd m_GuildWorkShopWnd;//建築物視窗
    void Start()
    {
        UIEventListener.Get(m_LevelUpBtn).onClick += OnClickConfirm;
        UIEventListener.Get(m_CancelBtn).onClick += OnClickCancel;
        UIEventListener.Get(m_Bg).onClick += OnClickCancel;
        // Only the listed countries change the cost label's scale; any other country keeps the
        // scale it already has.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_CostPoint.gameObject.transform.localScale = new Vector3(22, 22, 1);
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL://簡體        
                m_CostPoint.gameObject.transform.localScale = new Vector3(22, 22, 1);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_CostPoint.gameObject.transform.localScale = new Vector3(18, 22, 1);
                break;
        }

    }

    public void OnClickCancel(GameObject go)
    {
        // The back-key entry is popped only when the top entry is this menu, so closing by a click
        // does not remove another window's entry.
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.GUILD_WORKSHOP_MENU_WND)
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        
        // ShowMenu gets this single transform with a -700 x offset and AfterOnClickCancel as its
        // callback, which deactivates the object.
        MainScreen.self.ShowMenu(this.gameObject, new Transform[] { this.transform }, Enumerable.ToArray(Enumerable.Repeat(new Vector3(-700, 0, 0), 1)), false, false, AfterOnClickCancel);
    }

    void AfterOnClickCancel(object[] objs)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 按確定按鈕執行動作
    /// </summary>
    /// <param name="go"></param>
    void OnClickConfirm(GameObject go)
    {
        if (m_WorkShopData == null)
            return;

        if (null == m_GuildWorkShopWnd)
            return;

        // An unlearned row opens itself, because it is the one to research. A learned row opens
        // the next row, so a shown 1203 opens 1204. At the last row this lookup can give null, but
        // UpdateData hides the button in that case.
        m_GuildWorkShopWnd.OpenWorkShopItemWnd(m_bUnlearn?m_WorkShopData:_GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(m_WorkShopData.id + 1));
    }

    public void UpdateSelf()
    {
        if (m_WorkShopData == null)
        {
            return;
        }

        uint maxLearnedWorkShopId = GData.PlayerParams.GetMaxLevelTechID(m_WorkShopData.uTech);
        _WORKSHOPDATA_ LearnedWorkShopData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(maxLearnedWorkShopId);

        // If the returned id has no row, the block is kept and the last two digits become 01, e.g.
        // 1205 → 1201, and that row is shown as unlearned.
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
    /// 更新各種變數選項
    /// </summary>
    /// <param name="workShopData"></param>
    /// <param name="bUnlearn"></param>
    public void UpdateData(_WORKSHOPDATA_ workShopData, bool bUnlearn)
    {
        if (workShopData == null)
            return;

        //先关闭弹性
        SpringPanel panel = m_DragPanel.GetComponent<SpringPanel>();
        if (panel != null)
        {
            // The SpringPanel is destroyed so any spring motion still running cannot keep moving
            // the panel away from the position and clip range reset below.
            Destroy(panel);
        }
        // The panel offset and clip range are reset so each tech opens at the same scroll
        // position.
        m_DragPanel.transform.localPosition = new Vector3(0, 0, -30.0f);
        m_DragPanel.clipRange = new Vector4(0, -124, 366, 234);

        m_WorkShopData = workShopData;
        m_bUnlearn = bUnlearn;

        // This is the row after the shown one, which is null when the shown row is the last one in
        // its block.
        _WORKSHOPDATA_ nowData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(m_WorkShopData.id + 1);
        _WORKSHOPDATA_ preData = null;
        _MAPDATA_ mapData = null;


        // The level-up button stays visible for an unlearned row, or when a next row exists to
        // research.
        if (nowData != null || bUnlearn)
        {
            m_LevelUpBtn.gameObject.SetActive(true);
        }
        else
        {
            m_LevelUpBtn.gameObject.SetActive(false);
        }

        float level = 0;

        // cType picks the base value formatted into the effect text. For 11, 12 and 13, GetTechAdd
        // of the same type is subtracted here and added back at the GetTechAdd(cType) step below,
        // so the shown value equals the player's limit. Case 4 subtracts GetTechAPMaxAdd instead.
        // Unlisted types start from 0, so only the tech's own addition is shown.
        switch (workShopData.cType)
        {
            case 4:
                level += GData.PlayerParams.GetApLimit() - GData.PlayerParams.GetTechAPMaxAdd();
                break;
            case 7:
                level += 1;
                break;
            case 6:
                if ((GData.GetCountry() == GameMainObject.Country.CH)
                    || (GData.GetCountry() == GameMainObject.Country.CHT)
                    || (GData.GetCountry() == GameMainObject.Country.CHL)
                    )//簡體
                    level += 100000;
                else
                    if ((GData.GetCountry() == GameMainObject.Country.TW) || (GData.GetCountry() == GameMainObject.Country.TWT))
                        level += 20000;
                    else
                        if ((GData.GetCountry() == GameMainObject.Country.JP) || (GData.GetCountry() == GameMainObject.Country.JPT))
                            level += 100000;
                        else
                            level += 20000;//FY
                break;
            case 11:
                level += GData.PlayerParams.GetHeroLimit() - GData.PlayerParams.GetTechAdd(11);
                break;
            case 12:
                level += GData.PlayerParams.GetItemLimit() - GData.PlayerParams.GetTechAdd(12);
                break;
            case 8:
                level += 20;
                break;
            case 13:
                level += GData.PlayerParams.GetCostLimit() - GData.PlayerParams.GetTechAdd(13);
                break;
            case 16:
                level += GData.PlayerParams.m_GuildInfo.nMaxNum;
                break;
            default:
                break;
        }

        m_TechName.text = m_WorkShopData.pName;
        // The sprite name is built from pPic, e.g. pPic "3" gives "work_3_on".
        m_WorkPic.spriteName = "work_" + workShopData.pPic + "_on";

        string str = string.Empty;

        if (bUnlearn == false)//開啟已學習科技
        {
            if (nowData != null)
            {
                // For a learned row, prerequisites are read from the next row, since they gate the
                // next level rather than the current one.
                preData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(nowData.uPreWork);
                mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(nowData.uPreMap);
            }

            level += GData.PlayerParams.GetTechAdd(m_WorkShopData.cType);

            m_TechNowLevel.text = m_WorkShopData.uLv.ToString();
            m_WorkPic.ChangeParentColor();
            // The cost shows invested/needed for the next row, e.g. "30/100", and "0" when there
            // is no next row.
            m_CostPoint.text = nowData != null ? GData.PlayerParams.GetInvestedTechItem(nowData.id) + "/" + nowData.uNeedTechPoint : "0";
            // A level below 1 is rounded to two places and multiplied by 100, so 0.25 shows as 25;
            // otherwise it is only rounded, so 3.456 shows as 3.46.
            str += _STRINGDATA_.GetString(5304) + "\n" + string.Format(m_WorkShopData.pComment, level < 1 ? (Math.Round(level, 2) * 100) : Math.Round(level, 2)) + "\n\n";

            // The choice between ×100 and a plain value is made on level alone, not on level +
            // fEffect.
            if (nowData != null)
                str += _STRINGDATA_.GetString(5305) + "\n" + string.Format(nowData.pComment, level < 1 ? (Math.Round((level + nowData.fEffect), 2) * 100) : Math.Round((level + nowData.fEffect), 2)) + "\n\n";


            // The prerequisite header is added once when either a map or a tech prerequisite
            // exists.
            if (mapData != null || preData != null)
                str += _STRINGDATA_.GetString(5306) + "\n";

            if (mapData != null)
                str += string.Format(_STRINGDATA_.GetString(5307), mapData.pName) + "\n\n";

            if (preData != null)
                str += string.Format(_STRINGDATA_.GetString(5308), preData.pName + "LV." + preData.uLv) + "\n\n";

        }
        else
        {
            // For an unlearned row, the prerequisites and cost come from the shown row itself,
            // because that row is the one to research.
            level += GData.PlayerParams.GetTechAdd(m_WorkShopData.cType);

            preData = _GAMEDATA_<uint, _WORKSHOPDATA_>.GetData(m_WorkShopData.uPreWork);
            mapData = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_WorkShopData.uPreMap);

            m_TechNowLevel.text = "0";
            m_CostPoint.text = GData.PlayerParams.GetInvestedTechItem(m_WorkShopData.id) + "/" + m_WorkShopData.uNeedTechPoint.ToString();
            m_WorkPic.ChangeGray();
            // Only the next-effect section is built here, with this row's fEffect added to the
            // base level.
            str += _STRINGDATA_.GetString(5305) + "\n" + string.Format(m_WorkShopData.pComment, level < 1 ? (Math.Round(level + m_WorkShopData.fEffect, 2) * 100) : Math.Round(level + m_WorkShopData.fEffect, 2)) + "\n\n";

            if (mapData != null || preData != null)
                str += _STRINGDATA_.GetString(5306) + "\n";

            if (mapData != null)
                str += string.Format(_STRINGDATA_.GetString(5307), mapData.pName) + "\n\n";

            if (preData != null)
                str += string.Format(_STRINGDATA_.GetString(5308), preData.pName + "LV." + preData.uLv) + "\n\n";
        }
        m_EffectMsg.text = str;
    }
}
