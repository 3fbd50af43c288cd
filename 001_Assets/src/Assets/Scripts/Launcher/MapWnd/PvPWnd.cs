/*
 * Drives the PvP panel of the map window, switching between a main view (own rank, points and up
 * to three opponent slots), a team editor, a battle-team picker, a review list, a rule panel and a
 * shop. GetDefenders posts a request for the player's PvP data, and SetDefenders fills the
 * opponent slots from GData.PlayerParams. The editor and the battle picker share the four
 * m_EditTemObjs slots: OnPvPEdit and CloseAndSaveTeam load and save the defence team through slot
 * flags on each hero, while BattleStart and OnPvPBattleStartBtn restore and record the last attack
 * team in PlayerPrefs. m_NowDefenders, m_DefenderTeam and m_cPosNum carry the chosen opponent and
 * the slot being edited between these clicks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using System.Linq;

public class PvPWnd : GeneralWnd<PvPWnd>
{
    public GameObject m_PvPBtnArea;

    public GameObject m_PvPEditBtn;

    public GameObject m_RuleBtn;

    public GameObject m_RankingBoardBtn;

    public GameObject m_GetBonusBtn;

    public GameObject m_BattleReveiwBtn;

    public GameObject m_MyPvPRank;

    public UILabel m_MyPvPRankLabel;

    /// <summary>
    /// Opponent slot roots; index i matches entry i of m_NowDefenders, and SetDefenders shows only
    /// as many slots as there are opponents.
    /// </summary>
    public GameObject[] m_PvPDefendersObj = new GameObject[3];

    public GameObject m_PvPDefenderArea;

    public UILabel[] m_DefendersNameLabel = new UILabel[3];

    public UILabel[] m_DefenderRankLabel = new UILabel[3];

    public UILabel[] m_AdviceLvLabel = new UILabel[3];

    public GameObject m_ShowDefenderTeam;

    /// <summary>
    /// Per-hero widgets of the opponent team popup; ShowDefenderTeam fills entry i from hero i of
    /// the chosen opponent.
    /// </summary>
    public GameObject[] m_DefenderTeamHerobj = new GameObject[4];

    public UISprite[] m_ShowDefenderHeroFace = new UISprite[4];

    public UILabel[] m_ShowDefenderLvLabel = new UILabel[4];

    public UISprite[] m_ShowDefenderRankSprite = new UISprite[4];

    public GameObject m_BlackBtn;

    public GameObject[] m_BattleStart = new GameObject[3];

    public UISprite[] m_HeroObjCase = new UISprite[3];

    public UISprite[] m_HeroObjFace = new UISprite[3];

    public UILabel m_PvPBonusPointLabel;

    public UILabel m_SurplusCountLabel;

    public GameObject m_ChangeDefenderBtn;

    public GameObject m_PvPEditTeamArea;

    public AlertHeroSelectWnd m_AlertHeroSelectWnd;

    public GameObject m_PvPBattleStartBtn;

    public UILabel m_PvPEditTeamTitleLabel;

    /// <summary>
    /// The four team slots, used both for the defence team editor and the attack team picker; slot
    /// index i maps to the PVP1STON..PVP4THON flags in order.
    /// </summary>
    public EditTeamObj[] m_EditTemObjs = new EditTeamObj[4];

    public GameObject m_PvPReviewArea;

    public UIGrid m_PvPReviewGrid;

    public GuildMoneyTreeRuleObj m_PvPRuleArea;

    public UILabel m_PvPHistoryRankLabel;

    public PvPShopWnd m_PvPShopWnd;


    public GameObject m_PvPShopArea;

    /// <summary>
    /// Index of the slot whose hero picker is open; GetSelectHero writes its result into this slot.
    /// </summary>
    private byte m_cPosNum;

    /// <summary>
    /// Opponents currently on screen, at most three. It starts empty so the bounds checks in
    /// ShowDefenderTeam and BattleStart return early until SetDefenders has run.
    /// </summary>
    private PVP_BATTLE_DATA[] m_NowDefenders = new PVP_BATTLE_DATA[0];

    private System.Random m_Random = new System.Random();

    private List<PvPReviewObj> m_PvPReviewObjList = new List<PvPReviewObj>();

    /// <summary>
    /// Price of one extra battle, read from the special product table each time the player runs out
    /// of battles.
    /// </summary>
    private int m_BuyCountPrice;

    /// <summary>
    /// Index into m_NowDefenders of the opponent picked in BattleStart; OnPvPBattleStartBtn sends
    /// that entry as the defender.
    /// </summary>
    private int m_DefenderTeam;

    /// <summary>
    /// Set by the change-opponent button so SetDefenders redraws the opponents without resetting
    /// the heroes shown on the map.
    /// </summary>
    private bool m_TouchChangeDefender = false;

    void Start()
    {
        SetBtn();
        m_ShowDefenderTeam.SetActive(false);
        m_PvPBtnArea.SetActive(false);
        m_PvPDefenderArea.SetActive(false);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPReviewArea.SetActive(false);
        // The rule panel is moved to z = -1350 before being hidden, so it sits in front of the
        // other areas when shown later.
        m_PvPRuleArea.transform.position = new Vector3(0, 0, -1350);
        m_PvPRuleArea.gameObject.SetActive(false);
    }

    private void SetBtn()
    {
        UIEventListener.Get(m_PvPEditBtn).onClick += OnPvPEdit;
        UIEventListener.Get(m_RuleBtn).onClick += OnRuleShow;
        UIEventListener.Get(m_RankingBoardBtn).onClick += OnRankingBoard;
        // The bonus button goes straight to MainScreen, which loads shop data; OnGetBonus then
        // opens the shop with the products.
        UIEventListener.Get(m_GetBonusBtn).onClick += MainScreen.self.GetPVPShopData;
        UIEventListener.Get(m_BattleReveiwBtn).onClick += OnBattleReveiw;

        UIEventListener.Get(m_BlackBtn).onClick += OnBlackBtn;
        UIEventListener.Get(m_ChangeDefenderBtn).onClick += OnChangeDefenderBtn;


        // Each face, battle and edit-slot button gets its own small handler that forwards a fixed
        // index to the shared method.
        UIEventListener.Get(m_HeroObjFace[0].gameObject).onClick += OnShowDefenderTeam1;
        UIEventListener.Get(m_HeroObjFace[1].gameObject).onClick += OnShowDefenderTeam2;
        UIEventListener.Get(m_HeroObjFace[2].gameObject).onClick += OnShowDefenderTeam3;

        UIEventListener.Get(m_BattleStart[0].gameObject).onClick += OnBattleStartTeam1;
        UIEventListener.Get(m_BattleStart[1].gameObject).onClick += OnBattleStartTeam2;
        UIEventListener.Get(m_BattleStart[2].gameObject).onClick += OnBattleStartTeam3;

        UIEventListener.Get(m_EditTemObjs[0].gameObject).onClick += OnClickEditObj1;
        UIEventListener.Get(m_EditTemObjs[1].gameObject).onClick += OnClickEditObj2;
        UIEventListener.Get(m_EditTemObjs[2].gameObject).onClick += OnClickEditObj3;
        UIEventListener.Get(m_EditTemObjs[3].gameObject).onClick += OnClickEditObj4;

        UIEventListener.Get(m_PvPBattleStartBtn).onClick += OnPvPBattleStartBtn;


    }


    /// <summary>
    /// Hides every area, including the shop and the opponent team popup.
    /// </summary>
    public void ClosePvPWnd()
    {
        m_ShowDefenderTeam.SetActive(false);
        m_PvPBtnArea.SetActive(false);
        m_PvPDefenderArea.SetActive(false);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPReviewArea.SetActive(false);
        m_PvPRuleArea.gameObject.SetActive(false);
        m_PvPShopArea.SetActive(false);
    }

    public void GetDefenders()
    {
        
        // A fresh object replaces the cached player data and is attached to the request, so
        // nothing from the previous fetch is sent.
        GData.PlayerParams.m_MyPvPBattleData = new PVP_BATTLE_DATA();
        C2M_GetPvPBattleData getDefendersPakcet = new C2M_GetPvPBattleData();
        getDefendersPakcet.playerPvPData = GData.PlayerParams.m_MyPvPBattleData;
        NetworkTask.PostPacket(getDefendersPakcet);
    }

    /// <summary>
    /// Shows the main view and fills the opponent slots. A non-null myData replaces the cached
    /// player data; null, as from the change-opponent button, keeps it and only redraws the
    /// opponents.
    /// </summary>
    public void SetDefenders(PVP_BATTLE_DATA myData)
    {
        m_PvPBtnArea.SetActive(true);
        m_PvPDefenderArea.SetActive(true);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPReviewArea.SetActive(false);
        if (myData != null)
        {
            GData.PlayerParams.m_MyPvPBattleData = myData;
        }
        // With zero, one or two opponents known, all of them are shown in order; with three or
        // more, three distinct ones are drawn at random.
        switch (GData.PlayerParams.m_PvPBattleDefenders.Count())
        {
            // No opponents: all slots are hidden and the method returns before the label loop,
            // after refreshing the labels and showing the player's own team on the map.
            case 0:
                m_PvPDefendersObj[0].SetActive(false);
                m_PvPDefendersObj[1].SetActive(false);
                m_PvPDefendersObj[2].SetActive(false);
                SetLable();
                MapWnd.m_Self.SetPvPHero(GData.PlayerParams.m_MyPvPBattleData.cHeroDatas.ToList<DB_HERO_DATA>());
                return;

            case 1:
                m_NowDefenders = GData.PlayerParams.m_PvPBattleDefenders;
                m_PvPDefendersObj[0].SetActive(true);
                m_PvPDefendersObj[1].SetActive(false);
                m_PvPDefendersObj[2].SetActive(false);
                break;

            case 2:
                m_NowDefenders = GData.PlayerParams.m_PvPBattleDefenders;
                m_PvPDefendersObj[0].SetActive(true);
                m_PvPDefendersObj[1].SetActive(true);
                m_PvPDefendersObj[2].SetActive(false);
                break;

            // Three or more opponents. Each later index is redrawn until it differs from the
            // earlier ones; the i-- keeps the single-pass loop running. For example, with five
            // opponents and draws 3, 3, 1, 4, the indices become 3, 1 and 4.
            default:
                int myRandom1 = -1;
                int myRandom2 = -1;
                int myRandom3 = -1;
                myRandom1 = m_Random.Next(0, GData.PlayerParams.m_PvPBattleDefenders.Count());

                for (int i = 0; i < 1; i++)
                {
                    myRandom2 = m_Random.Next(0, GData.PlayerParams.m_PvPBattleDefenders.Count());
                    if (myRandom2 == myRandom1)
                    {
                        i--;
                    }
                }
                for (int i = 0; i < 1; i++)
                {
                    myRandom3 = m_Random.Next(0, GData.PlayerParams.m_PvPBattleDefenders.Count());
                    if (myRandom3 == myRandom1 || myRandom3 == myRandom2)
                    {
                        i--;
                    }
                }
                // The chosen opponents are copied into a new three-entry array in draw order, so
                // slot 0 shows the first draw.
                m_NowDefenders = new PVP_BATTLE_DATA[]{GData.PlayerParams.m_PvPBattleDefenders[myRandom1], GData.PlayerParams.m_PvPBattleDefenders[myRandom2],GData.PlayerParams.m_PvPBattleDefenders[myRandom3] };

                m_PvPDefendersObj[0].SetActive(true);
                m_PvPDefendersObj[1].SetActive(true);
                m_PvPDefendersObj[2].SetActive(true);


                break;
        }
        for (int i = 0; i < m_NowDefenders.Count(); i++)
        {
            m_DefendersNameLabel[i].text = m_NowDefenders[i].sNameString;
            m_DefenderRankLabel[i].text = m_NowDefenders[i].iRank.ToString();
            _HERODATA_ mainHero = _GAMEDATA_<uint, _HERODATA_>.GetData(m_NowDefenders[i].uMainHeroID);
            if (mainHero != null)
            {
                // The face scale is set to zero before the icon load; the case sprite is picked by
                // the hero's attribute.
                m_HeroObjFace[i].transform.localScale = new Vector3(0f, 0f, 1);
                m_HeroObjFace[i].LoadAndSetIconEx(mainHero.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", true, false);
                m_HeroObjCase[i].spriteName = TransData.AttribBallName(mainHero.cAttrib);
            }
            // The advice level is the highest hero level in the opponent's team, for example 35
            // for levels 20, 35 and 28; an empty team shows 0.
            int maxLv = 0;
            foreach (DB_HERO_DATA hero in m_NowDefenders[i].cHeroDatas)
            {
                if (hero.nLevel > maxLv)
                {
                    maxLv = hero.nLevel;
                }
            }
            m_AdviceLvLabel[i].text = maxLv.ToString();
        }
        SetLable();
        // The flag is consumed here, so only the one redraw after the button press keeps the map
        // heroes unchanged.
        if (m_TouchChangeDefender)
        {
            m_TouchChangeDefender = false;
        }
        else
        {
            MapWnd.m_Self.SetPvPHero(GData.PlayerParams.m_MyPvPBattleData.cHeroDatas.ToList<DB_HERO_DATA>());
        }
    }
    
    /// <summary>
    /// Only refreshes the labels, so the new remaining count appears once the cached player data
    /// holds it.
    /// </summary>
    public void BuyBattleCount()
    {
        SetLable();
    }

    /// <summary>
    /// With flag set, the map heroes are cleared before the editor opens; either way it behaves
    /// like a press of the edit button.
    /// </summary>
    public void GoPvPEditWnd(bool flag = false)
    {
        if(flag)
        {
            MapWnd.m_Self.CleanHero();
        }
        OnPvPEdit(m_PvPEditBtn);
    }

    /// <summary>
    /// The rank and remaining-count labels take a prefix from the string table, while the point
    /// label shows the bare number.
    /// </summary>
    private void SetLable()
    {
        m_MyPvPRankLabel.text = _STRINGDATA_.GetString(8207) + GData.PlayerParams.m_MyPvPBattleData.iRank.ToString();
        m_PvPBonusPointLabel.text = GData.PlayerParams.m_MyPvPBattleData.iPvPPoint.ToString();
        m_SurplusCountLabel.text = _STRINGDATA_.GetString(8208) + GData.PlayerParams.m_MyPvPBattleData.bPvPCount.ToString();
    }

    /// <summary>
    /// Opens the defence team editor with the start-battle button hidden, so the slots are saved
    /// through CloseAndSaveTeam rather than sent into a fight.
    /// </summary>
    private void OnPvPEdit(GameObject obj)
    {
        MainScreen.self.ChangeTitleAndBg(8202,"MapTitleBG","mainscreen_bg","ui01");
        m_PvPEditTeamTitleLabel.text = _STRINGDATA_.GetString(8213);
        m_PvPBtnArea.SetActive(false);
        m_PvPDefenderArea.SetActive(false);
        m_PvPEditTeamArea.SetActive(true);
        m_PvPBattleStartBtn.SetActive(false);
        m_PvPReviewArea.SetActive(false);

        // All four slots are cleared first, so a slot with no flagged hero ends up empty.
        foreach(var t in m_EditTemObjs)
        {
            t.Reset();
        }

        // Each hero goes into the slot of the first PvP slot flag it carries; a hero with none of
        // the four flags is not shown.
        foreach (var heroData in GData.PlayerParams.m_MyPvPBattleData.cHeroDatas)
        {
            if ((heroData.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP1STON) != 0)
            {
				m_EditTemObjs[0].UpdateData(heroData, false);
            }
            else if ((heroData.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP2NDON) != 0)
            {
                m_EditTemObjs[1].UpdateData(heroData, false);
            }
            else if ((heroData.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP3RDON) != 0)
            {
                m_EditTemObjs[2].UpdateData(heroData, false);
            }
            else if ((heroData.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP4THON) != 0)
            {
                m_EditTemObjs[3].UpdateData(heroData, false);
            }
        }
        // Registers the editor with the back-key stack so the back button can close it.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL,BackKeys.BackBtnType.PVP_WND_EDIT_MYTEAM);
    }

    /// <summary>
    /// Saves the edited defence team. If all four slots are empty it shows an alert, steps back
    /// through the back-key stack and saves nothing.
    /// </summary>
    public void CloseAndSaveTeam()
    {
        if (m_EditTemObjs[0].m_HeroDBData == null
            && m_EditTemObjs[1].m_HeroDBData == null
            && m_EditTemObjs[2].m_HeroDBData == null
            && m_EditTemObjs[3].m_HeroDBData == null)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8219));
            BackKeys.self.PlayBack();
            return;
        }
        MainScreen.self.ChangeTitleAndBg(8201,"MapTitleBG","mainscreen_bg","ui01");
        // The complement of the four slot flags added together; AND-ing with it clears those slot
        // bits and keeps every other bit of uFlag.
        uint andFilter = ~ ((uint)PARTY_CARDSLOT_TYPE.PVP1STON + (uint)PARTY_CARDSLOT_TYPE.PVP2NDON + (uint)PARTY_CARDSLOT_TYPE.PVP3RDON + (uint)PARTY_CARDSLOT_TYPE.PVP4THON);
        List<DB_HERO_DATA> tmpHeroData = new List<DB_HERO_DATA>();
        // Each filled slot gets its old slot bits cleared and the bit of its own index set, so a
        // hero moved from slot 3 to slot 1 ends up with PVP1STON only. Empty slots are skipped, so
        // the saved array has one to four heroes in slot order.
        for(int i=0;i<4;i++)
        {
            if (m_EditTemObjs[i].m_HeroDBData == null)
            {
                continue;
            }
            m_EditTemObjs[i].m_HeroDBData.uFlag &= andFilter;
            uint guidType = 0;
            switch(i)
            {
                case 0:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP1STON;
                    break;
                case 1:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP2NDON;
                    break;
                case 2:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP3RDON;
                    break;
                case 3:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP4THON;
                    break;
                default:
                    break;
            }
            m_EditTemObjs[i].m_HeroDBData.uFlag |= guidType;
            tmpHeroData.Add(m_EditTemObjs[i].m_HeroDBData);
        }

        // The cached team is replaced before the packet is sent, and the packet carries the whole
        // cached player data.
        GData.PlayerParams.m_MyPvPBattleData.cHeroDatas = tmpHeroData.ToArray();
        C2M_SetPvPTeam setPvPPacket = new C2M_SetPvPTeam();
        setPvPPacket.playerPvPData = GData.PlayerParams.m_MyPvPBattleData;
        NetworkTask.PostPacket(setPvPPacket);
    }

    private void OnRuleShow(GameObject obj)
    {
        // The rule panel shows the player's best historical rank, filled into a format string from
        // the string table.
        m_PvPHistoryRankLabel.text = string.Format(_STRINGDATA_.GetString(8232), GData.PlayerParams.m_MyPvPBattleData.iHistoryRank);
        m_PvPRuleArea.gameObject.SetActive(true);
        m_PvPRuleArea.PlayAnim(true);
    }

    private void OnRankingBoard(GameObject obj)
    {
        // The ranking board opens on board 3 with the player's current rank as its caption text.
        MainScreen.self.OpenRankingBoardWnd(3, _STRINGDATA_.GetString(8207) + GData.PlayerParams.m_MyPvPBattleData.iRank.ToString());
    }

    /// <summary>
    /// Loads a new shop window from ResGUI/MapWnd/ on each call, parents it under the shop area 100
    /// units nearer the camera on z, and registers it with the back-key stack.
    /// </summary>
    public void OnGetBonus(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        m_PvPShopArea.SetActive(true);
        m_PvPShopWnd = (GData.dataLoadManager.LoadObject("PvPShopWnd", "ResGUI/MapWnd/") as GameObject).GetComponent<PvPShopWnd>();
        m_PvPShopWnd.transform.parent = m_PvPShopArea.transform;
        m_PvPShopWnd.transform.position = m_PvPShopArea.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_PvPShopWnd.gameObject, true);
        m_PvPShopWnd.ObjShow(true, aProductDatas);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVP_WND, BackKeys.BackBtnType.PVP_WND_SHOP);
    }

    /// <summary>
    /// Switches to the review area and requests the records; ShowBattleReveiw fills the list when
    /// they arrive.
    /// </summary>
    private void OnBattleReveiw(GameObject obj)
    {
        MainScreen.self.ChangeTitleAndBg(8206,"MapTitleBG","mainscreen_bg","ui01");
        m_PvPBtnArea.SetActive(false);
        m_PvPDefenderArea.SetActive(false);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPBattleStartBtn.SetActive(false);
        m_PvPReviewArea.SetActive(true);

        C2M_GetPvPReview GetPvPReview = new C2M_GetPvPReview();
        NetworkTask.PostPacket(GetPvPReview);
    }

    /// <summary>
    /// Rebuilds the review list from scratch, one entry per record, in the grid's sorted order.
    /// </summary>
    public void ShowBattleReveiw(List<PVP_REVIEW_DATA> cPvPReviewDatas)
    {
        if(m_PvPReviewObjList.Count > 0)
        {
            foreach(PvPReviewObj temObj in m_PvPReviewObjList)
            {
                DestroyObject(temObj.gameObject);
            }
            // Children are detached as well as destroyed because Unity destroys objects at the end
            // of the frame; detaching keeps them out of the grid's Reposition below.
            m_PvPReviewGrid.gameObject.transform.DetachChildren();
            m_PvPReviewObjList.Clear();
        }

        foreach(PVP_REVIEW_DATA fighterData in cPvPReviewDatas)
        {
            PvPReviewObj pvpreview = PvPReviewObj.Create(m_PvPReviewGrid.transform,Vector3.zero,fighterData);
            m_PvPReviewObjList.Add(pvpreview);
        }
        m_PvPReviewGrid.sorted = true;
        m_PvPReviewGrid.Reposition();
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVP_WND, BackKeys.BackBtnType.PVP_WND_REVIEW);
    }

    /// <summary>
    /// Returns from the review area to the main view and shows the player's own team on the map
    /// again.
    /// </summary>
    public void CloseBattleReveiw()
    {
        MapWnd.m_Self.SetPvPHero(GData.PlayerParams.m_MyPvPBattleData.cHeroDatas.ToList<DB_HERO_DATA>());
        m_PvPBtnArea.SetActive(true);
        m_PvPDefenderArea.SetActive(true);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPReviewArea.SetActive(false);
    }

    private void OnShowDefenderTeam1(GameObject obj)
    {
        ShowDefenderTeam(0);
    }

    private void OnShowDefenderTeam2(GameObject obj)
    {
        ShowDefenderTeam(1);
    }

    private void OnShowDefenderTeam3(GameObject obj)
    {
        ShowDefenderTeam(2);
    }

    /// <summary>
    /// Fills the opponent team popup for iTeamNum and shows it; an index past the shown opponents
    /// does nothing.
    /// </summary>
    private void ShowDefenderTeam(int iTeamNum)
    {
        if (m_NowDefenders.Count() <= iTeamNum)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            // Widgets past the opponent's hero count are hidden; with two heroes, widgets 2 and 3
            // are hidden.
            if (i + 1 > m_NowDefenders[iTeamNum].cHeroDatas.Count())
            {
                m_DefenderTeamHerobj[i].SetActive(false);
            }
            else
            {
                m_DefenderTeamHerobj[i].SetActive(true);

                _HERODATA_ mainHero = _GAMEDATA_<uint, _HERODATA_>.GetData(m_NowDefenders[iTeamNum].cHeroDatas[i].uXID);
                // When the hero or its group data is missing, that widget stays active but the
                // rest of its setup is skipped.
                if (mainHero == null)
                {
                    continue;
                }

                _HEROGROUPDATA_ mainHeroGroup = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(mainHero.uPicid);
                if (mainHeroGroup == null)
                {
                    continue;
                }
                // The portrait is lowered by the group's Y offset plus 68, so an offset of 20 puts
                // it at y = -88.
                m_ShowDefenderHeroFace[i].transform.localPosition = new Vector3(0f, -mainHeroGroup.nOffsetY-68, -3);
                m_ShowDefenderHeroFace[i].LoadAndSetIconEx(mainHeroGroup.uSDPicID.ToString() + "w-00", mainHeroGroup.pPicPath, "ResDATA/MERC_PIC/" + mainHeroGroup.pPicPath + "/", false, true);
                m_ShowDefenderLvLabel[i].text = m_NowDefenders[iTeamNum].cHeroDatas[i].nLevel.ToString();
                m_ShowDefenderRankSprite[i].spriteName = _HERODATA_.GetPicName(mainHero.cRank, GData.GetCountry().ToString());
            }
        }
        m_ShowDefenderTeam.SetActive(true);
    }

    private void OnBlackBtn(GameObject obj)
    {
        m_ShowDefenderTeam.SetActive(false);
    }

    /// <summary>
    /// Draws a new set of opponents from the cached list without fetching again; with three or
    /// more, another random three are shown.
    /// </summary>
    private void OnChangeDefenderBtn(GameObject obj)
    {
        m_TouchChangeDefender = true;
        SetDefenders(null);
    }

    private void OnBattleStartTeam1(GameObject obj)
    {
        BattleStart(0);
    }

    private void OnBattleStartTeam2(GameObject obj)
    {
        BattleStart(1);
    }

    private void OnBattleStartTeam3(GameObject obj)
    {
        BattleStart(2);
    }

    /// <summary>
    /// Opens the attack team picker against opponent iTeamNum. It first checks that a battle
    /// remains; if not, it offers to buy one when purchases remain and the player can pay, or shows
    /// an alert.
    /// </summary>
    private void BattleStart(int iTeamNum)
    {
        if (m_NowDefenders.Count() <= iTeamNum)
        {
            return;
        }
        //判断挑战次数
        if (GData.PlayerParams.m_MyPvPBattleData.bPvPCount <= 0)
        {
            m_BuyCountPrice = (int)(GData.PlayerParams.GetSpecialProduct((uint)E_Spec_Product.SPEC_PRODUCT_PVP_PICH).uShopProductPrice);
            if (GData.PlayerParams.m_MyPvPBattleData.iCanBuy > 0)
            {
                if (GData.PlayerParams.GetPoints() < m_BuyCountPrice)
                {
                    AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(1216));
                    return;
                }
                // The confirm dialog shows the purchases left and the price; only a yes answer
                // calls ConfirmToBuyCount.
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), string.Format(_STRINGDATA_.GetString(8233), GData.PlayerParams.m_MyPvPBattleData.iCanBuy, m_BuyCountPrice), ConfirmToBuyCount);
            }
            else
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8226));
            }
            return;
        }

        MainScreen.self.ChangeTitleAndBg(8215,"MapTitleBG","mainscreen_bg","ui01");
        // The map shows the opponent's team while the player picks an attack team.
        MapWnd.m_Self.SetPvPHero(m_NowDefenders[iTeamNum].cHeroDatas.ToList<DB_HERO_DATA>());
        m_PvPEditTeamTitleLabel.text = _STRINGDATA_.GetString(8214);
        
        // Keys PvPAct1 to PvPAct4 hold the unique IDs of the heroes last sent into battle, one per
        // slot. A saved ID whose hero is no longer found leaves the slot reset.
        if (PlayerPrefs.GetString("PvPAct1") != string.Empty)
        {
            DB_HERO_DATA hero1 = GData.PlayerParams.GetHeroDataBylUniqID(Convert.ToInt64(PlayerPrefs.GetString("PvPAct1")));
            if (hero1 != null)
            {
                m_EditTemObjs[0].UpdateData(hero1, false);
            }
            else
            {
                m_EditTemObjs[0].Reset();
            }
        }
        else
        {
            m_EditTemObjs[0].UpdateData(null, false);
        }
        if (PlayerPrefs.GetString("PvPAct2") != string.Empty)
        {
            DB_HERO_DATA hero2 = GData.PlayerParams.GetHeroDataBylUniqID(Convert.ToInt64(PlayerPrefs.GetString("PvPAct2")));
            if (hero2 != null)
            {
                m_EditTemObjs[1].UpdateData(hero2, false);
            }
            else
            {
                m_EditTemObjs[1].Reset();
            }
        }
        else
        {
            m_EditTemObjs[1].Reset();
        }
        if (PlayerPrefs.GetString("PvPAct3") != string.Empty)
        {
            DB_HERO_DATA hero3 = GData.PlayerParams.GetHeroDataBylUniqID(Convert.ToInt64(PlayerPrefs.GetString("PvPAct3")));
            if (hero3 != null)
            {
                m_EditTemObjs[2].UpdateData(hero3, false);
            }
            else
            {
                m_EditTemObjs[2].Reset();
            }
        }
        else
        {
            m_EditTemObjs[2].UpdateData(null, false);
        }
        if (PlayerPrefs.GetString("PvPAct4") != string.Empty)
        {
            DB_HERO_DATA hero4 = GData.PlayerParams.GetHeroDataBylUniqID(Convert.ToInt64(PlayerPrefs.GetString("PvPAct4")));
            if (hero4 != null)
            {
                m_EditTemObjs[3].UpdateData(hero4, false);
            }
            else
            {
                m_EditTemObjs[3].Reset();
            }
        }
        else
        {
            m_EditTemObjs[3].Reset();
        }
        m_PvPBtnArea.SetActive(false);
        m_PvPDefenderArea.SetActive(false);
        m_PvPEditTeamArea.SetActive(true);
        m_PvPBattleStartBtn.SetActive(true);
        m_PvPReviewArea.SetActive(false);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVP_WND_EDIT_BATTLE_TEAM);
        // Stored last, so the start button sends the opponent chosen here.
        m_DefenderTeam = iTeamNum;


    }

    /// <summary>
    /// Only sends the purchase request; the new count appears after BuyBattleCount refreshes the
    /// labels.
    /// </summary>
    private void ConfirmToBuyCount()
    {
        C2M_BuyPvPBattleCount packet = new C2M_BuyPvPBattleCount();
        NetworkTask.PostPacket(packet);
    }

    /// <summary>
    /// Leaves the attack picker without fighting and restores the main view, title and own team on
    /// the map.
    /// </summary>
    public void CloseBattleTeam()
    {
        MainScreen.self.ChangeTitleAndBg(8201,"MapTitleBG","mainscreen_bg","ui01");
        MapWnd.m_Self.SetPvPHero(GData.PlayerParams.m_MyPvPBattleData.cHeroDatas.ToList<DB_HERO_DATA>());
        m_PvPBtnArea.SetActive(true);
        m_PvPDefenderArea.SetActive(true);
        m_PvPEditTeamArea.SetActive(false);
        m_PvPReviewArea.SetActive(false);
    }

    private void OnClickEditObj1(GameObject obj)
    {
        ClickEditObj(0);
    }

    private void OnClickEditObj2(GameObject obj)
    {
        ClickEditObj(1);
    }

    private void OnClickEditObj3(GameObject obj)
    {
        ClickEditObj(2);
    }

    private void OnClickEditObj4(GameObject obj)
    {
        ClickEditObj(3);
    }

    /// <summary>
    /// Opens the hero picker for slot cPosNum. Any picker still open is destroyed first, so only
    /// one exists; the result comes back through GetSelectHero.
    /// </summary>
    private void ClickEditObj(byte cPosNum)
    {
        if(cPosNum>= m_EditTemObjs.Length)
        {
            return;
        }

        m_cPosNum = cPosNum;
        if (m_AlertHeroSelectWnd != null)
        {
            DestroyImmediate(m_AlertHeroSelectWnd.gameObject);
        }
        BackKeys.self.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);

        m_AlertHeroSelectWnd = AlertHeroSelectWnd.Create(transform, new Vector3(0, 0, -100), HeroSelectWnd.WndSize.ROWS_4, 1, HeroSelectWnd.HeroNumType.TYPE_D, GetSelectHero, HeroSelectWnd.FilterType.PVP_EDIT_TEAM);
    }

    /// <summary>
    /// Sends the attack team into battle against m_DefenderTeam. With all slots empty it steps back
    /// and alerts instead. The slot flags are rewritten as in CloseAndSaveTeam, but the cached
    /// defence team is left unchanged.
    /// </summary>
    private void OnPvPBattleStartBtn(GameObject obj)
    {
        if (m_EditTemObjs[0].m_HeroDBData == null
            && m_EditTemObjs[1].m_HeroDBData == null
            && m_EditTemObjs[2].m_HeroDBData == null
            && m_EditTemObjs[3].m_HeroDBData == null)
        {
            BackKeys.self.PlayBack();
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8220));
            return;
        }
        uint andFilter = ~((uint)PARTY_CARDSLOT_TYPE.PVP1STON + (uint)PARTY_CARDSLOT_TYPE.PVP2NDON + (uint)PARTY_CARDSLOT_TYPE.PVP3RDON + (uint)PARTY_CARDSLOT_TYPE.PVP4THON);
        List<DB_HERO_DATA> tmpHeroData = new List<DB_HERO_DATA>();
        
        for (int i = 0; i < 4; i++)
        {
            if (m_EditTemObjs[i].m_HeroDBData == null)
            {
                continue;
            }
            m_EditTemObjs[i].m_HeroDBData.uFlag &= andFilter;
            uint guidType = 0;
            switch (i)
            {
                case 0:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP1STON;
                    break;
                case 1:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP2NDON;
                    break;
                case 2:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP3RDON;
                    break;
                case 3:
                    guidType = (uint)PARTY_CARDSLOT_TYPE.PVP4THON;
                    break;
                default:
                    break;
            }
            m_EditTemObjs[i].m_HeroDBData.uFlag |= guidType;
            tmpHeroData.Add(m_EditTemObjs[i].m_HeroDBData);
        }

        C2M_StartPvPBattle startPvPBattlePacket = new C2M_StartPvPBattle();
        startPvPBattlePacket.login_id = GData.PlayerParams.m_SelfData.login_id;
        startPvPBattlePacket.playerHeroData = tmpHeroData.ToArray();
        startPvPBattlePacket.defenderPvPData = m_NowDefenders[m_DefenderTeam];

        NetworkTask.PostPacket(startPvPBattlePacket);

        //设置最近编队记录
        PlayerPrefs.SetString("PvPAct1", string.Empty);
        PlayerPrefs.SetString("PvPAct2", string.Empty);
        PlayerPrefs.SetString("PvPAct3", string.Empty);
        PlayerPrefs.SetString("PvPAct4", string.Empty);

        // Each hero's unique ID is stored under the key of the slot flag it carries after the
        // rewrite above.
        foreach (DB_HERO_DATA hero in tmpHeroData)
        {
            string recordActKey = string.Empty;
            if ((hero.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP1STON) != 0)
            {
                recordActKey = "PvPAct1";
            }
            else if ((hero.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP3RDON) != 0)
            {
                recordActKey = "PvPAct3";
            }
            else if ((hero.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP2NDON) != 0)
            {
                recordActKey = "PvPAct2";
            }
            else if ((hero.uFlag & (uint)PARTY_CARDSLOT_TYPE.PVP4THON) != 0)
            {
                recordActKey = "PvPAct4";
            }
            if (recordActKey != string.Empty)
            {
                PlayerPrefs.SetString(recordActKey, hero.lUniqID.ToString());
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Lets the hero picker ask which slot it is filling.
    /// </summary>
    public byte GetPosNum()
    {
        return m_cPosNum;
    }

    /// <summary>
    /// Returns four entries, one per slot in slot order, including whatever GetHeroUID gives for an
    /// empty slot.
    /// </summary>
    public List<long> GetSelectedHeroUID()
    {
        List<long> selectedHero = new List<long>();
        for (int i = 0; i < m_EditTemObjs.Length; i++)
        {
            selectedHero.Add(m_EditTemObjs[i].GetHeroUID());
        }
        return selectedHero;
    }

    /// <summary>
    /// Puts the first picked hero into slot m_cPosNum; a null or empty list clears that slot.
    /// </summary>
    private void GetSelectHero(List<DB_HERO_DATA> heroList)
    {
        if (heroList == null || heroList.Count == 0)
        {
            m_EditTemObjs[m_cPosNum].Reset();
            return;
        }
        DB_HERO_DATA heroDataExchange = new DB_HERO_DATA();
        int iPosExchange = -1;
        // If the hero is already in another slot, that slot is remembered and will receive the
        // hero this slot held before, which may be null. For example, slot 0 holds A and slot 2
        // holds B; picking B for slot 0 leaves B in slot 0 and A in slot 2.
        for (int i = 0; i < m_EditTemObjs.Length; i++)
        {
            DB_HERO_DATA temData = i == m_cPosNum ? heroList[0] : m_EditTemObjs[i].m_HeroDBData;
            if (i != m_cPosNum && temData != null && temData.lUniqID == heroList[0].lUniqID)
            {
                heroDataExchange = m_EditTemObjs[m_cPosNum].m_HeroDBData;
                iPosExchange = i;
            }
        }
        // Plays the hero's edit voice when its static data is found.
        ProtoHero temHero = new ProtoHero(heroList[0]);
        if (temHero.XmlData != null)
        {
            GData.soundManager.PlayVoice("edit01", temHero.XmlData.uPicid.ToString(), true);
        }
        
        m_EditTemObjs[m_cPosNum].UpdateData(heroList[0], false);

        if (iPosExchange != -1)
        {
            m_EditTemObjs[iPosExchange].UpdateData(heroDataExchange, false);
        }
    }

}
