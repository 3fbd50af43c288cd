/*
 * Runs the fifteen-wave PvE screen. It draws wave, path and chest progress from
 * GData.PlayerParams.m_MyPvEBattleData, previews the current defender, and lets the player fill
 * four team slots from their own heroes or one hired guild member's hero. It also posts C2M_PvE
 * packets for chests, defender changes, resets, rebirth, hiring and battle. Screens are switched
 * by activating one group of panels and hiding the rest, with back-key entries pushed on
 * MainScreen.self.m_BackKeys. Long lists are spawned disabled and enabled lazily in LateUpdate as
 * they scroll into view.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;

public class PvEWnd : GeneralWnd<PvEWnd> 
{
    /// <summary>
    /// One entry per wave, with index i standing for wave i+1. InitAllBtn renames them "Wave1" to
    /// "Wave15" so OnShowWave can read the wave number back, and InitShow greys every wave but the
    /// first until the chest before it is opened.
    /// </summary>
    public GameObject[] m_WaveObj = new GameObject[15];
    /// <summary>
    /// Path segment drawn after each wave; InitShow turns segment i white once the player's current
    /// wave is past it, that is when i &lt; iWave - 1.
    /// </summary>
    public UISprite[] m_WavePath = new UISprite[15];
    /// <summary>
    /// One chest per wave, renamed "Chest1" to "Chest15". InitShow swaps their sprites between
    /// Close and Open names, and index 14, the last chest, is drawn at a wider 122x76 scale instead
    /// of 78x76.
    /// </summary>
    public UISprite[] m_WaveChest = new UISprite[15];

    /// <summary>
    /// This and the three fields below form the main wave view, which the panel-switching methods
    /// show or hide together.
    /// </summary>
    public GameObject m_PvEBg;
    public GameObject m_WaveObject;
    public GameObject m_WaveDragPanel;
    public GameObject m_OtherBtnIcon;


    //PvE Rule
    public GuildMoneyTreeRuleObj m_PvERuleArea;

    //Choose Hero For PvE
    public GameObject m_PvESelectHero;
    /// <summary>
    /// Panel listing guild members whose heroes can be hired; SetGuildMemberObj activates it.
    /// </summary>
    public GameObject m_PvEChooseGuildMember;
    
    //Defender Show
    public GameObject m_PvEDefenderArea;

    //Edit Team
    public GameObject m_PvEEditTeamArea;

    //Menu
    public GameObject m_RuleBtn;
    public GameObject m_BonusBtn;
    public GameObject m_EmploymentBtn;
    public GameObject m_ResetBtn;
    public UILabel m_PvEPointLabel;
    public UILabel m_ResetCountLabel;

    //Choose Hero
    public GameObject m_GuildMemberListArea;
    /// <summary>
    /// Its panel's clip range is the visible window that UpdateMemberWidges tests member items
    /// against, and LateUpdate only culls while this panel is visible.
    /// </summary>
    public UIDraggablePanel m_GuildMemberReset;
    public UILabel m_LabelSortGuildemberType;

    public GameObject m_HeroListArea;
    /// <summary>
    /// Same role as m_GuildMemberReset, but for the own-hero grid that UpdateHeroWidges culls.
    /// </summary>
    public UIDraggablePanel m_HeroReset;
    public GameObject m_SortHeroBtnListObj;
    /// <summary>
    /// Nine sort buttons renamed "SortHeroBtn0" to "SortHeroBtn8". The digit is the case in
    /// OnSortHero and the value saved under "SortPvEHero", which OnEditTeamHero uses to index back
    /// into this array.
    /// </summary>
    public GameObject[] m_SortHeroBtnList = new GameObject[9];
    public UISprite m_HeroSelectTitle;
    public UILabel m_LabelSortHeroType;
    public UILabel m_LabelHeroNum;

    //Defender Show
    public UILabel m_LabelDefName;
    public UILabel m_LabelWave;
    /// <summary>
    /// Four defender slots, filled by OnShowWave in the order FU, FD, BU, BD for indices 0 to 3.
    /// </summary>
    public UISprite[] m_ShowDefenderHeroFace = new UISprite[4];
    public UILabel[] m_ShowDefenderLvLabel = new UILabel[4];
    public UISprite[] m_ShowDefenderRankSprite = new UISprite[4];
    /// <summary>
    /// Each bar is scaled along x, with 124 as the full width that SetDefenderTeamHerobj scales
    /// down by the remaining HP.
    /// </summary>
    public UISprite[] m_DefenderHeroHpBar = new UISprite[4];
    public UILabel[] m_DefenderHeroHp = new UILabel[4];
    public GameObject m_GoBattleBtn;
    public GameObject m_NoGoBattleBtn;
    /// <summary>
    /// Start hides each change-defender button when its cost for the current wave is 0.
    /// </summary>
    public GameObject m_ChangeDefByMoneyBtn;
    public GameObject m_ChangeDefByPointBtn;
    public UILabel m_ChangeDefByMoneyLabel;
    public UILabel m_ChangeDefByPointLabel;
    /// <summary>
    /// The map picture pair gets a random battle background in OnGoBattle, and enemy figures are
    /// spawned under m_HeroArea.
    /// </summary>
    public UISprite m_MapPic;
    public UISprite m_MapPicBack;
    public GameObject m_HeroArea;

    //Edi Team
    public EditTeamObj[] m_EditTemObjs = new EditTeamObj[4];
    public GameObject m_BattleStartBtn;
    public GameObject m_RebirthBtn;

    //PvE Shop
    public PvEShopWnd m_PvEShopWnd;

    //Battle Param
    private byte m_cPosNum;
    /// <summary>
    /// 0 means paying with money and 1 paying with points. The button handler that opened the
    /// confirm dialog sets it, and ConfirmToChangeDef sends it as bType.
    /// </summary>
    private byte m_ChooseChangeDefType;
    /// <summary>
    /// Costs read for the wave current at Start. A value of 0 means that way of changing the
    /// defender is unavailable, which both Start and the button handlers check.
    /// </summary>
    private int m_ChangeDefMoney;
    private int m_ChangeDefPoint;
    /// <summary>
    /// Account and guild ids of the member chosen in SelectMemberObj, held until the confirm dialog
    /// calls ConfirmToEmployment.
    /// </summary>
    private long m_EmploymentAid;
    private long m_EmploymentGid;

    //Local finals
    private List<PvEHeroBall> m_PvEHeroBallList = new List<PvEHeroBall>();
    /// <summary>
    /// Spawned guild member items, destroyed and refilled by OnShowMemberObj.
    /// </summary>
    private List<PvEGuildObj> m_PvEGuildObjList = new List<PvEGuildObj>();

    /// <summary>
    /// Guild members other than the player, set by SetGuildMemberObj and sorted in place by
    /// OnSortGuildMember.
    /// </summary>
    private List<MemberObj> m_MemberObjList = new List<MemberObj>();
    /// <summary>
    /// Enemy figures spawned by OnGoBattle, kept so the next call can destroy them first.
    /// </summary>
    private List<MapHeroObj> m_MapHeroObjList = new List<MapHeroObj>();

	// Use this for initialization
	void Start () 
    {
        // InitAllBtn must run first because it renames the slot objects whose names the click
        // handlers parse. GetChangeDefCost must run before the cost labels below are filled.
        InitAllBtn();
        GetChangeDefCost();

        // Places the rule panel at world z -1350 before it is hidden; OnRuleShow brings it up
        // later.
        m_PvERuleArea.transform.position = new Vector3(0, 0, -1350);

        // Only these country codes swap the hero list title to a localized sprite; any other
        // country keeps the sprite set on the prefab.
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_HeroSelectTitle.LoadAndSetIconEx("text_hero_list", "ui01", "ResDATA/ATLAS/");
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_HeroSelectTitle.LoadAndSetIconEx("herolist_ch", "uiWordForCH", "ResDATA/ATLAS/");
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_HeroSelectTitle.LoadAndSetIconEx("herolist_JP", "uiWordForJP", "ResDATA/ATLAS/");
                break;
        }

        // Start on the main wave view, with every sub panel and the sort menu hidden.
        m_PvEBg.SetActive(true);
        m_WaveObject.SetActive(true);
        m_WaveDragPanel.SetActive(true);
        m_OtherBtnIcon.SetActive(true);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(false);
        m_PvEChooseGuildMember.SetActive(false);
        m_PvEDefenderArea.SetActive(false);
		m_SortHeroBtnListObj.SetActive(false);
        m_PvEEditTeamArea.SetActive(false);

        // A zero cost hides the button. Otherwise the label is string 101, a colon and the cost,
        // so a cost of 50 ends in ":50".
        if (m_ChangeDefMoney == 0)
        {
            m_ChangeDefByMoneyBtn.SetActive(false);
        }
        else
        {
            m_ChangeDefByMoneyLabel.text = _STRINGDATA_.GetString(101) + ":" + m_ChangeDefMoney.ToString();
        }

        // Same rule for the point cost, using string 184 as the prefix.
        if (m_ChangeDefPoint == 0)
        {
            m_ChangeDefByPointBtn.SetActive(false);
        }
        else
        {
            m_ChangeDefByPointLabel.text = _STRINGDATA_.GetString(184) + ":" + m_ChangeDefPoint.ToString();
        }

        // Fifteen clouds are parented under the wave content, so they move with it when the wave
        // panel is scrolled.
        CreateCloudObj(15);

        // SetPvEWnd sets the title and draws wave, chest and scroll state through InitShow.
        SetPvEWnd();
	}

    void LateUpdate()
    {
        // While a list panel is visible its items are culled again every frame. Dragging the list
        // therefore enables and loads items as they scroll in.
        if (m_HeroReset.panel.CheckVisibility)
        {
            UpdateHeroWidges();
        }

        if (m_GuildMemberReset.panel.CheckVisibility)
        {
            UpdateMemberWidges();
        }
    }

    void InitAllBtn()
    {
        // the prefab numbers each slot in its name: the handlers below read the wave, chest, sort and team slot from it
        for (int i = 0; i < m_WaveObj.Length; i++) { m_WaveObj[i].name = "Wave" + (i + 1); m_WaveChest[i].name = "Chest" + (i + 1); }
        for (int i = 0; i < m_SortHeroBtnList.Length; i++) m_SortHeroBtnList[i].name = "SortHeroBtn" + i;
        for (int i = 0; i < m_EditTemObjs.Length; i++) m_EditTemObjs[i].name = "EditTemObj" + (i + 1);

        foreach (GameObject o in m_WaveObj)
        {
            // UIDragPanelContents lets a drag that starts on a clickable item scroll the enclosing
            // draggable panel.
            o.AddComponent<UIDragPanelContents>();

            UIEventListener.Get(o).onClick += OnShowWave;
        }

        foreach (UISprite o in m_WaveChest)
        {
            o.gameObject.AddComponent<UIDragPanelContents>();

            UIEventListener.Get(o.gameObject).onClick += OnGetChest;
        }

        foreach (GameObject o in m_SortHeroBtnList)
        {
            o.AddComponent<UIDragPanelContents>();

            UIEventListener.Get(o.gameObject).onClick += OnSortHero;
        }

        foreach (EditTeamObj o in m_EditTemObjs)
        {
            o.gameObject.AddComponent<UIDragPanelContents>();

            UIEventListener.Get(o.gameObject).onClick += OnEditTeamHero;
        }

        UIEventListener.Get(m_RuleBtn).onClick += OnRuleShow;
        UIEventListener.Get(m_EmploymentBtn).onClick += OnEmploymentShow;
        UIEventListener.Get(m_LabelSortGuildemberType.gameObject).onClick += OnSortGuildMember;
        UIEventListener.Get(m_ResetBtn).onClick += OnReset;
        UIEventListener.Get(m_GoBattleBtn).onClick += OnGoBattle;
        UIEventListener.Get(m_NoGoBattleBtn).onClick += OnNoGoBattle;
        UIEventListener.Get(m_ChangeDefByMoneyBtn).onClick += OnChangeDefByMoney;
        UIEventListener.Get(m_ChangeDefByPointBtn).onClick += OnChangeDefByPoint;
        UIEventListener.Get(m_LabelSortHeroType.gameObject).onClick += OnShowSortArea;
        UIEventListener.Get(m_BattleStartBtn).onClick += OnBattleStart;
        UIEventListener.Get(m_RebirthBtn).onClick += OnRebirth;
        UIEventListener.Get(m_BonusBtn).onClick += MainScreen.self.GetPVEShopData;
    }
    
    void InitShow()
    {
        // First pass resets every wave to its locked look: grey paths, Close chest sprites and
        // grey wave icons. Wave 1 keeps its colour.
        for (int iCount = 0; iCount < m_WaveChest.Count(); iCount++)
        {
            m_WavePath[iCount].color = Color.gray;
            // Replace turns a name such as "YellowChestOpen" into "YellowChestClose" and leaves a
            // name without "Open" unchanged.
            m_WaveChest[iCount].spriteName = m_WaveChest[iCount].spriteName.Replace("Open", "Close");
            // Index 14 is the final chest and uses the wider scale.
            if (iCount == 14)
            {
                m_WaveChest[iCount].transform.localScale = new Vector3(122, 76, 1);
            }
            else
            {
                m_WaveChest[iCount].transform.localScale = new Vector3(78, 76, 1);
            }
            if (iCount != 0)
            {
                m_WaveObj[iCount].GetComponent<UISprite>().color = Color.gray;
            }
        }

        // Second pass marks progress. iChest counts opened chests, so every index below it gets
        // its open sprite and unlocks the following wave. iWave - 1 counts the waves already
        // passed, so those path segments turn white.
        for (int iCount = 0; iCount < m_WaveChest.Count(); iCount++)
        {
            switch (iCount)
            {
                // Chest indices 2, 5, 8 and 11 use their own colours and index 14 the final
                // sprite; every other index is yellow.
                case 2:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("GreenChestOpen", "ui09", "ResDATA/ATLAS/");
                        m_WaveObj[iCount + 1].GetComponent<UISprite>().color = Color.white;
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
                case 5:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("BlueChestOpen", "ui09", "ResDATA/ATLAS/");
                        m_WaveObj[iCount + 1].GetComponent<UISprite>().color = Color.white;
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
                case 8:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("RedChestOpen", "ui09", "ResDATA/ATLAS/");
                        m_WaveObj[iCount + 1].GetComponent<UISprite>().color = Color.white;
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
                case 11:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("PurpleChestOpen", "ui09", "ResDATA/ATLAS/");
                        m_WaveObj[iCount + 1].GetComponent<UISprite>().color = Color.white;
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
                // Index 14 has no wave after it, so unlike the other cases it does not touch
                // m_WaveObj[iCount + 1], which would be index 15 of a 15-element array.
                case 14:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("FinalChestOpen", "ui09", "ResDATA/ATLAS/");
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
                // Here an opened chest also whitens its path segment. Example with iWave 4 and
                // iChest 3: chests 0 and 1 open yellow and 2 green, waves 1 to 4 are white, and
                // paths 0 to 2 are white.
                default:
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iChest)
                    {
                        m_WaveChest[iCount].SetIconEx("YellowChestOpen", "ui09", "ResDATA/ATLAS/");
                        m_WavePath[iCount].color = Color.white;
                        m_WaveObj[iCount + 1].GetComponent<UISprite>().color = Color.white;
                    }
                    if (iCount < GData.PlayerParams.m_MyPvEBattleData.iWave - 1)
                    {
                        m_WavePath[iCount].color = Color.white;
                    }
                    break;
            }
        }

        m_PvEPointLabel.text = GData.PlayerParams.m_MyPvEBattleData.iPvEPoint.ToString();
        // The reset counter shows string 8208 followed directly by the remaining count.
        m_ResetCountLabel.text = _STRINGDATA_.GetString(8208) + GData.PlayerParams.m_MyPvEBattleData.iResetCount;

        // Scrolls the wave path so the current wave is in view. The content moves down 150 per
        // wave while the clip centre moves up by the same amount, so position y plus clip y stays
        // -40 in every branch. For iWave 6 that is -60 - 300 = -360 and 20 + 300 = 320.
        float yaxi = -60;
        float yOffset = -150f;
        float startPos = 20;
        const float distance = 150f;

        // Waves 1 to 3 share the top position. Wave 14, wave 15 and any value outside 1 to 13 fall
        // to the last branch at the bottom of the path.
        if (GData.PlayerParams.m_MyPvEBattleData.iWave == 1 || GData.PlayerParams.m_MyPvEBattleData.iWave == 2 || GData.PlayerParams.m_MyPvEBattleData.iWave == 3)
        {
            m_WaveObject.transform.localPosition = new Vector3(0, 30, -2);
            m_WaveObject.GetComponent<UIPanel>().clipRange = new Vector4(0, -70, 720, 950);
        }
        else if (GData.PlayerParams.m_MyPvEBattleData.iWave >= 4 && GData.PlayerParams.m_MyPvEBattleData.iWave <= 13)
        {
            m_WaveObject.transform.localPosition = new Vector3(0, (yaxi + yOffset * (GData.PlayerParams.m_MyPvEBattleData.iWave - 4)), -2);
            m_WaveObject.GetComponent<UIPanel>().clipRange = new Vector4(0, (startPos + distance * (GData.PlayerParams.m_MyPvEBattleData.iWave - 4)), 720, 950);
        }
        else
        {
            m_WaveObject.transform.localPosition = new Vector3(0, -1490, -2);
            m_WaveObject.GetComponent<UIPanel>().clipRange = new Vector4(0, 1450, 720, 950);
        }
    }

    void OnShowWave(GameObject obj)
    {
        //获得点击波数（不考虑更改面板位置）
        int tarWave = Convert.ToInt32(Regex.Replace(obj.name, @"[^0-9]", string.Empty));

        // Only the current wave opens, and only when no chest is waiting. iChest + 2 == iWave
        // means the previous wave's chest (index iWave - 2) is still unclaimed: with iWave 5 and
        // iChest 3, Chest4 must be opened before Wave5 shows its defender.
        if (tarWave == GData.PlayerParams.m_MyPvEBattleData.iWave && tarWave != GData.PlayerParams.m_MyPvEBattleData.iChest + 2)
        {
            m_LabelDefName.text = GData.PlayerParams.m_MyPvEBattleData.sDefenderName;
            m_LabelWave.text = "( " + GData.PlayerParams.m_MyPvEBattleData.iWave + "/15 )";

            // Defender strings go to slots 0 to 3 in FU, FD, BU, BD order.
            SetDefenderTeamHerobj(0, GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFU);
            SetDefenderTeamHerobj(1, GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFD);
            SetDefenderTeamHerobj(2, GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBU);
            SetDefenderTeamHerobj(3, GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBD);

            // Switches to the main view with the defender preview on top.
            m_PvEBg.SetActive(true);
            m_WaveObject.SetActive(true);
            m_WaveDragPanel.SetActive(true);
            m_OtherBtnIcon.SetActive(true);
            m_PvERuleArea.gameObject.SetActive(false);
            m_PvESelectHero.SetActive(false);
            m_PvEChooseGuildMember.SetActive(false);
            m_PvEDefenderArea.SetActive(true);
            m_PvEEditTeamArea.SetActive(false);
        }
        else
        {
            //弹出提示
            if (tarWave < GData.PlayerParams.m_MyPvEBattleData.iWave)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8323));
            }
            if (tarWave == GData.PlayerParams.m_MyPvEBattleData.iChest + 2)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8324));
            }
            if (tarWave > GData.PlayerParams.m_MyPvEBattleData.iWave)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8325));
            }
        }
    }

    /// <summary>
    /// Fills one defender slot from a serialized hero string; party is the slot index 0 to 3.
    /// </summary>
    void SetDefenderTeamHerobj(int party, string aDBHero)
    {
        DB_HERO_DATA tarDBhero = new DB_HERO_DATA();

        //检测该方有无死亡的英雄（服务器未发来，或者数据异常）
        if (aDBHero == string.Empty || !tarDBhero.Parse(aDBHero))
        {
            // An empty or unparsable string shows a placeholder: hidden face and bar, level 1, the
            // rank1 sprite and 0/0 HP.
            m_ShowDefenderHeroFace[party].gameObject.SetActive(false);
            m_ShowDefenderLvLabel[party].text = "1";
            m_ShowDefenderRankSprite[party].spriteName = "rank1";
            m_DefenderHeroHpBar[party].gameObject.SetActive(false);
            m_DefenderHeroHp[party].text = "0/0";
        }
        else
        {
            // If either game-data lookup misses, the method returns without touching this slot, so
            // it keeps whatever it showed before.
            _HERODATA_ tmpHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(tarDBhero.uXID);
            if (tmpHeroData == null)
            {
                return;
            }

            _HEROGROUPDATA_ tmpHeroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(tmpHeroData.uPicid);
            if (tmpHeroGroupData == null)
            {
                return;
            }

            // ProtoHero is built from the parsed record to get nHPMax for the HP text and bar.
            ProtoHero tmp = new ProtoHero(tarDBhero);

            //如果存活
            m_ShowDefenderHeroFace[party].gameObject.SetActive(true);
            // The face is moved down by the hero group's nOffsetY plus 68.
            m_ShowDefenderHeroFace[party].transform.localPosition = new Vector3(0, -tmpHeroGroupData.nOffsetY - 68, -3);

            m_ShowDefenderHeroFace[party].LoadAndSetIconEx(tmpHeroGroupData.uSDPicID + "w-00", tmpHeroGroupData.pPicPath, "ResDATA/MERC_PIC/" + tmpHeroGroupData.pPicPath + "/", false, true);
            m_ShowDefenderLvLabel[party].text = tarDBhero.nLevel.ToString();
            m_ShowDefenderRankSprite[party].spriteName = _HERODATA_.GetPicName(tmpHeroData.cRank, GData.GetCountry().ToString());

            // iPvE_HP uses 0 for dead and -1 for full health; any other value is the remaining HP.
            if (tarDBhero.iPvE_HP == 0)//死亡
            {
                m_DefenderHeroHpBar[party].gameObject.SetActive(false);
                m_DefenderHeroHp[party].text = "0/" + tmp.nHPMax;
            }
            else if (tarDBhero.iPvE_HP == -1)//满血
            {
                m_DefenderHeroHpBar[party].gameObject.SetActive(true);
                Vector3 tmpV3 = new Vector3(124, m_DefenderHeroHpBar[party].gameObject.transform.localScale.y, m_DefenderHeroHpBar[party].gameObject.transform.localScale.z);
                m_DefenderHeroHpBar[party].gameObject.transform.localScale = tmpV3;
                m_DefenderHeroHp[party].text = tmp.nHPMax + "/" + tmp.nHPMax;
            }
            else//正常数据
            {
                m_DefenderHeroHpBar[party].gameObject.SetActive(true);
                // The bar width is 124 * HP / max HP, so 500 of 2000 HP gives 62000 / 2000 = 31.
                Vector3 tmpV3 = new Vector3(124 * tarDBhero.iPvE_HP / tmp.nHPMax, m_DefenderHeroHpBar[party].gameObject.transform.localScale.y, m_DefenderHeroHpBar[party].gameObject.transform.localScale.z);
                m_DefenderHeroHpBar[party].gameObject.transform.localScale = tmpV3;
                m_DefenderHeroHp[party].text = tarDBhero.iPvE_HP + "/" + tmp.nHPMax;
            }
        }
    }

    void OnGetChest(GameObject obj)
    {
        //获得点击宝箱index
        int chestWaveIndex = Convert.ToInt32(Regex.Replace(obj.name, @"[^0-9]", string.Empty)) - 1;

        // A chest is claimable only when it is the next unopened one (index equals iChest) and the
        // player has reached the wave after it (iWave equals index + 2). With iChest 3 and iWave
        // 5, only Chest4 qualifies.
        if (chestWaveIndex == GData.PlayerParams.m_MyPvEBattleData.iChest && 
            GData.PlayerParams.m_MyPvEBattleData.iWave == (chestWaveIndex + 2))
        {

            // A full inventory stops the claim before any packet is sent.
            if (GData.PlayerParams.IsItemFull() == true)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._GAMEDATA_<uint, _STRINGDATA_>.GetData(4917).pString);
                return;
            }

            C2M_PvEGetChest tmp = new C2M_PvEGetChest();
            // The zero-based chest index is sent.
            tmp.iChest = chestWaveIndex;
            NetworkTask.PostPacket(tmp);
        }
        else
        {
            // Indices below iChest are already opened and get string 8326; every other refused
            // index, locked chests included, gets 8327.
            if (chestWaveIndex < GData.PlayerParams.m_MyPvEBattleData.iChest)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8326));
            }
            else
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8327));
            }
        }
    }

    void OnGoBattle(GameObject obj)
    {
        //更改背景
        MainScreen.self.ChangeTitleAndBg(8215, "MapTitleBG", "mainscreen_bg", "ui01");

        // Background set "4" is fixed. Random.Range with int bounds excludes the upper bound, so
        // the variant suffix is 0 or 1.
        string tarstr = "4";
        m_MapPic.SetIconEx("battle_bg_" + tarstr + "_m_" + UnityEngine.Random.Range(0, 2), "battle_bg_" + tarstr, "ResDATA/BATTLE/BG/");
        m_MapPic.FillHeight -= 271f;
        m_MapPicBack.SetIconEx("battle_bg_" + tarstr + "_t_" + UnityEngine.Random.Range(0, 2), "battle_bg_" + tarstr, "ResDATA/BATTLE/BG/");

        //生成敌方英雄
        List<DB_HERO_DATA> DefendHeroDBList = new List<DB_HERO_DATA>();
        // Parsed defenders are collected in FU, FD, BU, BD order, and empty or unparsable strings
        // are skipped, so the list holds 0 to 4 heroes.
        DB_HERO_DATA tmpFU = new DB_HERO_DATA();
        DB_HERO_DATA tmpFD = new DB_HERO_DATA();
        DB_HERO_DATA tmpBU = new DB_HERO_DATA();
        DB_HERO_DATA tmpBD = new DB_HERO_DATA();

        // 1-based position that advances once per spawned hero and feeds the layout formula below.
        int tmpindex = 1;
        //寻找对方英雄
        if (GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFU != string.Empty &&
            tmpFU.Parse(GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFU))
        {
            DefendHeroDBList.Add(tmpFU);
        }
        if (GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFD != string.Empty &&
            tmpFD.Parse(GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroFD))
        {
            DefendHeroDBList.Add(tmpFD);
        }
        if (GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBU != string.Empty &&
            tmpBU.Parse(GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBU))
        {
            DefendHeroDBList.Add(tmpBU);
        }
        if (GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBD != string.Empty &&
            tmpBD.Parse(GData.PlayerParams.m_MyPvEBattleData.cDefenderHeroBD))
        {
            DefendHeroDBList.Add(tmpBD);
        }

        //清理上一次生成的敌方英雄
        foreach (MapHeroObj o in m_MapHeroObjList)
        {
            // Unity's overloaded null check skips entries whose objects were already destroyed.
            if (o != null)
            {
                Destroy(o.gameObject);
            }
        }
        m_MapHeroObjList.Clear();

        MapHeroObj heroObj = null;

        //生成敌方英雄
        foreach (DB_HERO_DATA hero in DefendHeroDBList)
        {
            heroObj = GData.dataLoadManager.LoadObject("MapHeroObj", "ResGUI/MapWnd/").GetComponent<MapHeroObj>();
            heroObj.transform.parent = m_HeroArea.transform;
            // x = 180 * tmpindex - 90 * count - 90 centres the row with 180 spacing. Four heroes
            // sit at -270, -90, 90 and 270, two at -90 and 90, and one at 0.
            heroObj.transform.localPosition = new Vector3((tmpindex - DefendHeroDBList.Count) * 90 + (tmpindex - 1) * 90, 104, 0);
            heroObj.transform.eulerAngles = Vector3.zero;
            heroObj.transform.localScale = Vector3.one;
            NGUITools.SetActive(heroObj.gameObject, true);
            heroObj.SetPvPHero(hero);
            tmpindex++;

            m_MapHeroObjList.Add(heroObj);
        }

        //进入选择界面
        for (int iCount = 0; iCount < 4; iCount++)
        {
            // Refills the team slots from the lineup OnBattleStart saved under "PvEAct0" to
            // "PvEAct3". A missing key reads as an empty string, which leaves the slot empty.
            SetEditTeamHeroByuID(PlayerPrefs.GetString("PvEAct" + iCount), iCount);
        }
        OpenPvEEditTeamWnd();

        // Pushes the edit-team screen onto the back-key stack.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVE_EDITTEAM_WND);
    }

    /// <summary>
    /// Puts one saved hero id into team slot place, or empties the slot. Both "" and "0" mean
    /// empty, and "0" is what OnBattleStart writes for an empty slot.
    /// </summary>
    void SetEditTeamHeroByuID(string id, int place)
    {
        if (id == string.Empty || id == "0")
        {
            m_EditTemObjs[place].Reset();
            return;
        }

        // Own heroes are looked up by unique id in m_HeroDatas.
        long tmpid = System.Convert.ToInt64(id);

        if (GData.PlayerParams.m_HeroDatas.ContainsKey(tmpid))
        {
            if (GData.PlayerParams.m_HeroDatas[tmpid].iPvE_HP == 0)//血量为0不能出战
            {
                m_EditTemObjs[place].Reset();
            }
            else
            {
                m_EditTemObjs[place].UpdateData(GData.PlayerParams.m_HeroDatas[tmpid], true);
            }
        }
        else
        {
            // Any id not found among the player's own heroes is taken as the hired hero. The slot
            // is filled from cFriendHeroData without comparing ids, or emptied when no hero is
            // hired.
            if (GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData == string.Empty)
            {
                m_EditTemObjs[place].Reset();
                return;
            }

            DB_HERO_DATA tmp = new DB_HERO_DATA();
            tmp.Parse(GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData);

            if (tmp.iPvE_HP == 0)//血量为0不能出战
            {
                m_EditTemObjs[place].Reset();
            }
            else
            {
                m_EditTemObjs[place].UpdateData(tmp, true);
            }
        }
    }

    void OnEditTeamHero(GameObject obj)
    {
        // "EditTemObj3" gives slot 2 once 1 is subtracted.
        int heroPosNum = Convert.ToInt32(Regex.Replace(obj.name, @"[^0-9]", string.Empty));
        m_cPosNum = (byte)(heroPosNum - 1);

        //Sort
        OnSortHero(m_SortHeroBtnList[PlayerPrefs.GetInt("SortPvEHero", 0)]);

        // Shows only the hero picker, after the list was rebuilt above in the order saved under
        // "SortPvEHero", default 0.
        m_PvEBg.SetActive(false);
        m_WaveObject.SetActive(false);
        m_WaveDragPanel.SetActive(false);
        m_OtherBtnIcon.SetActive(false);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(true);
        m_PvEChooseGuildMember.SetActive(false);
        m_PvEDefenderArea.SetActive(false);
        m_SortHeroBtnListObj.SetActive(false);
        m_PvEEditTeamArea.SetActive(false);

        // SelectHero ends with BackKeys.self.PlayBack, stepping back from the entry pushed here.
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVE_SELECTHERO_WND);
    }

    void OnNoGoBattle(GameObject obj)
    {
        // Declining the fight returns to the wave view, which also hides the defender preview.
        OpenPvEMainWnd();
    }

    void OnChangeDefByMoney(GameObject obj)
    {
        //无花费不允许
        if (m_ChangeDefMoney == 0)
        {
            return;
        }

        // Money is checked against the cost before asking. The request is sent only after the
        // player confirms.
        if (GData.PlayerParams.m_SelfData.nMoney < m_ChangeDefMoney)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(4317));
            return;
        }

        // Records which currency the confirm callback should send.
        m_ChooseChangeDefType = 0;
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), String.Format(TELRELIN.GameData._STRINGDATA_.GetString(8338), m_ChangeDefMoney),
            ConfirmToChangeDef, null);
    }

    void OnChangeDefByPoint(GameObject obj)
    {
        //无花费不允许
        if (m_ChangeDefPoint == 0)
        {
            return;
        }

        // Points come from GetPoints, a different balance from m_SelfData.nMoney used for the
        // money option.
        if (GData.PlayerParams.GetPoints() < m_ChangeDefPoint)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(4313));
            return;
        }

        m_ChooseChangeDefType = 1;
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), String.Format(TELRELIN.GameData._STRINGDATA_.GetString(8339), m_ChangeDefPoint),
            ConfirmToChangeDef, null);
    }

    //获取Other Wnd中Change Def花费
    void GetChangeDefCost()
    {
        // Waves are priced in pairs: the money product id is 9203 + (iWave - 1) / 2 and the point
        // id is 9210 + (iWave - 1) / 2, so wave 7 uses 9206 and 9213. Wave 15 or any other value
        // leaves both costs at 0, and Start then hides both buttons.
        switch (GData.PlayerParams.m_MyPvEBattleData.iWave)
        {
            case 1:
            case 2:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9203).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9210).uShopProductPrice;
                break;
            case 3:
            case 4:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9204).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9211).uShopProductPrice;
                break;
            case 5:
            case 6:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9205).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9212).uShopProductPrice;
                break;
            case 7:
            case 8:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9206).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9213).uShopProductPrice;
                break;
            case 9:
            case 10:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9207).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9214).uShopProductPrice;
                break;
            case 11:
            case 12:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9208).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9215).uShopProductPrice;
                break;
            case 13:
            case 14:
                m_ChangeDefMoney = (int)GData.PlayerParams.GetSpecialProduct(9209).uShopProductPrice;
                m_ChangeDefPoint = (int)GData.PlayerParams.GetSpecialProduct(9216).uShopProductPrice;
                break;
            default:
                break;
        }
    }

    void ConfirmToChangeDef()
    {
        // Nothing on screen changes here; the request only carries the currency type chosen when
        // the dialog was opened.
        C2M_PvEChangeDef tmp = new C2M_PvEChangeDef();
        tmp.bType = m_ChooseChangeDefType;
        NetworkTask.PostPacket(tmp);
    }

    void OnRuleShow(GameObject obj)
    {
        // Overlays the rule panel without hiding the current view.
        m_PvERuleArea.gameObject.SetActive(true);
        m_PvERuleArea.PlayAnim(true);
    }

    void OnEmploymentShow(GameObject obj)
    {
        // Only one hero can be hired. Once cFriendHeroData is set, the request is refused with
        // string 8312.
        if (GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData != string.Empty)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8312));
            return;
        }

        //向服务器请求
        C2M_PvELoadGuildMember tmp = new C2M_PvELoadGuildMember();
        // The request carries no fields, and the back-key entry below is pushed right away rather
        // than when a member list is shown.
        NetworkTask.PostPacket(tmp);

        //进入界面，添加回退
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVE_CHOOSE_GUILDMEMBER_WND);
    }

    void OnShowMemberObj(List<MemberObj> tarMemberObjs)
    {
        //使得显示区域正确
        m_GuildMemberReset.panel.clipRange = new Vector4(0, -20, 720, 750);
        // Resets the list to its top: clip centre y -20 and height 750 at local position 0, the
        // values UpdateMemberWidges reads.
        m_GuildMemberReset.gameObject.transform.localPosition = new Vector3(0, 0, -50);

        SpringPanel tmpSp = m_GuildMemberReset.gameObject.GetComponent<SpringPanel>();

        // Removing SpringPanel stops any scroll animation still running, which would otherwise
        // move the list away from the reset position.
        if (tmpSp != null)
        {
            Destroy(tmpSp);
        }

        //Go
        if (m_PvEGuildObjList.Count() != 0)
        {
            foreach (PvEGuildObj o in m_PvEGuildObjList)
            {
                DestroyObject(o.gameObject);
            }
        }

        m_PvEGuildObjList.Clear();

        //以6个一列排序
        for (int iColumn = 0; iColumn < 6; iColumn++)
        {
            // Members are visited in six interleaved groups (indices c, c+6, c+12 and so on). The
            // first of each group is created from the prefab and later ones are cloned from the
            // previous item, so there are at most six Create calls. The position depends only on
            // the index and forms one column spaced 150 apart: with 8 members, group 0 places
            // indices 0 and 6 at y 0 and -900.
            PvEGuildObj tmpObjFull = null;

            for (int iCurrentNum = 0; iCurrentNum * 6 + iColumn < tarMemberObjs.Count; iCurrentNum++)
            {
                //当前格子位置
                Vector3 tmpPos = new Vector3(0, 0 - 150 * (iCurrentNum * 6 + iColumn), -5);

                if (tmpObjFull == null)
                {
                    //生成第一个
                    PvEGuildObj tmpObj = PvEGuildObj.Create(m_GuildMemberListArea.transform, tmpPos, tarMemberObjs[iCurrentNum * 6 + iColumn], SelectMemberObj);
                    m_PvEGuildObjList.Add(tmpObj);
                    tmpObjFull = tmpObj;
                }
                else
                {
                    tmpObjFull = PvEGuildObj.Clone(tmpObjFull, tmpPos, tarMemberObjs[iCurrentNum * 6 + iColumn], SelectMemberObj);
                    m_PvEGuildObjList.Add(tmpObjFull);
                }

                // New items start disabled, so UpdateMemberWidges, called below, loads data only
                // for those in view.
                tmpObjFull.enabled = false;
            }
        }

        //重排
        UpdateMemberWidges();
    }

    void SelectMemberObj(MemberObj aMemberObj)
    {
        //判断是否能够Buy
        _HERODATA_ tmpHeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(aMemberObj.mainHeroDBData.uXID);
        // A missing hero record is treated like an unaffordable one: both show string 8314 and
        // stop. The commission compared here is the same value shown in the confirmation text.
        if (tmpHeroData == null || tmpHeroData.GetCommission(aMemberObj.mainHeroDBData) > GData.PlayerParams.m_SelfData.nMoney)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8314));
            return;
        }

        // The chosen member's ids are kept for ConfirmToEmployment, because the dialog callback
        // takes no arguments.
        m_EmploymentAid = aMemberObj.lAid;
        m_EmploymentGid = aMemberObj.lGid;

        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), String.Format(TELRELIN.GameData._STRINGDATA_.GetString(8334), tmpHeroData.GetCommission(aMemberObj.mainHeroDBData)),
             ConfirmToEmployment, null);
    }

    void ConfirmToEmployment()
    {
        C2M_PvEEmploymentFriend tmp = new C2M_PvEEmploymentFriend();
        // Sends the account id as lInviteID and the guild id as lGuildID.
        tmp.lInviteID = m_EmploymentAid;
        tmp.lGuildID = m_EmploymentGid;
        NetworkTask.PostPacket(tmp);
    }

    void UpdateMemberWidges()
    {
        // Computes the visible window in list-area coordinates: clip centre plus or minus half the
        // size, with y shifted by the list area's local y and widened by 75, half the 150 row
        // spacing. With the reset clip (0, -20, 720, 750) and the list at y 0, y runs from -470 to
        // 430, so rows from 0 down to -450 are enabled and -600 is not.
        float xDisplayMin = m_GuildMemberReset.panel.clipRange.x - m_GuildMemberReset.panel.clipRange.z / 2f;
        float xDisplayMax = m_GuildMemberReset.panel.clipRange.x + m_GuildMemberReset.panel.clipRange.z / 2f;
        float yDisplayMin = (m_GuildMemberReset.panel.clipRange.y - m_GuildMemberReset.panel.clipRange.w / 2f - m_GuildMemberListArea.transform.localPosition.y) - (0 + 75);
        float yDisplayMax = (m_GuildMemberReset.panel.clipRange.y + m_GuildMemberReset.panel.clipRange.w / 2f - m_GuildMemberListArea.transform.localPosition.y) + (0 + 75);

        foreach (PvEGuildObj o in m_PvEGuildObjList)
        {
            bool wasEnabled = o.enabled;
            o.enabled = (o.m_Center.x >= xDisplayMin) && (o.m_Center.x <= xDisplayMax) && (o.m_Center.y >= yDisplayMin) && (o.m_Center.y <= yDisplayMax);
            // Data is loaded only on the change from disabled to enabled, so an item already in
            // view is not refilled every frame.
            if (!wasEnabled && o.enabled)
            {
                o.SetData();
                o.m_HeroBall.UpdateDataForFriend(o.m_GuildMemberObj.mainHeroDBData);
            }

            if (o.enabled)
            {
                // Enabled items are snapped to their stored m_Center.
                o.transform.localPosition = o.m_Center;
            }
        }

        m_GuildMemberReset.panel.Refresh();
    }

    void OnSortGuildMember(GameObject obj)
    {
        // tmp is the same list object as m_MemberObjList, so sorting it reorders the stored list.
        List<MemberObj> tmp = m_MemberObjList;

        // Each click moves to the next of eight orders and wraps after 7. With nothing saved, the
        // first click gives order 1.
        int tmpOrder = (PlayerPrefs.GetInt("SortPvEMember", 0) + 1) % 8;

        switch (tmpOrder)
        {
            case 0:
                // The HP, ATK and DEF orders build ProtoHero values inside the comparer on every
                // comparison; the minus sign makes them descending.
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    ProtoHero xTmp = new ProtoHero(x.mainHeroDBData);
                    ProtoHero yTmp = new ProtoHero(y.mainHeroDBData);

                    return -xTmp.nHPMax.CompareTo(yTmp.nHPMax);
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1165);
                break;
            case 1:
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    ProtoHero xTmp = new ProtoHero(x.mainHeroDBData);
                    ProtoHero yTmp = new ProtoHero(y.mainHeroDBData);

                    return -xTmp.nATK.CompareTo(yTmp.nATK);
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1166);
                break;
            case 2:
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    ProtoHero xTmp = new ProtoHero(x.mainHeroDBData);
                    ProtoHero yTmp = new ProtoHero(y.mainHeroDBData);

                    return -xTmp.nDEF.CompareTo(yTmp.nDEF);
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1167);
                break;
            case 3:
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    return -(x.mainHeroDBData.nLevel.CompareTo(y.mainHeroDBData.nLevel));
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1116);
                break;
            case 4:
                // Order 4 is level ascending, the reverse of order 3. Ranks follow the same
                // pattern in orders 5 and 6.
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    return (x.mainHeroDBData.nLevel.CompareTo(y.mainHeroDBData.nLevel));
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1170);
                break;
            case 5:
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    _HERODATA_ xTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(x.mainHeroDBData.uXID);
                    _HERODATA_ yTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(y.mainHeroDBData.uXID);
                    return -(xTmp.cRank.CompareTo(yTmp.cRank));
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1123);
                break;
            case 6:
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    _HERODATA_ xTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(x.mainHeroDBData.uXID);
                    _HERODATA_ yTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(y.mainHeroDBData.uXID);
                    return (xTmp.cRank.CompareTo(yTmp.cRank));
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1171);
                break;
            case 7:
                // Order 7 sorts by attribute, ascending.
                tmp.Sort(delegate(MemberObj x, MemberObj y) {
                    _HERODATA_ xTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(x.mainHeroDBData.uXID);
                    _HERODATA_ yTmp = _GAMEDATA_<uint, _HERODATA_>.GetData(y.mainHeroDBData.uXID);
                    return (xTmp.cAttrib.CompareTo(yTmp.cAttrib));
                });
                m_LabelSortGuildemberType.text = _STRINGDATA_.GetString(1168);
                break;
            default:
                break;
        }

        // Saved so the next click continues from this order.
        PlayerPrefs.SetInt("SortPvEMember", tmpOrder);

        OnShowMemberObj(tmp);
    }

    void OnShowChooseHero(List<DB_HERO_DATA> tarHeros)
    {
        if (m_PvEHeroBallList.Count() != 0)
        {
            foreach (PvEHeroBall o in m_PvEHeroBallList)
            {
                DestroyObject(o.gameObject);
            }
        }

        m_PvEHeroBallList.Clear();


        // Uses the same create-then-clone scheme as OnShowMemberObj, with fifteen groups.
        // Positions form a three-column grid from the index: x is -238, 0 or 238 from index % 3,
        // and y drops 170 per row of three, so index 7 lands at (0, -340).
        for (int iCurrentColumn = 0; iCurrentColumn < 15; iCurrentColumn++)
        {
            PvEHeroBall tmpObjFull = null;

            for (int iCurrentNum = 0; iCurrentNum * 15 + iCurrentColumn < tarHeros.Count; iCurrentNum++)
            {
                Vector3 tmpPos = new Vector3(-238 + 238 * (iCurrentColumn % 3), 0 - 170 * ((iCurrentNum * 15 + iCurrentColumn) / 3), -50);

                if (tmpObjFull == null)
                {
                    PvEHeroBall tmpObj = PvEHeroBall.Create(m_HeroListArea.transform, tmpPos, tarHeros[iCurrentNum * 15 + iCurrentColumn], SelectHero);
                    m_PvEHeroBallList.Add(tmpObj);
                    tmpObjFull = tmpObj;
                }
                else
                {
                    tmpObjFull = PvEHeroBall.Clone(tmpObjFull, tmpPos, tarHeros[iCurrentNum * 15 + iCurrentColumn], SelectHero);
                    m_PvEHeroBallList.Add(tmpObjFull);
                }

                // Items start disabled; UpdateHeroWidges enables those in view.
                tmpObjFull.enabled = false;
            }
        }

        UpdateHeroWidges();
    }

    /// <summary>
    /// Puts aHero into slot m_cPosNum without placing a hero that sits in another slot a second
    /// time, then steps back. Picking the hero already in this slot empties it. Picking one from
    /// another slot swaps the two heroes, or moves it when this slot was empty. Otherwise the hero
    /// simply goes in, replacing any occupant.
    /// </summary>
    void SelectHero(DB_HERO_DATA aHero)
    {
        bool isExchange = false;

        if (m_EditTemObjs[m_cPosNum].m_HeroDBData != null)
        {
            if (m_EditTemObjs[m_cPosNum].m_HeroDBData.lUniqID == aHero.lUniqID)//对换位置，点击的是出战的
            {
                m_EditTemObjs[m_cPosNum].Reset();
                isExchange = true;
            }
            else
            {
                // Looks for aHero in the other three slots; when found, the two slots trade
                // heroes.
                for (int iCount = 0; iCount < 4; iCount++)
                {
                    if (iCount == m_cPosNum)
                    {
                        continue;
                    }

                    if (m_EditTemObjs[iCount].m_HeroDBData == null)
                    {
                        continue;
                    }

                    if (m_EditTemObjs[iCount].m_HeroDBData.lUniqID == aHero.lUniqID)
                    {
                        DB_HERO_DATA tmp = m_EditTemObjs[m_cPosNum].m_HeroDBData;

                        m_EditTemObjs[m_cPosNum].UpdateData(aHero, true);
                        m_EditTemObjs[iCount].UpdateData(tmp, true);

                        isExchange = true;

                        break;
                    }
                }
            }
        }
        else
        {
            // This slot is empty: if aHero sits in another slot, it moves here and that slot is
            // cleared.
            for (int iCount = 0; iCount < 4; iCount++)
            {
                if (iCount == m_cPosNum)
                {
                    continue;
                }

                if (m_EditTemObjs[iCount].m_HeroDBData == null)
                {
                    continue;
                }

                if (m_EditTemObjs[iCount].m_HeroDBData.lUniqID == aHero.lUniqID)
                {
                    m_EditTemObjs[m_cPosNum].UpdateData(aHero, true);
                    m_EditTemObjs[iCount].Reset();
                    isExchange = true;
                    break;
                }
            }
        }

        // No match in any other slot, so the hero is placed, replacing any previous occupant.
        if (!isExchange)
        {
            m_EditTemObjs[m_cPosNum].UpdateData(aHero, true);
        }

        // Steps back on the back-key stack, matching the entry OnEditTeamHero pushed when the
        // picker opened.
        BackKeys.self.PlayBack();
    }

    void UpdateHeroWidges()
    {
        // Same culling as UpdateMemberWidges, widened by 85, half the 170 row spacing of the hero
        // grid.
        float xDisplayMin = m_HeroReset.panel.clipRange.x - m_HeroReset.panel.clipRange.z / 2f;
        float xDisplayMax = m_HeroReset.panel.clipRange.x + m_HeroReset.panel.clipRange.z / 2f;
        float yDisplayMin = (m_HeroReset.panel.clipRange.y - m_HeroReset.panel.clipRange.w / 2f - m_HeroListArea.transform.localPosition.y) - (0 + 85);
        float yDisplayMax = (m_HeroReset.panel.clipRange.y + m_HeroReset.panel.clipRange.w / 2f - m_HeroListArea.transform.localPosition.y) + (0 + 85);

        foreach (PvEHeroBall o in m_PvEHeroBallList)
        {
            bool wasEnabled = o.enabled;
            o.enabled = (o.m_Center.x >= xDisplayMin) && (o.m_Center.x <= xDisplayMax) && (o.m_Center.y >= yDisplayMin) && (o.m_Center.y <= yDisplayMax);
            // Only items that just came into view call UpdateData.
            if (!wasEnabled && o.enabled)
            {
                o.UpdateData();
            }

            if (o.enabled)
            {
                o.transform.localPosition = o.m_Center;
            }
        }

        m_HeroReset.panel.Refresh();
    }

    void OnSortHero(GameObject obj)
    {
        // The digit 0 to 8 from "SortHeroBtnN" selects the order below.
        int tarWave = Convert.ToInt32(Regex.Replace(obj.name, @"[^0-9]", string.Empty));

        List<DB_HERO_DATA> tmp = new List<DB_HERO_DATA>();

        // Candidates are owned heroes that CanInTeam accepts, plus the hired hero parsed from
        // cFriendHeroData when one exists.
        foreach (DB_HERO_DATA o in GData.PlayerParams.m_HeroDatas.Values)
        {
            if (_HERODATA_.CanInTeam(o.uXID))
            {
                tmp.Add(o);
            }
        }

        if (GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData != string.Empty)
        {
            DB_HERO_DATA tmpData = new DB_HERO_DATA();
            tmpData.Parse(GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData);
            tmp.Add(tmpData);
        }

        // With no candidates the method returns early: the list, label and saved sort stay as they
        // were, and the sort menu is not hidden.
        if (tmp == null || tmp.Count == 0)
        {
            return;
        }

        switch (tarWave)
        {
            // Order 0 only reverses the collection order of m_HeroDatas.Values, which puts the
            // hired hero, added last, first.
            case 0:
                tmp.Reverse();
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1124);
                break;
            case 1:
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y) 
                {
                    ProtoHero xTmp = new ProtoHero(x);
                    ProtoHero yTmp = new ProtoHero(y);

                    return -xTmp.nHPMax.CompareTo(yTmp.nHPMax);
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1165);
                break;
            case 2:
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y) 
                {
                    ProtoHero xTmp = new ProtoHero(x);
                    ProtoHero yTmp = new ProtoHero(y);

                    return -xTmp.nATK.CompareTo(yTmp.nATK);
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1166);
                break;
            case 3:
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y) 
                {
                    ProtoHero xTmp = new ProtoHero(x);
                    ProtoHero yTmp = new ProtoHero(y);

                    return -xTmp.nDEF.CompareTo(yTmp.nDEF);
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1167);
                break;
            case 4:
                // Orders 4 and 5 are level descending and ascending, 6 and 7 rank descending and
                // ascending, and 8 attribute ascending.
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y) { return -(x.nLevel.CompareTo(y.nLevel)); });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1116);
                break;
            case 5:
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y) { return (x.nLevel.CompareTo(y.nLevel)); });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1170);
                break;
            case 6:
                //比较品质
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                {
                    return -(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(x.uXID).cRank.CompareTo(
                            TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(y.uXID).cRank));
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1123);
                break;
            case 7:
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                {
                    return (TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(x.uXID).cRank.CompareTo(
                            TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(y.uXID).cRank));
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1171);
                break;
            case 8:
                //比较属性
                tmp.Sort(delegate(DB_HERO_DATA x, DB_HERO_DATA y)
                {
                    return (TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(x.uXID).cAttrib.CompareTo(
                            TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(y.uXID).cAttrib));
                });
                m_LabelSortHeroType.text = _STRINGDATA_.GetString(1168);
                break;
            default:
                break;
        }
        //给Num赋值
        m_LabelHeroNum.text = tmp.Count + "/" + GData.PlayerParams.GetHeroLimit();

        // Saved so OnEditTeamHero reopens the list in this order.
        PlayerPrefs.SetInt("SortPvEHero", tarWave);

        OnShowChooseHero(tmp);
        m_SortHeroBtnListObj.SetActive(false);
    }

    void OnReset(GameObject obj)
    {
        // Resets are refused when none remain. Otherwise the player confirms string 8332 before
        // ConfirmToReset posts the request.
        if (GData.PlayerParams.m_MyPvEBattleData.iResetCount <= 0)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8311));
            return;
        }

        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8332),
             ConfirmToReset, null);
    }

    void ConfirmToReset()
    {
        // The reset request carries no fields.
        C2M_PvEReset tmp = new C2M_PvEReset();

        NetworkTask.PostPacket(tmp);
    }

    void OnShowSortArea(GameObject obj)
    {
        // OnSortHero hides the sort menu again after a choice, and so do the panel-switching
        // methods that list it.
        m_SortHeroBtnListObj.SetActive(true);
    }

    public void OnBonus(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        // A new shop window is loaded on every call, parented to m_Self and placed 100 units along
        // negative z from it. Its back-key entry records PVE_WND with the shop.
        m_PvEShopWnd = GData.dataLoadManager.LoadObject("PvEShopWnd", "ResGUI/MapWnd/").GetComponent<PvEShopWnd>();
        m_PvEShopWnd.transform.parent = m_Self.transform;
        m_PvEShopWnd.transform.position = m_Self.transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(m_PvEShopWnd.gameObject, true);
        m_PvEShopWnd.ObjShow(true, aProductDatas);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVE_WND, BackKeys.BackBtnType.PVE_SHOP_WND);
    }

    void OnBattleStart(GameObject obj)
    {
        //存入本地
        for (int iCount = 0; iCount < 4; iCount++)
        {
            // Each slot is saved as lUniqID or "0", the two forms SetEditTeamHeroByuID reads back
            // when OnGoBattle restores the lineup.
            if (m_EditTemObjs[iCount].m_HeroDBData == null)
            {
                PlayerPrefs.SetString("PvEAct" + iCount, "0");
            }
            else
            {
                PlayerPrefs.SetString("PvEAct" + iCount, m_EditTemObjs[iCount].m_HeroDBData.lUniqID.ToString());
            }
        }
        // Save writes the preferences to disk now. In the request below, slot 0 goes out as FU, 1
        // as BU, 2 as FD and 3 as BD, and an empty slot as id 0.
        PlayerPrefs.Save();

        //发送战斗请求
        NetworkTask.PostPacket(new C2M_PvECreateBattle()
        {
            lHeroiIDFU = (m_EditTemObjs[0].m_HeroDBData != null ? m_EditTemObjs[0].m_HeroDBData.lUniqID : 0),
            lHeroiIDBU = (m_EditTemObjs[1].m_HeroDBData != null ? m_EditTemObjs[1].m_HeroDBData.lUniqID : 0),
            lHeroiIDFD = (m_EditTemObjs[2].m_HeroDBData != null ? m_EditTemObjs[2].m_HeroDBData.lUniqID : 0),
            lHeroiIDBD = (m_EditTemObjs[3].m_HeroDBData != null ? m_EditTemObjs[3].m_HeroDBData.lUniqID : 0)
        });
    }

    void OnRebirth(GameObject obj)
    {
        // Rebirth is priced by special product 9201 and compared with iPvEPoint rather than money.
        // The price is shown in string 8333 before ConfirmToRebirth posts the request.
        DB_SHOP_ITEM_DATA tarRebirthProduct = GData.PlayerParams.GetSpecialProduct(9201);

        if (GData.PlayerParams.m_MyPvEBattleData.iPvEPoint < tarRebirthProduct.uShopProductPrice)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8322));
            return;
        }

        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), String.Format(TELRELIN.GameData._STRINGDATA_.GetString(8333), tarRebirthProduct.uShopProductPrice),
            ConfirmToRebirth, null);
    }

    void ConfirmToRebirth()
    {
        C2M_PvERebirth tmp = new C2M_PvERebirth();
        NetworkTask.PostPacket(tmp);
    }

#region public
    //SetPvEWnd
    public void SetPvEWnd()
    {
        //设置界面头部
        MainScreen.self.ChangeTitleAndBg(8318, "MapTitleBG", "mainscreen_bg", "ui01");
        // Redraws all wave, chest, label and scroll state from the current battle data; the
        // change-defender costs are not recalculated here.
        InitShow();
    }
    
    //当前数据发生变化，刷新界面上显示的当前用户数据（该数据为共有数据）
    public void SetMyPvEData()
    {
        //PvE Point
        m_PvEPointLabel.text = GData.PlayerParams.m_MyPvEBattleData.iPvEPoint.ToString();

        //Edit Team
        foreach (EditTeamObj o in m_EditTemObjs)
        {
            // Refreshes each filled team slot with the latest hero record. Slots whose hero is not
            // owned are refilled from cFriendHeroData, and are left unchanged when no hero is
            // hired. Wave and chest graphics are not redrawn.
            if (o.m_HeroDBData == null)
            {
                continue;
            }

            if (GData.PlayerParams.m_HeroDatas.ContainsKey(o.m_HeroDBData.lUniqID))
            {
                o.UpdateData(GData.PlayerParams.m_HeroDatas[o.m_HeroDBData.lUniqID], true);
            }
            else
            {
                if (GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData == string.Empty)
                {
                    continue;
                }

                DB_HERO_DATA tmp = new DB_HERO_DATA();
                tmp.Parse(GData.PlayerParams.m_MyPvEBattleData.cFriendHeroData);
                o.UpdateData(tmp, true);
            }
        }
    }

    public void SetPvEWndByGuildChoose()
    {
        //设置界面头部
        MainScreen.self.ChangeTitleAndBg(8318, "MapTitleBG", "mainscreen_bg", "ui01");
        // Redraws the wave view, steps back once on the back-key stack and shows string 8335.
        InitShow();
        BackKeys.self.PlayBack();
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8335));
    }

    //ChooseFriend
    public void SetGuildMemberObj(MemberObj[] allMemberObjs)
    {
        MainScreen.self.ChangeTitleAndBg(8301, "MapTitleBG", "mainscreen_bg", "ui01");
        List<MemberObj> tmp = new List<MemberObj>();

        foreach (MemberObj o in allMemberObjs)
        {
            // The player's own account is left out by comparing lAid with login_id.
            if (o.lAid != GData.PlayerParams.m_SelfData.login_id)
            {
                tmp.Add(o);
            }
        }

        // When no other member remains, nothing is shown and m_MemberObjList keeps its previous
        // contents.
        if (tmp == null || tmp.Count == 0)
        {
            return;
        }

        // Kept so OnSortGuildMember can re-sort the same members later.
        m_MemberObjList = tmp;

        OnShowMemberObj(m_MemberObjList);

        m_PvEBg.SetActive(false);
        m_WaveObject.SetActive(false);
        m_WaveDragPanel.SetActive(false);
        m_OtherBtnIcon.SetActive(false);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(false);
        m_PvEChooseGuildMember.SetActive(true);
        m_PvEDefenderArea.SetActive(false);
        m_PvEEditTeamArea.SetActive(false);

        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVE_CHOOSE_GUILDMEMBER_WND);
    }

    public void OpenPvEMainWnd()
    {
        // Returns to the wave view under title 8318; unlike ClosePvEEditWnd it also hides the
        // defender preview.
        MainScreen.self.ChangeTitleAndBg(8318, "MapTitleBG", "mainscreen_bg", "ui01");
        m_PvEBg.SetActive(true);
        m_WaveObject.SetActive(true);
        m_WaveDragPanel.SetActive(true);
        m_OtherBtnIcon.SetActive(true);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(false);
        m_PvEChooseGuildMember.SetActive(false);
        m_PvEDefenderArea.SetActive(false);
        m_PvEEditTeamArea.SetActive(false);
    }

    public void ClosePvEEditWnd()
    {
        // Leaves team editing for the wave view with the defender preview still shown, and does
        // not change the title.
        m_PvEBg.SetActive(true);
        m_WaveObject.SetActive(true);
        m_WaveDragPanel.SetActive(true);
        m_OtherBtnIcon.SetActive(true);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(false);
        m_PvEChooseGuildMember.SetActive(false);
        m_PvEDefenderArea.SetActive(true);
        m_PvEEditTeamArea.SetActive(false);       
    }

    public void OpenPvEEditTeamWnd()
    {
        //设置界面头部
		MainScreen.self.ChangeTitleAndBg(8215, "MapTitleBG", "mainscreen_bg", "ui01");
        // Only the team editor stays visible, under title 8215, the same title OnGoBattle sets.
        m_PvEBg.SetActive(false);
        m_WaveObject.SetActive(false);
        m_WaveDragPanel.SetActive(false);
        m_OtherBtnIcon.SetActive(false);
        m_PvERuleArea.gameObject.SetActive(false);
        m_PvESelectHero.SetActive(false);
        m_PvEChooseGuildMember.SetActive(false);
        m_PvEDefenderArea.SetActive(false);
		m_SortHeroBtnListObj.SetActive(false);
        m_PvEEditTeamArea.SetActive(true);
    }

    public void CreateCloudObj(int num = 1)
    {
        // Each cloud is parented to m_Self's wave content and starts at this window's local
        // position; num defaults to 1, and Start asks for 15.
        for (int iCount = 0; iCount < num; iCount++)
		{
            CloudObj.Create(m_Self.m_WaveObject.transform, this.gameObject.transform.localPosition, 1650, -400, -650f, 650f);
		}
    }

#endregion
}
