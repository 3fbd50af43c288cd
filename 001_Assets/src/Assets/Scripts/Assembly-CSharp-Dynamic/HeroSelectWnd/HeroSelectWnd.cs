/*
 * Builds a scrollable grid of hero balls from the player's hero roster, lets the user pick up to a
 * limit of them, and reports the picks through a callback. Create loads the prefab, applies layout
 * and a localized title, then Init runs each hero through HeroFilter, which hides some heroes and
 * tags the rest with a state that sets their look and whether they start selected. Ordering works
 * by giving each ball a numeric name and letting the sorted grid lay children out by name; the
 * chosen sort is saved in PlayerPrefs. m_SelectedData is the shared selection state: clicks, Init
 * and DeselectAll change it, and it is handed directly to the callback. While the tutorial window
 * is active, Init may swap in generated heroes and add touch highlights.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using Oblefen.Tasks;
using UnityEngine;

/// <summary>
/// Obtain instances through Create, which sets the fields Init reads before it calls Init.
/// </summary>
public class HeroSelectWnd : MonoBehaviour
{
    /// <summary>
    /// Picks which set of rules HeroFilter applies; NONE has no case there, so every non-null hero
    /// is shown with the result NONE.
    /// </summary>
    public enum FilterType
    {
        MELTING_POT,
        RANKUP,
        ADVANTURE,
        EDIT_TEAM,
        CHANGE_MAIN,
        NONE,
        SELL,
        PVP_EDIT_TEAM,
        EXPLODE
    }

    /// <summary>
    /// Result of HeroFilter for one hero: PASS keeps the hero out of the grid, and every other
    /// value creates a ball and is passed to HeroBall.UpdateData. The three SELECTED values also
    /// put the hero into m_SelectedData when the grid is built.
    /// </summary>
    public enum FilterResult
    {
        SELECTED,
        PASS,
        ADVANTURE,
        IN_TEAM,
        BINDING,
        COST_NOT_ENOUGH,
        CHANGE_MAIN,
        ADVANTURE_STANDYBY,
        NONE,
        IN_TEAM_FOR_EDIT_TEAM,
        SELECTED_FOR_EDIT_TEAM,
        IN_TEAM_FOR_PVPTEAM,
        SELECTED_FOR_PVPTEAM
    }

    /// <summary>
    /// Layout presets applied by the m_WndSize setter. The setter has cases only for ROWS_3 and
    /// ROWS_4, so ROWS_2 stores the value and leaves the prefab layout as it was.
    /// </summary>
    public enum WndSize
    {
        ROWS_3,
        ROWS_4,
        ROWS_2
    }

    /// <summary>
    /// Chooses what UpdateHeroNum shows: TYPE_A shows the selection against the limit, TYPE_B shows
    /// the roster size against the hero cap, and TYPE_C and TYPE_D hide the counter object.
    /// </summary>
    public enum HeroNumType
    {
        TYPE_A,
        TYPE_B,
        TYPE_C,
        TYPE_D
    }

    /// <summary>
    /// Receives m_SelectedData itself, not a copy, after each selection change, so a receiver that
    /// keeps the reference sees later edits.
    /// </summary>
    public delegate void ClickDelegate(List<DB_HERO_DATA> list);

    public static HeroSelectWnd self;
    public UILabel m_LabelTip;

    public UILabel m_LabelHeroNumTitle;

    public UILabel m_LabelHeroNum;

    public UISprite m_Bg;

    public UISprite m_HeroNumBg;

    public UISprite m_HeroSelectTitle;

    public BoxCollider m_DragContent;

    public UIDraggablePanel m_DragPanel;

    public UIGrid m_DragPanelGrid;

    public List<HeroBall> m_DragMenuBtns = new List<HeroBall>();

    /// <summary>
    /// Filled by InitParam from m_uFilterID; entries are appended and never cleared in this class.
    /// </summary>
    public List<_HERODATA_> m_FilterHeroData = new List<_HERODATA_>();

    /// <summary>
    /// Current selection: Init clears it and rebuilds it from the SELECTED results,
    /// ClickHeroBallBtn adds and removes entries, and DeselectAll empties it.
    /// </summary>
    public List<DB_HERO_DATA> m_SelectedData = new List<DB_HERO_DATA>();

    public List<long> m_SelectedUID;

    public List<uint> m_uFilterID;

    public int m_nSelectLimit;

    /// <summary>
    /// m_nSelectLimit keeps the limit given to Create. m_nLimitNum starts equal to it, and Init
    /// lowers it to the ball count when fewer balls exist, e.g. a limit of 5 with 3 shown heroes
    /// gives 3. Only Create resets it, so a later UpdateWnd keeps the lowered value.
    /// </summary>
    public int m_nLimitNum;

    /// <summary>
    /// True means the next ClickLabelTip opens the sort list; OpenOrCloseSortHeroBtnListObj flips
    /// it on each toggle.
    /// </summary>
    private bool m_bShowSortHeroBtnListObjFlag = true;

    /// <summary>
    /// Index into both m_SortDelegate and m_SortDelegateTipID; it is stored as a byte and saved to
    /// PlayerPrefs whenever a sort is applied.
    /// </summary>
    private byte m_cSortNum;

    public GameObject m_SortHeroBtnListObj;
    public GameObject m_SortHeroByLvUpBtn;
    public GameObject m_SortHeroByRankUpBtn;
    public GameObject m_SortHeroByGetTimeBtn;
    public GameObject m_SortHeroByHpBtn;
    public GameObject m_SortHeroByAtkBtn;
    public GameObject m_SortHeroByDefBtn;
    public GameObject m_SortHeroByRaceBtn;
    public GameObject m_SortHeroByLvDownBtn;
    public GameObject m_SortHeroByRankDownBtn;
    public GameObject m_SortHeroByPicID;

    public GameObject m_BlackBtn;

    public GameObject m_HeroNumObj;

    /// <summary>
    /// Empty until Init fills it with ten sort methods. Its order must match the indices passed by
    /// the sort button handlers and the order of m_SortDelegateTipID.
    /// </summary>
    private UIEventListener.VoidDelegate[] m_SortDelegate = new UIEventListener.VoidDelegate[0];

    /// <summary>
    /// String table ids for the sort label, one per entry of m_SortDelegate and in the same order.
    /// </summary>
    private uint[] m_SortDelegateTipID = new uint[10]
    {
        1116u, 1123u, 1124u, 1165u, 1166u, 1167u, 1168u, 1170u, 1171u, 1183u
    };

    public ClickDelegate m_ClickD;

    public HeroNumType m_HeroNumType;

    public FilterType m_FilterType = FilterType.NONE;

    private WndSize m_wndSize = WndSize.ROWS_4;

    /// <summary>
    /// Cost ceiling read by PrepareFilterParam for EDIT_TEAM and used by the cost check in
    /// HeroFilter.
    /// </summary>
    private int m_nMaxCost;

    /// <summary>
    /// Unique ids of the heroes placed in the team being edited. PrepareFilterParam fetches them
    /// once per Init, so HeroFilter does not query the team window for every hero.
    /// </summary>
    private List<long> m_LongList = new List<long>();

    /// <summary>
    /// Assigning the property stores the size and also moves the background, panel clip, counter
    /// widgets and drag collider. UpdateWnd assigns the property to itself only to reapply that
    /// layout.
    /// </summary>
    public WndSize m_WndSize
    {
        get
        {
            return m_wndSize;
        }
        set
        {
            switch (m_wndSize = value)
            {
                case WndSize.ROWS_3:
                    m_Bg.transform.localScale = new Vector3(720f, 570f, 1f);
                    m_DragPanel.transform.localPosition = new Vector3(0f, -40f, 0f);
                    m_DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0f, 90f, 720f, 489f);
                    m_LabelHeroNumTitle.transform.localPosition = new Vector3(-20f, -220f, -1f);
                    m_LabelHeroNum.transform.localPosition = new Vector3(45f, -220f, -1f);
                    m_HeroNumBg.transform.localPosition = new Vector3(0f, -220f, -1f);
                    m_DragContent.center = new Vector3(0f, 90f, 0f);
                    m_DragContent.size = new Vector3(720f, 500f, 0f);
                    break;
                case WndSize.ROWS_4:
                    m_Bg.transform.localScale = new Vector3(720f, 757f, 1f);
                    m_DragPanel.transform.localPosition = new Vector3(0f, -50f, 0f);
                    m_DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 720f, 660f);
                    m_LabelHeroNumTitle.transform.localPosition = new Vector3(-20f, -410f, -1f);
                    m_LabelHeroNum.transform.localPosition = new Vector3(45f, -410f, -1f);
                    m_HeroNumBg.transform.localPosition = new Vector3(0f, -410f, -1f);
                    m_DragContent.center = Vector3.zero;
                    m_DragContent.size = new Vector3(720f, 680f, 0f);
                    break;
            }
        }
    }

    /// <summary>
    /// Unity calls Start later, before the object's first Update, so this runs after Create has
    /// already called Init. It hides the sort list and wires the tip label, each sort button and
    /// the back button.
    /// </summary>
    private void Start()
    {
        m_SortHeroBtnListObj.SetActive(false);
        UIEventListener.Get(m_LabelTip.gameObject).onClick = ClickLabelTip;
        UIEventListener.Get(m_SortHeroByLvUpBtn.gameObject).onClick = ClickSortHeroByLvUpBtn;
        UIEventListener.Get(m_SortHeroByRankUpBtn.gameObject).onClick = ClickSortHeroByRankUpBtn;
        UIEventListener.Get(m_SortHeroByGetTimeBtn.gameObject).onClick = ClickSortHeroByGetTimeBtn;
        UIEventListener.Get(m_SortHeroByHpBtn.gameObject).onClick = ClickSortHeroByHpBtn;
        UIEventListener.Get(m_SortHeroByAtkBtn.gameObject).onClick = ClickSortHeroByAtkBtn;
        UIEventListener.Get(m_SortHeroByDefBtn.gameObject).onClick = ClickSortHeroByDefBtn;
        UIEventListener.Get(m_SortHeroByRaceBtn.gameObject).onClick = ClickSortHeroByRaceBtn;
        UIEventListener.Get(m_SortHeroByLvDownBtn.gameObject).onClick = ClickSortHeroByLvDownBtn;
        UIEventListener.Get(m_SortHeroByRankDownBtn.gameObject).onClick = ClickSortHeroByRankDownBtn;
        UIEventListener.Get(m_SortHeroByPicID.gameObject).onClick = ClickSortHeroByPicIDBtn;
        UIEventListener.Get(m_BlackBtn.gameObject).onClick = BackKeys.self.PlayBack;
    }

    /// <summary>
    /// Sets fields in the order Init needs: the layout setter uses the prefab's widgets, and the
    /// filter type, limit and counter type must be set before InitParam and Init run. If Init finds
    /// no heroes it destroys the window, and the returned component then compares equal to null
    /// under Unity's check.
    /// </summary>
    public static HeroSelectWnd Create(Transform parentTrans, Vector3 localPos, WndSize wndSize, int nSelectLimit,
    HeroNumType heroNumType, ClickDelegate clickD, FilterType filterType = FilterType.NONE)
    {
        HeroSelectWnd component = GData.dataLoadManager.LoadObject("HeroSelectWnd", "ResGUI/CommonWnd/").GetComponent<HeroSelectWnd>();
        NGUITools.SetActive(component.gameObject, true);
        component.transform.parent = parentTrans;
        component.transform.localPosition = localPos;
        component.m_WndSize = wndSize;
        component.m_nSelectLimit = nSelectLimit;
        component.m_nLimitNum = nSelectLimit;
        component.m_ClickD = clickD;
        component.m_HeroNumType = heroNumType;
        component.m_FilterType = filterType;
        // Only the listed regions get a localized title sprite and counter scale; any other region
        // keeps the prefab's defaults.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                component.m_HeroSelectTitle.LoadAndSetIconEx("text_hero_list", "ui01", "ResDATA/ATLAS/");
                component.m_LabelHeroNum.gameObject.transform.localScale = new Vector3(36f, 36f, 1f);
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                component.m_HeroSelectTitle.LoadAndSetIconEx("herolist_ch", "uiWordForCH", "ResDATA/ATLAS/");
                component.m_LabelHeroNum.gameObject.transform.localScale = new Vector3(36f, 36f, 1f);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                component.m_HeroSelectTitle.LoadAndSetIconEx("herolist_JP", "uiWordForJP", "ResDATA/ATLAS/");
                component.m_LabelHeroNum.gameObject.transform.localScale = new Vector3(28f, 36f, 1f);
                break;
        }

        component.InitParam();
        component.Init();
        return component;
    }

    /// <summary>
    /// Looks up each id in m_uFilterID in the hero table and skips ids with no entry; a null list
    /// adds nothing.
    /// </summary>
    private void InitParam()
    {
        m_SelectedData.Clear();
        if (m_uFilterID != null)
        {
            foreach (uint ui in m_uFilterID)
            {
                var herodataT = _GAMEDATA_<uint, _HERODATA_>.GetData(ui);
                if (herodataT != null) m_FilterHeroData.Add(herodataT);
            }
        }
    }

    /// <summary>
    /// 更新面板
    /// 删除所有热键
    /// 重绘所有热键
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateWnd()
    {
        // Coroutine, so callers must start it with StartCoroutine. Destroy takes effect only after
        // the current frame's update, so the method waits for end of frame before calling Init.
        // Rebuilding sooner would let the grid still count the old balls when it repositions.
        foreach (HeroBall item in m_DragMenuBtns)
        {
            if (item != null) Destroy(item.gameObject);
        }

        m_WndSize = m_WndSize;
        m_DragMenuBtns.Clear();
        m_SelectedData.Clear();
        yield return new WaitForEndOfFrame();
        Init();
    }

    /// <summary>
    /// 自身的初始化函数
    /// 创建热键至列队中
    /// 排序
    /// </summary>
    public void Init()
    {
        // Rebuilds the grid: prepares the filter inputs, creates one ball per hero that HeroFilter
        // does not PASS, applies the saved sort, caps the limit and updates the counter. The
        // loaded HeroBall serves only as a template for Instantiate and is destroyed at the end.
        m_SelectedData.Clear();
        var sortedList = new SortedList<long, DB_HERO_DATA>(GData.PlayerParams.m_HeroDatas);
        m_DragPanelGrid.SetStartValue(true);
        m_DragPanelGrid.sorted = true;
        //准备参数，以能在循环中一直使用
        PrepareFilterParam();
        HeroBall component = GData.dataLoadManager.LoadObject("HeroBall", "ResGUI/HeroWnd/").GetComponent<HeroBall>();
        component.transform.parent = base.transform;
        int num = 0;
        SortedList<long, DB_HERO_DATA> newHand = new SortedList<long, DB_HERO_DATA>();
        // Tutorial case: the tutorial window is running, flag 41 is not set, and the group at
        // index 1 has id 39. The roster is then replaced by heroes generated from fixed ids chosen
        // by the play index, and any other play index leaves the list empty. Outside this case the
        // player's real roster is used directly.
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
            && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_41) && NewHandWnd.m_Self.m_Group[1].uGroup == 39)
        {
            if (NewHandWnd.m_Self.m_uPlayIndex == 4 || NewHandWnd.m_Self.m_uPlayIndex == 7)
            {
                var hero1 = TransData.CreateHero(GData.PlayerParams.m_SelfData.login_id, 2002);
                newHand.Add(hero1.lUniqID, hero1);
                var hero2 = TransData.CreateHero(GData.PlayerParams.m_SelfData.login_id, 2003);
                newHand.Add(hero2.lUniqID, hero2);
                var hero3 = TransData.CreateHero(GData.PlayerParams.m_SelfData.login_id, 2004);
                newHand.Add(hero3.lUniqID, hero3);
            }
            else if (NewHandWnd.m_Self.m_uPlayIndex == 13)
            {
                var hero = TransData.CreateHero(GData.PlayerParams.m_SelfData.login_id, 204013);
                newHand.Add(hero.lUniqID, hero);
            }
        }
        else
        {
            newHand = GData.PlayerParams.m_HeroDatas;
        }

        // ToArray takes a snapshot of the values, so the loop does not enumerate the live
        // collection.
        foreach (DB_HERO_DATA item in newHand.Values.ToArray())
        {
            FilterResult filterResult = HeroFilter(item);

            switch (filterResult)
            {
                case FilterResult.PASS:
                    continue;
            }

            // Each ball is cloned from the template, parented under the grid at z -5, given its
            // filter result, and linked to the drag panel and to ClickHeroBallBtn.
            HeroBall heroBall = ((GameObject)UnityEngine.Object.Instantiate(component.gameObject)).GetComponent<HeroBall>();
            heroBall.gameObject.SetActive(true);
            heroBall.transform.parent = m_DragPanelGrid.transform;
            heroBall.transform.localPosition = new Vector3(0f, 0f, -5f);
            heroBall.UpdateData(item, false, filterResult, m_FilterType);
            heroBall.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel;
            heroBall.m_ClickEvt = ClickHeroBallBtn;

            var data = _GAMEDATA_<uint, _HERODATA_>.GetData(item.uXID);
            // Heroes already chosen in the owning window start selected, so the count and the
            // callback list include them without a click.
            if (filterResult == FilterResult.SELECTED || filterResult == FilterResult.SELECTED_FOR_EDIT_TEAM
                || filterResult == FilterResult.SELECTED_FOR_PVPTEAM)
            {
                m_SelectedData.Add(item);
            }

            // Tutorial highlights: the group id at the current play index decides where touch
            // boxes go. They go over balls with specific hero ids, or over heroes whose table cost
            // is zero.
            if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 38)
            {
                if (item.uXID == 1003 || item.uXID == 1001 || item.uXID == 1002)
                    NewHandWnd.AddTouchBox(heroBall.transform, new Vector3(-55f, 75f, -100f), new Vector3(150f, 150f, 1f));
            }
            else if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 41
                     && data.uCost == 0)
            {
                NewHandWnd.AddTouchBox(heroBall.transform, new Vector3(-55f, 75f, -100f), new Vector3(150f, 150f, 1f));
            }
            else if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group[NewHandWnd.m_Self.m_uPlayIndex].uGroup == 42
                     && data.uCost == 0)
            {
                NewHandWnd.AddTouchBox(heroBall.transform, new Vector3(-55f, 75f, -100f), new Vector3(150f, 150f, 1f));
            }

            m_DragMenuBtns.Add(heroBall);
            num++;
        }

        m_DragPanelGrid.Reposition();
        m_DragPanel.GetComponent<UIPanel>().Refresh();
        // Restores the saved sort index. The tutorial forces it to 0, and a value outside the ten
        // delegates is reset to 0. Applying the sort writes the corrected value back.
        m_cSortNum = (byte)PlayerPrefs.GetInt(SVR_DEFINE.PPKEYS_HERO_SELECT_SORT, 0);
        if (NewHandWnd.m_Self != null) m_cSortNum = 0;
        m_SortDelegate = new UIEventListener.VoidDelegate[10]
        {
            SortByLevelUp, SortByRankUp, SortByTheNewst, SortByLife, SortByAttack, SortByDefence, SortByAttrib,
            SortByLevelDown, SortByRankDown, SortByByPicID
        };
        if (m_cSortNum >= m_SortDelegate.Length)
        {
            m_cSortNum = 0;
        }

        m_LabelTip.text = _STRINGDATA_.GetString(m_SortDelegateTipID[m_cSortNum]);
        m_SortDelegate[m_cSortNum](null);
        PlayerPrefs.SetInt(SVR_DEFINE.PPKEYS_HERO_SELECT_SORT, m_cSortNum);
        // Caps the limit at the number of balls shown, e.g. a limit of 5 with 3 balls becomes 3; a
        // limit already at or below the ball count is kept.
        m_nLimitNum = ((m_DragMenuBtns.Count < m_nLimitNum) ? m_DragMenuBtns.Count : m_nLimitNum);
        UpdateHeroNum();
        UnityEngine.Object.Destroy(component.gameObject);
        // With no balls, the window sends a note and destroys itself immediately.
        if (m_DragMenuBtns.Count == 0)
        {
            MainTask.m_MainTask.SendNote(1134u);
            DestroyWnd();
        }
    }

    /// <summary>
    /// 准备参数，以能在Filter函数中调用
    /// </summary>
    private void PrepareFilterParam()
    {
        // Only EDIT_TEAM and PVP_EDIT_TEAM need inputs. If the relevant window is missing, the
        // method returns and m_LongList and m_nMaxCost keep whatever they held before.
        switch (m_FilterType)
        {
            case FilterType.EDIT_TEAM:
                if (GeneralWnd<EditTeamWnd>.m_Self == null)
                    return;
                m_LongList = GeneralWnd<EditTeamWnd>.m_Self.GetSelectedHeroUID();
                m_nMaxCost = GData.PlayerParams.GetCostLimit();
                break;

            case FilterType.PVP_EDIT_TEAM:
                if (GeneralWnd<MapWnd>.m_Self.m_PvPWnd == null)
                    return;
                m_LongList = GeneralWnd<MapWnd>.m_Self.m_PvPWnd.GetSelectedHeroUID();
                break;
        }
    }

    /// <summary>
    /// Checks run top to bottom and the first match decides. For example, a locked main hero is
    /// hidden in MELTING_POT because IsMainHero is tested before IsLock. A null hero is always
    /// hidden.
    /// </summary>
    private FilterResult HeroFilter(DB_HERO_DATA heroDBData)
    {
        if (heroDBData == null) return FilterResult.PASS;
        switch (m_FilterType)
        {
            // Breaking up requires explode data with both certain and item results. Main heroes,
            // PvP heroes, undeletable heroes, locked heroes, heroes with flag bit 0x40 and party
            // members are hidden, not shown disabled. The hero the explode window already holds is
            // marked SELECTED.
            case FilterType.EXPLODE:
                if (GeneralWnd<ExplodeWnd>.m_Self == null)
                    return FilterResult.PASS;
                var explodeD = _EXPLODEDATA_.GetThisLevelData(heroDBData.uXID, heroDBData.nLevel);
                if (explodeD == null || explodeD.uCertainlyGet.Count() == 0 || explodeD.uItem.Count() == 0)
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsMainHero())
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsPvPTeam())
                {
                    return FilterResult.PASS;
                }
                if (!_HERODATA_.CanDelete(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsLock())
                {
                    return FilterResult.PASS;
                }

                if ((heroDBData.uFlag & 0x40) != 0)
                {
                    return FilterResult.PASS;
                }

                // Compares all six slots of every party with the hero's unique id.
                foreach (DB_PARTY item in GData.PlayerParams.m_Party.ToArray())
                {
                    if (item.lMain1 == heroDBData.lUniqID || item.lMain2 == heroDBData.lUniqID
                        || item.lMain3 == heroDBData.lUniqID || item.lMain4 == heroDBData.lUniqID
                        || item.lSub1 == heroDBData.lUniqID || item.lSub2 == heroDBData.lUniqID)
                    {
                        return FilterResult.PASS;
                    }
                }
                var expodeHero = GeneralWnd<ExplodeWnd>.m_Self.GetExplodeHeroData();
                if (expodeHero != null && expodeHero.lUniqID == heroDBData.lUniqID)
                {
                    return FilterResult.SELECTED;
                }
                return FilterResult.NONE;

            // Lists only heroes whose table data has a nonzero uRankUp; the hero already in the
            // rank up window is marked SELECTED.
            case FilterType.RANKUP:
                if (GeneralWnd<HeroRankUpWnd>.m_Self == null)
                    return FilterResult.PASS;
                ProtoHero h = new ProtoHero(heroDBData);
                if (h == null || h.XmlData == null || h.XmlData.uRankUp == 0u)
                {
                    return FilterResult.PASS;
                }
                DB_HERO_DATA rankUp = GeneralWnd<HeroRankUpWnd>.m_Self.GetRankUpHeroData();
                if (rankUp != null && rankUp.lUniqID == heroDBData.lUniqID)
                {
                    return FilterResult.SELECTED;
                }
                return FilterResult.NONE;

            // Unlike EXPLODE, locked heroes, heroes with flag bit 0x40 and party members stay
            // visible as BINDING, ADVANTURE or IN_TEAM. The hero open in the level up window is
            // hidden, as are heroes that fail CanDelete or CanEat. Selection comes from the
            // melting pot window's list, matched by unique id.
            case FilterType.MELTING_POT:
                if (MainScreen.self.m_MeltingPotWnd == null)
                    return FilterResult.PASS;
                if (heroDBData.IsMainHero())
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsPvPTeam())
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsLock())
                {
                    return FilterResult.BINDING;
                }
                if (!_HERODATA_.CanDelete(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                // Compares references, so only the same data object as the level up window's hero
                // is excluded.
                if (GeneralWnd<HeroLevelUpWnd>.m_Self != null)
                    if (GeneralWnd<HeroLevelUpWnd>.m_Self.m_HeroDBData == heroDBData)
                    {
                        return FilterResult.PASS;
                    }
                if (!_HERODATA_.CanEat(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                if ((heroDBData.uFlag & 0x40) != 0)
                {
                    return FilterResult.ADVANTURE;
                }
                foreach (DB_PARTY item in GData.PlayerParams.m_Party.ToArray())
                {
                    if (item.lMain1 == heroDBData.lUniqID || item.lMain2 == heroDBData.lUniqID
                    || item.lMain3 == heroDBData.lUniqID || item.lMain4 == heroDBData.lUniqID
                    || item.lSub1 == heroDBData.lUniqID || item.lSub2 == heroDBData.lUniqID)
                    {
                        return FilterResult.IN_TEAM;
                    }
                }
                List<DB_HERO_DATA> selectedHero = MainScreen.self.m_MeltingPotWnd.GetSelectHero();
                if (selectedHero != null
                && selectedHero.Find((DB_HERO_DATA r) => r.lUniqID == heroDBData.lUniqID) != null)
                {
                    return FilterResult.SELECTED;
                }
                return FilterResult.NONE;

            // Heroes on an adventure show as ADVANTURE, the adventure target's hero is SELECTED,
            // and heroes the adventure window reports as picked are ADVANTURE_STANDYBY. Nothing is
            // hidden in this mode.
            case FilterType.ADVANTURE:
                if (heroDBData.IsAdvanture())
                {
                    return FilterResult.ADVANTURE;
                }
                if (MainScreen.self.m_AdvantureWnd != null)
                {
                    if (MainScreen.self.m_AdvantureWnd.m_Target != null)
                        if (MainScreen.self.m_AdvantureWnd.m_Target.m_HeroDBData != null
                            && MainScreen.self.m_AdvantureWnd.m_Target.m_HeroDBData.lUniqID == heroDBData.lUniqID)
                        {
                            return FilterResult.SELECTED;
                        }
                    if (MainScreen.self.m_AdvantureWnd.bSelectHero(heroDBData.lUniqID))
                    {
                        return FilterResult.ADVANTURE_STANDYBY;
                    }
                }
                return FilterResult.NONE;

            // m_LongList is read as ordered by team slot. A hero found at the slot being edited is
            // SELECTED_FOR_EDIT_TEAM, and one found at another slot is IN_TEAM_FOR_EDIT_TEAM.
            // Heroes that cannot join teams or have no table data are hidden.
            case FilterType.EDIT_TEAM:
                if (GeneralWnd<EditTeamWnd>.m_Self == null || !_HERODATA_.CanInTeam(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                int posNum = GeneralWnd<EditTeamWnd>.m_Self.GetPosNum();
                if (m_LongList != null)
                {
                    int indexFlag = m_LongList.IndexOf(heroDBData.lUniqID);
                    if (indexFlag != -1)
                    {
                        if (indexFlag != posNum)
                        {
                            return FilterResult.IN_TEAM_FOR_EDIT_TEAM;
                        }
                        return FilterResult.SELECTED_FOR_EDIT_TEAM;
                    }
                }
                var nowHero = _GAMEDATA_<uint, _HERODATA_>.GetData(heroDBData.uXID);
                if (nowHero == null) return FilterResult.PASS;
                var editHero = _GAMEDATA_<uint, _HERODATA_>.GetData(GeneralWnd<EditTeamWnd>.m_Self.m_EditTemObjs[posNum].GetHeroXID());
                // Subtracts the cost of the hero now in the edited slot, because the candidate
                // would replace it. Example: total 40, slot hero 10, max 45; a candidate costing
                // 12 gives 30 + 12 = 42 and shows as NONE, and one costing 16 gives 46 and shows
                // as COST_NOT_ENOUGH. An empty slot subtracts 0.
                int nowCost = GeneralWnd<EditTeamWnd>.m_Self.GetNowCost() - (int)((editHero != null) ? editHero.uCost : 0u);
                if (nowCost + (long)nowHero.uCost > m_nMaxCost)
                {
                    return FilterResult.COST_NOT_ENOUGH;
                }
                return FilterResult.NONE;

            // Hides main heroes and heroes that cannot join teams; the break falls through to NONE
            // for the rest.
            case FilterType.CHANGE_MAIN:
                if ((heroDBData.IsMainHero()) || !_HERODATA_.CanInTeam(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                break;

            // Same rules as MELTING_POT, but with CanSell in place of CanEat; it also takes its
            // window and selection from the melting pot window.
            case FilterType.SELL:
                if (MainScreen.self.m_MeltingPotWnd == null)
                    return FilterResult.PASS;
                if (heroDBData.IsMainHero())
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsPvPTeam())
                {
                    return FilterResult.PASS;
                }
                if (heroDBData.IsLock())
                {
                    return FilterResult.BINDING;
                }
                if (!_HERODATA_.CanDelete(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                if (GeneralWnd<HeroLevelUpWnd>.m_Self != null)
                    if (GeneralWnd<HeroLevelUpWnd>.m_Self.m_HeroDBData == heroDBData)
                    {
                        return FilterResult.PASS;
                    }
                if (!_HERODATA_.CanSell(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                if ((heroDBData.uFlag & 0x40) != 0)
                {
                    return FilterResult.ADVANTURE;
                }
                foreach (DB_PARTY item in GData.PlayerParams.m_Party.ToArray())
                {
                    if (item.lMain1 == heroDBData.lUniqID || item.lMain2 == heroDBData.lUniqID
                    || item.lMain3 == heroDBData.lUniqID || item.lMain4 == heroDBData.lUniqID
                    || item.lSub1 == heroDBData.lUniqID || item.lSub2 == heroDBData.lUniqID)
                    {
                        return FilterResult.IN_TEAM;
                    }
                }
                List<DB_HERO_DATA> heros = MainScreen.self.m_MeltingPotWnd.GetSelectHero();
                if (heros != null && heros.Find((DB_HERO_DATA r) => r.lUniqID == heroDBData.lUniqID) != null)
                {
                    return FilterResult.SELECTED;
                }
                return FilterResult.NONE;

            // Same slot matching as EDIT_TEAM, against the PvP window's slot, with no cost check.
            case FilterType.PVP_EDIT_TEAM:
                if (GeneralWnd<MapWnd>.m_Self == null || !_HERODATA_.CanInTeam(heroDBData.uXID))
                {
                    return FilterResult.PASS;
                }
                int posNum2 = GeneralWnd<MapWnd>.m_Self.m_PvPWnd.GetPosNum();
                if (m_LongList != null)
                {
                    int indexFlag = m_LongList.IndexOf(heroDBData.lUniqID);
                    if (indexFlag != -1)
                    {
                        if (indexFlag != posNum2)
                        {
                            return FilterResult.IN_TEAM_FOR_PVPTEAM;
                        }
                        return FilterResult.SELECTED_FOR_PVPTEAM;
                    }
                }
                return FilterResult.NONE;
        }
        return FilterResult.NONE;
    }

    /// <summary>
    /// The clicked object's parent holds the HeroBall; without one the click is ignored. With a
    /// limit of 1 and a hero already chosen, all balls are cleared first. flag records that the
    /// clicked ball was the chosen one, so clicking it ends with nothing selected, while clicking
    /// another ball moves the selection there.
    /// </summary>
    private void ClickHeroBallBtn(GameObject btn)
    {
        HeroBall component = btn.transform.parent.GetComponent<HeroBall>();
        if ((UnityEngine.Object)component == (UnityEngine.Object)null)
        {
            return;
        }
        bool flag = false;
        if (m_nLimitNum == 1 && m_SelectedData.Count > 0)
        {
            m_SelectedData.Clear();
            foreach (HeroBall item in m_DragMenuBtns)
            {
                if (item.m_bSelect && item.m_HeroDBData.lUniqID == component.m_HeroDBData.lUniqID)
                {
                    flag = true;
                }
                item.ChangeSelectType(false);
            }
        }
        // At the limit, clicks on unselected balls are ignored, but selected balls can still be
        // clicked to deselect. A limit of 0 blocks every new pick.
        if (!component.m_bSelect && m_SelectedData.Count >= m_nLimitNum)
        {
            return;
        }
        if (!m_SelectedData.Contains(component.m_HeroDBData))
        {
            if (!flag)
            {
                component.ChangeSelectType(true);
                m_SelectedData.Add(component.m_HeroDBData);
            }
        }
        else
        {
            component.ChangeSelectType(false);
            // Removal matches by unique id, so every entry for that hero is removed.
            m_SelectedData.RemoveAll((DB_HERO_DATA p) => p.lUniqID == component.m_HeroDBData.lUniqID);
        }
        // After every accepted click, the counter is refreshed and the callback receives the live
        // selection list.
        UpdateHeroNum();
        if (m_ClickD != null)
        {
            m_ClickD(m_SelectedData);
        }
    }

    /// <summary>
    /// 此函数适用的场合是：
    /// 当直接打开了排序的按钮并选择后，想再次弹回排序的按钮。
    /// </summary>
    public void ClickLabelTip(GameObject btn)
    {
        // The flag starts true, so the first click shows the sort list and calls the back keys
        // AddWnd; the next click hides the list.
        m_bShowSortHeroBtnListObjFlag = OpenOrCloseSortHeroBtnListObj(m_bShowSortHeroBtnListObjFlag);
    }

    /// <summary>
    /// Each sort button passes its index into m_SortDelegate and closes the list through
    /// BackKeys.PlayBack instead of toggling it here.
    /// </summary>
    void ClickSortHeroByLvUpBtn(GameObject btn)
    {
        ClickLabelTip(0, true, true);
    }

    void ClickSortHeroByRankUpBtn(GameObject btn)
    {
        ClickLabelTip(1, true, true);
    }

    void ClickSortHeroByGetTimeBtn(GameObject btn)
    {
        ClickLabelTip(2, true, true);
    }

    void ClickSortHeroByHpBtn(GameObject btn)
    {
        ClickLabelTip(3, true, true);
    }

    void ClickSortHeroByAtkBtn(GameObject btn)
    {
        ClickLabelTip(4, true, true);
    }

    void ClickSortHeroByDefBtn(GameObject btn)
    {
        ClickLabelTip(5, true, true);
    }

    void ClickSortHeroByRaceBtn(GameObject btn)
    {
        ClickLabelTip(6, true, true);
    }

    void ClickSortHeroByLvDownBtn(GameObject btn)
    {
        ClickLabelTip(7, true, true);
    }

    void ClickSortHeroByRankDownBtn(GameObject btn)
    {
        ClickLabelTip(8, true, true);
    }

    void ClickSortHeroByPicIDBtn(GameObject btn)
    {
        ClickLabelTip(9, true, true);
    }

    /// <summary>
    /// Applies sort cSortNum, falling back to 0 when out of range, then updates the label and saves
    /// the choice. With exchangeFlag, closing is handed to BackKeys.PlayBack. Without it, a
    /// switchFlag of false, as ReUpdateHeroBall passes, leaves the sort list and its flag
    /// unchanged.
    /// </summary>
    void ClickLabelTip(byte cSortNum, bool switchFlag = true, bool exchangeFlag = false)
    {
        if (this.m_cSortNum >= 255) return;
        m_cSortNum = cSortNum;

        if (m_cSortNum >= m_SortDelegate.Length)
        {
            m_cSortNum = 0;
        }
        m_LabelTip.text = _STRINGDATA_.GetString(m_SortDelegateTipID[m_cSortNum]);
        m_SortDelegate[m_cSortNum](null);
        PlayerPrefs.SetInt(SVR_DEFINE.PPKEYS_HERO_SELECT_SORT, m_cSortNum);

        if (exchangeFlag)
        {
            BackKeys.self.PlayBack(m_BlackBtn);
        }
        else
        {
            m_bShowSortHeroBtnListObjFlag = OpenOrCloseSortHeroBtnListObj(m_bShowSortHeroBtnListObjFlag, switchFlag);
        }
    }

    /// <summary>
    /// 打开或关闭排序选择区
    /// </summary>
    private bool OpenOrCloseSortHeroBtnListObj(bool flag, bool switchFlag = true)
    {
        // Registers the back key entry only when opening. With switchFlag it sets the list active
        // to flag and returns the opposite for the next call; without it, it changes nothing and
        // returns flag.
        if (flag && switchFlag)
        {
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.HERO_SORT_WND);
        }

        if (switchFlag)
        {
            m_SortHeroBtnListObj.SetActive(flag);
            return !flag;
        }
        else
            return flag;
    }

    /// <summary>
    /// The sorted grid compares names as text, so names with the same digit count sort numerically.
    /// Subtracting from 0xFFFFFFFF gives a ten-digit name that shrinks as the key grows, so larger
    /// keys come first. Attribute has weight -10000, so lower attribute comes first, then higher
    /// rank, then higher level. Example: attribute 1, rank 3, level 10 gives 4294974285, ahead of
    /// attribute 2 with the same rank and level at 4294984285.
    /// </summary>
    private void SortByAttrib(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - (dragMenuBtn.m_HeroData.cAttrib * -10000 + dragMenuBtn.m_HeroData.cRank * 1000 + dragMenuBtn.m_HeroDBData.nLevel));
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByRankUp(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // "{000}" is format item 0, so the value prints as plain decimal. Rank weighs 1000
            // against level, so higher rank comes first, then higher level: rank 4 level 1 gives
            // 4294963294, ahead of rank 3 level 99 at 4294964196.
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - (dragMenuBtn.m_HeroData.cRank * 1000 + dragMenuBtn.m_HeroDBData.nLevel));
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByRankDown(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // Zero-padded to nine digits with no inversion, so lower rank comes first and, within
            // a rank, higher level comes first: rank 3 level 20 gives "000002980", ahead of rank 3
            // level 5 at "000002995".
            dragMenuBtn.name = (dragMenuBtn.m_HeroData.cRank * 1000 - dragMenuBtn.m_HeroDBData.nLevel).ToString("00000000#");
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByByPicID(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // Picture id leads, in ascending order; within one picture, higher rank and then
            // higher level give smaller names. Example: picture 12, rank 3, level 40 gives 12000 +
            // 700 + 60 = 12760, written "000012760".
            dragMenuBtn.name = (dragMenuBtn.m_HeroData.uPicid * 1000 + (1000 - dragMenuBtn.m_HeroData.cRank * 100) + (100 - dragMenuBtn.m_HeroDBData.nLevel)).ToString("00000000#");
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByLevelUp(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // Highest level first: level 50 gives 4294967245, ahead of level 5 at 4294967290.
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - dragMenuBtn.m_HeroDBData.nLevel);
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByLevelDown(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // Ascending level, zero-padded to nine digits: level 5 gives "000000005".
            dragMenuBtn.name = dragMenuBtn.m_HeroDBData.nLevel.ToString("00000000#");
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByTheNewst(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            // Uses the hero's position among the roster keys, which SortedList orders by unique
            // id, so the largest id comes first. A hero missing from the roster gets -1 and the
            // name 4294967296, which places it last.
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - GData.PlayerParams.m_HeroDatas.IndexOfKey(dragMenuBtn.m_HeroDBData.lUniqID));
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = string.Empty;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByLife(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            ProtoHero protoHero = new ProtoHero(dragMenuBtn.m_HeroDBData);
            // The life, attack and defence sorts build a ProtoHero per ball to read the computed
            // stat and put the highest first. They also show the stat with its caption in the
            // ball's status label, which the other sorts clear.
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - protoHero.nHPMax);
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = _STRINGDATA_.GetString(105u) + " " + protoHero.nHPMax;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByAttack(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            ProtoHero protoHero = new ProtoHero(dragMenuBtn.m_HeroDBData);
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - protoHero.nATK);
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = _STRINGDATA_.GetString(106u) + " " + protoHero.nATK;
        }
        m_DragPanelGrid.Reposition();
    }

    private void SortByDefence(GameObject go)
    {
        foreach (HeroBall dragMenuBtn in m_DragMenuBtns)
        {
            ProtoHero protoHero = new ProtoHero(dragMenuBtn.m_HeroDBData);
            dragMenuBtn.name = string.Format("{000}", 0xFFFFFFFFL - protoHero.nDEF);
            dragMenuBtn.GetComponent<HeroBall>().m_HeroStatus.text = _STRINGDATA_.GetString(107u) + " " + protoHero.nDEF;
        }
        m_DragPanelGrid.Reposition();
    }

    /// <summary>
    /// Refreshes the counter for m_HeroNumType. In the same tutorial case Init checks, it then
    /// overwrites the text with a fixed count over the hero cap for play indexes 4 and 13.
    /// </summary>
    void UpdateHeroNum()
    {
        UpdateHeroNum(m_HeroNumType);
        if (NewHandWnd.m_Self != null && NewHandWnd.m_Self.m_Group != null
            && !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.NEW_HAND_FLAG_41) && NewHandWnd.m_Self.m_Group[1].uGroup == 39)
        {
            //判断当前是合成界面的情况
            if (NewHandWnd.m_Self.m_uPlayIndex == 4)
                m_LabelHeroNum.text = "3/" + GData.PlayerParams.GetHeroLimit();
            //判断当前是出售界面的情况
            if (NewHandWnd.m_Self.m_uPlayIndex == 13)
                m_LabelHeroNum.text = "1/" + GData.PlayerParams.GetHeroLimit();
        }
    }

    /// <summary>
    /// 更新显示数量计数
    /// </summary>
    /// <param name="type">计数模式</param>
    void UpdateHeroNum(HeroNumType type)
    {
        // TYPE_A shows m_nLimitNum after Init's cap, not the limit passed to Create.
        switch (type)
        {
            case HeroNumType.TYPE_A:
                m_LabelHeroNum.text = m_SelectedData.Count + "/" + m_nLimitNum;
                break;

            case HeroNumType.TYPE_B:
                m_LabelHeroNum.text = GData.PlayerParams.m_HeroDatas.Count +
                                      "/" + GData.PlayerParams.GetHeroLimit();
                break;

            case HeroNumType.TYPE_C:
                m_HeroNumObj.SetActive(false);
                break;

            case HeroNumType.TYPE_D:
                m_HeroNumObj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 用此函数刷新时上次选中标记及动画也会显示，所以需要先将动画取消。
    /// </summary>
    public void ReUpdateHeroBall()
    {
        // Clears each ball's selection look before its data is refreshed, then reapplies the
        // current sort without opening or closing the sort list. m_SelectedData is not cleared
        // here.
        foreach (HeroBall item in m_DragMenuBtns)
        {
            item.ChangeSelectType(false);
            item.ReUpdateData();
        }

        ClickLabelTip(m_cSortNum, false);
    }

    /// <summary>
    /// Removes the window at once, not at frame end; Init calls this when it finds nothing to show.
    /// </summary>
    private void DestroyWnd()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 取消所有选择
    /// </summary>
    public void DeselectAll()
    {
        // Clears every ball and the list, refreshes the counter, and sends the callback the now
        // empty list.
        foreach (HeroBall item in m_DragMenuBtns)
        {
            item.ChangeSelectType(false);
        }

        m_SelectedData.Clear();

        UpdateHeroNum();

        if (m_ClickD != null) m_ClickD(m_SelectedData);
    }

    /// <summary>
    /// 返回当前选中的英雄的数据
    /// </summary>
    /// <returns></returns>
    public List<DB_HERO_DATA> GetSelectedHeroData()
    {
        // Returns the live list, so later clicks change what callers hold.
        return m_SelectedData;
    }
}
