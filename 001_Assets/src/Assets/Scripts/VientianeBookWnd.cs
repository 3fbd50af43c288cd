/*
 * Runs a window with two pages: a story review list and a hero picture gallery. At start it wires
 * every button, splits the _VIENTIANEBOOK_ rows by cType into main, side and hero lists, picks
 * title sprites for the region, and opens the main story tab. On the story page a tab fills a grid
 * of big titles, and each big title calls back into SetLittleTitleList, which builds little titles
 * with a state code taken from quest progress or map rate. On the hero page CreateHeroFourObjList
 * builds rows of four heroes filtered by m_SortType, and LateUpdate turns on only the rows near
 * the panel's clip area. m_WndType and m_TempWndType record which story page was open so leaving
 * and returning to the hero page, and the back key, restore it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;
using TELRELIN.GameLogic;
using System.Linq;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;

public class VientianeBookWnd : GeneralWnd<VientianeBookWnd>
{
    public GameObject m_StoryDataWnd;
    public GameObject m_HeroDataWnd;

    public GameObject m_StoryDataBtn;
    public GameObject m_HeroDataBtn;
    public GameObject m_DownTip;

    public GameObject m_MainStoryBtn;
    public GameObject m_SubStoryBtn;
    public GameObject m_HeroStoryBtn;
    public UISprite m_MainStoryBg;
    public UISprite m_SubStoryBg;
    public UISprite m_HeroStoryBg;


    public UISprite m_VientianeBookPic;
    public UISprite m_DramaReviewPic;
    public GameObject m_BigTitleArea;
    public GameObject m_LittleTitleArea;
    public UIGrid m_BigTitleGrid;
    public UIGrid m_LittleTitleGrid;

    public GameObject m_TypeChangeBtn;
    public UILabel m_TypeChangeLabel;


    public GameObject m_SortConditionWnd;
    public GameObject m_BlackBtn;
    public UILabel m_NowTypeLabel;

    public GameObject m_AllHeroBtn;
    public GameObject m_PLHeroBtn;
    public GameObject m_TCHeroBtn;
    public GameObject m_GDHeroBtn;
    public GameObject m_MonsterBtn;
    public GameObject m_OtherHeroBtn;

    public GameObject m_HeroArea;
    public UILabel m_HeroCountLabel;
    public UIDraggablePanel m_HeroReset;

    /// <summary>
    /// Filled once by SetVientianeData from rows with cType 0, 1 and 2; rows with any other cType
    /// are dropped.
    /// </summary>
    List<_VIENTIANEBOOK_> m_VientianeMainDataList = new List<_VIENTIANEBOOK_>();
    List<_VIENTIANEBOOK_> m_VientianeSubDataList = new List<_VIENTIANEBOOK_>();
    List<_VIENTIANEBOOK_> m_VientianeHeroDataList = new List<_VIENTIANEBOOK_>();
    /// <summary>
    /// Live UI objects for the current grids; each builder destroys and clears its list before it
    /// adds new ones.
    /// </summary>
    List<BigTitleObj> m_BigTitleObjList = new List<BigTitleObj>();
    List<LittleTitleObj> m_LittleTitleObjList = new List<LittleTitleObj>();
    List<HeroFourObj> m_HeroFourObjList = new List<HeroFourObj>();

    /// <summary>
    /// Current story tab. Because it starts as HERO, the first ChooseMainStory call from Init is
    /// not cut short by its "already on MAIN" check.
    /// </summary>
    _VIENTIANEBOOK_.Type m_Type = _VIENTIANEBOOK_.Type.HERO;

    WndType m_WndType;
    /// <summary>
    /// Starts as SortType.All (value 0), which matches the label text set in Init.
    /// </summary>
    SortType m_SortType;

    /// <summary>
    /// Map remembered by SetActiveMapID and checked later by OpenActiveMap.
    /// </summary>
    uint m_MapID;

    /// <summary>
    /// Holds the story page (big or little) that was showing when the hero page opened, so it can
    /// be put back afterwards.
    /// </summary>
    WndType m_TempWndType;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Handlers are wired before any data is built, so the grids created below already respond
        // to clicks.
        SetClickBtn();
        SetVientianeData();

        // Regions not listed keep whatever sprites the two title pictures already have, because
        // there is no default case.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_VientianeBookPic.SetIconEx("StoryDataTitle", "ui04", "ResDATA/ATLAS/", true);
                m_DramaReviewPic.SetIconEx("StoryDataReplayTitle", "ui04", "ResDATA/ATLAS/", true);
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_VientianeBookPic.SetIconEx("StoryDataTitle_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                m_DramaReviewPic.SetIconEx("StoryDataReplayTitle_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_VientianeBookPic.SetIconEx("StoryDataTitle_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
                m_DramaReviewPic.SetIconEx("drama_riview_JP", "uiWordForJP", "ResDATA/ATLAS/", true);
                break;
        }

        // Must be StoryDataWnd_Big before ChooseMainStory runs, so that call takes the big-page
        // branch and does not play a back step.
        m_WndType = WndType.StoryDataWnd_Big;
        MainScreen.self.ChangeTitleAndBg(1012u, "mainscreen_title_purple", "mainscreen_bg", "ui01");
        m_StoryDataWnd.SetActive(true);
        m_HeroDataWnd.SetActive(false);
        m_StoryDataBtn.SetActive(false);
        m_HeroDataBtn.SetActive(true);

        // The same string is used by SortByAllHero, so the filter labels match the default
        // SortType.All.
        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5808u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5808u);

        ChooseMainStory(m_MainStoryBtn);
    }

    void SetClickBtn()
    {
        UIEventListener.Get(m_StoryDataBtn).onClick = OpenStoryDataWnd;
        UIEventListener.Get(m_HeroDataBtn).onClick = OpenHeroDataWnd;
        UIEventListener.Get(m_MainStoryBtn).onClick = ChooseMainStory;
        UIEventListener.Get(m_SubStoryBtn).onClick = ChooseSubStory;
        UIEventListener.Get(m_HeroStoryBtn).onClick = ChooseHeroStory;

        UIEventListener.Get(m_TypeChangeBtn).onClick = OpenSortConditionWnd;
        UIEventListener.Get(m_BlackBtn).onClick = CloseSortConditionWnd;
        UIEventListener.Get(m_AllHeroBtn).onClick = SortByAllHero;
        UIEventListener.Get(m_PLHeroBtn).onClick = SortByPLHero;
        UIEventListener.Get(m_TCHeroBtn).onClick = SortByTCHero;
        UIEventListener.Get(m_GDHeroBtn).onClick = SortByGDHero;
        UIEventListener.Get(m_MonsterBtn).onClick = SortByMonster;
        UIEventListener.Get(m_OtherHeroBtn).onClick = SortByOtherHero;
    }

    void SetVientianeData()
    { 
        // Appends rows without clearing the lists first; Init is the only caller shown.
        foreach(_VIENTIANEBOOK_ data in _GAMEDATA_<uint, _VIENTIANEBOOK_>.GetDataList())
        {
            switch(data.cType)
            {
                case 0:
                    m_VientianeMainDataList.Add(data);
                    break;
                case 1:
                    m_VientianeSubDataList.Add(data);
                    break;
                case 2:
                    m_VientianeHeroDataList.Add(data);
                    break;
                default:
                    break;
            }
        }
    }

    void UpdateWidges()
    {
        // Builds the visible rectangle from the clip centre plus or minus half its size. The Y
        // range is moved into m_HeroArea's local space and widened by 150 on each side. Example:
        // clip y 0, height 600, area y 100 gives fY0 = -550 and fY1 = 350, so rows centred at 0
        // and -300 are inside and the row at -600 is outside.
        float fX0 = m_HeroReset.panel.clipRange.x - m_HeroReset.panel.clipRange.z / 2;
        float fX1 = m_HeroReset.panel.clipRange.x + m_HeroReset.panel.clipRange.z / 2;
        float fY0 = m_HeroReset.panel.clipRange.y - m_HeroReset.panel.clipRange.w / 2 - m_HeroArea.transform.localPosition.y - 150;
        float fY1 = m_HeroReset.panel.clipRange.y + m_HeroReset.panel.clipRange.w / 2 - m_HeroArea.transform.localPosition.y + 150;

        foreach (HeroFourObj obj in m_HeroFourObjList)
        {
            bool bOld = obj.enabled;
            // A row is enabled only while its stored centre is inside the rectangle. Rows outside
            // stay disabled and keep their last data.
            obj.enabled = ((obj.m_Center.x >= fX0 && obj.m_Center.x <= fX1) && (obj.m_Center.y >= fY0 && obj.m_Center.y <= fY1)) ? true : false;

            // SetData runs only when a row goes from disabled to enabled. Rows therefore load
            // their content as they scroll into view, not on every frame.
            if (bOld == false && obj.enabled)
            {
                obj.SetData();
            }

            if (obj.enabled)
            {
                // Visible rows are snapped back to their fixed centre each pass.
                obj.transform.localPosition = obj.m_Center;
            }
        }

        m_HeroReset.panel.Refresh();
    }

    void LateUpdate()
    {
        // Row culling is skipped on frames when the panel's CheckVisibility flag is off.
        if (m_HeroReset.panel.CheckVisibility)
        {
            UpdateWidges();
        }
    }

    // 前往剧情回顾列表界面
    public void OpenStoryDataWnd(GameObject obj)
    {
        Debug.Log(m_WndType.ToString() + "/" + m_TempWndType.ToString());
        // Restores the saved story page type, then hands the page switch to MainScreen's back-key
        // handling by playing its back button.
        m_WndType = m_TempWndType;
        MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
    }

    /// <summary>
    /// for back
    /// </summary>
    public void OpenStoryDataWndForBackKeys()
    {
        // Shows the same story layout that Init sets up.
        MainScreen.self.ChangeTitleAndBg(1012u, "mainscreen_title_purple", "mainscreen_bg", "ui01");
        m_StoryDataWnd.SetActive(true);
        m_HeroDataWnd.SetActive(false);
        m_StoryDataBtn.SetActive(false);
        m_HeroDataBtn.SetActive(true);

        // Uses the page type saved by OpenHeroDataWnd, so returning from heroes reports the big or
        // little page that was open before.
        m_WndType = m_TempWndType;
    }

    public void OpenBigTitleForBackKeys()
    {
        // Both fields are set so that a later trip to the hero page and back also restores the big
        // page.
        m_WndType = WndType.StoryDataWnd_Big;
        m_TempWndType = m_WndType;

        m_BigTitleArea.SetActive(true);
        m_LittleTitleArea.SetActive(false);
    }



    // 前往英雄立绘界面
    public void OpenHeroDataWnd(GameObject obj)
    {
        MainScreen.self.ChangeTitleAndBg(5801u, "mainscreen_title_purple", "mainscreen_bg", "ui01");
        m_StoryDataWnd.SetActive(false);
        m_HeroDataWnd.SetActive(true);
        m_StoryDataBtn.SetActive(true);
        m_HeroDataBtn.SetActive(false);

        // The current story page is saved first; after the next line it would be lost.
        m_TempWndType = m_WndType;
        m_WndType = WndType.HeroDataWnd;

        // Pushes a back-key entry so the back button can leave the hero page.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.VIENTIANEBOOK_WND, BackKeys.BackBtnType.COLLECTIONHERO_WND);
        // Rebuilds the hero rows each time the page opens, using the filter that is currently
        // chosen.
        CreateHeroFourObjList();

        // The Other filter button is hidden every time this page opens.
        m_OtherHeroBtn.SetActive(false);

        // Makes sure the filter popup is closed when the page opens.
        m_SortConditionWnd.SetActive(false);
    }

    // 选择主线剧情
    void ChooseMainStory(GameObject obj)
    {
        // On the big page, clicking the tab that is already active does nothing. On a little page
        // reached from a big title (any tab but HERO), one back step is played first to pop the
        // entry SetLittleTitleList pushed. The HERO little page pushes no entry, so nothing is
        // popped for it.
        if (m_WndType == WndType.StoryDataWnd_Big)
        {
            if (m_Type == _VIENTIANEBOOK_.Type.MAIN)
                return;
        }
        else if(m_Type != _VIENTIANEBOOK_.Type.HERO)
        {
            MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
        }

        m_WndType = WndType.StoryDataWnd_Big;
        m_Type = _VIENTIANEBOOK_.Type.MAIN;

        m_MainStoryBg.SetIconEx("StoryBtnLight", "ui_common01", "ResDATA/ATLAS/", true);
        m_SubStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);
        m_HeroStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);

        m_BigTitleArea.SetActive(true);
        m_LittleTitleArea.SetActive(false);

        // Destroy only takes effect at the end of the frame, so the children are also detached to
        // keep Reposition from laying out objects that are about to disappear.
        if (m_BigTitleObjList.Count != 0)
        {
            foreach (BigTitleObj titleObj in m_BigTitleObjList)
            {
                GameObject.DestroyObject(titleObj.gameObject);
            }
            m_BigTitleGrid.gameObject.transform.DetachChildren();
            m_BigTitleObjList.Clear();
        }

        List <uint> BigTitleList = new List<uint>();
        // The main story entry is always listed, even with no quests finished.
        BigTitleList.Add(GlobalU3DDefine.MAIN_STORY_ID);

        // For each finished quest, the first main row whose uPreCondition equals that quest
        // unlocks its big title. Example: if quest 50 is finished and a main row has uPreCondition
        // 50, that row's id is added after MAIN_STORY_ID.
        foreach (DB_QUEST_DATA questDBData in GData.PlayerParams.m_QuestData.Values.ToList().FindAll(r => r.cStep == (byte)enumQuestStep.FINISHED))
        {
            _VIENTIANEBOOK_ data = m_VientianeMainDataList.Find(r => r.uPreCondition == questDBData.uQuestID);
            if (data != null && !BigTitleList.Contains(questDBData.uQuestID))
            {
                BigTitleList.Add(data.id);
            }
        }

        foreach (uint ID in BigTitleList)
        {
            // Each big title gets SetLittleTitleList as its click callback and is given the row id
            // that the callback later looks up.
            BigTitleObj bigTitleObj = BigTitleObj.Create(m_BigTitleGrid.transform, Vector3.zero, ID, SetLittleTitleList);
            m_BigTitleObjList.Add(bigTitleObj);
        }

        // The grid sorts its children before laying them out, so the display order comes from the
        // grid and not from the order of this list.
        m_BigTitleGrid.sorted = true;
        m_BigTitleGrid.Reposition();
    }

    // 选择支线剧情
    void ChooseSubStory(GameObject obj)
    {
        // Same entry rules as ChooseMainStory, for the SUB tab.
        if (m_WndType == WndType.StoryDataWnd_Big)
        {
            if (m_Type == _VIENTIANEBOOK_.Type.SUB)
                return;
        }
        else if(m_Type != _VIENTIANEBOOK_.Type.HERO)
        {
            MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
        }

        m_WndType = WndType.StoryDataWnd_Big;
        m_Type = _VIENTIANEBOOK_.Type.SUB;

        m_MainStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);
        m_SubStoryBg.SetIconEx("StoryBtnLight", "ui_common01", "ResDATA/ATLAS/", true);
        m_HeroStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);

        m_BigTitleArea.SetActive(true);
        m_LittleTitleArea.SetActive(false);

        if (m_BigTitleObjList.Count != 0)
        {
            foreach (BigTitleObj titleObj in m_BigTitleObjList)
            {
                GameObject.DestroyObject(titleObj.gameObject);
            }
            m_BigTitleGrid.gameObject.transform.DetachChildren();
            m_BigTitleObjList.Clear();
        }

        // Every side-story row is listed, with no progress check, unlike the main tab.
        foreach (_VIENTIANEBOOK_ data in m_VientianeSubDataList)
        {
            BigTitleObj bigTitleObj = BigTitleObj.Create(m_BigTitleGrid.transform, Vector3.zero, data.id, SetLittleTitleList);
            m_BigTitleObjList.Add(bigTitleObj);
        }

        m_BigTitleGrid.sorted = true;
        m_BigTitleGrid.Reposition();
    }

    // 选择英雄剧情
    void ChooseHeroStory(GameObject obj)
    {
        // This tab goes straight to a little page. It returns early only when the HERO little page
        // is already showing. If another tab's little page is showing, the back entry from
        // SetLittleTitleList is popped first.
        if(m_WndType == WndType.StoryDataWnd_Little)
        {
            if (m_Type == _VIENTIANEBOOK_.Type.HERO)
                return;

            MainScreen.self.m_BackKeys.PlayBack(MainScreen.self.m_BackKeys.m_BackBtn.gameObject);
        }

        // No back-key entry is pushed here, which is why the other tabs skip their back step when
        // m_Type is HERO.
        m_WndType = WndType.StoryDataWnd_Little;
        m_Type = _VIENTIANEBOOK_.Type.HERO;

        m_MainStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);
        m_SubStoryBg.SetIconEx("StoryBtnDark", "ui_common01", "ResDATA/ATLAS/", true);
        m_HeroStoryBg.SetIconEx("StoryBtnLight", "ui_common01", "ResDATA/ATLAS/", true);

        if (m_LittleTitleObjList.Count != 0)
        {
            foreach (LittleTitleObj titleObj in m_LittleTitleObjList)
            {
                GameObject.DestroyObject(titleObj.gameObject);
            }
            m_LittleTitleGrid.gameObject.transform.DetachChildren();
            m_LittleTitleObjList.Clear();
        }

        foreach (_VIENTIANEBOOK_ data in m_VientianeHeroDataList)
        {
            // A hero row is listed only when the map rate of its uPreCondition is 1. Only the
            // first element of uConditions, uTalkIDs and uPicIDs is used.
            byte cMapState = GData.PlayerParams.GetMapRate(data.uPreCondition);

            if (cMapState == 1)
            {
                // State 0 when the first condition's map rate is also 1, otherwise state 2. These
                // are the same codes SetLittleTitleList uses for finished and can-accept quests.
                cMapState = GData.PlayerParams.GetMapRate(data.uConditions[0]);

                if (cMapState == 1)
                {
                    LittleTitleObj littleTitleObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, data.uTalkIDs[0], data.uPicIDs[0], data.uConditions[0], 0, data.sBigTitle, false);
                    m_LittleTitleObjList.Add(littleTitleObj);
                }
                else
                {
                    LittleTitleObj littleTitleObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, data.uTalkIDs[0], data.uPicIDs[0], data.uConditions[0], 2, data.sBigTitle, false);
                    m_LittleTitleObjList.Add(littleTitleObj);
                }
            }
        }

        m_BigTitleArea.SetActive(false);
        m_LittleTitleArea.SetActive(true);
        m_LittleTitleGrid.sorted = true;
        m_LittleTitleGrid.Reposition();
    }

    // 生成小标题
    public void SetLittleTitleList(uint mapId)
    {
        // The row is read by id without a null check, so mapId must be an existing _VIENTIANEBOOK_
        // id.
        _VIENTIANEBOOK_ vien = _GAMEDATA_<uint, _VIENTIANEBOOK_>.GetData(mapId);

        List<uint> arrQuestInProcess = new List<uint>();
        List<uint> arrQuestCanAccept = new List<uint>();
        List<uint> arrQuestFinished = new List<uint>();

        // Registers the little page with the back key, so the back step played by the tab handlers
        // can return to the big page.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.VIENTIANEBOOK_WND, BackKeys.BackBtnType.VIENTIANEBOOKLittleTitle_WND);
        m_WndType = WndType.StoryDataWnd_Little;

        if (m_LittleTitleObjList.Count != 0)
        {
            foreach (LittleTitleObj obj in m_LittleTitleObjList)
            {
                GameObject.DestroyObject(obj.gameObject);
            }
            m_LittleTitleGrid.gameObject.transform.DetachChildren();
            m_LittleTitleObjList.Clear();
        }

        // cType 0 (main) takes its state from quest progress, and cType 1 (side) takes it from map
        // rate. Any other cType only clears the grid and shows an empty little page.
        if (vien.cType == 0)
        {
            // Splits the player's quest ids into finished, in-progress and available lists,
            // without duplicates.
            foreach (DB_QUEST_DATA questDBData in GData.PlayerParams.m_QuestData.Values.ToList())
            {
                switch (questDBData.cStep)
                {
                    case (byte)enumQuestStep.FINISHED:
                        if (!arrQuestFinished.Contains(questDBData.uQuestID))
                        {
                            arrQuestFinished.Add(questDBData.uQuestID);
                        }
                        break;
                    case (byte)enumQuestStep.ONCONDITION:
                        if (!arrQuestInProcess.Contains(questDBData.uQuestID))
                        {
                            arrQuestInProcess.Add(questDBData.uQuestID);
                        }
                        break;
                    case (byte)enumQuestStep.AVAILABLE:
                        if (!arrQuestCanAccept.Contains(questDBData.uQuestID))
                        {
                            arrQuestCanAccept.Add(questDBData.uQuestID);
                        }
                        break;
                }
            }

            // uConditions, uTalkIDs and uPicIDs are parallel arrays indexed together by i. Zero
            // entries in uConditions are skipped.
            for (int i = 0; i < vien.uConditions.Length; i++)
            {
                if (vien.uConditions[i] == 0)
                    continue;

                // State codes are 0 for finished, 1 for in progress, 2 for available, and 3 for
                // any quest not in the player's quest data.
                if (arrQuestFinished.Contains(vien.uConditions[i]))
                {
                    LittleTitleObj litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 0, _GAMEDATA_<uint, _QUESTDATA_>.GetData(vien.uConditions[i]).pName, true);
                    m_LittleTitleObjList.Add(litObj);
                }
                else if (arrQuestInProcess.Contains(vien.uConditions[i]))
                {
                    LittleTitleObj litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 1, _GAMEDATA_<uint, _QUESTDATA_>.GetData(vien.uConditions[i]).pName, true);
                    m_LittleTitleObjList.Add(litObj);
                }
                else if(arrQuestCanAccept.Contains(vien.uConditions[i]))
                {
                    LittleTitleObj litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 2, _GAMEDATA_<uint, _QUESTDATA_>.GetData(vien.uConditions[i]).pName, true);
                    m_LittleTitleObjList.Add(litObj);
                }
                else
                {
                    // In state 3 the id passed is the previous condition, except at index 0, while
                    // the title still comes from condition i. Example: with conditions [101, 102]
                    // and 102 unknown to the player, the second title shows 102's name but is
                    // given 101.
                    LittleTitleObj litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i > 0 ? i - 1 : i], 3, _GAMEDATA_<uint, _QUESTDATA_>.GetData(vien.uConditions[i]).pName, true);
                    m_LittleTitleObjList.Add(litObj);
                }
            }
        }
        else if(vien.cType == 1)
        {
            for (int i = 0; i < vien.uConditions.Length; i++)
            {
                if (vien.uConditions[i] == 0)
                    continue;

                // For side stories, a map rate of 1 gives state 0. Otherwise the state is 4 if the
                // player has data for that map, or 3 if they do not.
                byte cRate = GData.PlayerParams.GetMapRate(vien.uConditions[i]);

                if (cRate == 1)
                {
                    LittleTitleObj litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 0, _GAMEDATA_<uint, _MAPDATA_>.GetData(vien.uConditions[i]).pName, false);
                    m_LittleTitleObjList.Add(litObj);
                }
                else
                {
                    LittleTitleObj litObj;
                    if (GData.PlayerParams.m_MapDatas.ContainsKey(vien.uConditions[i]))
                    {
                        litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 4, _GAMEDATA_<uint, _MAPDATA_>.GetData(vien.uConditions[i]).pName, false);
                    }
                    else
                    {
                        litObj = LittleTitleObj.Create(m_LittleTitleGrid.transform, Vector3.zero, vien.uTalkIDs[i], vien.uPicIDs[i], vien.uConditions[i], 3, _GAMEDATA_<uint, _MAPDATA_>.GetData(vien.uConditions[i]).pName, false);
                    }
                    
                    m_LittleTitleObjList.Add(litObj);
                }
            }
        }

        m_BigTitleArea.SetActive(false);
        m_LittleTitleArea.SetActive(true);
        m_LittleTitleGrid.sorted = true;
        m_LittleTitleGrid.Reposition();
    }

    // 生成英雄list
    void CreateHeroFourObjList()
    {
        // Moves the clip back to the origin while keeping its size, and puts the panel at a fixed
        // start position so a new list opens at the top.
        m_HeroReset.panel.clipRange = new Vector4(0, 0, m_HeroReset.panel.clipRange.z, m_HeroReset.panel.clipRange.w);
        m_HeroReset.gameObject.transform.localPosition = new Vector3(0, -35, -10);

        // A SpringPanel left over from an earlier drag is removed so it cannot pull the panel away
        // from the reset position.
        SpringPanel sp = m_HeroReset.gameObject.GetComponent<SpringPanel>();
        if (sp != null)
        {
            Destroy(sp);
        }

        // Unlike the title grids there is no DetachChildren here; each row places itself by its
        // own centre instead of through a grid.
        if (m_HeroFourObjList.Count != 0)
        {
            foreach (HeroFourObj obj in m_HeroFourObjList)
            {
                GameObject.DestroyObject(obj.gameObject);
            }
            m_HeroFourObjList.Clear();
        }

        // Keyed by uHeroNo, so heroes are ordered by that number. SortedList.Add throws if two
        // rows in the chosen set share a uHeroNo.
        SortedList<uint, uint> heroIDList = new SortedList<uint, uint>();
        // meetCount counts heroes for which IsLogHeroPicID is true; allCount counts every hero in
        // the chosen set.
        int meetCount = 0;
        int allCount = 0;

        switch (m_SortType)
        {
            case SortType.All:
                // All takes every row with a nonzero uHeroNo. The other cases also require a
                // cGroup value: PL 3, TC 1, GD 2, Monster 4, Other 5.
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if(data.uHeroNo != 0)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;

            case SortType.PL:
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if (data.uHeroNo != 0 && data.cGroup == 3)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;
            case SortType.TC:
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if (data.uHeroNo != 0 && data.cGroup == 1)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;
            case SortType.GD:
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if (data.uHeroNo != 0 && data.cGroup == 2)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;
            case SortType.Monster:
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if (data.uHeroNo != 0 && data.cGroup == 4)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;
            case SortType.Other:
                foreach (_HEROGROUPDATA_ data in _GAMEDATA_<uint, _HEROGROUPDATA_>.GetDataList())
                {
                    if (data.uHeroNo != 0 && data.cGroup == 5)
                    {
                        heroIDList.Add(data.uHeroNo, data.id);
                        if (GData.PlayerParams.IsLogHeroPicID(data.id))
                        {
                            meetCount++;
                        }
                        allCount++;
                    }
                }
                break;
            default:
                break;
        }

        List<uint> heroIDArray = new List<uint>();
        heroIDArray = heroIDList.Values.ToList();

        // Pads with zero ids up to a multiple of four so each row has four slots. Example: 10
        // heroes gives 10 % 4 = 2, so 2 zeros are added, making 12 ids and 3 rows.
        if(heroIDArray.Count % 4 != 0)
        {
            for (int i = heroIDArray.Count % 4; i < 4; i++)
            {
                heroIDArray.Add(0);
            }
        }

        // Row index r = j * 3 + i and row r sits at y = -300 * r. Each pass of i handles rows with
        // r % 3 == i. The first row of a pass is created and later ones are cloned from the
        // previous row. With 4 rows the list order is 0, 3, 1, 2.
        for (int i = 0; i < 3; i++)
        {
            HeroFourObj heroFourObj = null;

            for (int j = 0; j * 3 + i < heroIDArray.Count / 4; j++)
            {
                Vector3 pos = new Vector3(0, -300 * (j * 3 + i), -5);

                if(heroFourObj == null)
                {
                    HeroFourObj tempHero = HeroFourObj.Create(m_HeroArea.transform, pos, heroIDArray[(j * 3 + i) * 4], heroIDArray[(j * 3 + i) * 4 + 1], heroIDArray[(j * 3 + i) * 4 + 2], heroIDArray[(j * 3 + i) * 4 + 3]);
                    m_HeroFourObjList.Add(tempHero);
                    heroFourObj = tempHero;
                }
                else
                {
                    heroFourObj = HeroFourObj.Clone(heroFourObj, pos, heroIDArray[(j * 3 + i) * 4], heroIDArray[(j * 3 + i) * 4 + 1], heroIDArray[(j * 3 + i) * 4 + 2], heroIDArray[(j * 3 + i) * 4 + 3]);
                    m_HeroFourObjList.Add(heroFourObj);
                }

                // Rows start disabled so the UpdateWidges call below sees a false-to-true change
                // and runs SetData for the visible ones.
                heroFourObj.enabled = false;
            }
        }

        UpdateWidges();

        // Fills the count string with "met/all", for example "7/12".
        m_HeroCountLabel.text = string.Format(_STRINGDATA_.GetString(_BASE_WORD_DEFINE_._ALLHERO_COUNT), (meetCount + "/" + allCount));
    }

    // 打开筛选界面
    void OpenSortConditionWnd(GameObject obj)
    {
        m_SortConditionWnd.SetActive(true);
    }

    // 关闭筛选界面
    void CloseSortConditionWnd(GameObject obj)
    {
        m_SortConditionWnd.SetActive(false);
    }

    // 选择不同类型的英雄
    void SortByAllHero(GameObject obj)
    {
        // Choosing the filter that is already active only closes the popup and does not rebuild.
        if (m_SortType == SortType.All)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5808u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5808u);
        m_SortType = SortType.All;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// The same pattern as SortByAllHero; each filter pairs one string id with one SortType.
    /// </summary>
    void SortByPLHero(GameObject obj)
    {
        if (m_SortType == SortType.PL)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5809u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5809u);
        m_SortType = SortType.PL;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// TC filter; matches heroes with cGroup 1.
    /// </summary>
    void SortByTCHero(GameObject obj)
    {
        if (m_SortType == SortType.TC)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5810u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5810u);
        m_SortType = SortType.TC;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// GD filter; matches heroes with cGroup 2.
    /// </summary>
    void SortByGDHero(GameObject obj)
    {
        if (m_SortType == SortType.GD)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5811u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5811u);
        m_SortType = SortType.GD;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// Monster filter; matches heroes with cGroup 4.
    /// </summary>
    void SortByMonster(GameObject obj)
    {
        if (m_SortType == SortType.Monster)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5812u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5812u);
        m_SortType = SortType.Monster;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// Other filter; matches heroes with cGroup 5. Its button is hidden when the hero page opens.
    /// </summary>
    void SortByOtherHero(GameObject obj)
    {
        if (m_SortType == SortType.Other)
        {
            m_SortConditionWnd.SetActive(false);
            return;
        }

        m_TypeChangeLabel.text = _STRINGDATA_.GetString(5813u);
        m_NowTypeLabel.text = _STRINGDATA_.GetString(5813u);
        m_SortType = SortType.Other;
        CreateHeroFourObjList();
        m_SortConditionWnd.SetActive(false);
    }

    /// <summary>
    /// 进入沿途地图时做本地记录
    /// </summary>
    /// <param name="mapID">Map ID.</param>
    public void SetActiveMapID(uint mapID)
    {
        // Only stores the id; OpenActiveMap uses it later.
        m_MapID = mapID;
    }

    /// <summary>
    /// 跳转至指定地图
    /// </summary>
    public void OpenActiveMap(M2C_LoadSPArea recvparam)
    {
        // Collects the map ids from the server's special-area list.
        List<uint> mapIDList = new List<uint>();
        for (int i = 0; i < recvparam.aSPMapDatas.Length; i++)
        {
            mapIDList.Add(recvparam.aSPMapDatas[i].uMapID);
        }

        // The stored id is divided by 100 before the check, but the full id is opened. Example:
        // 12345 is checked as 123 and then 12345 is passed to OpenMapWnd_ShortCut.
        if (mapIDList.Contains(m_MapID / 100))
        {
            MainScreen.self.OpenMapWnd_ShortCut(m_MapID);
        }
        else
        {
            // When the area is not in the list, an alert is shown with a fixed string at z -1200.
            AlertWnd.Create(m_Self.transform, new Vector3(0, 0, -1200), _STRINGDATA_.GetString(5820u), null, false);
        }
    }

    /// <summary>
    /// Values stored in m_WndType and m_TempWndType.
    /// </summary>
    enum WndType
    {
        StoryDataWnd_Big = 0,   //  剧情回顾-->大标题页面
        StoryDataWnd_Little = 1,   //  剧情回顾-->小标题页面
        HeroDataWnd = 2,   //  剧情回顾-->立绘回顾页面
    }

    /// <summary>
    /// Filter set by the Sort handlers. The enum values are not the cGroup numbers: PL 1 matches
    /// cGroup 3 and TC 2 matches cGroup 1.
    /// </summary>
    enum SortType
    {
        All = 0,
        PL = 1,
        TC = 2,
        GD = 3,
        Monster = 4,
        Other = 5,
    }
}
