/*
 * Drives the ranking board screen: it asks the server for one ranking type with C2M_GetRanking,
 * takes the rows in through SetRankingDatas, and shows them as a top-three view, a full scrolling
 * list or a PvP list. The received list is kept in m_RankingDatas and shared by all three views,
 * and nowType remembers the last requested type so that titles and labels can be restored. The
 * full and PvP lists pool their rows on a few GameObjects, each carrying one row component per
 * entry. LateUpdate culls these rows every frame, so only rows near the clip area are enabled,
 * filled and placed. Sort choices and the full list register with the back-key system, and
 * PlayAnim slides the front panel in or out, destroying the window after the outward slide.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class RankingBoardWnd : GeneralWnd<RankingBoardWnd>
{
    public GameObject m_TopThreeWnd;
    public GameObject m_AllRankingWnd;
    public GameObject m_PVPRankingWnd;

    public GameObject m_TypeChangeArea;
    public GameObject m_TypeChangeBtn;
    public GameObject m_ShowAllBtn;

    public GameObject m_SortRankingBtnList;
    public GameObject m_BlackBtn;
    public GameObject m_SortByRank;
    public GameObject m_SortByGuild;
    public GameObject m_SortByPVP;

    public UILabel m_MyPlaceLabel;
    public UILabel m_TypeChangeLabel;
    public UILabel m_MyPvPRankLabel;

    public TopThreeObj m_TopOne;
    public TopThreeObj m_TopTwo;
    public TopThreeObj m_TopThree;

    public GameObject m_RankingArea;
    public UIDraggablePanel m_RankingReset;
    public GameObject m_RankingPVPArea;
    public UIDraggablePanel m_RankingPVPReset;

    public GameObject m_Front;
    public TweenPosition m_FrontTP;

    /// <summary>
    /// Holds the latest rows from SetRankingDatas. The top three, the full list and the PvP list
    /// all read this one list, so ShowAll rebuilds from whichever type arrived last.
    /// </summary>
    List<RANKING_DATA> m_RankingDatas = new List<RANKING_DATA>();
    /// <summary>
    /// Has one entry per row, but several entries can be components on the same GameObject (see
    /// UpdateRankingObjList), so destroying one entry's GameObject also removes its siblings.
    /// </summary>
    List<RankingObj> m_RankingObjList = new List<RankingObj>();
    List<RankingPVPObj> m_RankingPVPObjList = new List<RankingPVPObj>();

    /// <summary>
    /// Holds the last requested ranking type. It starts at RT_POWER, which none of the switches
    /// below handle, so until a type is chosen the labels fall back to the board title.
    /// </summary>
    C2M_GetRanking.RankingType nowType = C2M_GetRanking.RankingType.RT_POWER;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Wires the buttons first, then resets to the top-three view with the sort list, the full
        // list and the PvP list hidden; the C2M_EnterGuild packet is posted on every Init.
        SetClickBtn();

        MainScreen.self.ChangeTitleAndBg((uint)CouldStringId._RANKING_BOARD_, "mainscreen_title_red", "mainscreen_bg", "ui01");
        m_TopThreeWnd.SetActive(true);
        m_TypeChangeArea.SetActive(true);
        m_SortRankingBtnList.SetActive(false);
        m_AllRankingWnd.SetActive(false);
        m_PVPRankingWnd.SetActive(false);

		NetworkTask.PostPacket(new TELRELIN.Network.Protocols.GameClient.GameServer.C2M_EnterGuild());
    }

    /// <summary>
    /// Maps 1, 2 and 3 to the level, guild and PvP rankings, setting the label and nowType before
    /// the request is sent; only type 3 uses pString, copying it into the PvP rank label. Any other
    /// type leaves the label and nowType unchanged but still posts the packet, with eType not set
    /// by this method.
    /// </summary>
    public void ObjShow(int type, string pString = "")
    {
        C2M_GetRanking packet = new C2M_GetRanking();
        switch (type)
        {
            case 1:
                m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_HERO_);
                nowType = C2M_GetRanking.RankingType.RT_LEVEL;
                packet.eType = (byte)nowType;
                break;
            case 2:
                m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_GUILD_);
                nowType = C2M_GetRanking.RankingType.RT_GUILD_EXP;
                packet.eType = (byte)nowType;
                break;
            case 3:
                m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_ARENA_);
                nowType = C2M_GetRanking.RankingType.RT_PVP;
                packet.eType = (byte)nowType;
                m_MyPvPRankLabel.text = pString;
                break;
            default:
                break;
        }
        NetworkTask.PostPacket(packet);
    }

    //動畫:
    public void PlayAnim(bool bForward)
    {
        // Adds a TweenPosition on demand when none was assigned, so later calls reuse that same
        // tween.
        if (m_FrontTP == null)
        {
            m_FrontTP = m_Front.AddComponent<TweenPosition>();
        }

        if (bForward)
        {
            // Forward slides the front panel up from y -1000 to 0 over half a second with z kept
            // at -500; clearing eventReceiver means the tween notifies no receiver when it ends.
            m_FrontTP.from = new Vector3(0, -1000, -500);
            m_FrontTP.to = new Vector3(0, 0, -500);
            m_FrontTP.duration = 0.5f;
            m_FrontTP.eventReceiver = null;

        }
        else
        {
            m_FrontTP.from = new Vector3(0, 0, -500);
            m_FrontTP.to = new Vector3(0, -1000, -500);
            m_FrontTP.duration = 0.5f;

            // The reverse slide lasts 0.5 s and WaitForCloseWnd waits 0.6 s, so the window is
            // destroyed just after the panel has left the screen.
            StartCoroutine("WaitForCloseWnd");
        }

        // Reset rewinds the tween, so each call plays the newly set from-to range from its start.
        m_FrontTP.Reset();
        m_FrontTP.Play(true);
    }

    /// <summary>
    /// Culls the full-list rows against the panel's clip rectangle, whose centre is in clipRange
    /// x,y and whose size is in z,w. The vertical bounds are shifted by the ranking area's local y
    /// so they compare with row centres in that area's space, and widened by 52.5, half the 105 row
    /// pitch, so a partly visible row still counts. With clip y 0, height 420 and the area at y 0,
    /// the window runs from -262.5 to 262.5: centres 0, -105 and -210 pass, and -315 does not.
    /// </summary>
    void UpdateWidges()
    {
        float uMin = m_RankingReset.panel.clipRange.x - m_RankingReset.panel.clipRange.z / 2;
        float uMax = m_RankingReset.panel.clipRange.x + m_RankingReset.panel.clipRange.z / 2;
        float vMin = m_RankingReset.panel.clipRange.y - m_RankingReset.panel.clipRange.w / 2 - m_RankingArea.transform.localPosition.y - 52.5f;
        float vMax = m_RankingReset.panel.clipRange.y + m_RankingReset.panel.clipRange.w / 2 - m_RankingArea.transform.localPosition.y + 52.5f;
        foreach (RankingObj ranking in m_RankingObjList)
        {
            bool before = ranking.enabled;
            ranking.enabled = (ranking.m_Center.x >= uMin
                                && ranking.m_Center.x <= uMax
                                && ranking.m_Center.y >= vMin
                                && ranking.m_Center.y <= vMax);

            // A row is filled only when it turns from disabled to enabled, so rows far outside the
            // view never load their icons, and rows that stay enabled are not refilled.
            if (!before && ranking.enabled)
            {
                ranking.SetData();
            }

            if (ranking.enabled)
            {
                // Only enabled components move their GameObject. Rows n and n+8 share one
                // GameObject and are 840 apart, so both can be enabled only when the clip height
                // reaches 735 (840 minus the 105 of padding); the later row in the list then wins.
                ranking.transform.localPosition = ranking.m_Center;
            }
        }

        m_RankingReset.panel.Refresh();
    }

    /// <summary>
    /// Culls the PvP rows the same way, with a 175 row pitch and 87.5 of padding. Rows n and n+5
    /// share a GameObject and can both be enabled only when the clip height is at least 700 (875
    /// minus 175).
    /// </summary>
    void UpdatePVPWidges()
    {
        float uMin = m_RankingPVPReset.panel.clipRange.x - m_RankingPVPReset.panel.clipRange.z / 2;
        float uMax = m_RankingPVPReset.panel.clipRange.x + m_RankingPVPReset.panel.clipRange.z / 2;
        float vMin = m_RankingPVPReset.panel.clipRange.y - m_RankingPVPReset.panel.clipRange.w / 2 - m_RankingPVPArea.transform.localPosition.y - 87.5f;
        float vMax = m_RankingPVPReset.panel.clipRange.y + m_RankingPVPReset.panel.clipRange.w / 2 - m_RankingPVPArea.transform.localPosition.y + 87.5f;

        foreach (RankingPVPObj ranking in m_RankingPVPObjList)
        {
            bool before = ranking.enabled;
            ranking.enabled = (ranking.m_Center.x >= uMin
                                && ranking.m_Center.x <= uMax
                                && ranking.m_Center.y >= vMin
                                && ranking.m_Center.y <= vMax);

            if (!before && ranking.enabled)
            {
                ranking.SetData();
            }

            if (ranking.enabled)
            {
                ranking.transform.localPosition = ranking.m_Center;
            }
        }

        m_RankingPVPReset.panel.Refresh();
    }

    void LateUpdate()
    {
        // Each list is gated by its own panel's CheckVisibility flag, so the two culls run
        // independently and neither runs while its flag is off.
        if (m_RankingReset.panel.CheckVisibility)
        {
            UpdateWidges();
        }
        if (m_RankingPVPReset.panel.CheckVisibility)
        {
            UpdatePVPWidges();
        }
    }

    /// <summary>
    /// Each assignment replaces any earlier onClick delegate on that button, so calling this again
    /// does not stack handlers.
    /// </summary>
    void SetClickBtn()
    {
        UIEventListener.Get(m_TypeChangeBtn).onClick = OpenSortList;
        UIEventListener.Get(m_ShowAllBtn).onClick = ShowAll;
        UIEventListener.Get(m_BlackBtn).onClick = CloseSortRankingByBlackBtn;

        UIEventListener.Get(m_SortByRank).onClick = ChooseortByRank;
        UIEventListener.Get(m_SortByGuild).onClick = ChooseSortByGuild;
        UIEventListener.Get(m_SortByPVP).onClick = ChooseSortByPVP;
    }

    public void OpenTopThreeWnd()
    {
        MainScreen.self.ChangeTitleAndBg((uint)CouldStringId._RANKING_BOARD_, "mainscreen_title_red", "mainscreen_bg", "ui01");
        m_TopThreeWnd.SetActive(true);
        m_TypeChangeArea.SetActive(true);
        m_AllRankingWnd.SetActive(false);
        m_PVPRankingWnd.SetActive(false);
    }

    /// <summary>
    /// Hides the sort list and restores the type label from nowType; RT_POWER or any unlisted type
    /// falls back to the board title.
    /// </summary>
    public void CloseSortRanking()
    {
        m_SortRankingBtnList.SetActive(false);

        uint changeTitle = (uint)CouldStringId._RANKING_BOARD_;
        switch (nowType)
        {
            case C2M_GetRanking.RankingType.RT_LEVEL:
                changeTitle = (uint)CouldStringId._RANKING_HERO_;
                break;
            case C2M_GetRanking.RankingType.RT_GUILD_EXP:
                changeTitle = (uint)CouldStringId._RANKING_GUILD_;
                break;
            case C2M_GetRanking.RankingType.RT_PVP:
                changeTitle = (uint)CouldStringId._RANKING_ARENA_;
                break;
            default:
                break;
        }
        m_TypeChangeLabel.text = _STRINGDATA_.GetString(changeTitle);
    }

    /// <summary>
    /// Decorates the received rows in place for the given type, stores them and refreshes the
    /// matching view, then slides the front panel in for every eType, including types no case
    /// handles. The place label starts from a default string and is replaced only when the player's
    /// own name or guild is found, so an empty list or a PvP list keeps that default.
    /// </summary>
    public void SetRankingDatas(byte eType, List<RANKING_DATA> lRankingDatas)
    {
        m_MyPlaceLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_NO1_POWER_);

        switch (eType)
        {
            case (byte)C2M_GetRanking.RankingType.RT_LEVEL:
                m_TopThreeWnd.SetActive(true);
                m_TypeChangeArea.SetActive(true);
                m_PVPRankingWnd.SetActive(false);


                foreach (RANKING_DATA Data in lRankingDatas)
                {
                    // Prefixes go onto the passed RANKING_DATA objects themselves, so anything
                    // else holding this list sees the changed strings too.
                    Data.sLevelString = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_LEVEL_) + Data.sLevelString;

                    // Rows are matched by display name against the player's own name; if several
                    // rows match, the last one sets the place label.
                    if (Data.sNameString == GData.PlayerParams.m_SelfData.pName)
                    {
                        m_MyPlaceLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_RANK_) + Data.iRankingInt.ToString();
                    }
                }

                m_RankingDatas = lRankingDatas;
                SetData();
                break;
            case (byte)C2M_GetRanking.RankingType.RT_GUILD_EXP:
                m_TopThreeWnd.SetActive(true);
                m_TypeChangeArea.SetActive(true);
                m_PVPRankingWnd.SetActive(false);

                foreach (RANKING_DATA Data in lRankingDatas)
                {
                    Data.sConditionString = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_PLAYER_CNT_);
                    Data.sLevelString = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_GUILD_LEVEL_) + Data.sLevelString;

                    // With an empty guild name, every row writes the no-value text. Otherwise the
                    // last row whose name equals the guild name writes "name: rank", and an empty
                    // list writes nothing.
                    if (GData.PlayerParams.m_GuildInfo.pName == string.Empty)
                    {
                        m_MyPlaceLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_NOVALUE_);
                    }

                    else if (Data.sNameString == GData.PlayerParams.m_GuildInfo.pName)
                    {
                        m_MyPlaceLabel.text = Data.sNameString + ": " + Data.iRankingInt.ToString();
                    }
                }

                m_RankingDatas = lRankingDatas;
                SetData();
                break;
            case (byte)C2M_GetRanking.RankingType.RT_PVP:
                // The PvP view replaces the top-three view instead of filling it, and its rows are
                // built at once rather than through SetData.
                m_TopThreeWnd.SetActive(false);
                m_PVPRankingWnd.SetActive(true);
                m_TypeChangeArea.SetActive(true);

                foreach (RANKING_DATA Data in lRankingDatas)
                {
                    Data.sLevelString = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_LEVEL_) + Data.sLevelString;
                }

                m_RankingDatas = lRankingDatas;
                UpdateRankingPVPObjList();
                break;
            default:
                break;
        }

        PlayAnim(true);
    }

    /// <summary>
    /// Fills the three podium slots from the first three rows and hides any slot without a row; two
    /// rows, for example, show the first and second slots and hide the third.
    /// </summary>
    void SetData()
    {
        if (1 <= m_RankingDatas.Count)
        {
            m_TopOne.SetData(m_RankingDatas[0].uMainHeroID, m_RankingDatas[0].sNameString, m_RankingDatas[0].sLevelString, m_RankingDatas[0].sConditionString, m_RankingDatas[0].sConditionValueString);
            m_TopOne.gameObject.SetActive(true);
        }
        else
        {
            m_TopOne.gameObject.SetActive(false);
        }

        if (2 <= m_RankingDatas.Count)
        {
            m_TopTwo.SetData(m_RankingDatas[1].uMainHeroID, m_RankingDatas[1].sNameString, m_RankingDatas[1].sLevelString, m_RankingDatas[1].sConditionString, m_RankingDatas[1].sConditionValueString);
            m_TopTwo.gameObject.SetActive(true);
        }
        else
        {
            m_TopTwo.gameObject.SetActive(false);
        }

        if (3 <= m_RankingDatas.Count)
        {
            m_TopThree.SetData(m_RankingDatas[2].uMainHeroID, m_RankingDatas[2].sNameString, m_RankingDatas[2].sLevelString, m_RankingDatas[2].sConditionString, m_RankingDatas[2].sConditionValueString);
            m_TopThree.gameObject.SetActive(true);
        }
        else
        { 
            m_TopThree.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The backdrop does not hide the list directly; it presses the back-key system's back button,
    /// so closing takes the same path as a back press.
    /// </summary>
    private void CloseSortRankingByBlackBtn(GameObject obj)
    {
        MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
    }

    private void OpenSortList(GameObject obj)
    {
        m_SortRankingBtnList.SetActive(true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.RANKINGBOARD_WND, BackKeys.BackBtnType.RANKINGSORT_WND);
    }

    /// <summary>
    /// Titles the full list from nowType, with the board title as the fallback, hides the other
    /// areas, rebuilds the rows from m_RankingDatas and records the list view with BackKeys.
    /// </summary>
    private void ShowAll(GameObject obj)
    {
        uint changeTitle = (uint)CouldStringId._RANKING_BOARD_;
        switch (nowType)
        {
            case C2M_GetRanking.RankingType.RT_LEVEL:
                changeTitle = (uint)CouldStringId._RANKING_HERO_;
                break;
            case C2M_GetRanking.RankingType.RT_GUILD_EXP:
                changeTitle = (uint)CouldStringId._RANKING_GUILD_;
                break;
            case C2M_GetRanking.RankingType.RT_PVP:
                changeTitle = (uint)CouldStringId._RANKING_ARENA_;
                break;
            default:
                break;
        }
        MainScreen.self.ChangeTitleAndBg(changeTitle, "mainscreen_title_red", "mainscreen_bg", "ui01");
        m_TypeChangeLabel.text = _STRINGDATA_.GetString(changeTitle);
        m_TopThreeWnd.SetActive(false);
        m_AllRankingWnd.SetActive(true);
        m_PVPRankingWnd.SetActive(false);
        m_TypeChangeArea.SetActive(false);

        UpdateRankingObjList();

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.RANKINGBOARD_WND, BackKeys.BackBtnType.ALLRANKING_WND);
    }

    private void ChooseortByRank(GameObject obj)
    {
        // Choosing the type that is already active returns at once, so no request is sent and the
        // back action that would close the sort list is skipped. Otherwise nowType and the label
        // change right away, before any rows arrive.
        if (nowType == C2M_GetRanking.RankingType.RT_LEVEL)
        {
            return;
        }

        nowType = C2M_GetRanking.RankingType.RT_LEVEL;
        m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_HERO_);

        C2M_GetRanking packet = new C2M_GetRanking();
        packet.eType = (byte)C2M_GetRanking.RankingType.RT_LEVEL;
        NetworkTask.PostPacket(packet);

        MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
    }

    private void ChooseSortByGuild(GameObject obj)
    {
        // Follows the same pattern for the guild ranking: an unchanged type is ignored, otherwise
        // the request is sent and then the back action runs.
        if (nowType == C2M_GetRanking.RankingType.RT_GUILD_EXP)
        {
            return;
        }

        nowType = C2M_GetRanking.RankingType.RT_GUILD_EXP;
        m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_GUILD_);

        NetworkTask.PostPacket(new C2M_GetRanking { eType = (byte)C2M_GetRanking.RankingType.RT_GUILD_EXP });

        MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
    }

    private void ChooseSortByPVP(GameObject obj)
    {
        // Follows the same pattern for the PvP ranking.
        if (nowType == C2M_GetRanking.RankingType.RT_PVP)
        {
            return;
        }

        nowType = C2M_GetRanking.RankingType.RT_PVP;
        m_TypeChangeLabel.text = _STRINGDATA_.GetString((uint)CouldStringId._RANKING_ARENA_);

        NetworkTask.PostPacket(new C2M_GetRanking { eType = (byte)C2M_GetRanking.RankingType.RT_PVP });

        MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
    }

    /// <summary>
    /// Scrolls back to the top by resetting the clip centre to 0,0, keeping its size, and putting
    /// the panel back at y -35. Any SpringPanel left on the panel is destroyed, so an unfinished
    /// spring does not keep pulling it toward its old target.
    /// </summary>
    void UpdateRankingObjList()
    {
        m_RankingReset.panel.clipRange = new Vector4(0, 0, m_RankingReset.panel.clipRange.z, m_RankingReset.panel.clipRange.w);
        m_RankingReset.gameObject.transform.localPosition = new Vector3(0, -35, 0);

        SpringPanel uSpringP = m_RankingReset.gameObject.GetComponent<SpringPanel>();
        if (uSpringP != null)
        {
            Destroy(uSpringP);
        }

        // Destroys the old row GameObjects before the list is cleared; several entries may point
        // at one GameObject, and they all go with it.
        if (m_RankingObjList.Count != 0)
        {
            foreach (RankingObj unuseObj in m_RankingObjList)
            {
                Object.DestroyObject(unuseObj.gameObject);
            }

            m_RankingObjList.Clear();
        }

        // Pools the rows over eight GameObjects. Column NumW takes entries NumW, NumW+8, NumW+16
        // and so on: the first gets a new prefab instance, and each later one is another
        // RankingObj component on that same GameObject. With 20 rows, column 3 holds rows 3, 11
        // and 19 and column 4 holds 4 and 12; with fewer than eight rows some columns stay empty.
        const int MAX_NUM_W = 8;

        for (int NumW = 0; NumW < MAX_NUM_W; ++NumW)
        {
            RankingObj tmpObj = null;
            int NumH = 0;
            while (true)
            {
                int n = NumH * MAX_NUM_W + NumW;
                if (n >= m_RankingDatas.Count)
                {
                    break;
                }

                // Row centres step down 105 per index, so row 3 sits at y -315; this pitch matches
                // the 52.5 padding in UpdateWidges.
                Vector3 centerPos = new Vector3(0, 0 - 105 * n, 0);

                if (null == tmpObj)
                {
                    var newObj = RankingObj.Create(m_RankingArea.transform, centerPos, m_RankingDatas[n]);
                    m_RankingObjList.Add(newObj);
                    tmpObj = newObj;
                }
                else
                {
                    tmpObj = RankingObj.Clone(tmpObj, centerPos, m_RankingDatas[n]);
                    m_RankingObjList.Add(tmpObj);
                }

                // Every entry starts disabled, so the culling pass below sees a
                // disabled-to-enabled change and fills each visible row.
                tmpObj.enabled = false;

                ++NumH;
            }
        }

        UpdateWidges();
    }

    /// <summary>
    /// Rebuilds the PvP list the same way: the clip centre is reset, the panel goes to y -70, the
    /// spring is removed and the old rows are destroyed. Entries are then pooled over five
    /// GameObjects with a 175 pitch (row 2 at y -350), and each row receives only the rank, name,
    /// level, main hero and team ids.
    /// </summary>
    void UpdateRankingPVPObjList()
    {
        m_RankingPVPReset.panel.clipRange = new Vector4(0, 0, m_RankingPVPReset.panel.clipRange.z, m_RankingPVPReset.panel.clipRange.w);
        m_RankingPVPReset.gameObject.transform.localPosition = new Vector3(0, -70, 0);

        SpringPanel uSpringP = m_RankingPVPReset.gameObject.GetComponent<SpringPanel>();
        if (uSpringP != null)
        {
            Destroy(uSpringP);
        }

        if (m_RankingPVPObjList.Count != 0)
        {
            foreach (RankingPVPObj unuseObj in m_RankingPVPObjList)
            {
                Object.DestroyObject(unuseObj.gameObject);
            }

            m_RankingPVPObjList.Clear();
        }

        const int MAX_NUM_W = 5;

        for (int NumW = 0; NumW < MAX_NUM_W; ++NumW)
        {
            RankingPVPObj tmpObj = null;
            int NumH = 0;
            while (true)
            {
                int n = NumH * MAX_NUM_W + NumW;
                if (n >= m_RankingDatas.Count)
                {
                    break;
                }

                Vector3 centerPos = new Vector3(0, 0 - 175 * n, 0);

                if (null == tmpObj)
                {
                    var newObj = RankingPVPObj.Create(m_RankingPVPArea.transform, centerPos, m_RankingDatas[n].uMainHeroID, m_RankingDatas[n].iRankingInt, m_RankingDatas[n].sNameString, m_RankingDatas[n].sLevelString, m_RankingDatas[n].uPvPTeamHeroID);
                    m_RankingPVPObjList.Add(newObj);
                    tmpObj = newObj;
                }
                else
                {
                    tmpObj = RankingPVPObj.Clone(tmpObj, centerPos, m_RankingDatas[n].uMainHeroID, m_RankingDatas[n].iRankingInt, m_RankingDatas[n].sNameString, m_RankingDatas[n].sLevelString, m_RankingDatas[n].uPvPTeamHeroID);
                    m_RankingPVPObjList.Add(tmpObj);
                }

                tmpObj.enabled = false;

                ++NumH;
            }
        }

        UpdatePVPWidges();
    }

    IEnumerator WaitForCloseWnd()
    {
        yield return new WaitForSeconds(0.6f);
        CloseWnd();
    }

    void CloseWnd()
    {
        DestroyWnd();
    }
}
