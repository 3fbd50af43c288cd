/*
 * Runs the quest map window as three pages: page 1 shows the map type buttons, page 2 lists areas,
 * and page 3 lists the maps of one chosen area, with an optional sweep (raid) mode. Page 2 is
 * built locally for main quests, from a server reply for special events, or handed to the PvP
 * window for PvP. The static fields m_NowPage, m_NowMapType and m_uAreaID keep the current page
 * across window instances, so ObjShow can rebuild it. Page changes run through tween finish
 * callbacks and MainScreen.ShowMenu callbacks, and each page starts with ResetPage to destroy the
 * previous page's objects.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using TELRELIN.NetworkTasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapWnd : GeneralWnd<MapWnd>
{
    /// <summary>
    /// Horizontal spacing between special event banners. It matches the 720 slide distance used by
    /// the page effects, so one slide moves exactly one banner slot.
    /// </summary>
    private const int m_nMovePos = 720;
    /// <summary>
    /// The banner objects, their panels and their start positions are parallel lists filled
    /// together in InitAnnounce. The same index must mean the same banner in all three lists.
    /// </summary>
    private List<MapAnnPicObj> m_MapAnnPicObjList = new List<MapAnnPicObj>();
    private List<UIPanel> m_CharaPanelList = new List<UIPanel>();
    private List<Vector3> m_ObjStartPos = new List<Vector3>();

    // PvPWOnd
    public PvPWnd m_PvPWnd;
    public GameObject m_PvPWndObj;

    /// <summary>
    /// Index of the banner now shown. m_nextindex is the banner leaving during a slide.
    /// </summary>
    private int m_nindex;
    private int m_nextindex;
    /// <summary>
    /// Set while a slide coroutine runs, so NextPage and FrontPage ignore clicks until it finishes.
    /// </summary>
    private bool m_bIsMoving;
    /// <summary>
    /// Duration of one slide in seconds, not a speed. The fade factor is elapsed time divided by
    /// this value.
    /// </summary>
    private float m_fMoveSpeed = 0.3f;

    public GameObject m_NextCharaBtn;
    public GameObject m_PreviousCharaBtn;

    public UILabel m_AreaCh;
    public UILabel m_AreaName;

    public List<MenuBtn01> m_MapAreaBtns = new List<MenuBtn01>();
    public List<MapObj> m_MapObjList = new List<MapObj>();
    public List<MapHeroObj> m_MapHeroObjList = new List<MapHeroObj>();

    public GameObject m_HeroArea;
    public GameObject m_AnnounceArea;

    public UISprite m_MapPic;
    public UISprite m_MapPicBack;

    public UISprite m_PvPBtnPic;

    public GameObject m_EditBtn;

    public TweenPosition[] m_MapTypeBtn;
    public TweenScale m_MapTypePVPBtn;
    public TweenPosition m_MapTypePVEBtn;

    public UIGrid m_MapAreaGrid;
    public UIDraggablePanel m_MapAreaDragPanel;
    public UIDraggablePanel m_MapAreaDragPanel2;

    public UIGrid m_MapGrid;

    public InviteFriendBattleWnd m_InviteFriendBattleWnd;

    public GameObject m_RaidsButton;
    public GameObject m_RaidsCheck;
    /// <summary>
    /// Sweep mode flag. It is mirrored in PlayerPrefs under "Raids" and decides how InitListPage3
    /// builds and wires the map buttons.
    /// </summary>
    private bool m_bRaids;

    /// <summary>
    /// Map and repeat count chosen in OnSendRaids and read later by SendRaidsOne and SendRaidsTen,
    /// which run from the confirmation dialog after OnSendRaids has returned.
    /// </summary>
    private uint m_RaidsMapID;
    private uint m_RaidsMaxCount;

    /// <summary>
    /// Guards Init so listeners are attached only once, even though ObjShow(true) calls Init on
    /// every show.
    /// </summary>
    private bool bInit;

    private bool m_bShow = false;

    /// <summary>
    /// Current page, 1 to 3. It is static so it survives the window being destroyed and created
    /// again, and ObjShow uses it to choose which page to rebuild.
    /// </summary>
    public static byte m_NowPage;
    public static MapType m_NowMapType;

    /// <summary>
    /// Area shown on page 3. It is also static, and UpdateMap and OnCheckRaids read it.
    /// </summary>
    public static uint m_uAreaID = 0;

    public enum MapType
    {
        MainQuest,
        SPEvent,
        PvPBattle,
        PvEQuest
    }

    /// <summary>
    /// One-time setup: shows or hides the PvE button according to a system switch flag, sets the
    /// title, background and music, and attaches click handlers. It positions the hero row per
    /// region, hides the paging and banner controls, then builds the map picture and the party
    /// heroes. A second call returns at once.
    /// </summary>
    private void Init()
    {
        if (bInit)
        {
            return;
        }

        bInit = true;

        if (m_MapTypePVEBtn != null)
        {
            if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ssf_select_map_04))
            {
                m_MapTypePVEBtn.gameObject.SetActive(true);
            }
            else
            {
                m_MapTypePVEBtn.gameObject.SetActive(false);
            }
        }

        MainScreen.self.ChangeTitleAndBg(507, "MapTitleBG", "mainscreen_bg", "ui01");
        GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);
        UIEventListener.Get(this.m_EditBtn).onClick += EditTeam;

        // m_MapTypeBtn must hold at least two tweens. Index 0 opens main quests and index 1 opens
        // special events.
        UIEventListener.Get(m_MapTypeBtn[0].gameObject).onClick += OnMapTypeBtn1;
        UIEventListener.Get(m_MapTypeBtn[1].gameObject).onClick += OnMapTypeBtn2;

        if (m_MapTypePVPBtn != null)
        {
            UIEventListener.Get(m_MapTypePVPBtn.gameObject).onClick += OnMapTypeBtn3;
        }

        if (m_MapTypePVEBtn != null)
        {
            UIEventListener.Get(m_MapTypePVEBtn.gameObject).onClick += OnMapTypeBtn4;
        }

        UIEventListener.Get(this.m_NextCharaBtn.gameObject).onClick += NextPage;
        UIEventListener.Get(this.m_PreviousCharaBtn.gameObject).onClick += FrontPage;

        UIEventListener.Get(this.m_RaidsButton.gameObject).onClick += OnCheckRaids;
        // The three CH regions raise the hero row to y 170, and every other region uses y 120.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_HeroArea.transform.position = new Vector3(0f, 170f, -120f);
        }
        else
        {
            m_HeroArea.transform.position = new Vector3(0f, 120f, -120f);
        }

        this.m_NextCharaBtn.SetActive(false);
        this.m_PreviousCharaBtn.SetActive(false);
        this.m_AnnounceArea.SetActive(false);

        if (m_PvPWndObj != null)
        {
            m_PvPWndObj.SetActive(false);
        }

        // UpdateMap reads the static m_uAreaID, so on first open it shows either the stored area
        // or the fallback background.
        UpdateMap();
        SetHero();

        if (m_PvPBtnPic != null)
        {
            // Countries not listed keep the PvP button sprite that is already set.
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.FY:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    m_PvPBtnPic.SetIconEx("PvP_btn", "ui08", "ResDATA/ATLAS/");
                    break;
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    m_PvPBtnPic.SetIconEx("pvp_system_JP", "uiWordForJP", "ResDATA/ATLAS/");
                    break;
            }
            
        }
    }

    /// <summary>
    /// Sets the area label and the two background sprites for m_uAreaID. Random.Range(0, 2) on ints
    /// returns 0 or 1, so each sprite name ends in _0 or _1 at random.
    /// </summary>
    private void UpdateMap()
    {
        _AREADATA_ data = TELRELIN.GameData._GAMEDATA_<uint, _AREADATA_>.GetData(m_uAreaID);

        // No area record, which includes the initial id 0: uses the fixed "battle_bg_4" set, hides
        // the area name panel and stops.
        if (data == null)
        {
            string str = "4";

            m_MapPic.SetIconEx("battle_bg_" + str + "_m_" + UnityEngine.Random.Range(0, 2).ToString(),
                "battle_bg_" + str, "ResDATA/BATTLE/BG/");
            // Trims the main picture's fill height by 271 right after its sprite is set. The same
            // trim follows the area picture below.
            m_MapPic.FillHeight -= 271;

            m_MapPicBack.SetIconEx("battle_bg_" + str + "_t_" + UnityEngine.Random.Range(0, 2).ToString(),
                "battle_bg_" + str, "ResDATA/BATTLE/BG/");

            m_AreaName.transform.parent.gameObject.SetActive(false);
            return;
        }

        // Normal areas format string 3501 with the last three digits of the id, for example id
        // 1003 gives 3. Special areas use string 3503, and other types show no label.
        if (data.type == _AREADATA_.Type.NORMAL)
        {
            this.m_AreaCh.text = string.Format(_STRINGDATA_.GetString(3501u),
                (m_uAreaID % 1000).ToString());
        }
        else if (data.type == _AREADATA_.Type.SPECIAL)
        {
            this.m_AreaCh.text = _STRINGDATA_.GetString(3503u);
        }
        else
        {
            this.m_AreaCh.text = string.Empty;
        }

        this.m_AreaName.text = data.pName;
        m_AreaName.transform.parent.gameObject.SetActive(true);

		// An area with an empty picture name keeps whatever background sprites are already set.
		if(data.pPic != string.Empty)
		{
			m_MapPic.SetIconEx(data.pPic + "_m_" + UnityEngine.Random.Range(0, 2).ToString(), 
				data.pPic, "ResDATA/BATTLE/BG/");
			m_MapPic.FillHeight -= 271;

			m_MapPicBack.SetIconEx(data.pPic + "_t_" + UnityEngine.Random.Range(0, 2).ToString(), 
				data.pPic, "ResDATA/BATTLE/BG/");
		}
    }

    void SetMapPicFillHeight(object obj)
    {
        m_MapPic.FillHeight -= 271;
    }

    /// <summary>
    /// Rebuilds the hero row from a PvP roster. Heroes are keyed by uFlag masked with 1920, so when
    /// several heroes share the same masked bits only the first one in the list is shown. The
    /// SortedList then sets the display order by ascending key.
    /// </summary>
    public void SetPvPHero(List<DB_HERO_DATA> dbHeros)
    {
        foreach (MapHeroObj item in m_MapHeroObjList)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        m_MapHeroObjList.Clear();

        MapHeroObj MapHero = null;
        int Index = 1;

        SortedList<UInt32, DB_HERO_DATA> hero = new SortedList<UInt32, DB_HERO_DATA>();
        UInt32 mark = 1920u;

        foreach (var x in dbHeros)
        {
            UInt32 dest = x.uFlag & mark;
            if (hero.ContainsKey(dest))
            {
                continue;
            }
            hero.Add(dest, x);
        }
        foreach (var x in hero.Values)
        {
            MapHero = GData.dataLoadManager.LoadObject("MapHeroObj", "ResGUI/MapWnd/").GetComponent<MapHeroObj>();
            MapHero.transform.parent = m_HeroArea.transform;
            // x = (2*Index - count - 1) * 90. With count 3 this gives -180, 0 and 180, so the row
            // is centred on the hero area. Here count is the size of the roster passed in.
            MapHero.transform.localPosition = new Vector3((Index - dbHeros.Count) * 90 + (Index - 1) * 90, 104, 0);
            MapHero.transform.eulerAngles = Vector3.zero;
            MapHero.transform.localScale = Vector3.one;
            NGUITools.SetActive(MapHero.gameObject, true);
            MapHero.SetPvPHero(x);

            m_MapHeroObjList.Add(MapHero);
            Index++;
        }
    }

    /// <summary>
    /// Destroys all hero row objects and empties the list. Null entries are skipped.
    /// </summary>
    public void CleanHero()
    {
        foreach (MapHeroObj item in m_MapHeroObjList)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        m_MapHeroObjList.Clear();
    }

    /// <summary>
    /// Rebuilds the hero row from the party chosen in InviteFriendBattleWnd.m_cParty. If there is
    /// no such party, the row stays empty.
    /// </summary>
    public void SetHero()
    {
        foreach (MapHeroObj item in m_MapHeroObjList)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        m_MapHeroObjList.Clear();

        DB_PARTY CurrentTeam = GData.PlayerParams.GetPartyByNum(InviteFriendBattleWnd.m_cParty);
        List<long> TeamMemberList = new List<long>();

        if (CurrentTeam == null) { return; }
        // Slots are added in the order main 1, main 3, main 2, main 4, sub 1, sub 2, and that
        // order becomes left to right on screen. Any id missing from m_HeroDatas is left out, so
        // empty slots take no space.
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lMain1)) { TeamMemberList.Add(CurrentTeam.lMain1); }
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lMain3)) { TeamMemberList.Add(CurrentTeam.lMain3); }
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lMain2)) { TeamMemberList.Add(CurrentTeam.lMain2); }
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lMain4)) { TeamMemberList.Add(CurrentTeam.lMain4); }
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lSub1)) { TeamMemberList.Add(CurrentTeam.lSub1); }
        if (GData.PlayerParams.m_HeroDatas.ContainsKey(CurrentTeam.lSub2)) { TeamMemberList.Add(CurrentTeam.lSub2); }

        MapHeroObj mapHero = null;
        int nIndex = 1;
        foreach (long hero in TeamMemberList)
        {
            if (GData.PlayerParams.m_HeroDatas.ContainsKey(hero))
            {
                mapHero = GData.dataLoadManager.LoadObject("MapHeroObj", "ResGUI/MapWnd/").GetComponent<MapHeroObj>();
                mapHero.transform.parent = m_HeroArea.transform;
                // Same centring formula as SetPvPHero. With 2 members x is -90 and 90, and with 6
                // members it runs from -450 to 450.
                mapHero.transform.localPosition = new Vector3((nIndex - TeamMemberList.Count) * 90 + (nIndex - 1) * 90, 104, 0);
                mapHero.transform.eulerAngles = Vector3.zero;
                mapHero.transform.localScale = Vector3.one;
                NGUITools.SetActive(mapHero.gameObject, true);
                mapHero.SetHero(GData.PlayerParams.m_HeroDatas[hero]);
                // Tapping a hero opens its hero menu through OpenHeroMenuWnd.
                UIEventListener.Get(mapHero.gameObject).onClick += OpenHeroMenuWnd;
                m_MapHeroObjList.Add(mapHero);
                nIndex++;
            }
        }
    }

    /// <summary>
    /// Opens the hero menu for the tapped hero, records the back-key step from the map to the hero
    /// menu, then destroys this window. A later return must rebuild the window from the static page
    /// state.
    /// </summary>
    private void OpenHeroMenuWnd(GameObject obj)
    {
        MapHeroObj mapHero = obj.GetComponent<MapHeroObj>();
        MainScreen.self.OpenHeroMenuWnd(mapHero.m_dbHeroData);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_NOW, BackKeys.BackBtnType.HERO_MENU_WND);
        GeneralWnd<MapWnd>.DestroyWnd();
    }

    /// <summary>
    /// Toggles visibility based on m_bShow, the state last set by ObjShow(bool).
    /// </summary>
    public void ObjShow()
    {
        if (m_bShow)
        {
            ObjShow(false);
        }
        else
        {
            ObjShow(true);
        }
    }

    /// <summary>
    /// Showing activates the object, runs Init once and rebuilds the page recorded in m_NowPage.
    /// Page 3 is rebuilt only if its stored area still passes CheckArea. A page 3 area that fails,
    /// or any value other than 1 to 3, builds no page here.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }

            Init();

            if (m_NowPage == 3 && CheckArea(m_uAreaID) != null)
            {
                ShowPage3(m_uAreaID);
            }
            else if (m_NowPage == 2)
            {
                ShowPage2();
            }
            else if (m_NowPage == 1)
            {
                ShowPage1();
            }
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Callback-shaped overload, so ResetPage can be passed where an object[] callback is expected.
    /// </summary>
    private void ResetPage(object[] callObjs)
    {
        ResetPage();
    }

    /// <summary>
    /// Clears the current page: hides the type buttons, clears their finish callbacks so a later
    /// tween does not call ClosePage1CallBack again, and destroys the area buttons, the grid
    /// children and the map objects. DestroyImmediate removes them at once, so a Reposition in the
    /// same frame sees only the new children.
    /// </summary>
    public void ResetPage()
    {
        foreach (TweenPosition item in m_MapTypeBtn)
        {
            item.callWhenFinished = "";
            item.gameObject.SetActive(false);
        }

        if (m_MapTypePVPBtn != null)
        {
            m_MapTypePVPBtn.callWhenFinished = "";
            m_MapTypePVPBtn.gameObject.SetActive(false);
        }

        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ssf_select_map_04) && m_MapTypePVEBtn != null)
        {
            m_MapTypePVEBtn.callWhenFinished = "";
            m_MapTypePVEBtn.gameObject.SetActive(false);
        }

        foreach (MenuBtn01 item in m_MapAreaBtns)
        {
            DestroyImmediate(item.gameObject);
        }

        m_MapAreaBtns.Clear();

        foreach (Transform item in this.m_MapAreaGrid.transform)
        {
            DestroyImmediate(item.gameObject);
        }
        
        foreach (MapObj item in m_MapObjList)
        {
            if (item != null)
            {
                DestroyImmediate(item.gameObject);
            }
        }

        m_MapObjList.Clear();
    }

    /// <summary>
    /// Page 1: shows the type buttons and plays their tweens forward. Sweep, banner and paging
    /// controls are hidden because they belong to pages 2 and 3.
    /// </summary>
    public void ShowPage1()
    {
        ResetPage();
        m_AreaName.transform.parent.gameObject.SetActive(false);
        m_NowPage = 1;

        foreach (TweenPosition item in m_MapTypeBtn)
        {
            item.gameObject.SetActive(true);
            item.Play(true);
        }

        if (m_MapTypePVPBtn != null)
        {
            m_MapTypePVPBtn.gameObject.SetActive(true);
            m_MapTypePVPBtn.Play(true);
        }

        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ssf_select_map_04) && m_MapTypePVEBtn != null)
        {
            m_MapTypePVEBtn.gameObject.SetActive(true);
            m_MapTypePVEBtn.Play(true);
        }

        this.m_RaidsButton.SetActive(false);
        this.m_AnnounceArea.SetActive(false);
        this.m_NextCharaBtn.SetActive(false);
        this.m_PreviousCharaBtn.SetActive(false);
    }

    /// <summary>
    /// Each type button stores its map type and arms its own tween to call ClosePage1CallBack on
    /// this object. ClosePage1 then reverses the tweens, so page 2 opens only after the exit
    /// animation ends.
    /// </summary>
    private void OnMapTypeBtn1(GameObject obj)
    {
        m_NowMapType = MapType.MainQuest;
        m_MapTypeBtn[0].eventReceiver = this.gameObject;
        m_MapTypeBtn[0].callWhenFinished = "ClosePage1CallBack";

        ClosePage1();
    }

    private void OnMapTypeBtn2(GameObject obj)
    {
        m_NowMapType = MapType.SPEvent;
        m_MapTypeBtn[1].eventReceiver = this.gameObject;
        m_MapTypeBtn[1].callWhenFinished = "ClosePage1CallBack";

        ClosePage1();
    }

    private void OnMapTypeBtn3(GameObject obj)
    {
        m_NowMapType = MapType.PvPBattle;
        m_MapTypePVPBtn.eventReceiver = this.gameObject;
        m_MapTypePVPBtn.callWhenFinished = "ClosePage1CallBack";

        ClosePage1();
    }

    /// <summary>
    /// PvE is gated at player level 30. Below that an alert is shown; otherwise a PvE data request
    /// is posted and this window does nothing further here.
    /// </summary>
    private void OnMapTypeBtn4(GameObject obj)
    {
        if (GData.PlayerParams.m_SelfData.nLevel < 30)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8309u), null, false);
            return;
        }

        C2M_PvEData cs = new C2M_PvEData();

        NetworkTask.PostPacket(cs);
    }

    /// <summary>
    /// Plays every type button tween in reverse. Only the tween armed by the clicked button has a
    /// finish callback.
    /// </summary>
    private void ClosePage1()
    {
        foreach (TweenPosition item in m_MapTypeBtn)
        {
            item.Play(false);
        }

        if (m_MapTypePVPBtn != null)
        {
            // Resets the PvP scale tween to run from zero to full size before reversing, so it
            // shrinks down to zero scale.
            m_MapTypePVPBtn.from = new Vector3(0, 0, 1);
            m_MapTypePVPBtn.to = new Vector3(1, 1, 1);
            m_MapTypePVPBtn.Play(false);
        }

        if (GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ssf_select_map_04) && m_MapTypePVEBtn != null)
        {
            m_MapTypePVEBtn.Play(false);
        }
    }

    private void ClosePage1CallBack()
    {
        ShowPage2(true);
    }

    /// <summary>
    /// Page 2 for the current map type. bAddBackKey pushes the step from the area list back to the
    /// map list. Callers rebuilding an existing state can pass false to avoid pushing it twice.
    /// </summary>
    public void ShowPage2(bool bAddBackKey = true)
    {
        m_NowPage = 2;
        this.m_RaidsButton.SetActive(false);
        switch (m_NowMapType)
        {
            case MapType.MainQuest:
                // While tutorial flag nhf_1_4 is unset, tutorial 4 runs and only LITTLE_NEW_HAND
                // areas are listed. After that, tutorial 9 runs until nhf_3_3 is set, and NORMAL
                // areas are listed.
                bool bNewHand = !GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.nhf_1_4);
                if (bNewHand)
                {
                    NewHandWnd.ShowNewHand(4, null);
                }
                else
                {
                    if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.nhf_3_3) && !bNewHand)
                    {
                        NewHandWnd.ShowNewHand(9u, null);
                    }
                }

                List<_AREADATA_> ListData = new List<_AREADATA_>();
                if (bNewHand)
                {
                    ListData = _AREADATA_.GetAreaData(_AREADATA_.Type.LITTLE_NEW_HAND, false);
                }
                else
                {
                    ListData = _AREADATA_.GetAreaData(_AREADATA_.Type.NORMAL, true);
                }

                InitListPage2(ListData);
                if (bAddBackKey)
                {
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
                }
                break;
            case MapType.SPEvent:
                if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.nhf_3_4))
                {
                    NewHandWnd.ShowNewHand(10u, null);
                }

                // Special event areas come from the server. The list is built later in
                // OnM2C_LoadSPArea, and only the banner area is shown now.
                C2M_LoadSPArea cs = new C2M_LoadSPArea();
                NetworkTask.PostPacket(cs);
                m_AnnounceArea.SetActive(true);
                if (bAddBackKey)
                {
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
                }
                break;
            case MapType.PvPBattle:
                MainScreen.self.ChangeTitleAndBg(8201, "MapTitleBG", "mainscreen_bg", "ui01");

                if (m_PvPWndObj != null)
                {
                    m_PvPWndObj.SetActive(true);
                }

                m_EditBtn.SetActive(false);
                // PvP builds no area buttons. InitListPage2 with bGoPvPWnd true only resets the
                // page and asks the PvP window for defenders.
                InitListPage2(new List<_AREADATA_>(), true);
                if (bAddBackKey)
                {
                    MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.PVP_WND);
                }
                break;
            case MapType.PvEQuest:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Server reply for special event areas. It collects each entry's area record and the distinct
    /// banner picture ids in first-seen order, for example picture ids 7, 7, 9 become [7, 9]. It
    /// then builds the area list and the banners on the shared window instance.
    /// </summary>
    public void OnM2C_LoadSPArea(M2C_LoadSPArea recvparam)
    {
        List<_AREADATA_> Data = new List<_AREADATA_>();
        List<UInt32> dtlist = new List<uint>(); 
        for (int i = 0; i < recvparam.aSPMapDatas.Length; i++)
        {
            Data.Add(TELRELIN.GameData._GAMEDATA_<uint, _AREADATA_>.GetData(recvparam.aSPMapDatas[i].uMapID));
            if (!dtlist.Contains(recvparam.aSPMapDatas[i].uAnnPicID))
            {
                dtlist.Add(recvparam.aSPMapDatas[i].uAnnPicID);
            }
        }
        MapWnd.m_Self.InitListPage2(Data);
        MapWnd.m_Self.InitAnnounce(dtlist.ToArray(), recvparam.aSPMapDatas);
    }

    /// <summary>
    /// Builds the area buttons for page 2 and slides them in. Each button is first checked against
    /// its prerequisite map and then against the maps its area contains.
    /// </summary>
    private void InitListPage2(List<_AREADATA_> list, bool bGoPvPWnd = false)
    {
        ResetPage();

        if (!bGoPvPWnd)
        {
            foreach (_AREADATA_ areaData in list)
            {
                //该区域对应的PRE区域开放度需>0，不符合的不可见
                byte nMapRate = GData.PlayerParams.GetMapRate(areaData.uPreMap);
                // An area whose prerequisite map has never been cleared, meaning its rate is 0, is
                // not listed. Areas with uPreMap 0 have no prerequisite.
                if ((areaData.uPreMap > 0) && (nMapRate == 0))
                {
                    continue;
                }

                MenuBtn01 obj = GData.dataLoadManager.LoadObject("MenuBtn01", "ResGUI/CommonWnd/").GetComponent<MenuBtn01>();
                switch (m_NowMapType)
                {
                    case MapType.MainQuest:
                        obj.m_BackGround.SetIconEx("menubtn_red", "ui05", "ResDATA/ATLAS/");
                        break;
                    case MapType.SPEvent:
                        obj.m_BackGround.SetIconEx("menubtn_blue", "ui05", "ResDATA/ATLAS/");
                        break;
                    case MapType.PvPBattle:
                        break;
                    case MapType.PvEQuest:
                        break;
                    default:
                        break;
                }

                obj.gameObject.SetActive(true);
                obj.transform.parent = this.m_MapAreaGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.m_Text.text = areaData.pName;
                obj.m_DragContent.draggablePanel = this.m_MapAreaDragPanel;
                obj.m_ParaUInt = areaData.id;
                // Names the button 100000 - id, so sorting by name puts higher ids first. For
                // example id 1002 gets 98998 and sorts before id 1001 at 98999.
                obj.name = (100000 - areaData.id).ToString();
                UIEventListener.Get(obj.gameObject).onClick += ClosePage2;

                // 检查是否战役通过状态
                uint[] maps = _MAPDATA_.GetAreaMaps(areaData.id);
                // Areas with no maps are removed straight away, so no button for them stays in the
                // grid or the list.
                if (maps == null || maps.Length == 0)
                {
                    DestroyImmediate(obj.gameObject);
                    continue;
                }

                // The area shows CLEAR once its last map has a rate above 0, and NEW otherwise.
                if (GData.PlayerParams.GetMapRate(maps[maps.Length - 1]) > 0)
                {
                    obj.OpenStatusObj(MenuBtn01.StatusType.CLEAR);
                }
                else
                {
                    obj.OpenStatusObj(MenuBtn01.StatusType.NEW);
                }

                if (areaData.type == _AREADATA_.Type.NORMAL 
                    || areaData.type == _AREADATA_.Type.SPECIAL)
                {
                    // Looks for a server setting for this area whose start time is 0 or already
                    // past and whose end time is 0 or not yet reached. The first such entry sets
                    // the event text and breaks out before the clear below. Any entry that does
                    // not meet both conditions reaches that clear.
                    foreach (var item in MainScreen.self.m_ServerSet)
                    {
                        if (item.uArea == areaData.id)
                        {
                            if ((item.lST == 0 || item.lST < GData.PlayerParams.GetServerTimeTicks())
                                && (item.lED == 0 || item.lED >= GData.PlayerParams.GetServerTimeTicks()))
                            {
                                switch (item.uType)
                                {
                                    case 4:
                                        obj.m_ActiveInfo.text = _STRINGDATA_.GetString(4709);
                                        break;
                                    case 3:
                                        obj.m_ActiveInfo.text = _STRINGDATA_.GetString(4707);
                                        break;
                                    case 2:
                                        obj.m_ActiveInfo.text = _STRINGDATA_.GetString(4708);
                                        break;
                                    case 1:
                                        obj.m_ActiveInfo.text = _STRINGDATA_.GetString(4706);
                                        break;
                                    default:
                                        obj.m_ActiveInfo.text = string.Empty;
                                        break;
                                }

                                // A non-zero end time is handed to the button as m_EDTime. An
                                // open-ended event blanks the timer text.
                                if (item.lED != 0)
                                {
                                    obj.m_EDTime = item.lED;
                                }
                                else
                                {
                                    obj.m_Timer.text = string.Empty;
                                }
                                break;
                            }
                        }

                        obj.m_ActiveInfo.text = string.Empty;
                    }
                }

                // Shows the recommend button only when the area has a recommended group or
                // recommended heroes.
                if (areaData.cRecommendGroup > 0 || areaData.uRecommendHeros > 0)
                {
                    obj.m_RecommendBtn.gameObject.SetActive(true);
                    UIEventListener.Get(obj.m_RecommendBtn.gameObject).onClick += OpenRecommendTip;
                }
                m_MapAreaBtns.Add(obj);
            }

            // Sorts m_MapAreaBtns by the numeric names set above, then repositions the grid.
            // ShowMenu slides the buttons in this list order.
            m_MapAreaGrid.SetStartValue(true);
            m_MapAreaBtns.Sort(delegate(MenuBtn01 x, MenuBtn01 y)
            {
                return int.Parse(x.name).CompareTo(int.Parse(y.name));
            });
            m_MapAreaGrid.Reposition();
        }

        switch (m_NowMapType)
        {
            case MapType.MainQuest:
                // Main quest buttons enter with offset +700 on x and special event buttons with
                // -700. ClosePage2 reverses these directions on exit.
                MainScreen.self.ShowMenu(this.gameObject
                        , m_MapAreaBtns.ConvertAll(p => p.transform).ToArray()
                        , Enumerable.Repeat(new Vector3(700, 0 ,0), m_MapAreaBtns.Count).ToArray(), true);
                break;
            case MapType.SPEvent:
                MainScreen.self.ShowMenu(this.gameObject
                        , m_MapAreaBtns.ConvertAll(p => p.transform).ToArray()
                        , Enumerable.Repeat(new Vector3(-700, 0, 0), m_MapAreaBtns.Count).ToArray(), true);
                break;
            case MapType.PvPBattle:
                if (m_PvPWnd != null)
                {
                    m_PvPWnd.GetDefenders();
                }
                break;
            case MapType.PvEQuest:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the recommendation window for the area of the button whose child was tapped. The area
    /// id is read from the parent MenuBtn01's m_ParaUInt, and the method returns quietly if any
    /// lookup fails.
    /// </summary>
    private void OpenRecommendTip(GameObject obj)
    {
        GameObject nowObj = obj.transform.parent.gameObject;
        if (nowObj == null)
        {
            return;
        }

        MenuBtn01 menuBtn1 = nowObj.GetComponent<MenuBtn01>();
        if (menuBtn1 == null)
        {
            return;
        }

        uint areaid = menuBtn1.m_ParaUInt;

        _AREADATA_ data = TELRELIN.GameData._GAMEDATA_<uint, _AREADATA_>.GetData(areaid);
        if (data == null)
        {
            return;
        }
        RecommendWnd.Create("RecommendWnd", "ResGUI/MapWnd/", false);
        Transform parent = GData.m_MainPanel.transform;
        GeneralWnd<RecommendWnd>.m_Self.transform.parent = parent;
        GeneralWnd<RecommendWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -1500);
        GeneralWnd<RecommendWnd>.m_Self.gameObject.SetActive(true);
        GeneralWnd<RecommendWnd>.m_Self.SetData(data);
    }

    /// <summary>
    /// Rebuilds the rotating banners, one per distinct picture id. Destroy only takes effect at the
    /// end of the frame, so DetachChildren empties the child list now and new banners are not mixed
    /// with the old ones.
    /// </summary>
    private void InitAnnounce(uint[] uAnnPicIds, DB_SPMAP_DATA[] aSPMapData)
    {
        for (int i = 0; i < m_AnnounceArea.gameObject.transform.childCount; i++)
        {
            Destroy(m_AnnounceArea.gameObject.transform.GetChild(i).gameObject);
        }
        m_MapAnnPicObjList.Clear();
        m_CharaPanelList.Clear();
        m_ObjStartPos.Clear();
        m_AnnounceArea.gameObject.transform.DetachChildren();

        int nIndex = 0;
        foreach (var uAnnPicId in uAnnPicIds.ToList())
        {
            // Every banner shares the same start position, so the slide effects return each banner
            // to (0, 60, -120).
            m_ObjStartPos.Add(new Vector3(0, 60, -120));
            MapAnnPicObj MapObj = null;
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.FY:
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                    MapObj = GData.dataLoadManager.LoadObject("MapAnnPicObj", "ResGUI/MapWnd/").GetComponent<MapAnnPicObj>();
                    break;
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    MapObj = GData.dataLoadManager.LoadObject("MapAnnPicObj_JP", "ResGUI/MapWnd/").GetComponent<MapAnnPicObj>();
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    MapObj = GData.dataLoadManager.LoadObject("MapAnnPicObj_CH", "ResGUI/MapWnd/").GetComponent<MapAnnPicObj>();
                    break;
                // For a country without a banner prefab, the method returns here. No banner is
                // made, and the auto-rotation is not started.
                default:
                    return;
            }

            NGUITools.SetActive(MapObj.gameObject, true);
            MapObj.transform.parent = m_AnnounceArea.transform;
            // Banners are laid out 720 apart on x, so only the first sits at the origin at start.
            MapObj.transform.localPosition = new Vector3(nIndex, 0, 0);
            MapObj.SetPic(uAnnPicId.ToString());
            // Each banner keeps the special map entries that share its picture id. ClosePage2_Ann
            // picks from these.
            MapObj.m_SPMapDatas = aSPMapData.ToList().FindAll(x => x.uAnnPicID == uAnnPicId).ToArray();
            MapObj.name = (100000 - uAnnPicId).ToString();
            UIEventListener.Get(MapObj.gameObject).onClick += ClosePage2_Ann;
            m_MapAnnPicObjList.Add(MapObj);
            m_CharaPanelList.Add(MapObj.gameObject.GetComponent<UIPanel>());
            nIndex += m_nMovePos;
        }

        // Rotation starts at banner 0. Paging buttons and the 3-second auto-advance are used only
        // when there are at least two banners.
        m_nindex = 0;

        if (m_MapAnnPicObjList.Count > 1)
        {
            this.m_NextCharaBtn.SetActive(true);
            this.m_PreviousCharaBtn.SetActive(true);

            StartCoroutine("TimeMove");
        }
    }

    /// <summary>
    /// Opens page 3 for the first playable area behind a banner. It walks the banner's entries in
    /// order and stops at the first whose last map is not yet cleared. If all are cleared, the last
    /// entry is used. An entry with no maps ends the method.
    /// </summary>
    private void ClosePage2_Ann(GameObject go)
    {
        MapAnnPicObj ann = go.GetComponent<MapAnnPicObj>();
        uint firstMap = 0;
        //プレイ可能ステージ
        foreach (DB_SPMAP_DATA data in ann.m_SPMapDatas.ToList())
        {
            firstMap = data.uMapID;
            uint[] maps = _MAPDATA_.GetAreaMaps(data.uMapID);
            if (maps == null || maps.Length == 0)
            {
                return;
            }

            if (GData.PlayerParams.GetMapRate(maps[maps.Length - 1]) <= 0)
            {
                break;
            }
        }

        if (ann == null || TELRELIN.GameData._GAMEDATA_<uint, _AREADATA_>.GetData(firstMap) == null)
        {
            return;
        }

        // Slides the area buttons out and passes the chosen area id to ClosePage2CallBack as
        // callObjs[0].
        MainScreen.self.ShowMenu(this.gameObject,
            m_MapAreaBtns.ConvertAll(p => p.transform).ToArray(),
            Enumerable.Repeat(new Vector3(700, 0, 0), m_MapAreaBtns.Count).ToArray(),
            false, new MainScreen.CallBack(this.ClosePage2CallBack), new object[] { firstMap});
    }

    /// <summary>
    /// An area button was tapped. Its buttons slide out in the opposite direction from how they
    /// entered, and the area id is passed on to page 3. PvP and PvE take no action here.
    /// </summary>
    private void ClosePage2(GameObject go)
    {
        MenuBtn01 areaMenu = go.GetComponent<MenuBtn01>();
        if (areaMenu == null || TELRELIN.GameData._GAMEDATA_<uint, _AREADATA_>.GetData(areaMenu.m_ParaUInt) == null)
        {
            return;
        }

        switch (m_NowMapType)
        {
            case MapType.MainQuest:
                MainScreen.self.ShowMenu(this.gameObject
                    , m_MapAreaBtns.ConvertAll(p => p.transform).ToArray()
                    , Enumerable.Repeat(new Vector3(-700, 0, 0), m_MapAreaBtns.Count).ToArray()
                    , false, new MainScreen.CallBack(this.ClosePage2CallBack), new object[] { areaMenu.m_ParaUInt });
                break;
            case MapType.SPEvent:
                MainScreen.self.ShowMenu(this.gameObject
                    , m_MapAreaBtns.ConvertAll(p => p.transform).ToArray()
                    , Enumerable.Repeat(new Vector3(700, 0, 0), m_MapAreaBtns.Count).ToArray()
                    , false, new MainScreen.CallBack(this.ClosePage2CallBack), new object[] { areaMenu.m_ParaUInt });
                break;
            case MapType.PvPBattle:
                break;
            case MapType.PvEQuest:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ShowMenu finish callback. callObjs[0] must be the boxed uint area id, and a null or empty
    /// array is ignored.
    /// </summary>
    private void ClosePage2CallBack(object[] callObjs)
    {
        if (callObjs == null || callObjs.Length == 0)
        {
            return;
        }
        uint uAreaID = (uint)callObjs[0];

        ShowPage3(uAreaID);
    }

    /// <summary>
    /// Page 3 for an area. bAddPage2BackKey pushes the list step for callers that jump straight
    /// here without going through page 2.
    /// </summary>
    public void ShowPage3(uint uAreaID, bool bAddPage2BackKey = false)
    {
        m_uAreaID = uAreaID;

        if (bAddPage2BackKey)
        {
            MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.MAP_AREA_WND);
        }

        ResetPage();
        this.m_AnnounceArea.SetActive(false);

        // Item 252 is the sweep ticket. With at least one ticket the saved sweep choice is
        // restored; without any, sweep is forced off and the saved choice is reset to 0.
        DB_ITEM_DATA item = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r => r.uXID == 252u);
        if (item != null && item.uNum > 0)
        {
            m_bRaids = PlayerPrefs.GetInt("Raids") == 0 ? false : true;
            m_RaidsButton.SetActive(true);
            m_RaidsCheck.SetActive(m_bRaids);
        }
        else
        {
            m_bRaids = false;
            PlayerPrefs.SetInt("Raids", 0);
            m_RaidsButton.SetActive(false);
        }

        // In the CH regions the sweep button is always shown with the saved choice, whatever the
        // ticket count.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            m_bRaids = PlayerPrefs.GetInt("Raids") == 0 ? false : true;
            m_RaidsButton.SetActive(true);
            m_RaidsCheck.SetActive(m_bRaids);
        }

        // Must run after m_bRaids is settled, because InitListPage3 builds the map buttons for the
        // sweep or normal mode.
        InitListPage3(uAreaID);

        if (!GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.nhf_1_4) && MainScreen.self.m_NewHandWnd != null)
        {
            MainScreen.self.NewHandCallBackDo();
        }

        // 当前区域为SP的话
        _AREADATA_ areaData = _GAMEDATA_<uint, _AREADATA_>.GetData(uAreaID / 100);
        if (areaData != null && areaData.type == _AREADATA_.Type.SPECIAL)
        {
            m_NowMapType = MapType.SPEvent;
        }

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_AREA_WND, BackKeys.BackBtnType.MAP_WND);
        m_NextCharaBtn.SetActive(false);
        m_PreviousCharaBtn.SetActive(false);
    }

    /// <summary>
    /// Returns the area record only if the id is non-zero, the record exists, and any prerequisite
    /// map has a rate above 0. Otherwise it returns null.
    /// </summary>
    private _AREADATA_ CheckArea(uint uAreaID)
    {
        if (uAreaID == 0)
        {
            return null;
        }

        _AREADATA_ areaData = _GAMEDATA_<uint, _AREADATA_>.GetData(uAreaID);
        if (areaData == null)
        {
            return null;
        }

        if (areaData.uPreMap > 0 && GData.PlayerParams.GetMapRate(areaData.uPreMap) == 0)
        {
            return null;
        }

        return areaData;
    }

    /// <summary>
    /// Builds the map buttons for an area that passes CheckArea, and sets page 3 as current. An
    /// area that fails leaves the page empty and m_NowPage unchanged.
    /// </summary>
    private void InitListPage3(uint uAreaID)
    {
        _AREADATA_ thisAreaDate = CheckArea(uAreaID);
        if (thisAreaDate == null)
        {
            return;
        }

        m_uAreaID = uAreaID;

        UpdateMap();

        uint[] maps = _MAPDATA_.GetAreaMaps(uAreaID);

        Int32 nIndex = 1;
        foreach (var map in maps)
        {
            // A map whose index within its area is above 1 is hidden until the map before it (id
            // minus 1) has been cleared. This reveals maps one at a time.
            uint eachCount = _MAPDATA_.MapIndex(map);
            if (eachCount > 1)
            {
                //PRE区域
                if (GData.PlayerParams.GetMapRate(map - 1) == 0)
                {
                    continue;
                }
            }

            uint nRate = GData.PlayerParams.GetMapRate(map);
            // In sweep mode only maps already cleared are listed, since only those can be swept.
            if (m_bRaids && nRate <= 0)
            {
                continue;
            }

            MapObj mapObj = GData.dataLoadManager.LoadObject("MapObj", "ResGUI/MapWnd/").GetComponent<MapObj>();
            mapObj.transform.parent = this.m_MapGrid.transform;
            mapObj.name = nIndex.ToString();
            nIndex++;
            mapObj.transform.localPosition = Vector3.zero;
            mapObj.transform.eulerAngles = Vector3.zero;
            mapObj.transform.localScale = Vector3.one;
            mapObj.SetMap(map);
            NGUITools.SetActive(mapObj.gameObject, true);

            // Normal mode marks cleared maps and opens the friend invite on tap. Sweep mode hides
            // the status mark, tints cleared maps bright green and others dark green, and sends
            // taps to OnSendRaids.
            if (!m_bRaids)
            {
                mapObj.SetStatus(nRate != 0);
                mapObj.m_OnClickMapObj = OpenInviteFriendWnd;
            }
            else
            {
                mapObj.m_MapStatus.gameObject.SetActive(false);
                if (nRate > 0)
                {
                    mapObj.m_BG.color = new Color(0f, 1f, 0.5f);
                }
                else
                {
                    mapObj.m_BG.color = new Color(0f, 0.25f, 0.125f);
                }
                mapObj.m_OnClickMapObj = OnSendRaids;
            }
            m_MapObjList.Add(mapObj);
        }

        // Renames the buttons, which were numbered 1 to N in build order, by counting back from N
        // and adding 102 to even results and 100 to odd ones. With N 3 the names become 104, 101
        // and 102.
        int maxCount = m_MapObjList.Count;
        foreach (MapObj item in m_MapObjList)
        {
            if (int.TryParse(item.name, out nIndex))
            {
                nIndex = maxCount - nIndex;
                if (nIndex % 2 == 0)
                {
                    item.name = (nIndex + 102).ToString();
                }
                else
                {
                    item.name = (nIndex + 100).ToString();
                }
            }
        }

        m_MapGrid.Reposition();
        m_NowPage = 3;
    }

    private void EditTeam(GameObject obj)
    {
        MainScreen.self.OpenEditTeamWnd();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_NOW, BackKeys.BackBtnType.TEAM_EDIT_WND);
    }

    /// <summary>
    /// Opens the friend invite window for the tapped map. A null map object is ignored.
    /// </summary>
    void OpenInviteFriendWnd(MapObj Obj)
    {
        if (Obj != null)
        {
            MainScreen.self.OpenInviteFriendBattleWnd(Obj.m_uMapID);
        }
    }

    /// <summary>
    /// Prepares a sweep of the tapped map. The repeat count is capped by the tickets held, a fixed
    /// maximum of 10, and how many runs the current AP can pay for. The chosen map and count are
    /// stored, and a confirmation dialog is shown.
    /// </summary>
    void OnSendRaids(MapObj Obj)
    {
        _ITEMDATA_ raidsItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(252u);
        if (raidsItem == null)
        {
            return;
        }

        uint uSweepTicket = 0;

        DB_ITEM_DATA item = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(r => r.uXID == 252u);
        if (item == null || item.uNum == 0)
        {
            // With no tickets, a note naming the ticket item is shown and nothing is stored.
            MainScreen.SendNote(5040, new object[] { raidsItem.pName });
            return;
        }
        uSweepTicket = item.uNum;

        uint uMaxAP = uSweepTicket;
        if (uSweepTicket > 10)
        {
            uMaxAP = 10;
        }

        m_RaidsMapID = Obj.m_uMapID;
        // The map id is split as area = id / 100. This area id is used to find an active AP
        // setting of type 4.
        uint uAreaID = m_RaidsMapID / 100;
        uint uMapRate = m_RaidsMapID % 100;

        _MAPDATA_ map = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_RaidsMapID);
        if (map == null)
        {
            return;
        }

        // 获取次区域的ap倍率
        ServerSet set = MainScreen.self.m_ServerSet.ToList().Find(data =>
        {
            return data.uArea == uAreaID
                    && (data.lST == 0 || data.lST < GData.PlayerParams.GetServerTimeTicks())
                    && (data.lED == 0 || data.lED >= GData.PlayerParams.GetServerTimeTicks())
                    && data.uType == 4;
        });

        int nNeedAP = 0;

        // An active type 4 setting scales the AP cost and truncates the result. For example, a
        // cost of 10 with a multiplier of 1.5 gives 15.
        if (set != null)
        {
            nNeedAP = (int)(map.nCostAP * set.dValue);
        }
        else
        {
            nNeedAP = map.nCostAP;
        }

        // 检查ap
        int nHavedAP = GData.PlayerParams.GetAP(GData.PlayerParams.GetServerTimeTicks(), GData.PlayerParams.GetApLimit());
        // Too little AP for even one run offers the AP recovery window. Otherwise the count is
        // lowered to the number of runs affordable: 25 tickets, a cost of 6 and 40 AP give min(10,
        // 40 / 6) = 6. A cost of 0 skips the division.
        if (nNeedAP > nHavedAP)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5001u), RecoverAp, false);
            return;
        }
        else if (nNeedAP > 0 && uMaxAP > (nHavedAP / nNeedAP))
        {
            uMaxAP = (uint)(nHavedAP / nNeedAP);
        }
        m_RaidsMaxCount = uMaxAP;

        // With more than one run possible, the dialog offers one run or the maximum. With exactly
        // one, it offers only a single run.
        if (uMaxAP != 1)
        {
            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), string.Format(_STRINGDATA_.GetString(5041u), 
                raidsItem.pName, uSweepTicket), SendRaidsOne, SendRaidsTen,
                string.Format(_STRINGDATA_.GetString(5039u), 1), string.Format(_STRINGDATA_.GetString(5039u), uMaxAP));
        }
        else
        {
            AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), string.Format(_STRINGDATA_.GetString(5041u),
                raidsItem.pName, uSweepTicket), SendRaidsOne, null,
                string.Format(_STRINGDATA_.GetString(5039u), 1), "");
        }
    }


    /// <summary>
    /// Opens the AP recovery window on this window's parent, plays its entry tween, and pushes its
    /// back-key step.
    /// </summary>
    private void RecoverAp()
    {
        MainScreen.self.OpenRecoverApWnd(base.transform.parent.gameObject, new Vector3(0, 0, -1500));
        MainScreen.self.m_RecoverApWnd.m_Tween.Play(true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.RECOVER_AP_WND);
    }

    /// <summary>
    /// Posts a single sweep of the stored map. It does nothing when the click throttle refuses or
    /// when no map has been chosen.
    /// </summary>
    private void SendRaidsOne()
    {
        if (GData.PlayerParams.CanClickBtn(1))
        {
            if (m_RaidsMapID == 0)
            {
                return;
            }

            C2M_Raids cs = new C2M_Raids()
            {
                mapID = m_RaidsMapID,
                count = 1
            };

            NetworkTask.PostPacket(cs);
        }
    }

    /// <summary>
    /// Posts a sweep of the stored map using the maximum count computed in OnSendRaids.
    /// </summary>
    private void SendRaidsTen()
    {
        if (GData.PlayerParams.CanClickBtn(1))
        {
            if (m_RaidsMapID == 0)
            {
                return;
            }

            C2M_Raids cs = new C2M_Raids()
            {
                mapID = m_RaidsMapID,
                count = (int)m_RaidsMaxCount
            };

            NetworkTask.PostPacket(cs);
        }
    }

    /// <summary>
    /// Tutorial hook. It assumes page 3 has been built with at least one map object and opens the
    /// first one.
    /// </summary>
    public void NewHandOpenInviteFriendWnd()
    {
        OpenInviteFriendWnd(m_MapObjList[0]);
    }

    /// <summary>
    /// Tutorial hook that jumps to area 1001 without pushing the list back key.
    /// </summary>
    public void NewHandShowPage3()
    {
        ShowPage3(1001u);
    }

    /// <summary>
    /// Flags GData to unload resources once this window is gone.
    /// </summary>
    void OnDestroy()
    {
        GData.g_NeedUnload = true;
    }

    /// <summary>
    /// Toggles sweep mode, saves it, and rebuilds page 3 for the current area. In the CH regions
    /// the toggle is refused with an alert until the area's last map is cleared.
    /// </summary>
    void OnCheckRaids(GameObject go)
    {
        uint[] maps = _MAPDATA_.GetAreaMaps(m_uAreaID);
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            if (GData.PlayerParams.GetMapRate(maps[maps.Length - 1]) <= 0)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(5043u), null, false);
                return;
            }
        }

        if (m_bRaids)
        {
            m_bRaids = false;

            PlayerPrefs.SetInt("Raids", 0);
            m_RaidsCheck.SetActive(false);
        }
        else
        {
            m_bRaids = true;

            PlayerPrefs.SetInt("Raids", 1);
            m_RaidsCheck.SetActive(true);
        }

        ResetPage();
        InitListPage3(m_uAreaID);
    }

    /// <summary>
    /// Advances to the next banner and wraps at the end. With 3 banners, index 2 becomes 0 and
    /// banner 2 slides out. StopAllCoroutines cancels a pending auto-advance, so a manual click
    /// restarts the 3-second wait.
    /// </summary>
    void NextPage(System.Object obj)
    {
        if (!m_bIsMoving)
        {
            m_nindex++;
            m_nextindex = m_nindex - 1;

            if (m_nindex >= m_MapAnnPicObjList.Count)
            {
                m_nindex = 0;
                m_nextindex = m_MapAnnPicObjList.Count - 1;
            }

            m_bIsMoving = true;
            m_MapAnnPicObjList[m_nindex].gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(this.DetailNextPageEffect(m_CharaPanelList[m_nindex].gameObject, m_CharaPanelList[m_nextindex].gameObject,
                            m_ObjStartPos[m_nindex], m_ObjStartPos[m_nextindex], m_CharaPanelList[m_nindex], m_CharaPanelList[m_nextindex]));
        }
    }

    /// <summary>
    /// Steps back one banner and wraps at the start. With 3 banners, index 0 becomes 2 and banner 0
    /// slides out. The effect gets the outgoing banner first, because it moves it to the right.
    /// </summary>
    void FrontPage(System.Object obj)
    {
        if (!m_bIsMoving)
        {
            m_nindex--;
            m_nextindex = m_nindex + 1;

            if (m_nindex < 0)
            {
                m_nindex = m_MapAnnPicObjList.Count - 1;
                m_nextindex = 0;
            }

            m_bIsMoving = true;
            m_MapAnnPicObjList[m_nindex].gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(this.DetailFrontPageEffect(m_CharaPanelList[m_nextindex].gameObject, m_CharaPanelList[m_nindex].gameObject,
                            m_ObjStartPos[m_nextindex], m_ObjStartPos[m_nindex], m_CharaPanelList[m_nextindex], m_CharaPanelList[m_nindex]));
        }
    }

    /// <summary>
    /// Auto-rotation: waits 3 seconds, then advances. Each slide restarts this when it ends, so the
    /// banners keep cycling.
    /// </summary>
    IEnumerator TimeMove()
    {
        yield return new WaitForSeconds(3.0f);

        this.NextPage(null);
    }

    /// <summary>
    /// Slides the incoming banner in from 720 to the right while the outgoing one moves 720 to the
    /// left, and cross-fades their panels by the elapsed fraction. Final positions and alphas are
    /// set after the loop, because the last frame rarely lands exactly on 1.
    /// </summary>
    IEnumerator DetailNextPageEffect(GameObject Obj, GameObject FrontObj, Vector3 StartPos, Vector3 FrontStartPos, UIPanel Panel, UIPanel FrontPanel)
    {
        Vector3 MovDis = new Vector3(720, 0, 0);
        float fStartTime = Time.time;

        while ((Time.time - fStartTime) < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            Obj.transform.position = StartPos + (MovDis * (1 - fFactor));
            FrontObj.transform.position = FrontStartPos - (MovDis * fFactor);
            Panel.SetAlphaRecursive(1 * fFactor);
            FrontPanel.SetAlphaRecursive(1 * (1 - fFactor));
            yield return new WaitForEndOfFrame();
        }

        Obj.transform.position = StartPos;
        FrontObj.transform.position = FrontStartPos - MovDis;
        Panel.SetAlphaRecursive(1);
        FrontPanel.SetAlphaRecursive(0);
        // Deactivates the banner that left and clears the moving flag. Only then can the next
        // slide start.
        FrontObj.SetActive(false);
        m_bIsMoving = false;
        StartCoroutine("TimeMove");
    }

    /// <summary>
    /// Reverse of the next-page slide: the outgoing banner moves 720 to the right and fades out,
    /// while the incoming one comes from 720 to the left and fades in.
    /// </summary>
    IEnumerator DetailFrontPageEffect(GameObject Obj, GameObject FrontObj, Vector3 StartPos, Vector3 FrontStartPos, UIPanel Panel, UIPanel FrontPanel)
    {
        Vector3 MovDis = new Vector3(720, 0, 0);
        float fStartTime = Time.time;

        while ((Time.time - fStartTime) < m_fMoveSpeed)
        {
            float fFactor = (Time.time - fStartTime) / m_fMoveSpeed;

            Obj.transform.position = StartPos + (MovDis * fFactor);
            FrontObj.transform.position = FrontStartPos - (MovDis * (1 - fFactor));
            Panel.SetAlphaRecursive(1 * (1 - fFactor));
            FrontPanel.SetAlphaRecursive(1 * fFactor);
            yield return new WaitForEndOfFrame();
        }

        Obj.transform.position = StartPos + MovDis;
        FrontObj.transform.position = FrontStartPos;
        Panel.SetAlphaRecursive(0);
        FrontPanel.SetAlphaRecursive(1);
        // Deactivates the outgoing banner, clears the moving flag, and restarts the auto-advance
        // timer.
        Obj.SetActive(false);
        m_bIsMoving = false;
        StartCoroutine("TimeMove");
    }
}
