/*
 * Drives an NGUI battle-result window: one of the Create overloads loads the prefab, attaches it
 * under a parent and calls Execute, which stores the outcome, fills labels and reward icons
 * through Init, then starts PlayWinAnim or PlayLoseAnim as a coroutine. Player clicks (OnClick)
 * and the four lose buttons feed ExecutePhase, a small state machine held in m_PhaseValue. The
 * first call during the intro jumps every tween to its final state through BreakBaseAnim, and
 * later calls walk through the share, friend-invite and end phases before routing to another
 * main-screen window. m_Rank chooses between reward mode (negative, values read from m_ptl) and
 * rank mode (zero or more, values read from the player's own data), and several flags keep the
 * voice, the extra-item alert and the level-up tip from firing twice.
 */
using UnityEngine;
using System.Collections;
using TELRELIN;
using TELRELIN.GameData;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class BattleReportWnd : MonoBehaviour {
    /// <summary>
    /// Target window opened once the phase machine reaches PHASE_END; it is chosen by the lose
    /// buttons, and NONE takes the default branch of that switch.
    /// </summary>
    private enum CALLING_WND : byte { NONE = 0, MAIN_WND, HERO_WND, WORK_SHOP_WND, QUEST_WND, MELTING_POT_WND }
    /// <summary>
    /// PHASE_BASE starts at 1 and the rest follow in declared order, but ExecutePhase moves between
    /// them by explicit assignment, not by incrementing.
    /// </summary>
    private enum PHASE_TYPE  : byte { PHASE_BASE = 1, PHASE_FINAL, PHASE_ADD_FRIEND, PHASE_END, PHASE_FB_SHARE}

    public Animation m_Fan;
    public GameObject m_FanParent;
    public GameObject m_DetailedInfo_WIN;
    public GameObject m_DetailedInfo_LOSE;

    public GameObject m_DialogSection;
    public UISprite m_Black;

    public UILabel m_ReportName;
    public UILabel m_RepotTalk;

    public UILabel m_PlayerExp;
    public UISprite m_PlayerExpBar;
    public UILabel m_PlayerNeededExp;
    public UILabel m_PlayerMoney;
    public UILabel m_MeltingPotExp;
    public UILabel m_MeltingPotWarning;

    public UILabel m_PvPRankUp;

    public UISprite m_HeroStand;
    public GameObject m_HeroStandParent;

    /// <summary>
    /// The four arrays here are indexed in parallel by slot, so m_TreasureBox, m_SmokeAnim and
    /// m_RewardItemIcon must each be at least as long as m_TreasureBoxContainer.
    /// </summary>
    public GameObject[] m_TreasureBoxContainer;
    public GameObject m_TotalTreasureBox;
    public UISprite[] m_TreasureBox;
    public UISpriteAnimation[] m_SmokeAnim;
    public UISprite[] m_RewardItemIcon;

    public UISprite m_SpriteText01;
    public UISprite m_SpriteText02;

    public GameObject m_SpriteText01Parent;
    public GameObject m_SpriteText02Parent;

    public GameObject m_PlayerExpBarParent;

    public LvUpTip m_LvUpTip;
    public GameObject m_Effect;

    /// <summary>
    /// Needs at least four entries: Start wires index 0 to the quest window, 1 to the workshop, 2
    /// to the hero window and 3 to the melting pot.
    /// </summary>
    public GameObject[] LoseBtn;

    /// <summary>
    /// Becomes true once the hero stand sprite has loaded (SetHeroIcon); both animation coroutines
    /// spin on it before sliding the hero in.
    /// </summary>
    private bool m_bHeroPic;
    /// <summary>
    /// Set true while an intro animation runs and false when it finishes or is skipped through
    /// ExecutePhase.
    /// </summary>
    private bool m_bPlayAnim;
    /// <summary>
    /// Shared by the animations and BreakBaseAnim so that skipping after the voice has started does
    /// not play it a second time.
    /// </summary>
    private bool m_bPlayVoice;
    /// <summary>
    /// Keeps the extra-item alert to one showing, whether OpenTreasureBoxAnim or BreakBaseAnim gets
    /// there first.
    /// </summary>
    private bool m_bExtraItemAlerted;
    [HideInInspector]
    public M2C_VerifyBattle m_ptl;
    private CLIENT_FRIEND_DATA m_FriendData;
    /// <summary>
    /// The hero stand and the fan start 1024 units above and below their rest position at the
    /// origin, and both animations tween them back to zero.
    /// </summary>
    private Vector3 HERO_STAND_PARENT_START_POS = new Vector3(0, 1024, 0);
    private Vector3 FAN_PARENT_START_POS = new Vector3(0, -1024, 0);
    /// <summary>
    /// Negative means reward mode; zero or more switches labels to current totals and hides reward
    /// slots, and only a value above zero shows the rank-up text.
    /// </summary>
    public int m_Rank = -1;      // 現在的排位

    private PHASE_TYPE m_PhaseValue = PHASE_TYPE.PHASE_BASE;
    /// <summary>
    /// Time of the last accepted click, used by OnClick to ignore clicks less than one second
    /// apart.
    /// </summary>
    private float m_fLastHitTime;
    private bool m_WinOrLose;
    private bool m_IsPvE = false;
    private CALLING_WND m_CallingWnd = CALLING_WND.NONE;
    /// <summary>
    /// Fifty key samples of an ease-out curve that Awake fills; PlayWinAnim uses them to decelerate
    /// the treasure boxes as they fly in.
    /// </summary>
    private Keyframe[] m_Sin90Frame = new Keyframe[50];

    void Awake()
    {
        //sin(90) keyframes
        for (int i = 0; i < m_Sin90Frame.Length; i++)
        {
            // x runs from 0 to 49/50 in steps of 0.02, so the last key sits at 0.98 and not 1; for
            // example i = 25 gives x = 0.5 and a value of sin(π/4) ≈ 0.707.
            float x = (float)i / (float)m_Sin90Frame.Length;
            m_Sin90Frame[i] = new Keyframe(x, Mathf.Sin((Mathf.PI / 2) * x));
        }

    }
    void Start()
    {
        // The handlers only record the target window and advance the phase; the window is actually
        // opened later, when ExecutePhase reaches PHASE_END.
        UIEventListener.Get(LoseBtn[0]).onClick += CallingQuestWnd;
        UIEventListener.Get(LoseBtn[1]).onClick += CallingWorkShopWnd;
        UIEventListener.Get(LoseBtn[2]).onClick += CallingHeroWnd;
        UIEventListener.Get(LoseBtn[3]).onClick += CallingMeltingPotWnd;

        // Kept hidden until the win animation or BreakBaseAnim reveals it.
        m_PvPRankUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Use this overload when no server result is at hand; it leaves m_ptl unset, so a negative
    /// rank still makes Init read m_ptl.
    /// </summary>
    public static BattleReportWnd Create(Transform parentTrans, Vector3 localPos, bool bWinOrLose, int iRank, bool bIsPvE = false)
    {
        BattleReportWnd rsltObj;
        // Loads the prefab from the ResGUI/BattleWnd/ resources and takes its BattleReportWnd
        // component.
        rsltObj = GData.dataLoadManager.LoadObject("BattleReportWnd", "ResGUI/BattleWnd/").GetComponent<BattleReportWnd>();

        rsltObj.transform.parent = parentTrans;
        rsltObj.transform.localPosition = localPos;
        // The object must be active before Execute, because StartCoroutine cannot run on an
        // inactive GameObject.
        NGUITools.SetActive(rsltObj.gameObject, true);

        rsltObj.Execute(bWinOrLose, iRank,bIsPvE);
        return rsltObj;
    }

    // 改動：傳入M2C_VerifyBattle
    public static BattleReportWnd Create(Transform parentTrans, Vector3 localPos, M2C_VerifyBattle ptl)
    {
        BattleReportWnd rsltObj;
        rsltObj = GData.dataLoadManager.LoadObject("BattleReportWnd", "ResGUI/BattleWnd/").GetComponent<BattleReportWnd>();

        rsltObj.transform.parent = parentTrans;
        rsltObj.transform.localPosition = localPos;
        NGUITools.SetActive(rsltObj.gameObject, true);

        rsltObj.Execute(ptl);
        return rsltObj;
    }

    /// <summary>
    /// Stores the outcome, resets the window through Init, then starts the matching intro
    /// coroutine.
    /// </summary>
    public void Execute(bool bWinOrLose, int iRank,bool bIsPvE)
    {
        m_WinOrLose = bWinOrLose;
        m_Rank = iRank;
        m_IsPvE = bIsPvE;

        this.Init();
        // The coroutine is started by its method name, so a rename of PlayWinAnim or PlayLoseAnim
        // must be mirrored in this string.
        StartCoroutine(m_WinOrLose ? "PlayWinAnim" : "PlayLoseAnim");
    }

    public void Execute(M2C_VerifyBattle ptl)
    {
        // A null result returns before Init, so the window stays in its loaded state with no
        // animation running.
        if (ptl == null)
            return;

        m_ptl = ptl;
        // Friend data comes from the result; the add-friend phase passes straight through when it
        // is null or its account id is zero.
        m_FriendData = m_ptl.FriendData;

        m_WinOrLose = m_ptl.bWin;

        this.Init();
        StartCoroutine(m_WinOrLose ? "PlayWinAnim" : "PlayLoseAnim");
    }

    /// <summary>
    /// Called for clicks on this object's collider; each accepted click advances the phase machine
    /// by one call.
    /// </summary>
    void OnClick()
    {
        // Debounce: a click within one second of the last accepted one is dropped, so a quick
        // double tap does not skip the intro and leave the screen in the same moment.
        if (Time.time <= m_fLastHitTime + 1.0f)
            return;
        m_fLastHitTime = Time.time;

        ExecutePhase();
    }

    /// <summary>
    /// The Calling* handlers are the lose-button callbacks; each records its destination before
    /// advancing the phase.
    /// </summary>
    void CallingHeroWnd(object obj)
    {
        m_CallingWnd = CALLING_WND.HERO_WND;
        ExecutePhase();
    }

    void CallingMeltingPotWnd(object obj)
    {
        m_CallingWnd = CALLING_WND.MELTING_POT_WND;
        ExecutePhase();
    }

    void CallingQuestWnd(object obj)
    {
        m_CallingWnd = CALLING_WND.QUEST_WND;
        ExecutePhase();
    }

    void CallingWorkShopWnd(object obj)
    {
        m_CallingWnd = CALLING_WND.WORK_SHOP_WND;
        ExecutePhase();
    }

    /// <summary>
    /// A call may recurse to pass over phases that have nothing to show, so one click can run from
    /// PHASE_FB_SHARE all the way to the window switch.
    /// </summary>
    public void ExecutePhase()
    {
        switch (m_PhaseValue)
        {
            // Skipping the intro snaps every element to its final state and then stops; the next
            // call begins the share phase.
            case PHASE_TYPE.PHASE_BASE:
                this.BreakBaseAnim();
                m_bPlayAnim = false;

                m_PhaseValue = PHASE_TYPE.PHASE_FB_SHARE;
                break;
            // The phase is set to PHASE_END first, so every recursive call below, and any later
            // callback from the dialog, lands in the routing branch.
            case PHASE_TYPE.PHASE_ADD_FRIEND:
                m_PhaseValue = PHASE_TYPE.PHASE_END;
                long nControlBoardFriendAid = 0;
                // Without friend data or with a zero account id there is nobody to invite, so the
                // phase falls through to PHASE_END.
                if (m_FriendData != null && m_FriendData.dbFriendData.lFAid != 0)
                    nControlBoardFriendAid = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);                    
                else
                {
                    ExecutePhase();
                    return;
                }
                // A friend who is already in the local list is not asked about again.
                if (!GData.PlayerParams.m_FriendDatas.ContainsKey(nControlBoardFriendAid))
                {
                    // 當好友清單滿時
                    if (GData.PlayerParams.m_FriendDatas.Values.Count(r => r.dbFriendData.uStatus == 3) >= 20 + GData.PlayerParams.GetTechFriendLimitAdd())
                    {
                        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5218).pString);
                        ExecutePhase();
                        return;
                    }
                    // AddNewFriend and ExecutePhase are passed as the dialog's two callbacks, and
                    // the invite card shown inside the dialog has its own invite button hidden.
                    AlertYesNo tWnd = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), string.Format(_STRINGDATA_.GetString(5012), m_FriendData.pFriendName), AddNewFriend, ExecutePhase);
                    InviteFriendObj FriendObj = InviteFriendObj.Create(tWnd.transform, new Vector3(0, 150, 95), m_FriendData);
                    FriendObj.m_InviteBtn.gameObject.SetActive(false);
                }
                else
                {
                    ExecutePhase();
                }
                break;

            // Reached only when the intro is skipped by a click; a win animation that finishes on
            // its own sets PHASE_ADD_FRIEND directly, and a lose animation sets PHASE_END.
            case PHASE_TYPE.PHASE_FB_SHARE:
                m_PhaseValue = PHASE_TYPE.PHASE_ADD_FRIEND;
                // The CH, CHT and CHL regions skip the share step entirely.
                if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    ExecutePhase();
                    break;
                }
                //非中國，彈出FB分享視窗
				if( MainScreen.self.m_BattleWnd.FBCheck() ) { return; }
                // When FBCheck returns false no share window is waiting, so the phase moves
                // straight on.
                ExecutePhase();
                break;   
            // Routing does not change m_PhaseValue, so any further call repeats the branch chosen
            // by m_CallingWnd.
            case PHASE_TYPE.PHASE_END:
                switch (m_CallingWnd)
                {
                    case CALLING_WND.MAIN_WND:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(false);
                        MainScreen.self.OpenMainWnd(null);
                        break;
                    case CALLING_WND.QUEST_WND:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(false);
                        MainScreen.self.OpenQuestListWnd();
                        break;
                    case CALLING_WND.HERO_WND:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(false);
                        MainScreen.self.OpenHeroWnd(null);
                        break;
                    case CALLING_WND.WORK_SHOP_WND:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(true);
                        MainScreen.self.OpenWorkShopWnd(null);
                        break;
                    case CALLING_WND.MELTING_POT_WND:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(true);
                        MainScreen.self.OpenMeltingPotWnd(true, true);
                        break;
                    // NONE, the value when no lose button was pressed, only finishes the battle
                    // window and opens nothing else.
                    default:
                        if (MainScreen.self.m_BattleWnd != null)
                            MainScreen.self.m_BattleWnd.AfterBattleFinish(true);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Sends the add request for the friend in m_FriendData, converting the friend's login id to an
    /// invite id; the local friend list is not changed here.
    /// </summary>
    void AddNewFriend()
    {
        NetworkTask.PostPacket(new C2M_AddNewFriend()
        {
            lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid)
        });
    }

    /// <summary>
    /// Resets the phase and hit timer, picks the regional title sprites, fills the reward slots and
    /// labels, and then hides every section so the intro animation can reveal them.
    /// </summary>
    void Init()
    {
        m_bHeroPic = false;
        m_PhaseValue = PHASE_TYPE.PHASE_BASE;
        // Moves the last hit time one second back, so the first click after Init passes OnClick's
        // one-second check.
        m_fLastHitTime = m_fLastHitTime - 1.0f;

        #region Word

        if (m_WinOrLose)
        {
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                    m_SpriteText01.SetIconEx("text_win01", "ui05", "ResDATA/ATLAS/", true);
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    m_SpriteText01.SetIconEx("win_text01_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                    break;
                case GameMainObject.Country.FY:
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    m_SpriteText01.SetIconEx("text_win01", "ui05", "ResDATA/ATLAS/", true);
                    break;
                // For a country not listed, Init returns here and skips everything below,
                // including the reward slots, labels and hiding of sections.
                default:
                    return;
            }
            
            m_SpriteText02.spriteName = "text_win02";
        }
        else
        {
            switch (GData.GetCountry())
            {
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                    m_SpriteText01.SetIconEx("text_lose01", "ui05", "ResDATA/ATLAS/", true);
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:    
                case GameMainObject.Country.CHL:
                    m_SpriteText01.SetIconEx("lose_ch", "uiWordForCH", "ResDATA/ATLAS/", true);
                    break;
                case GameMainObject.Country.FY:
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    m_SpriteText01.SetIconEx("text_lose01", "ui05", "ResDATA/ATLAS/", true);
                    break;
                default:
                    return;
            }
            m_SpriteText02.spriteName = "text_lose02";
        }
        #endregion


        int nRewardHeroShow = 0;
        int nRewardItemShow = 0;
        
        
        // 不是PvP排位賽才顯示圖標獎賞
        if (m_Rank < 0)
        {
            for (int i = 0; i < m_TreasureBoxContainer.Length; i++)
            {
                if (m_Rank >= 0)
                    break;

                _ITEMDATA_ itemData = null;
                _HERODATA_ heroData = null;
                if (nRewardItemShow < m_ptl.AddRewardItems.Length && (itemData = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_ptl.AddRewardItems[nRewardItemShow].uXID)) != null)
                {
                    nRewardItemShow++;
                    m_TreasureBoxContainer[i].SetActive(true);
                    m_RewardItemIcon[i].LoadAndSetIconEx(itemData.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                }
                else if (nRewardHeroShow < m_ptl.AddHeros.Length && (heroData = _GAMEDATA_<uint, _HERODATA_>.GetData(m_ptl.AddHeros[nRewardHeroShow].uXID)) != null)
                {
                    nRewardHeroShow++;
                    m_TreasureBoxContainer[i].SetActive(true);
                    // Hero rewards load a ball icon asynchronously and pass the slot index to
                    // SetRewardHeroIcon, which resizes the sprite once it arrives.
                    m_RewardItemIcon[i].LoadAndSetIconEx(heroData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", SetRewardHeroIcon, i, false, false);
                }
                else
                    m_TreasureBoxContainer[i].SetActive(false);
            }
        }
        else
        {
            // Rank mode shows no reward icons, so every slot is hidden.
            for (int i = 0; i < m_TreasureBoxContainer.Length; i++)
            {
                m_TreasureBoxContainer[i].SetActive(false);
            }
        }


        m_PlayerExp.text = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.lExp.ToString() : m_ptl.nAddPlayerExp.ToString();
        m_PlayerMoney.text = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.nMoney.ToString() : m_ptl.nAddMoney.ToString();
        // Experience still needed after the gain, counted from the pre-battle level: with a new
        // total of 200 and a gain of 50, old experience is 150; if the next level starts at 300,
        // the label shows 300 − 150 − 50 = 100. The value is not clamped here; PlayWinAnim and
        // BreakBaseAnim later rewrite it clamped at 0.
        m_PlayerNeededExp.text = m_Rank >= 0 ? "0" : (_EXPDATA_.g_PlayerExp.GetExp(_EXPDATA_.g_PlayerExp.FindLevel(m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp) + 1) - (m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp) - m_ptl.nAddPlayerExp).ToString();
        m_PlayerExpBar.fillAmount = 0;
        m_MeltingPotExp.text = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.nMeltingPotExp.ToString() : m_ptl.nAddMeltingPotExp.ToString();

        // Starts the fan and hero at their offset positions so the animation can tween them in.
        m_FanParent.transform.localPosition = FAN_PARENT_START_POS;
        m_HeroStandParent.transform.localPosition = HERO_STAND_PARENT_START_POS;
        ProtoHero mainHero = new ProtoHero(GData.PlayerParams.GetMainHero());
        // The hero stand loads asynchronously; SetHeroIcon runs once it arrives and sets
        // m_bHeroPic, which the animations are waiting on.
        m_HeroStand.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + mainHero.XmlData.uPicid + "/", SetHeroIcon, mainHero);
        m_ReportName.text = mainHero.XmlData != null ? mainHero.XmlData.pName : string.Empty;
        m_RepotTalk.text = mainHero.XmlData != null ? _REPORTTALK_.GetReportTalk(mainHero.XmlData.uPicid, m_WinOrLose) : string.Empty;



        // 顯示因晉級排位賽的排位上升
        if (m_Rank > 0)
        {
            m_SpriteText01Parent.transform.localPosition = new Vector3(-82.0f, -55.0f, -190.0f);
            m_SpriteText02Parent.transform.localPosition = new Vector3(106.0f, -55.0f, -190.0f);
            m_PvPRankUp.text = string.Format(_STRINGDATA_.GetString(8227), m_Rank.ToString());
        }
        else if(m_Rank==0)
        {

            m_SpriteText01Parent.transform.localPosition = new Vector3(-82.0f, -105.0f, -190.0f);
            m_SpriteText02Parent.transform.localPosition = new Vector3(106.0f, -105.0f, -190.0f);
        }

        // Everything from here on is hidden so the animations, or BreakBaseAnim on skip, can turn
        // it back on in sequence.
        m_DetailedInfo_WIN.SetActive(false);
        m_DetailedInfo_LOSE.SetActive(false);
        m_DialogSection.SetActive(false);

        m_TotalTreasureBox.SetActive(false);
        m_MeltingPotWarning.gameObject.SetActive(false);

        m_SpriteText01Parent.SetActive(false);
        m_SpriteText02Parent.SetActive(false);
        m_PlayerExpBarParent.SetActive(false);
    }

    /// <summary>
    /// Callback for a hero reward icon; obj is the slot index given at load time, and an index
    /// outside m_RewardItemIcon is ignored.
    /// </summary>
    void SetRewardHeroIcon(object obj)
    {
        int idx = (int)obj;
        if (idx < m_RewardItemIcon.Length)
        {
            m_RewardItemIcon[idx].transform.localScale = new Vector3(80,80,1);
        }
    }

    /// <summary>
    /// Anchors the stand at its top-left and offsets it by the hero's group centre, so each hero's
    /// artwork lands in a consistent spot.
    /// </summary>
    void SetHeroIcon(object obj)
    {
        ProtoHero _temp = obj as ProtoHero;
        if (_temp != null && _temp.XmlData != null)
        {
            m_HeroStand.pivot = UIWidget.Pivot.TopLeft;
            m_HeroStand.transform.localPosition = new Vector3(15.0f, -281.0f, -5.0f) + new Vector3(_temp.GroupData.nCenterX, _temp.GroupData.nCenterY, 0);
        }
        // Set even when the hero data is missing, so the animations waiting on this flag are never
        // held forever.
        m_bHeroPic = true;
    }

    /// <summary>
    /// Tween-finished callback for each treasure container, run once its fly-in ends; in rank mode
    /// nothing happens.
    /// </summary>
    void OpenTreasureBoxAnim(UITweener tweener)
    {
        if (m_Rank >= 0)
            return;

        int rewardNum = -1;
        _ITEMDATA_ xItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_ptl.uExtraItem);
        if (xItem != null && !m_bExtraItemAlerted)
        {
            m_bExtraItemAlerted = true;
            string str = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5010).pString, xItem.pName);
            var alert = AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1550), str);
        }
        // The slot comes from the number in the GameObject name, not from the array index:
        // "TBContainer3" gives 3 and opens slot index 2. Names that do not parse, or fall outside
        // 1 to 8, open nothing.
        if (int.TryParse(tweener.gameObject.name.Replace("TBContainer", string.Empty), out rewardNum) && rewardNum >= 1 && rewardNum <= 8)
            StartCoroutine("OpenTreasureBoxAnimCo", rewardNum);
    }

    /// <summary>
    /// Win intro: fades in the dim layer, slides in the hero and fan, plays sound and voice, spawns
    /// particles, animates the text and labels, flies in the treasure boxes, then fills the
    /// experience bar. Every step is a fresh tween component that BreakBaseAnim may later destroy.
    /// </summary>
    IEnumerator PlayWinAnim()
    {
        #region Black Anim
        TweenAlpha black_TA = m_Black.gameObject.AddComponent<TweenAlpha>();
        black_TA.duration = 1.0f;
        black_TA.from = 0;
        black_TA.to = 0.5f;

        yield return new WaitForSeconds(1.0f);
        #endregion

        #region HeroFan Anim
        m_bPlayAnim = true;
        // Waits one frame at a time for the hero stand sprite; the hero slide starts only after
        // the image is in place.
        while (m_bHeroPic != true)
        {
            yield return new WaitForEndOfFrame();
        }

        TweenPosition heroStand_TP = m_HeroStandParent.AddComponent<TweenPosition>();
        heroStand_TP.duration = 0.3f;
        heroStand_TP.from = HERO_STAND_PARENT_START_POS;
        heroStand_TP.to = new Vector3(0, 0, 0);

        TweenPosition fanParent_TP = m_FanParent.gameObject.AddComponent<TweenPosition>();
        fanParent_TP.duration = 0.3f;
        fanParent_TP.from = FAN_PARENT_START_POS;
        fanParent_TP.to = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(0.3f);

        m_Fan.Play();
        m_Fan.wrapMode = WrapMode.Once;

        // Holds for the fan clip's full length, so the title text appears only after the fan has
        // finished.
        yield return new WaitForSeconds(m_Fan.clip.length);
        #endregion

        #region 武將Voice
        GData.soundManager.PlaySound("battle_win", "ResDATA/SOUND", false);
        _HERODATA_ mainHero = _GAMEDATA_<uint, _HERODATA_>.GetData(GData.PlayerParams.GetMainHero().uXID);
        if (mainHero != null)
        {
            // Marks the voice as played before BreakBaseAnim can check the flag, so a skip does
            // not play it again.
            m_bPlayVoice = true;
            PlayReportVoice(true);
        }
        #endregion
        #region Particle

		// Effect prefabs "1" and "2" are parented under m_Effect with reset transforms;
		// BreakBaseAnim checks m_Effect's child count to tell whether this step already ran.
		GameObject particle01 = GData.dataLoadManager.LoadObjectEx("1", "ResDATA/SKILL/PIC/", false) as GameObject;
        if (particle01 != null)
        {
            particle01.transform.parent = m_Effect.transform;
            particle01.transform.localPosition = Vector3.zero;
            particle01.transform.eulerAngles = Vector3.zero;
            particle01.transform.localScale = Vector3.one;
            ParticleScaler.AddParticleScaler(particle01);
        }
        GameObject particle02 = GData.dataLoadManager.LoadObjectEx("2", "ResDATA/SKILL/PIC/", false) as GameObject;
        if (particle02 != null)
        {
            particle02.transform.parent = m_Effect.transform;
            particle02.transform.localPosition = Vector3.zero;
            particle02.transform.eulerAngles = Vector3.zero;
            particle02.transform.localScale = Vector3.one;
            ParticleScaler.AddParticleScaler(particle02);
        }


        NGUITools.SetActive(m_Effect, true);
        #endregion
        #region Content And Dialog Anim
        if (m_Rank < 0)
            m_DetailedInfo_WIN.SetActive(true);

        m_DialogSection.SetActive(true);
        m_SpriteText01Parent.SetActive(true);
        // The title sprite drops from ten times its size to normal scale while fading in and
        // sliding from x = −360.
        TweenScale text01Parent_TS = m_SpriteText01Parent.AddComponent<TweenScale>();
        text01Parent_TS.duration = 0.3f;
        text01Parent_TS.from = new Vector3(10, 10, 10);
        text01Parent_TS.to = new Vector3(1, 1, 1);

        TweenAlpha text01_TA = m_SpriteText01.gameObject.AddComponent<TweenAlpha>();
        text01_TA.duration = 0.3f;
        text01_TA.from = 0;
        text01_TA.to = 1;

        TweenPosition text01_TP = m_SpriteText01.gameObject.AddComponent<TweenPosition>();
        text01_TP.duration = 0.3f;
        text01_TP.from = new Vector3(-360, 0, 0);
        text01_TP.to = new Vector3(0, 0, 0);

        // Each label moves down 40 units (−38 from 2 for experience, 12 from 52 for money) and
        // fades in over 0.2 s; BreakBaseAnim sets the same end values when the intro is skipped.
        float fPlayTimte02 = 0.2f;
        TweenPosition playerExp_TP = m_PlayerExp.gameObject.AddComponent<TweenPosition>();
        playerExp_TP.duration = fPlayTimte02;
        playerExp_TP.from = new Vector3(-120, 2, -200);
        playerExp_TP.to = new Vector3(-120, -38, -200);

        TweenAlpha playerExp_TA = m_PlayerExp.gameObject.AddComponent<TweenAlpha>();
        playerExp_TA.duration = fPlayTimte02;
        playerExp_TA.from = 0;
        playerExp_TA.to = 1;

        TweenPosition playerMoney_TP = m_PlayerMoney.gameObject.AddComponent<TweenPosition>();
        playerMoney_TP.duration = fPlayTimte02;
        playerMoney_TP.from = new Vector3(-120, 52, -200);
        playerMoney_TP.to = new Vector3(-120, 12, -200);

        TweenAlpha playerMoney_TA = m_PlayerMoney.gameObject.AddComponent<TweenAlpha>();
        playerMoney_TA.duration = fPlayTimte02;
        playerMoney_TA.from = 0;
        playerMoney_TA.to = 1;


        TweenPosition meltingPot_TP = m_MeltingPotExp.gameObject.AddComponent<TweenPosition>();
        meltingPot_TP.duration = fPlayTimte02;
        meltingPot_TP.from = new Vector3(-120, -98, -200);
        meltingPot_TP.to = new Vector3(-120, -138, -200);

        TweenAlpha meltingPot_TA = m_MeltingPotExp.gameObject.AddComponent<TweenAlpha>();
        meltingPot_TA.duration = fPlayTimte02;
        meltingPot_TA.from = 0;
        meltingPot_TA.to = 1;


        TweenPosition playerNeededExp_TP = m_PlayerNeededExp.gameObject.AddComponent<TweenPosition>();
        playerNeededExp_TP.duration = fPlayTimte02;
        playerNeededExp_TP.from = new Vector3(300, 2, -200);
        playerNeededExp_TP.to = new Vector3(300, -38, -200);

        TweenAlpha playerNeededExp_TA = m_PlayerNeededExp.gameObject.AddComponent<TweenAlpha>();
        playerNeededExp_TA.duration = fPlayTimte02;
        playerNeededExp_TA.from = 0;
        playerNeededExp_TA.to = 1;

        TweenPosition pvpRankUpPot_TP = m_PvPRankUp.gameObject.AddComponent<TweenPosition>();
        pvpRankUpPot_TP.duration = fPlayTimte02;
        pvpRankUpPot_TP.from = new Vector3(0, -170, -200);
        pvpRankUpPot_TP.to = new Vector3(0, -200, -200);

        TweenAlpha pvpRankUpPot_TA = m_PvPRankUp.gameObject.AddComponent<TweenAlpha>();
        pvpRankUpPot_TA.duration = fPlayTimte02;
        pvpRankUpPot_TA.from = 0;
        pvpRankUpPot_TA.to = 1;





        yield return new WaitForSeconds(0.3f);

        m_SpriteText02Parent.SetActive(true);
        TweenScale text02Parent_TS = m_SpriteText02Parent.AddComponent<TweenScale>();
        text02Parent_TS.duration = 0.3f;
        text02Parent_TS.from = new Vector3(10, 10, 10);
        text02Parent_TS.to = new Vector3(1, 1, 1);

        TweenAlpha text02_TA = m_SpriteText02.gameObject.AddComponent<TweenAlpha>();
        text02_TA.duration = 0.3f;
        text02_TA.from = 0;
        text02_TA.to = 1;

        TweenPosition text02_TP = m_SpriteText02.gameObject.AddComponent<TweenPosition>();
        text02_TP.duration = 0.3f;
        text02_TP.from = new Vector3(360, 0, 0);
        text02_TP.to = new Vector3(0, 0, 0);


        yield return new WaitForSeconds(0.3f);
        #endregion
        #region TreasureBox Anim

        int nTreasureCount = 0;
        m_TotalTreasureBox.SetActive(true);

        // Only slots left active by Init count. Each flies in from x = 720 over 0.3 s, with a
        // start delay of 0.05 s per index and the ease-out curve, and calls OpenTreasureBoxAnim
        // when it finishes.
        for (int i = 0; i < m_TreasureBoxContainer.Length; i++)
        {
            if (!m_TreasureBoxContainer[i].gameObject.activeSelf)
                continue;

            nTreasureCount += 1;

            m_TreasureBoxContainer[i].transform.localPosition = new Vector3(720, 0, 0);
            TweenPosition tbContainer_TP = m_TreasureBoxContainer[i].AddComponent<TweenPosition>();
            tbContainer_TP.duration = 0.3f;
            tbContainer_TP.delay = 0.05f * i;
            tbContainer_TP.animationCurve = new AnimationCurve(m_Sin90Frame);
            tbContainer_TP.from = new Vector3(720, 0, 0);
            tbContainer_TP.to = new Vector3(0, 0, 0);
            tbContainer_TP.eventReceiver = this.gameObject;
            tbContainer_TP.callWhenFinished = "OpenTreasureBoxAnim";

            m_SmokeAnim[i].gameObject.SetActive(false);
            m_RewardItemIcon[i].gameObject.SetActive(false);
        }
        // Waits for the boxes to settle: with 3 active boxes this is 0.3 + 3 × 0.1 = 0.6 s.
        yield return new WaitForSeconds(0.3f + nTreasureCount * 0.1f);
        #endregion
        #region PvpRankUp

        m_PvPRankUp.gameObject.SetActive(true);
        #endregion
        #region PlayerExpBar Anim
        // Reward mode takes old experience as the new total minus the gain and derives the old
        // level from it; rank mode uses the player's current experience and level, so the gain
        // counts as zero.
        long lOldExp = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.lExp : m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp;
        int nOldLv = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.nLevel : _EXPDATA_.g_PlayerExp.FindLevel(lOldExp);

        long lExp1 = m_Rank >= 0 ? 0 : m_ptl.nAddPlayerExp;
        // lExp2 is the span of the old level, lExp3 the progress into it before battle, lExp4 what
        // was still missing before battle, and lExp1 the gain. With level 2 at 100, level 3 at
        // 300, old experience 150 and a gain of 50: the span is 200, the progress 50, the missing
        // part 150 and the gain 50.
        long lExp2 = _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - _EXPDATA_.g_PlayerExp.GetExp(nOldLv);
        long lExp3 = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.lExp - _EXPDATA_.g_PlayerExp.GetExp(nOldLv) : m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp - _EXPDATA_.g_PlayerExp.GetExp(nOldLv);
        long lExp4 = m_Rank >= 0 ? _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - GData.PlayerParams.m_SelfData.lExp : _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - (m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp);


        m_PlayerExpBarParent.SetActive(true);
        TweenPosition playerExpBarParent_TP = m_PlayerExpBarParent.gameObject.AddComponent<TweenPosition>();
        playerExpBarParent_TP.duration = 0.3f;
        playerExpBarParent_TP.from = new Vector3(720, -86, -150);
        playerExpBarParent_TP.to = new Vector3(22, -86, -150);

        // With those numbers, the needed label shows 150 − 50 = 100 and the bar fill is (50 + 50)
        // / 200 = 0.5; a negative remainder displays as "0".
        int nPlayerNeededExp = (int)(lExp4 - lExp1);
        m_PlayerNeededExp.text = nPlayerNeededExp > 0 ? nPlayerNeededExp.ToString() : "0";
        m_PlayerExpBar.fillAmount = (float)(lExp3 + lExp1) / lExp2;
        #endregion

        // 顯示警告說焔晶太多, 有浪費
        if (m_Rank < 0 && m_ptl.AccResData.nMeltingPotExp >= GData.PlayerParams.GetMaxMelitingPotExp())
        {
            m_MeltingPotWarning.gameObject.SetActive(true);
            TweenAlpha warning_TA = m_MeltingPotWarning.gameObject.AddComponent<TweenAlpha>();
            warning_TA.duration = 0.8f;
            warning_TA.from = -0.5f;
            warning_TA.to = 1;
            warning_TA.style = UITweener.Style.PingPong;
        }


        yield return new WaitForSeconds(0.5f);

        //在戰鬥報告顯示玩家升級了
        if (GData.PlayerParams.m_SelfData.nLevel > nOldLv)
        {
            LvUpTip.n_OldLevel = nOldLv;
            m_LvUpTip = LvUpTip.Create(MainScreen.self.CheckLvUpNewHand);
        }

        m_bPlayAnim = false;
        // A win that plays through jumps straight to the friend phase, passing over both the skip
        // and the share steps.
        m_PhaseValue = PHASE_TYPE.PHASE_ADD_FRIEND;

        yield break;
    }

    /// <summary>
    /// Lose intro: the same opening as the win, with shorter fades, but no particles, treasure
    /// boxes, experience bar or rank text.
    /// </summary>
    IEnumerator PlayLoseAnim()
    {
        #region Black Anim
        TweenAlpha black_TA = m_Black.gameObject.AddComponent<TweenAlpha>();
        black_TA.duration = 0.5f;
        black_TA.from = 0;
        black_TA.to = 0.5f;

        yield return new WaitForSeconds(0.5f);
        #endregion

        #region HeroFan Anim
        m_bPlayAnim = true;
        while (m_bHeroPic != true)
        {
            yield return new WaitForEndOfFrame();
        }

        TweenPosition heroStand_TP = m_HeroStandParent.AddComponent<TweenPosition>();
        heroStand_TP.duration = 0.3f;
        heroStand_TP.from = HERO_STAND_PARENT_START_POS;
        heroStand_TP.to = new Vector3(0, 0, 0);

        TweenPosition fanParent_TP = m_FanParent.gameObject.AddComponent<TweenPosition>();
        fanParent_TP.duration = 0.3f;
        fanParent_TP.from = FAN_PARENT_START_POS;
        fanParent_TP.to = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(0.3f);

        m_Fan.Play();
        m_Fan.wrapMode = WrapMode.Once;

        yield return new WaitForSeconds(m_Fan.clip.length);
        #endregion

        #region 武將Voice
        GData.soundManager.PlaySound("battle_fail", "ResDATA/SOUND", false);
        _HERODATA_ mainHero = _GAMEDATA_<uint, _HERODATA_>.GetData(GData.PlayerParams.GetMainHero().uXID);
        if (mainHero != null)
        {
            m_bPlayVoice = true;
            PlayReportVoice(false);
        }
        #endregion

        #region Content And Dialog Anim
        if (m_Rank < 0)
            m_DetailedInfo_LOSE.SetActive(true);

        m_DialogSection.SetActive(true);
        m_SpriteText01Parent.SetActive(true);
        TweenAlpha text01_TA = m_SpriteText01.gameObject.AddComponent<TweenAlpha>();
        text01_TA.duration = 0.5f;
        text01_TA.from = 0;
        text01_TA.to = 1;

        float fPlayTimte02 = 0.2f;
        TweenPosition playerExp_TP = m_PlayerExp.gameObject.AddComponent<TweenPosition>();
        playerExp_TP.duration = fPlayTimte02;
        playerExp_TP.from = new Vector3(-120, 2, -200);
        playerExp_TP.to = new Vector3(-120, -38, -200);

        TweenAlpha playerExp_TA = m_PlayerExp.gameObject.AddComponent<TweenAlpha>();
        playerExp_TA.duration = fPlayTimte02;
        playerExp_TA.from = 0;
        playerExp_TA.to = 1;

        TweenPosition playerMoney_TP = m_PlayerMoney.gameObject.AddComponent<TweenPosition>();
        playerMoney_TP.duration = fPlayTimte02;
        playerMoney_TP.from = new Vector3(-120, 52, -200);
        playerMoney_TP.to = new Vector3(-120, 12, -200);

        TweenAlpha playerMoney_TA = m_PlayerMoney.gameObject.AddComponent<TweenAlpha>();
        playerMoney_TA.duration = fPlayTimte02;
        playerMoney_TA.from = 0;
        playerMoney_TA.to = 1;

        TweenPosition meltingPot_TP = m_MeltingPotExp.gameObject.AddComponent<TweenPosition>();
        meltingPot_TP.duration = fPlayTimte02;
        meltingPot_TP.from = new Vector3(-120, -98, -200);
        meltingPot_TP.to = new Vector3(-120, -138, -200);

        TweenAlpha meltingPot_TA = m_MeltingPotExp.gameObject.AddComponent<TweenAlpha>();
        meltingPot_TA.duration = fPlayTimte02;
        meltingPot_TA.from = 0;
        meltingPot_TA.to = 1;

        yield return new WaitForSeconds(0.5f);

        m_SpriteText02Parent.SetActive(true);
        TweenAlpha text02_TA = m_SpriteText02.gameObject.AddComponent<TweenAlpha>();
        text02_TA.duration = 0.5f;
        text02_TA.from = 0;
        text02_TA.to = 1;

        yield return new WaitForSeconds(0.5f);
        #endregion

        m_bPlayAnim = false;
        // After a loss the next click or lose button goes straight to routing.
        m_PhaseValue = PHASE_TYPE.PHASE_END;

        yield break;
    }

    /// <summary>
    /// Reveals reward slot nNum − 1 (1-based number), staggered by 0.1 s per slot: number 3 waits
    /// 0.3 + 2 × 0.1 = 0.5 s, then plays the sound, fades the box out in 0.1 s, fades the icon in
    /// over 0.3 s and hides the smoke afterwards.
    /// </summary>
    IEnumerator OpenTreasureBoxAnimCo(int nNum)
    {
        yield return new WaitForSeconds(0.3f + (nNum - 1) * 0.1f);

        GData.soundManager.PlaySound("click_treasurebox02", "ResDATA/SOUND", false);
        m_SmokeAnim[nNum - 1].gameObject.SetActive(true);
        m_RewardItemIcon[nNum - 1].gameObject.SetActive(true);
        m_SmokeAnim[nNum - 1].loop = false;

        TweenAlpha treasureBox_TA = m_TreasureBox[nNum - 1].gameObject.AddComponent<TweenAlpha>();
        treasureBox_TA.duration = 0.1f;
        treasureBox_TA.from = 1;
        treasureBox_TA.to = 0;

        TweenAlpha rewardItemIcon_TA = m_RewardItemIcon[nNum - 1].gameObject.AddComponent<TweenAlpha>();
        rewardItemIcon_TA.duration = 0.3f;
        rewardItemIcon_TA.from = 0;
        rewardItemIcon_TA.to = 1;
        
        yield return new WaitForSeconds(0.3f);
        m_SmokeAnim[nNum - 1].gameObject.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Ends the intro at once: stops every coroutine on this component, destroys all tweens, then
    /// writes the values the tweens would have ended on, and repeats any one-off effect the intro
    /// had not reached yet.
    /// </summary>
    void BreakBaseAnim()
    {
        // Also stops any pending OpenTreasureBoxAnimCo, so box reveals still in flight are
        // completed below by direct assignment.
        StopAllCoroutines();

        /*------- Stop All UITweener --------*/
        TweenAlpha[] tweenAlphas = GetComponentsInChildren<TweenAlpha>(true);
        // Passing true also collects tweens on inactive children; each is destroyed at once so
        // none keeps writing positions or alpha after the snap below.
        TweenScale[] tweenScales = GetComponentsInChildren<TweenScale>(true);
        TweenPosition[] tweenPositions = GetComponentsInChildren<TweenPosition>(true);
        foreach (var one in tweenAlphas)
        {
            DestroyImmediate(one);
        }
        foreach (var one in tweenScales)
        {
            DestroyImmediate(one);
        }
        foreach (var one in tweenPositions)
        {
            DestroyImmediate(one);
        }

        /*----- Btw 1 Static State -----*/
        if (m_WinOrLose)
        {
            if (!m_bPlayVoice)
            {
                m_bPlayVoice = true;
                PlayReportVoice(true);
            }
            if (m_Rank < 0)
                m_DetailedInfo_WIN.SetActive(true);
        }
        else
        {
            if (!m_bPlayVoice)
            {
                m_bPlayVoice = true;
                PlayReportVoice(false);
            }
            if (m_Rank < 0)
                m_DetailedInfo_LOSE.SetActive(true);
        }

        // The lose path turns on the treasure area and experience bar here too, even though its
        // animation never shows them.
        m_DialogSection.SetActive(true);
        m_TotalTreasureBox.SetActive(true);
        m_SpriteText01Parent.SetActive(true);
        m_SpriteText02Parent.SetActive(true);
        m_PlayerExpBarParent.SetActive(true);


        /*----- Btw 2 Set Value -----*/
        m_Black.alpha = 0.5f;
        m_HeroStandParent.transform.localPosition = Vector3.zero;
        m_FanParent.transform.localPosition = Vector3.zero;
        // Plays the fan clip "Take 001" and sets normalizedTime to 1, jumping it to its last
        // frame.
        m_Fan.Play("Take 001");
        m_Fan["Take 001"].normalizedTime = 1;

        m_SpriteText01Parent.transform.localScale = new Vector3(1, 1, 1);
        m_SpriteText01.alpha = 1;
        m_SpriteText01.transform.localPosition = Vector3.zero;

        m_SpriteText02Parent.transform.localScale = new Vector3(1, 1, 1);
        m_SpriteText02.alpha = 1;
        m_SpriteText02.transform.localPosition = Vector3.zero;

        m_PlayerExp.transform.localPosition = new Vector3(-120, -38, -200);
        m_PlayerExp.alpha = 1;
        m_PlayerMoney.transform.localPosition = new Vector3(-120, 12, -200);
        m_PlayerMoney.alpha = 1;

        m_MeltingPotExp.transform.localPosition = new Vector3(-120, -138, -200);
        m_MeltingPotExp.alpha = 1;


        // Every slot is snapped to its open state; containers that Init hid stay hidden, because
        // only their child objects are toggled here.
        for (int i = 0; i < m_TreasureBoxContainer.Length; i++)
        {
            m_TreasureBoxContainer[i].transform.localPosition = Vector3.zero;
            m_TreasureBox[i].gameObject.SetActive(false);
            m_SmokeAnim[i].gameObject.SetActive(false);
            m_RewardItemIcon[i].gameObject.SetActive(true);
            m_RewardItemIcon[i].alpha = 1;
        }


        m_PlayerExpBarParent.transform.localPosition = new Vector3(22, -86, -150);

        // Same experience formulas as PlayWinAnim; if either copy changes, the other must change
        // with it, or skipping the intro would show a different bar.
        long lOldExp = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.lExp : m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp;
        int nOldLv = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.nLevel : _EXPDATA_.g_PlayerExp.FindLevel(lOldExp);

        long lExp1 = m_Rank >= 0 ? 0 : m_ptl.nAddPlayerExp;
        long lExp2 = _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - _EXPDATA_.g_PlayerExp.GetExp(nOldLv);
        long lExp3 = m_Rank >= 0 ? GData.PlayerParams.m_SelfData.lExp - _EXPDATA_.g_PlayerExp.GetExp(nOldLv) : m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp - _EXPDATA_.g_PlayerExp.GetExp(nOldLv);
        long lExp4 = m_Rank >= 0 ? _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - GData.PlayerParams.m_SelfData.lExp : _EXPDATA_.g_PlayerExp.GetExp(nOldLv + 1) - (m_ptl.AccResData.lExp - m_ptl.nAddPlayerExp);
        m_PlayerNeededExp.text = (lExp4 - lExp1) > 0 ? (lExp4 - lExp1).ToString() : "0";
        m_PlayerExpBar.fillAmount = (float)(lExp3 + lExp1) / lExp2;


        // 顯示警告說焔晶太多, 有浪費
        if (m_Rank < 0 && m_ptl.AccResData.nMeltingPotExp >= GData.PlayerParams.GetMaxMelitingPotExp())
        {
            m_MeltingPotWarning.gameObject.SetActive(true);
            TweenAlpha warning_TA = m_MeltingPotWarning.gameObject.AddComponent<TweenAlpha>();
            warning_TA.duration = 0.8f;
            warning_TA.from = -0.5f;
            warning_TA.to = 1;
            warning_TA.style = UITweener.Style.PingPong;
        }

        // Particle "2" is added only if m_Effect has no children yet, meaning the win animation
        // did not reach its particle step; particle "1" is not added on this path.
        if (m_WinOrLose && m_Effect.transform.GetChildCount() <= 0)
        {
			GameObject particle02 = GData.dataLoadManager.LoadObjectEx("2", "ResDATA/SKILL/PIC/", false) as GameObject;
            if (particle02 != null)
            {
                particle02.transform.parent = m_Effect.transform;
                particle02.transform.localPosition = Vector3.zero;
                particle02.transform.eulerAngles = Vector3.zero;
                particle02.transform.localScale = Vector3.one;
                ParticleScaler.AddParticleScaler(particle02);
            }
            NGUITools.SetActive(m_Effect, true);
        }
        //在戰鬥報告顯示玩家升級了
        if (m_LvUpTip == null && GData.PlayerParams.m_SelfData.nLevel > nOldLv)
        {
            LvUpTip.n_OldLevel = nOldLv;
            m_LvUpTip = LvUpTip.Create(MainScreen.self.CheckLvUpNewHand);
        }

        //提示奪取到的焔晶
        if (m_Rank < 0)
        {
            _ITEMDATA_ xItem = _GAMEDATA_<uint, _ITEMDATA_>.GetData(m_ptl.uExtraItem);
            if (xItem != null && !m_bExtraItemAlerted)
            {
                m_bExtraItemAlerted = true;
                string str = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5010).pString, xItem.pName);
                var alert = AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1550), str);
            }
        }


        m_PvPRankUp.transform.localPosition = new Vector3(0, -200, -200);
        m_PvPRankUp.alpha = 1;

        // Only rank mode reveals the rank-up label here.
        if (m_Rank >= 0)
        {
            m_PvPRankUp.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the main hero's voice line from its picture id: a win picks Swin01, Nwin01 or Win01 at
    /// random, and a loss always plays Lose01.
    /// </summary>
    void PlayReportVoice(bool bWin)
    {
        _HERODATA_ mainHero = _GAMEDATA_<uint, _HERODATA_>.GetData(GData.PlayerParams.GetMainHero().uXID);
        if (mainHero != null)
        {
            m_bPlayVoice = true;
            string voice = string.Empty;
            if (bWin)
            {
                // Values 1, 2 and 3 map to the three win lines, and any other value from
                // GetRandomInt falls to Swin01.
                switch (Utility.GetRandomInt(1, 3))
                {
                    case 1:
                        voice = "Swin01";
                        break;
                    case 2:
                        voice = "Nwin01";
                        break;
                    case 3:
                        voice = "Win01";
                        break;
                    default:
                        voice = "Swin01";
                        break;
                }
            }
            else
            {
                voice = "Lose01";
            }
            GData.soundManager.PlayVoice(voice, mainHero.uPicid.ToString(),true);
        }
    }
}
