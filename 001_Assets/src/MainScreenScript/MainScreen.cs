/*
 * Runs the main game screen. Update refreshes the header labels and bars from GData.PlayerParams
 * every frame, and the class also opens every sub-window. Most Open methods first call CloseWnd,
 * which destroys each tracked window and may unload unused assets. They then load a prefab, parent
 * it under this transform at a set z depth, show it, tick a bottom-menu checkbox and register a
 * back-key entry. Battles start through a coroutine that blocks the bottom menu and creates a
 * BattlePreLoadWnd, which is handed a callback that ends in OpenBattleWnd. The static self and
 * m_bAnime are shared state, and m_bAnime stops Escape handling while a ShowMenuAll slide runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Battle;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using System;
using System.Linq;

/// <summary>
/// Start sets this component as the static self. The window fields below hold whichever instance is
/// open at the moment. After CloseWnd destroys one, Unity's overloaded equality makes its field
/// compare equal to null, and the reuse checks in the Open methods depend on that.
/// </summary>
public class MainScreen : MonoBehaviour
{
    public GameObject                   m_SceenObj;
    public GameObject                   m_TopMenu;
    public GameObject                   m_BtmMenu;
    /// <summary>
    /// Each window field stays null until its Open method loads the prefab. A field that holds a
    /// live object makes most Open methods skip loading and only refresh their state.
    /// </summary>
    public MainWnd                      m_MainWnd;
    public TalkWnd                      m_TalkWnd;
    public HeroWnd                      m_HeroWnd;
    public BattleWnd                    m_BattleWnd;
    public MeltingPotWnd                m_MeltingPotWnd;
    public BtnMenuWnd                   m_BtnMenuWnd;
    public AdvantureWnd                 m_AdvantureWnd;
    public WorkShopWnd                  m_WorkShopWnd;
    public QuestWndList                 m_QuestWndList;
    public DailyGiftWnd                 m_DailyGiftWnd;
    public ChangeMainHeroWnd            m_ChangeMainHeroWnd;
    public CreateRoleWnd                m_CreateRoleWnd;
    public SocialWnd                    m_SocialWnd;
    public SettingList                  m_SettingList;
    public NewHandWnd                   m_NewHandWnd;
    public MailWnd                      m_MailWnd;
    public BattlePreLoadWnd             m_BattlePreLoadWnd;
    public DrawCardWnd                  m_DrawCardWnd;
    public FriendWnd                    m_FriendWnd;
    public RecoverApWnd                 m_RecoverApWnd;
    public AnnounceWnd                  m_AnnounceWnd;
    public MarqueeWnd                   m_MarqueeWnd;
    public BuyShopWnd                   m_BuyShopWnd;
    public ShopStreetWnd                m_ShopStreetWnd;
    public BuyPointWnd                  m_BuyPointWnd;

    /// <summary>
    /// The battle coroutines call SetBlock(true, false) on this as they start and SetBlock(false,
    /// true) after their half-second wait. InitUI makes the second call once at startup.
    /// </summary>
    public MainScreen_MenuBottoms       m_MenuBottoms;
    public MainScreen_MenuTitle         m_MenuTitle;
    /// <summary>
    /// Start copies this into BackKeys.self. Open methods push (parent, window) pairs with AddWnd,
    /// CloseWnd calls ClearWnd, and Update sends Escape to PlayBack while its back button is active
    /// in the hierarchy.
    /// </summary>
    public BackKeys                     m_BackKeys;
    public ItemMenu                     m_ItemMenu;

    public UILabel                      m_PlayerName;
    public UILabel                      m_CountDownTime;
    public UILabel                      m_AP;
    public UILabel                      m_Point;
    public UILabel                      m_Money;
    public UILabel                      m_FPoint;
    public UILabel                      m_WndTitle;
    public UILabel                      m_Level;
    public UILabel                      m_EXP;
    public UILabel                      m_VIPRank;
    /// <summary>
    /// Text of the main-menu checkbox. InitUI picks it by country group.
    /// </summary>
    public UILabel                      m_CheckboxLabel;

    public UISprite                     m_Bg;
    public UISprite                     m_WndTitleBg;
    public UISprite                     m_LeaderFace;
    public UISprite                     m_LeaderMask;
    public UISprite                     m_CheckboxSprite;


    /// <summary>
    /// NGUI filled sprites. Update sets their fillAmount every frame from AP and level progress.
    /// </summary>
    public UIFilledSprite               m_APBar;
    public UIFilledSprite               m_EXPBar;

    /// <summary>
    /// Rename button. RefreshPlayerInfo shows it only when the mask bit is set in the player's
    /// lFlag, Update pulses its sprite while it is active, and a click opens the name input.
    /// </summary>
    public GameObject                   m_Rename;

    /// <summary>
    /// Starts as an empty array rather than null, so code that reads its length or loops over it
    /// works before any server set is assigned.
    /// </summary>
    public ServerSet[]                  m_ServerSet = new ServerSet[0];

    /// <summary>
    /// Shared local position at z -1. The various-info, help, guild and weekly-gift windows use it.
    /// </summary>
    private Vector3                     m_CommonLocPos      = new Vector3(0, 0, -1);
    /// <summary>
    /// Bottom-menu checkboxes in the order InitUI wires them: 0 main, 1 map, 2 hero, 3 shop, 4
    /// social. InitUI and the Open methods read indices 0 to 4, so the array needs at least five
    /// entries.
    /// </summary>
    public UICheckbox[]                 m_MainMenu;
    /// <summary>
    /// Filled from the server's count packet in UpdateCount.
    /// </summary>
    public int                          m_GuildApplyNum;
    /// <summary>
    /// Unique id of the player's main hero. SetMainHeroPic records it when it finds that hero.
    /// </summary>
    public long                         m_lLeaderUniqID;
    /// <summary>
    /// Static, so it holds a single value for the class. ShowMenuAll sets it for the length of a
    /// slide, and Update returns early on Escape while it is true.
    /// </summary>
    public static bool                  m_bAnime;
    /// <summary>
    /// InitUI fills these per-window local positions. Only the z value differs: -1 for the map,
    /// hero, battle and announce windows, -10 for shop, workshop, social, mail and event, -30 for
    /// main, -40 for settings and -1510 for talk.
    /// </summary>
    private Vector3                     m_MainWndLocPos;
    public Vector3                      m_TalkWndLocPos;
    private Vector3                     m_HeroWndLocPos;
    private Vector3                     m_ShopWndLocPos;
    private Vector3                     m_BattleWndLocPos;
    private Vector3                     m_MapWndLocPos;
    private Vector3                     m_WorkshopWndLocPos;
    private Vector3                     m_SocialWndLocPos;
    private Vector3                     m_MailWndLocPos;
    public Vector3                      m_SettingWndLocPos;
    private Vector3                     m_AnnounceWndLocPos;
    private Vector3                     m_EventWndLocPos;

    /// <summary>
    /// TWEEN_TIME is how long each item slides in ShowMenuAll, and DELAY_TIME is the stagger
    /// between items. Update also uses DELAY_TIME as the amplitude of the rename button pulse.
    /// </summary>
    private const float                 TWEEN_TIME = 0.20f;
    private const float                 DELAY_TIME = 0.05f;
    /// <summary>
    /// Tracks the state set by ObjShow(bool), so the parameterless ObjShow can toggle it.
    /// </summary>
    private bool m_bShow = false;
    private float m_fLastUpdateTime;

    /// <summary>
    /// ShowMenuAll invokes this after every item has settled, passing the params array that was
    /// given to ShowMenu.
    /// </summary>
    public delegate void CallBack(object[] objs);

	/// <summary>
	/// Set in Start. Many methods go through self rather than this, so the whole class assumes one
	/// live MainScreen.
	/// </summary>
	public static MainScreen self;
	public GameObject m_InputNameWnd;
    /// <summary>
    /// The exit confirmation dialog currently shown, if any. While it is alive, CheckExitGame does
    /// nothing, so repeated Escape presses cannot stack dialogs.
    /// </summary>
    private GameObject m_AlertExit;


    /// <summary>
    /// Holds BeforeOpenPvEBattleWnd's arguments as one object. That object is passed to
    /// BattlePreLoadWnd.Create along with the OpenPvEBattleWndPre callback.
    /// </summary>
    public class OpenPvEBattleData
    {
        public CHero[] cPlayerHeros;
        public CHero[] cDefenderHeros;
        public uint[]  uPlayerTechDataIDs;
        public int     nSeed;
    }

    /// <summary>
    /// PvP counterpart of the bundle above. It adds the defender's tech ids, the win flag and the
    /// rank, which OpenPvPBattleWndPre passes to BattleWnd.OpenPvPBattle.
    /// </summary>
    public class OpenPvPBattleData
    {
        public CHeroData[] cPlayerHeros;
        public CHeroData[] cDefenderHeros;
        public uint[]      uPlayerTechDataIDs;
        public uint[]      uDefenderTechDataIDs;
        public int         nSeed;
        public bool        bWinOrLose;
        public int         iRank;

    }

    /// <summary>
    /// Map-battle bundle. Its uMapID is also passed separately to the BattlePreLoadWnd.Create
    /// overload that takes a map id.
    /// </summary>
    public class OpenBattleData
    {
        public CHeroData[] RightHeros;
        public uint        uMapID;
        public long        lBattleStartTime;
        public float       fDropRateBonus;
        public uint[]      uTechDataIDs;
    }

    /// <summary>
    /// Resource folder prefixes. ATLAS_PATH is the folder argument given to SetIconEx when an atlas
    /// is loaded by name.
    /// </summary>
    public const string ATLAS_PATH = "ResDATA/ATLAS/";
	public const string MERC_PATH = "ResDATA/MERC/";
    public const string MERC_SD_PATH = "ResDATA/MERC_PIC/";
    public const string ICON_PATH = "ResDATA/ICON/";

    /// <summary>
    /// Loads a MenuBtn prefab and stacks buttons in groups of five with y = -60 * (index % 5).
    /// Indices 0 to 4 sit at 0, -60, -120, -180 and -240 and are shown. Index 7 reuses the -120
    /// slot but is hidden because index is 5 or more.
    /// </summary>
    private MenuBtn InitMenuBtn(int index, uint uFlag)
    {
        MenuBtn wnd = GData.dataLoadManager.LoadObject("MenuBtn", "ResGUI/MainScreen/").GetComponent<MenuBtn>();
        wnd.uFlag = uFlag;
        wnd.transform.localPosition = new Vector3(0, -60 * (index % 5), 0);
        NGUITools.SetActive(wnd.gameObject, true);
        if (index >= 5)
        {
            wnd.transform.gameObject.SetActive(false);	
        }
        return wnd;
    }


    /// <summary>
    /// Places the top and bottom menus at z -1200, records each window's local position and wires
    /// the five bottom checkboxes and the rename button. It must run before any Open method reads
    /// the position fields, which is why Start calls it first.
    /// </summary>
    private void InitUI()
    {
        m_TopMenu.transform.localPosition = new Vector3(0, 0, -1200);
        m_BtmMenu.transform.localPosition = new Vector3(-288, -569.5f, -1200);

        m_MainWndLocPos = new Vector3(0.0f, 0.0f, -30.0f);
        m_MapWndLocPos = new Vector3(0, 0, -1);
        m_TalkWndLocPos = new Vector3(0.0f, 0.0f, -1510.0f);
        m_HeroWndLocPos = new Vector3(0, 0, -1);
        m_ShopWndLocPos = new Vector3(0, 0, -10);
        m_BattleWndLocPos = new Vector3(0, 0, -1);
        m_WorkshopWndLocPos = new Vector3(0.0f, 0, -10);
        m_SocialWndLocPos = new Vector3(0.0f, 0, -10);
        m_MailWndLocPos = new Vector3(0.0f, 0, -10);
        m_SettingWndLocPos = new Vector3(0.0f, 0.0f, -40);
        m_AnnounceWndLocPos = new Vector3(0, 0, -1);
        m_EventWndLocPos = new Vector3(0, 0, -10);

        UIEventListener.Get(m_MainMenu[0].gameObject).onClick += new UIEventListener.VoidDelegate(OpenMainWnd);
        UIEventListener.Get(m_MainMenu[1].gameObject).onClick += new UIEventListener.VoidDelegate(OpenMapWnd);
        UIEventListener.Get(m_MainMenu[2].gameObject).onClick += new UIEventListener.VoidDelegate(OpenHeroWnd);
        UIEventListener.Get(m_MainMenu[3].gameObject).onClick += new UIEventListener.VoidDelegate(OpenShopWnd);
        // The social checkbox goes through UpdateSociaData, which returns early when the social
        // window is already showing.
        UIEventListener.Get(m_MainMenu[4].gameObject).onClick += new UIEventListener.VoidDelegate(UpdateSociaData);
        UIEventListener.Get(m_Rename).onClick += delegate { OnRename(); };

        // Same call the battle coroutines make when they release the bottom menu, so the screen
        // starts in that state.
        m_MenuBottoms.SetBlock(false,true);

        // The CH, CHT, CHL, JP and JPT countries get string 1205 and the change_main_hero sprite
        // from the ui_btnmenu atlas. Every other country gets string 504 and keeps the sprite from
        // the prefab.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)// #CMSG_CHANGE GAME_TEXT#
        {
            m_CheckboxLabel.text = _STRINGDATA_.GetString(1205);
            m_CheckboxSprite.SetIconEx("change_main_hero", "ui_btnmenu", MainScreen.ATLAS_PATH, true);
        }
        else
            m_CheckboxLabel.text = _STRINGDATA_.GetString(504);

        // The marquee opens once, when the screen initialises.
        GeneralWnd<MarqueeWnd>.m_Self.OpenWnd();
    }

	// Use this for initialization
	void Start () 
	{
		// self and BackKeys.self are assigned before InitUI and the rest of Start, so anything
		// reached from here through MainScreen.self already sees this instance.
		self = this;
        BackKeys.self = m_BackKeys;

        InitUI();

	    GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

        // An empty player name means no role exists yet. New-hand step 1 runs, and its end
        // callback opens the create-role window.
        if (GData.PlayerParams.m_SelfData.pName == string.Empty)
		{

			NewHandWnd.ShowNewHand(1, new NewHandWnd.EndDo(OpenCreateRoleWnd));
            //#CMSG_CHANGE QUALITY_SETTING#
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT )
            {
                // Only for the CH and CHT countries on the channels listed below: the native layer
                // receives the channel id and name of the _CONNECTION_ entry keyed by
                // TitleTask.m_uSid. Other channels do nothing here.
                switch (GData.GetChannels())
                {
                    case GameMainObject.Channels.UC:
                    case GameMainObject.Channels.BAIDU:
                    case GameMainObject.Channels.CH360:
                    case GameMainObject.Channels.MI:
                    case GameMainObject.Channels.SINA:
                    case GameMainObject.Channels.CH178:
                    case GameMainObject.Channels.CH766:
                    case GameMainObject.Channels.PTBUS:
                    case GameMainObject.Channels.LJ:
                    case GameMainObject.Channels.WDJ:
                        TELRELIN.Native.UCChooseServer(TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._CONNECTION_>.GetData(Oblefen.Tasks.TitleTask.m_uSid).pChannelID, TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._CONNECTION_>.GetData(Oblefen.Tasks.TitleTask.m_uSid).pName);
                        break;
                    default:
                        break;
                }
            }
		}
        else
        {
            // With a role present, the screen hides itself and asks the server for main-window
            // data. Unity does not call Update on an inactive object, so the header stops
            // refreshing until the object is activated again.
            gameObject.SetActive(false);
            NetworkTask.PostPacket(new C2M_LoadMainWndData());
        }
	}

    // Update is called once per frame
    void Update()
    {
        // ap回复时间
        long time = GData.PlayerParams.GetServerTimeTicks();
        // The current server time and the AP cap drive both the AP label and the refill countdown,
        // so each frame reads them once and uses them throughout.
        int nMaxAP = GData.PlayerParams.GetApLimit();

        int ap = GData.PlayerParams.GetAP(time, nMaxAP);

        // The label caps the shown value at nMaxAP. For example, ap 37 with a cap of 50 gives
        // "37[-]/50" and a fill of 0.74. "[-]" is NGUI markup that ends a colour run.
        m_AP.text = (ap < nMaxAP ? ap : nMaxAP) + "[-]/" + nMaxAP;
        m_APBar.fillAmount = ap / (float)nMaxAP;

        // The countdown runs only while the bar is not exactly full. The CH group uses the VIP
        // variant above VIP level 5. The TW group uses it above level 4 when the gacha-tool switch
        // is on. The last argument is 5 for the CH group and 3 everywhere else.
        if (m_APBar.fillAmount != 1)
        {
            int sec = 0;
            if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
            {
                if (GData.PlayerParams.GetVIPLevel() > 5)
                    sec = GData.PlayerParams.m_SelfData.GetAPRemainForVIP(time, nMaxAP, 5);
                else
                    sec = GData.PlayerParams.m_SelfData.GetAPRemain(time, nMaxAP, 5);
            }
            else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
            {
                if (GData.PlayerParams.GetVIPLevel() > 4 && GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.GACHA_TOOL_ENABLED_FLAG))
                    sec = GData.PlayerParams.m_SelfData.GetAPRemainForVIP(time, nMaxAP, 3);
                else
                    sec = GData.PlayerParams.m_SelfData.GetAPRemain(time, nMaxAP, 3);
            }
            else
                sec = GData.PlayerParams.m_SelfData.GetAPRemain(time, nMaxAP, 3);
            // Seconds are shown as minutes and two-digit seconds. For example, 125 gives "2:05".
            m_CountDownTime.text = (sec / 60) + ":" + (sec % 60).ToString("00");
        }
        else
            m_CountDownTime.text = "0:00";


        // 经验
        long lCurLevelExp = _EXPDATA_.g_PlayerExp.GetExp(GData.PlayerParams.m_SelfData.nLevel);
        // The EXP bar shows progress within the current level. For example, thresholds of 1000 for
        // this level and 1500 for the next with lExp 1200 give "200/500" and a fill of 0.4.
        long lLevelUpExp = _EXPDATA_.g_PlayerExp.GetExp(GData.PlayerParams.m_SelfData.nLevel + 1);

        m_EXP.text = (GData.PlayerParams.m_SelfData.lExp - lCurLevelExp).ToString() + "/" + (lLevelUpExp - lCurLevelExp).ToString();
        m_EXPBar.fillAmount = (float)(GData.PlayerParams.m_SelfData.lExp - lCurLevelExp) / (float)(lLevelUpExp - lCurLevelExp);

		// The VIP label shows for the CH and JP groups, for the TW group only while the gacha-tool
		// switch is on, and is blank for all others.
		if(GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)// #CMSG_CHANGE GAME_TEXT#
        {
            m_VIPRank.text = "[ffff80]" + _STRINGDATA_.GetString(3500) + ":[-]" + GData.PlayerParams.GetVIPLevel();
        }
		else if(GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
		{
			if(GData.PlayerParams.CheckSystemSwitchFlag(A2M_SNSwitch.SYSTEM_SWITCH_FLAG.GACHA_TOOL_ENABLED_FLAG))
				m_VIPRank.text = "[ffff80]" + _STRINGDATA_.GetString(3500) + ":[-]" + GData.PlayerParams.GetVIPLevel();
			else
				m_VIPRank.text = string.Empty;
		}
        else
            m_VIPRank.text = string.Empty;


        // Pulses the rename icon. MakePixelPerfect resets the scale each frame, and the result is
        // then multiplied by 0.95 + sin(5t) * 0.05, so it swings between 0.90 and 1.00 of native
        // size instead of growing over time.
        if (m_Rename.activeSelf)
        {
            UISprite sprite = m_Rename.GetComponentInChildren<UISprite>();
            if (sprite != null)
            {
                sprite.MakePixelPerfect();
                sprite.transform.localScale = sprite.transform.localScale * (0.95f + UnityEngine.Mathf.Sin(UnityEngine.Time.time * 5f) * DELAY_TIME);
            } 
        }

        // Escape is checked in priority order. An active new-hand guide or slide animation blocks
        // it. Next comes the back button, then going home from certain screens, and last the exit
        // prompt.
        if (Input.GetKeyDown(KeyCode.Escape))															// 返回鍵
		{
            if (NewHandWnd.m_Self != null)
                return;

            if (m_bAnime)
                return;

            // While the back button is active, any open alert or yes/no dialog is destroyed first.
            // PlayBack then returns to the previous window recorded in m_BackKeys.
            if (m_BackKeys.m_BackBtn.gameObject.activeInHierarchy)
			{
				//判斷ALERT
				if (GeneralWnd<AlertWnd>.m_Self != null)
				{
					GeneralWnd<AlertWnd>.DestroyWnd();
				}
				if(GeneralWnd<AlertYesNo>.m_Self != null)
				{
					GeneralWnd<AlertYesNo>.DestroyWnd();
				}
				m_BackKeys.PlayBack(null);
			}
            else if (GeneralWnd<EventWnd>.m_Self != null || GeneralWnd<MapWnd>.m_Self != null || m_HeroWnd != null || m_SocialWnd != null || m_DrawCardWnd != null || m_ShopStreetWnd != null)
			{
				// Reached when the event, map, hero, social, draw-card or shop-street window is
				// open. A destroyed window compares equal to null, so only live windows count.
				OpenMainWnd(null);
			}
			else
			{
				// On the home screen with nothing to step back from, Escape asks whether to leave
				// the game.
				CheckExitGame();
			}
		}
    }


	/// <summary>
	/// Replaces any open name input with a new one, parented to self at z -1500. The entered text
	/// goes to AfterRename.
	/// </summary>
	protected void OnRename()
	{
		if (m_InputNameWnd != null)
		{
			Destroy(m_InputNameWnd.gameObject);
		}

        m_InputNameWnd = InputWnd.Create(self.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(8010), _STRINGDATA_.GetString(8010), _STRINGDATA_.GetString(9), AfterRename).gameObject;

	}

	/// <summary>
	/// Checks the new name in order: SQL filter words, then a length over 8, then empty, filter or
	/// reserved words. Each failure shows its own alert and sends nothing. For example, a
	/// 9-character clean name passes the first check and stops at the length alert.
	/// </summary>
	private void AfterRename(string pStr)
	{
		Debug.Log(pStr);

        if(TELRELIN.Utility.IsSQLFilterWord(pStr) == true)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(52).pString, null);
            return;
        }

		// 長度限制
		if (pStr.Length > 8)
		{
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), _STRINGDATA_.GetString(55), null);

			return;
		}

		// 非空判斷
		if (pStr == string.Empty || TELRELIN.GameData._GAMEDATA_.IsFilterWord(pStr) || TELRELIN.GameData._GAMEDATA_.IsReservedWord(pStr))
		{
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1550), _GAMEDATA_<uint, _STRINGDATA_>.GetData(5605).pString, null);

			return;
		}

        // Only a name that passes every check is sent to the server as C2M_Rename. The name label
        // is not changed here and keeps its old text until RefreshPlayerInfo runs again.
        C2M_Rename rename = new C2M_Rename();
        rename.new_name = pStr;
        NetworkTask.PostPacket(rename);
	}

	/// <summary>
	/// Returns at once while an earlier exit dialog is still alive. Otherwise it clears any open
	/// alerts, and the battle window's alert, before prompting, so the prompt is the only dialog
	/// showing.
	/// </summary>
	public void CheckExitGame()
	{
        if(m_AlertExit != null)
        {
            return;
        }

        GeneralWnd<AlertWnd>.DestroyWnd();
        GeneralWnd<AlertYesNo>.DestroyWnd();
        if(m_BattleWnd != null && m_BattleWnd.m_Alert != null)
        {
            DestroyImmediate(m_BattleWnd.m_Alert);
        }

        // Set before prompting, so ExitGame closes the application. NoExitGame clears it again.
        // Countries outside the cases below get no prompt, but the flag is still set.
        GameMainObject.m_DoQuitGame = true;

        // The FY, TW and JP groups get a yes/no dialog. The CH group gets the dialog only on the
        // two channels checked below. Its other channels pass exit to the native layer with this
        // object's name and "ExitGame" as the method to call.
        switch (GData.GetCountry())
        {

            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_AlertExit = AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                                                _STRINGDATA_.GetString(59), ExitGame, NoExitGame).gameObject;
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                if (GData.GetChannels() == GameMainObject.Channels.BILIBILI || GData.GetChannels() == GameMainObject.Channels.SHAREJOY)
                {
                    m_AlertExit = AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                                                    _STRINGDATA_.GetString(59), ExitGame, NoExitGame).gameObject;
                }
                else
                {
                    TELRELIN.Native.UCExitGame(name, "ExitGame");
                }
                break;
            default:
                break;


		}
	}

	/// <summary>
	/// Called from the "no" button. It resets the quit flag, and if the battle window is marked as
	/// lost it runs BattleLose again.
	/// </summary>
	public void NoExitGame()
	{
		// 不要離開遊戲,如果是戰鬥畫面,重新再輸入一次
		GameMainObject.m_DoQuitGame = false;

        if (m_BattleWnd != null && m_BattleWnd.m_bLose)
        {
            m_BattleWnd.BattleLose();
        }
	}

	/// <summary>
	/// Shared by the dialog's "yes" button and the native exit path. With m_DoQuitGame true the
	/// application quits; otherwise scene 0 is loaded.
	/// </summary>
	public void ExitGame()
	{
		// 回Title
		if(GameMainObject.m_DoQuitGame)
		{
			Application.Quit();
		}
		else
            Application.LoadLevel(0);
	}

	/// <summary>
	/// Destroys every window this screen tracks, through DestroyImmediate on the field or through
	/// GeneralWnd&lt;T&gt;.DestroyWnd. It then unchecks the bottom menu, clears the title, may
	/// unload assets, empties the back-key stack and refreshes the count badge. Open methods call
	/// it before building their own window, so one main window is shown at a time.
	/// </summary>
	public void CloseWnd(bool bUnload = false, bool bForceUnload = false)
	{
        // Stops coroutines started on this component, which includes every ShowMenuAll run started
        // by ShowMenu. Coroutines started through GData.m_MainPanel or GData.gameMainObject are
        // not stopped by this call.
        StopAllCoroutines();

        // DestroyImmediate rather than Destroy, so the object is gone before the caller loads a
        // new window in the same frame.
        if (m_MainWnd != null)
        {
            DestroyImmediate(m_MainWnd.gameObject);
        }

		if(m_TalkWnd != null)
		{
			DestroyImmediate(m_TalkWnd.gameObject);
		}

        if(m_HeroWnd != null)
        {
            DestroyImmediate(m_HeroWnd.gameObject);
        }

        GeneralWnd<HeroMenuWnd>.DestroyWnd();
        GeneralWnd<HeroLevelUpWnd>.DestroyWnd();
        GeneralWnd<HeroRankUpWnd>.DestroyWnd();
        GeneralWnd<MapWnd>.DestroyWnd();
        GeneralWnd<InviteFriendBattleWnd>.DestroyWnd();
        GeneralWnd<EditTeamWnd>.DestroyWnd();

        if (m_BattleWnd != null)
        {
            // The battle report window is destroyed before the battle window that holds the
            // reference to it.
            if (m_BattleWnd.m_BattleReportWnd != null)
            {
                DestroyImmediate(m_BattleWnd.m_BattleReportWnd.gameObject);
            }


            DestroyImmediate(m_BattleWnd.gameObject);
        }

		if(m_MeltingPotWnd != null)
		{
			DestroyImmediate(m_MeltingPotWnd.gameObject);
		}

		if(m_BtnMenuWnd != null)
		{
			DestroyImmediate(m_BtnMenuWnd.gameObject);
		}

		if(m_AdvantureWnd != null)
		{
			DestroyImmediate(m_AdvantureWnd.gameObject);
		}

		if(m_QuestWndList != null)
		{
			DestroyImmediate(m_QuestWndList.gameObject);
		}

		if(m_DailyGiftWnd != null)
		{
			DestroyImmediate(m_DailyGiftWnd.gameObject);
		}

		if(m_WorkShopWnd != null)
		{
			DestroyImmediate(m_WorkShopWnd.gameObject);
		}

		if(m_ChangeMainHeroWnd != null)
		{
			DestroyImmediate(m_ChangeMainHeroWnd.gameObject);
		}

		if(m_CreateRoleWnd != null)
		{
			DestroyImmediate(m_CreateRoleWnd.gameObject);
		}

        if (m_ItemMenu != null)
        {
            DestroyImmediate(m_ItemMenu.gameObject);
        }

		if(m_SocialWnd != null)
		{
			DestroyImmediate(m_SocialWnd.gameObject);
		}

        if (m_MailWnd != null)
        {
            DestroyImmediate(m_MailWnd.gameObject);
        }

		if(m_SettingList != null)
		{
			DestroyImmediate(m_SettingList.gameObject);
		}

		if(m_DrawCardWnd != null)
		{
			DestroyImmediate(m_DrawCardWnd.gameObject);
		}

		if(m_FriendWnd != null)
		{
			DestroyImmediate(m_FriendWnd.gameObject);
		}

		if(m_RecoverApWnd != null)
		{
			DestroyImmediate(m_RecoverApWnd.gameObject);
		}

        if (m_BuyShopWnd != null)
        {
            DestroyImmediate(m_BuyShopWnd.gameObject);
        }

        if (m_AnnounceWnd != null)
        {
            DestroyImmediate(m_AnnounceWnd.gameObject);
        }

        GeneralWnd<HelpWnd>.DestroyWnd();
        GeneralWnd<GuildWnd>.DestroyWnd();
        GeneralWnd<HeroLvUpAnimWnd>.DestroyWnd();
        GeneralWnd<HeroDetailWnd>.DestroyWnd();
        GeneralWnd<EventWnd>.DestroyWnd();
        GeneralWnd<ItemDataWnd>.DestroyWnd();
        GeneralWnd<WeeklyGiftWnd>.DestroyWnd();
        GeneralWnd<FriendSelectWnd>.DestroyWnd();
        GeneralWnd<EquipWnd>.DestroyWnd();
        GeneralWnd<EquipChangeWnd>.DestroyWnd();
        GeneralWnd<EquipUpgradeWnd>.DestroyWnd();
        GeneralWnd<NewHeroWnd>.DestroyWnd();
        GeneralWnd<GuildMessageWnd>.DestroyWnd();
        GeneralWnd<VientianeBookWnd>.DestroyWnd();
        GeneralWnd<PvEWnd>.DestroyWnd();
        GeneralWnd<CharmShopWnd>.DestroyWnd();
        GeneralWnd<RankingBoardWnd>.DestroyWnd();
        GeneralWnd<RandomShopWnd>.DestroyWnd();
        GeneralWnd<ItemTipWnd>.DestroyWnd();
        GeneralWnd<ShopStreetWnd>.DestroyWnd();
        GeneralWnd<BuyShopWnd>.DestroyWnd();
        GeneralWnd<BuyPointWnd>.DestroyWnd();
        GeneralWnd<PvPShopWnd>.DestroyWnd();
        GeneralWnd<PvEShopWnd>.DestroyWnd();
        GeneralWnd<VariousInfoWnd>.DestroyWnd();
        GeneralWnd<ExplodeWnd>.DestroyWnd();

		// Every checkbox is unchecked, and the calling Open method checks the one it owns again.
		foreach(UICheckbox check in m_MainMenu)
		{
			check.isChecked = false;
		}

		m_WndTitle.text = string.Empty;

		// In forced mode, assets unload only when bUnload is true, and m_BackKeys.UnloadUnuse is
		// not consulted. Otherwise they unload when bUnload is true or UnloadUnuse returns true,
		// and UnloadUnuse is called only when bUnload is false. For example, the battle path
		// CloseWnd(false, true) never unloads.
		if(bForceUnload)
		{
			if(bUnload) WWWResLoader.UnloadUnusedAsset();
		}
		else
		{
            if (bUnload || m_BackKeys.UnloadUnuse())
                WWWResLoader.UnloadUnusedAsset();
		}

		// Empties the back-key history. Open methods that need a back entry therefore call AddWnd
		// after CloseWnd, not before.
		m_BackKeys.ClearWnd();
        // The badge receives -1 when the item bag is full, otherwise -2 when the main-window
        // button hint applies, otherwise 0.
        CountObj.ShowCountObj(CountObj.CountType.Update, (GData.PlayerParams.IsItemFull() ? -1 : (GData.PlayerParams.ShowHintForMainWndBtn() ? -2 : 0)));
	}

	/// <summary>
	/// Toggles using m_BackKeys-independent state m_bShow: shown means world z 0, hidden means
	/// world z -1, and x and y are kept.
	/// </summary>
	public void ObjShow()
	{
		if(m_bShow) ObjShow(false);
		else ObjShow(true);
	}
	public void ObjShow(bool bShow)
	{
		if(bShow)
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0);
			m_bShow = true;
		}
		else
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -1);
			m_bShow = false;
		}
	}

	/// <summary>
	/// Has the same (bool, object) shape as the PostPacket callback used in OpenItemMenuWnd, so it
	/// can serve as a result handler. It opens the main window only when bState is true.
	/// </summary>
	public void OpenMainWnd(bool bState,object param)
	{
		if(bState) OpenMainWnd(null);
	}

	/// <summary>
	/// Parameterless form, usable where a no-argument delegate is expected, such as new-hand end
	/// actions.
	/// </summary>
	public void OpenMainWnd()
	{
        OpenMainWnd(null);
	}

	/// <summary>
	/// Returns early when the main window is already active, unless a new-hand window is set, in
	/// which case it always rebuilds. After CloseWnd, the prefab depends on the country. Any
	/// country outside the two lists returns with every window already closed.
	/// </summary>
	public void OpenMainWnd(GameObject go)
	{
		if (m_NewHandWnd == null)
		{
			if (m_MainWnd != null && m_MainWnd.gameObject.activeInHierarchy)
				return;
		}


		CloseWnd(false);
        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_MainWnd = GData.dataLoadManager.LoadObject("MainWnd", "ResGUI/MainWnd/").GetComponent<MainWnd>();
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_MainWnd = GData.dataLoadManager.LoadObject("MainWndCn", "ResGUI/MainWnd/").GetComponent<MainWnd>();
                break;
            default: 
                return;

        }
		
        m_MainWnd.transform.parent = transform;
		m_MainWnd.transform.localPosition = m_MainWndLocPos;
		NGUITools.SetActive(m_MainWnd.gameObject, true);
		m_MainWnd.ObjShow(true);
		// Checking index 0 marks the home entry of the bottom menu. CloseWnd had unchecked all of
		// them.
		m_MainMenu[0].isChecked = true;
	}


    /// <summary>
    /// Opens team editing on top of the current screen, without CloseWnd, and records MAP_WND_LIST
    /// as the back target. New-hand step 3, which ends by opening the main window, shows until the
    /// map-list switch flag is set. After that, step 8 shows until the team-change dialogue flag is
    /// set.
    /// </summary>
    public void OpenTeamEditWnd()
    {
        EditTeamWnd.Create(this.transform, new Vector3(0, 0, -100));
        self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_LIST, BackKeys.BackBtnType.TEAM_EDIT_WND);
		
		if(GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.SWITCH_TO_MAP_WND_LIST) == false)
		{
			NewHandWnd.ShowNewHand(3, new NewHandWnd.EndDo(self.OpenMainWnd));
		}
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.CLOSE_DIALOGUE_OF_CHANGE_TEAM) == false)
        {
            NewHandWnd.ShowNewHand(8, null);
        }
    }


	/// <summary>
	/// Reuses the talk window if it exists and creates it at z -1510 if not. The window is shown
	/// and plays uEventID without closing anything, so the talk appears over the current screen.
	/// </summary>
	public void OpenTalkWnd(uint uEventID)
	{
		if(m_TalkWnd == null)
		{
			m_TalkWnd = GData.dataLoadManager.LoadObject("TalkWnd", "ResGUI/TalkWnd/").GetComponent<TalkWnd>();
			m_TalkWnd.transform.parent = transform;
			m_TalkWnd.transform.localPosition = m_TalkWndLocPos;
			NGUITools.SetActive(m_TalkWnd.gameObject, true);
		}
		m_TalkWnd.ObjShow(true);
		self.m_TalkWnd.Play(uEventID);
    }

    /// <summary>
    /// Returns early if the map window is already active. Otherwise page 1 is selected before the
    /// shared open path runs.
    /// </summary>
    public void OpenMapWnd(GameObject go)
    {
        if (GeneralWnd<MapWnd>.m_Self != null && GeneralWnd<MapWnd>.m_Self.gameObject.activeInHierarchy)
            return;

        MapWnd.m_NowPage = 1;
        OpenMapWndInner();
    }

	/// <summary>
	/// Chooses the MapWndNew prefab when the map-switch flag is on and the player is at least level
	/// 10, and MapWnd otherwise. Either way it is placed at m_MapWndLocPos and shown, and the
	/// server sets are requested.
	/// </summary>
	public void OpenMapWndInner()
	{
        CloseWnd(false);

        if (GData.PlayerParams.CheckSystemSwitchFlag(TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.MAP_WND_NEW_ENABLED_FLAG) && GData.PlayerParams.m_SelfData.nLevel >= 10)
        {
            GeneralWnd<MapWnd>.Create("MapWndNew","ResGUI/MapWnd/",false);
            
        }
        else
        {
            GeneralWnd<MapWnd>.Create("MapWnd", "ResGUI/MapWnd/",false);
        }

		GeneralWnd<MapWnd>.m_Self.transform.parent = transform;
		GeneralWnd<MapWnd>.m_Self.transform.localPosition = m_MapWndLocPos;
        GeneralWnd<MapWnd>.m_Self.ObjShow(true);

		m_MainMenu[1].isChecked = true;

        // The server-set request goes out after the window exists, so the window is already in
        // place when a reply arrives.
        C2M_LoadServerSet ptl = new C2M_LoadServerSet();
        NetworkTask.PostPacket(ptl);
        
    }

    /// <summary>
    /// Opens the map straight at a stage's area. The area is the map id divided by 100 with integer
    /// division, so map 1203 gives area 12. m_NowPage is set to 0, the map window is built, and
    /// ShowPage3 opens that area.
    /// </summary>
    public void OpenMapWnd_ShortCut(uint uMapID)
    {
        MapWnd.m_uAreaID = uMapID / 100;
        MapWnd.m_NowPage = 0;
        self.OpenMapWndInner();

        GeneralWnd<MapWnd>.m_Self.ShowPage3(MapWnd.m_uAreaID, true);
    }

	/// <summary>
	/// Like OpenTeamEditWnd but closes other windows first and adds no back entry. The step-3
	/// new-hand guide ends by showing page 2 of the map window.
	/// </summary>
	public void OpenEditTeamWnd()
	{
        CloseWnd(false);
        EditTeamWnd.Create(this.transform, new Vector3(0, 0, -100));

		if(GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.SWITCH_TO_MAP_WND_LIST) == false)
		{
            NewHandWnd.ShowNewHand(3, new NewHandWnd.EndDo(delegate { GeneralWnd<MapWnd>.m_Self.ShowPage2(); }));
		}
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.CLOSE_DIALOGUE_OF_CHANGE_TEAM) == false)
        {
            NewHandWnd.ShowNewHand(8, null);
        }
	}
    
    /// <summary>
    /// The invite window is created, placed at z -400, activated and then given ObjShow(false)
    /// before the map id is stored. The friend list is requested with the window's current g_stamp.
    /// </summary>
    public void OpenInviteFriendBattleWnd(uint uMapID)
    {
        CloseWnd(false);

        GeneralWnd<InviteFriendBattleWnd>.Create("InviteFriendBattleWnd", "ResGUI/BattleWnd/",false);

        GeneralWnd<InviteFriendBattleWnd>.m_Self.transform.parent = transform;
		GeneralWnd<InviteFriendBattleWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -400);
		NGUITools.SetActive(GeneralWnd<InviteFriendBattleWnd>.m_Self.gameObject, true);
		GeneralWnd<InviteFriendBattleWnd>.m_Self.ObjShow(false);

        GeneralWnd<InviteFriendBattleWnd>.m_Self.m_SendNeedData.SetMapID(uMapID);

        NetworkTask.PostPacket(new C2M_GetInviteBattleFriend() { stamp = InviteFriendBattleWnd.g_stamp });
    }
	
    /// <summary>
    /// When the hero belongs to the player, the locally held copy found by unique id replaces the
    /// passed data, so the menu shows the latest stats. Heroes of other accounts, or ids not found
    /// locally, keep the passed data.
    /// </summary>
    public void OpenHeroMenuWnd(DB_HERO_DATA heroDBData)
    {
        GeneralWnd<HeroMenuWnd>.Create("HeroMenuWnd", "ResGUI/HeroWnd/",false);

        GeneralWnd<HeroMenuWnd>.m_Self.transform.parent = transform;
        if (heroDBData.lAccID == GData.PlayerParams.m_SelfData.login_id)
        {
            DB_HERO_DATA heroData = GData.PlayerParams.GetHeroDataBylUniqID(heroDBData.lUniqID);
            if (heroData != null)
            {
                heroDBData = heroData;
            }
        }
		GeneralWnd<HeroMenuWnd>.m_Self.ObjShow(true, heroDBData);
    }

    /// <summary>
    /// Creates the level-up window at z -100, initialises it with the hero and
    /// HeroLevelUpWnd.m_Type, then slides it in.
    /// </summary>
    public void OpenHeroLevelUpWnd(DB_HERO_DATA heroDBData)
    {
        GeneralWnd<HeroLevelUpWnd>.Create("HeroLevelUpWnd", "ResGUI/HeroWnd/",false);
        NGUITools.SetActive(GeneralWnd<HeroLevelUpWnd>.m_Self.gameObject, true);
        GeneralWnd<HeroLevelUpWnd>.m_Self.transform.parent = transform;
        GeneralWnd<HeroLevelUpWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        GeneralWnd<HeroLevelUpWnd>.m_Self.Init(heroDBData, HeroLevelUpWnd.m_Type);

        // Enumerable.Repeat(..., 1).ToArray() builds a one-element offset array to match the one
        // transform, because ShowMenuAll stops when the lengths differ. With bPushOut, the window
        // starts 700 units to the left of where it was and slides back into place.
        self.ShowMenu(GeneralWnd<HeroLevelUpWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<HeroLevelUpWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false,null,null);
    }

    /// <summary>
    /// Initialises from the local hero record found by unique id, not from the passed object, then
    /// slides in the same way as the level-up window.
    /// </summary>
    public void OpenEquipWnd(DB_HERO_DATA heroDBData)
    {
        GeneralWnd<EquipWnd>.Create("EquipWnd", "ResGUI/EquipWnd/", false);
        NGUITools.SetActive(GeneralWnd<EquipWnd>.m_Self.gameObject, true);
        GeneralWnd<EquipWnd>.m_Self.transform.parent = transform;
        GeneralWnd<EquipWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        GeneralWnd<EquipWnd>.m_Self.ObjShow(true);

        DB_HERO_DATA heroData = GData.PlayerParams.GetHeroDataBylUniqID(heroDBData.lUniqID);
        GeneralWnd<EquipWnd>.m_Self.Init(heroData);
        self.ShowMenu(GeneralWnd<EquipWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<EquipWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false, null, null);
    }

    /// <summary>
    /// Equip upgrade and equip change share one pattern: create at z -100, show, initialise with
    /// the hero and equipment slot type, then slide in 700 units from the left.
    /// </summary>
    public void OpenEquipUpgradeWnd(DB_HERO_DATA heroDBData,byte equipType)
    {
        GeneralWnd<EquipUpgradeWnd>.Create("EquipUpgradeWnd", "ResGUI/EquipWnd/", false);
        NGUITools.SetActive(GeneralWnd<EquipUpgradeWnd>.m_Self.gameObject, true);
        GeneralWnd<EquipUpgradeWnd>.m_Self.transform.parent = transform;
        GeneralWnd<EquipUpgradeWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        GeneralWnd<EquipUpgradeWnd>.m_Self.ObjShow(true);
        GeneralWnd<EquipUpgradeWnd>.m_Self.Init(heroDBData, equipType);
        self.ShowMenu(GeneralWnd<EquipUpgradeWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<EquipUpgradeWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false, null, null);
    }

    public void OpenEquipChangeWnd(DB_HERO_DATA heroDBData, byte equipType)
    {
        GeneralWnd<EquipChangeWnd>.Create("EquipChangeWnd", "ResGUI/EquipWnd/", false);
        NGUITools.SetActive(GeneralWnd<EquipChangeWnd>.m_Self.gameObject, true);
        GeneralWnd<EquipChangeWnd>.m_Self.transform.parent = transform;
        GeneralWnd<EquipChangeWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        GeneralWnd<EquipChangeWnd>.m_Self.ObjShow(true);
        GeneralWnd<EquipChangeWnd>.m_Self.Init(heroDBData, equipType);
        self.ShowMenu(GeneralWnd<EquipChangeWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<EquipChangeWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false, null, null);
    }

    /// <summary>
    /// Sets the world position (transform.position plus z -100) instead of a local one, and then
    /// slides in.
    /// </summary>
    public void OpenHeroRankUpWnd(DB_HERO_DATA heroDBData)
    {
        GeneralWnd<HeroRankUpWnd>.Create("HeroRankUpWnd", "ResGUI/HeroWnd/",false);
        GeneralWnd<HeroRankUpWnd>.m_Self.transform.parent = transform;
        GeneralWnd<HeroRankUpWnd>.m_Self.transform.position = transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<HeroRankUpWnd>.m_Self.gameObject, true);
        GeneralWnd<HeroRankUpWnd>.m_Self.ObjShow(true);
        GeneralWnd<HeroRankUpWnd>.m_Self.SetRankUpHero(heroDBData);
        self.ShowMenu(GeneralWnd<HeroRankUpWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<HeroRankUpWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false, null, null);
    }

    /// <summary>
    /// Same create, show and slide sequence as rank-up, for the explode window, which receives the
    /// hero through SetExplodeHero.
    /// </summary>
    public void OpenHeroExplodeWnd(DB_HERO_DATA heroDBData)
    {
        GeneralWnd<ExplodeWnd>.Create("ExplodeWnd", "ResGUI/HeroWnd/", false);
        GeneralWnd<ExplodeWnd>.m_Self.transform.parent = transform;
        GeneralWnd<ExplodeWnd>.m_Self.transform.position = transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<ExplodeWnd>.m_Self.gameObject, true);
        GeneralWnd<ExplodeWnd>.m_Self.ObjShow(true);
        GeneralWnd<ExplodeWnd>.m_Self.SetExplodeHero(heroDBData);
        self.ShowMenu(GeneralWnd<ExplodeWnd>.m_Self.gameObject, new Transform[1] { GeneralWnd<ExplodeWnd>.m_Self.transform }, Enumerable.ToArray<Vector3>(Enumerable.Repeat<Vector3>(new Vector3(700, 0, 0), 1)), true, false, null, null);
    }

    /// <summary>
    /// Packs the PvE arguments and runs the pre-battle coroutine on GData.m_MainPanel. Overload
    /// resolution picks the OpenPvEBattleData version of BeforeOpenPvPBattleWndCo, and
    /// OpenPvEBattleWndPre is the callback it passes on.
    /// </summary>
    public void BeforeOpenPvEBattleWnd(CHero[] cPlayerHeros, CHero[] cDefenderHeros, uint[] uPlayerTechDataIDs, int nSeed)
    {
        OpenPvEBattleData data = new OpenPvEBattleData();
        data.cPlayerHeros = cPlayerHeros;
        data.cDefenderHeros = cDefenderHeros;
        data.uPlayerTechDataIDs = uPlayerTechDataIDs;
        data.nSeed = nSeed;

        GData.m_MainPanel.StartCoroutine(BeforeOpenPvPBattleWndCo(OpenPvEBattleWndPre, data));
    }

    /// <summary>
    /// Plays the main hero's attack voice, blocks the bottom menu and waits for the invite window's
    /// battle animation if that window exists. It then replaces any earlier preload window with a
    /// new one at z -1450, passing the callback and data. After 0.5 seconds the menu is released.
    /// </summary>
    IEnumerator BeforeOpenPvPBattleWndCo(WWWResLoader.LoadResBack delback, OpenPvEBattleData param)
    {
        ProtoHero PHero = new ProtoHero(GData.PlayerParams.GetMainHero());
        if (PHero.XmlData != null)
            GData.soundManager.PlayVoice("Atk01", PHero.XmlData.uPicid.ToString(), true);

        m_MenuBottoms.SetBlock(true,false);

        if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
        {
            // Nested yield, so the preload window is created only after the invite animation has
            // finished.
            yield return GData.m_MainPanel.StartCoroutine(GeneralWnd<InviteFriendBattleWnd>.m_Self.GoBattleAnim());
        }

        if (param == null)
            yield break;

        // Only one preload window exists at a time. A second battle request destroys the first
        // before creating its own.
        if (m_BattlePreLoadWnd != null)
            Destroy(m_BattlePreLoadWnd.gameObject);

        m_BattlePreLoadWnd = BattlePreLoadWnd.Create(self.transform, new Vector3(0, 0, -1450), delback, param);

        yield return new WaitForSeconds(0.5f);

        // #CMSG_CHANGED#
        m_MenuBottoms.SetBlock(false,true);
    }

    /// <summary>
    /// Matches WWWResLoader.LoadResBack and casts its object argument back to OpenPvEBattleData.
    /// Null or another type makes it do nothing.
    /// </summary>
    void OpenPvEBattleWndPre(object obj)
    {
        OpenPvEBattleData param = obj as OpenPvEBattleData;
        if (param != null)
        {
            OpenBattleWnd(param.cPlayerHeros, param.cDefenderHeros, param.uPlayerTechDataIDs, param.nSeed);
        }
    }
	
	/// <summary>
	/// An existing battle window is reused as it is. Only a new one triggers CloseWnd in forced
	/// mode without unloading, and is then loaded and placed at m_BattleWndLocPos.
	/// </summary>
	private void OpenBattleWnd(CHero[] cPlayerHeros, CHero[] cDefenderHeros,uint[] uPlayerTechDataIDs, int nSeed)
	{
     
        if (m_BattleWnd == null)
        {
	        CloseWnd(false, true);
	
            m_BattleWnd = GData.dataLoadManager.LoadObject("BattleWnd", "ResGUI/BattleWnd/").GetComponent<BattleWnd>();
            m_BattleWnd.transform.parent = this.transform;
            m_BattleWnd.transform.localPosition = m_BattleWndLocPos;
        }
        NGUITools.SetActive(m_BattleWnd.gameObject, true);

        m_BattleWnd.OpenPvEBattle(cPlayerHeros,cDefenderHeros,uPlayerTechDataIDs,nSeed);
	}

    /// <summary>
    /// PvP entry point. It packs all seven arguments and starts the OpenPvPBattleData version of
    /// the pre-battle coroutine with OpenPvPBattleWndPre as the callback.
    /// </summary>
    public void BeforeOpenPvPBattleWnd(CHeroData[] cPlayerHeros, CHeroData[] cDefenderHeros, uint[] uPlayerTechDataIDs, uint[] uDefenderTechDataIDs, int nSeed, bool bWinOrLose, int iRank)
    {
        OpenPvPBattleData data = new OpenPvPBattleData();
        data.cPlayerHeros = cPlayerHeros;
        data.cDefenderHeros = cDefenderHeros;
        data.uPlayerTechDataIDs = uPlayerTechDataIDs;
        data.uDefenderTechDataIDs = uDefenderTechDataIDs;
        data.nSeed = nSeed;
        data.bWinOrLose = bWinOrLose;
        data.iRank = iRank;

        GData.m_MainPanel.StartCoroutine(BeforeOpenPvPBattleWndCo(OpenPvPBattleWndPre, data));
    }

    /// <summary>
    /// Same sequence as the PvE version: voice, menu block, optional invite animation, a new
    /// preload window and a 0.5-second wait before the menu is released.
    /// </summary>
    IEnumerator BeforeOpenPvPBattleWndCo(WWWResLoader.LoadResBack delback, OpenPvPBattleData param)
    {
        ProtoHero PHero = new ProtoHero(GData.PlayerParams.GetMainHero());
        if (PHero.XmlData != null)
            GData.soundManager.PlayVoice("Atk01", PHero.XmlData.uPicid.ToString(), true);

        m_MenuBottoms.SetBlock(true, false);

        if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
        {
            yield return GData.m_MainPanel.StartCoroutine(GeneralWnd<InviteFriendBattleWnd>.m_Self.GoBattleAnim());
        }

        if (param == null)
            yield break;

        if (m_BattlePreLoadWnd != null)
            Destroy(m_BattlePreLoadWnd.gameObject);

        m_BattlePreLoadWnd = BattlePreLoadWnd.Create(self.transform, new Vector3(0, 0, -1450), delback, param);

        yield return new WaitForSeconds(0.5f);

        // #CMSG_CHANGED#
        m_MenuBottoms.SetBlock(false, true);
    }

    /// <summary>
    /// Casts the callback object to OpenPvPBattleData and passes its fields to the PvP battle
    /// opener. A mismatched type does nothing.
    /// </summary>
    void OpenPvPBattleWndPre(object obj)
    {
        OpenPvPBattleData param = obj as OpenPvPBattleData;
        if (param != null)
        {
            OpenBattleWnd(param.cPlayerHeros, param.cDefenderHeros, param.uPlayerTechDataIDs, param.uDefenderTechDataIDs, param.nSeed, param.bWinOrLose, param.iRank);
        }
    }

    /// <summary>
    /// Same reuse rule as the PvE opener, then starts PvP with the defender's tech ids, the win
    /// flag and the rank.
    /// </summary>
    private void OpenBattleWnd(CHeroData[] cPlayerHeros, CHeroData[] cDefenderHeros, uint[] uPlayerTechDataIDs, uint[] uDefenderTechDataIDs, int nSeed, bool bWinOrLose, int iRank)
    {
        if (m_BattleWnd == null)
        {
            CloseWnd(false, true);
            
            m_BattleWnd = GData.dataLoadManager.LoadObject("BattleWnd", "ResGUI/BattleWnd/").GetComponent<BattleWnd>();
            m_BattleWnd.transform.parent = transform;
            m_BattleWnd.transform.localPosition = m_BattleWndLocPos;
        }
        NGUITools.SetActive(m_BattleWnd.gameObject, true);

        m_BattleWnd.OpenPvPBattle(cPlayerHeros, cDefenderHeros, uPlayerTechDataIDs, uDefenderTechDataIDs, nSeed, bWinOrLose, iRank);
    }

    /// <summary>
    /// Map-battle entry point. lBattleStartTime defaults to 0 when not given and is carried in the
    /// bundle to the battle window.
    /// </summary>
    public void BeforeOpenBattleWnd(CHeroData[] RightHeros, uint uMapID, float fDropRateBonus, uint[] uTechDataIDs, long lBattleStartTime = 0)
    {
        OpenBattleData data = new OpenBattleData();
        data.RightHeros = RightHeros;
        data.uMapID = uMapID;
        data.lBattleStartTime = lBattleStartTime;
        data.fDropRateBonus = fDropRateBonus;
        data.uTechDataIDs = uTechDataIDs;


        GData.m_MainPanel.StartCoroutine(BeforeOpenBattleWndCo(OpenBattleWndPre, data));

    }

    /// <summary>
    /// When there are first-kill rewards, their item names are joined with ", " into string 5124
    /// and shown once in an alert. For example, items named A and B give "A, B". The list is then
    /// replaced by an empty array, so the next call shows nothing.
    /// </summary>
    public void BeforeBattleCheckGiftItem()
    {
        if (GData.PlayerParams.FirstKillRewardItems.Count(x => true) > 0)
        {
            string strGift = string.Empty;
            foreach (var item in GData.PlayerParams.FirstKillRewardItems)
            {
                if (strGift != string.Empty)
                    strGift += ", ";
                _ITEMDATA_ xdata = _GAMEDATA_<uint, _ITEMDATA_>.GetData(item.uXID);
                strGift += xdata.pName;
            }
            string msg = string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5124).pString, strGift);
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), msg, null);

            GData.PlayerParams.FirstKillRewardItems = new DB_ITEM_DATA[]{};
        }
    }

    /// <summary>
    /// Same as the other pre-battle coroutines, except the preload window is created through the
    /// overload that also takes param.uMapID.
    /// </summary>
    IEnumerator BeforeOpenBattleWndCo(WWWResLoader.LoadResBack delback, OpenBattleData param)
    {
        ProtoHero PHero = new ProtoHero(GData.PlayerParams.GetMainHero());
        if (PHero.XmlData != null)
            GData.soundManager.PlayVoice("Atk01", PHero.XmlData.uPicid.ToString(), true);

        m_MenuBottoms.SetBlock(true, false);

        if (GeneralWnd<InviteFriendBattleWnd>.m_Self != null)
        {
            yield return GData.m_MainPanel.StartCoroutine(GeneralWnd<InviteFriendBattleWnd>.m_Self.GoBattleAnim());
        }

        if (param == null)
            yield break;

        if (m_BattlePreLoadWnd != null)
            Destroy(m_BattlePreLoadWnd.gameObject);

        m_BattlePreLoadWnd = BattlePreLoadWnd.Create(self.transform, new Vector3(0, 0, -1450), param.uMapID, delback, param);

        yield return new WaitForSeconds(0.5f);

        // #CMSG_CHANGED#
        m_MenuBottoms.SetBlock(false, true);
    }

    /// <summary>
    /// Casts to OpenBattleData and passes the map, drop bonus, tech ids and start time to
    /// OpenBattleWnd.
    /// </summary>
    void OpenBattleWndPre(object obj)
    {
        OpenBattleData param = obj as OpenBattleData;
        if (param != null)
        {
            OpenBattleWnd(param.RightHeros, param.uMapID, param.fDropRateBonus, param.uTechDataIDs, param.lBattleStartTime);
        }
    }
	
	/// <summary>
	/// The start time is assigned to the battle window before OpenBattle runs, so OpenBattle can
	/// already read it.
	/// </summary>
	private void OpenBattleWnd(CHeroData[] RightHeros, uint uMapID, float fDropRateBonus, uint[] uTechDataIDs, long lBattleStartTime = 0 )
	{
     
        if (m_BattleWnd == null)
        {
            CloseWnd(false, true);

            m_BattleWnd = GData.dataLoadManager.LoadObject("BattleWnd", "ResGUI/BattleWnd/").GetComponent<BattleWnd>();
            m_BattleWnd.transform.parent = this.transform;
            m_BattleWnd.transform.localPosition = m_BattleWndLocPos;
        }
        NGUITools.SetActive(m_BattleWnd.gameObject, true);

        m_BattleWnd.lBattleStartTime = lBattleStartTime;
        m_BattleWnd.OpenBattle(RightHeros, uMapID, fDropRateBonus, uTechDataIDs);
	}
	
	/// <summary>
	/// Players below level 5 get string 5705 formatted with "5" and nothing opens. An already open
	/// window is kept, but the back entry is added on every call.
	/// </summary>
	public void OpenAdvantureWnd(GameObject Obj)
	{
        if (GData.PlayerParams.m_SelfData.nLevel < 5)
        {
            SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5705).pString, "5"));
            return;
        }

		if(m_AdvantureWnd == null)
		{
	        CloseWnd(false);
            m_AdvantureWnd = GData.dataLoadManager.LoadObject("AdvantureWnd", "ResGUI/AdvantureWnd/").GetComponent<AdvantureWnd>();

	        m_AdvantureWnd.transform.parent = transform;
            m_AdvantureWnd.transform.localPosition = new Vector3(0, 0, -100);
	        NGUITools.SetActive(m_AdvantureWnd.gameObject, true);
			m_AdvantureWnd.ObjShow(true);
	        m_MainMenu[0].isChecked = true;
		}
          self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ADVENTURE_WND);
	}



	/// <summary>
	/// (bool, object) callback form. It opens only when bState is true.
	/// </summary>
	public void OpenChangeMainHeroWnd(bool bState,object param)
	{
		if(bState) OpenChangeMainHeroWnd();
	}

	/// <summary>
	/// Creates the window at z -100 only when none exists. The back entry to the main window is
	/// added on every call.
	/// </summary>
	public void OpenChangeMainHeroWnd()
	{
		if(m_ChangeMainHeroWnd == null)
		{
	        CloseWnd(false);
            m_ChangeMainHeroWnd = GData.dataLoadManager.LoadObject("ChangeMainHeroWnd", "ResGUI/HeroWnd/").GetComponent<ChangeMainHeroWnd>();

	        m_ChangeMainHeroWnd.transform.parent = transform;
            m_ChangeMainHeroWnd.transform.localPosition = new Vector3(0, 0, -100);
	        NGUITools.SetActive(m_ChangeMainHeroWnd.gameObject, true);
			m_ChangeMainHeroWnd.ObjShow(true);
	        m_MainMenu[0].isChecked = true;
		}
        self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.CHANGE_MAIN_HERO_WND);
	}

    public void OpenAnnounceWnd(GameObject obj)
    {
        OpenAnnounceWnd(true);
    }

    /// <summary>
    /// With bUsual, other windows close before the announcement opens. Otherwise it opens over
    /// whatever is showing. Both paths skip creation when an announce window already exists.
    /// </summary>
    public void OpenAnnounceWnd(bool bUsual)
    {
        if (bUsual)
        {
            if (m_AnnounceWnd == null)
            {
                CloseWnd(false);
                m_AnnounceWnd = GData.dataLoadManager.LoadObjectEx("AnnounceWnd", "ResGUI/SystemSettingWnd/", true).GetComponent<AnnounceWnd>();

                m_AnnounceWnd.transform.parent = transform;
                m_AnnounceWnd.transform.localPosition = m_AnnounceWndLocPos;
                NGUITools.SetActive(m_AnnounceWnd.gameObject, true);
                m_AnnounceWnd.ObjShow(true);
                m_MainMenu[0].isChecked = true;
            }
        }
        else
        {
            if (m_AnnounceWnd == null)
            {
                m_AnnounceWnd = GData.dataLoadManager.LoadObjectEx("AnnounceWnd", "ResGUI/SystemSettingWnd/", true).GetComponent<AnnounceWnd>();
                m_AnnounceWnd.transform.parent = transform;
                m_AnnounceWnd.transform.localPosition = m_AnnounceWndLocPos;
                NGUITools.SetActive(m_AnnounceWnd.gameObject, true);
                m_AnnounceWnd.ObjShow(true);
                m_MainMenu[0].isChecked = true;
            }
        }

    }

    /// <summary>
    /// Closes everything, then creates the info window at the shared z -1 position and shows it.
    /// </summary>
    public void OpenVariousInfoWnd()
    {
        CloseWnd(false);

        GeneralWnd<VariousInfoWnd>.Create("VariousInfoWnd", "ResGUI/SystemSettingWnd/");
        GeneralWnd<VariousInfoWnd>.m_Self.transform.parent = transform;
        GeneralWnd<VariousInfoWnd>.m_Self.transform.localPosition = m_CommonLocPos;
        GeneralWnd<VariousInfoWnd>.m_Self.gameObject.SetActive(true);
        GeneralWnd<VariousInfoWnd>.m_Self.ObjShow(true);
    }

    /// <summary>
    /// Opens help on top without CloseWnd, so the window underneath stays.
    /// </summary>
    public void OpenHelpWnd()
    {

        GeneralWnd<HelpWnd>.Create("HelpWnd", "ResGUI/SystemSettingWnd/");
        GeneralWnd<HelpWnd>.m_Self.transform.parent = transform;
        GeneralWnd<HelpWnd>.m_Self.transform.localPosition = m_CommonLocPos;
        GeneralWnd<HelpWnd>.m_Self.gameObject.SetActive(true);
        GeneralWnd<HelpWnd>.m_Self.Init();
    }

    /// <summary>
    /// Closes other windows, then opens the event window at m_EventWndLocPos.
    /// </summary>
    public void OpenEventWnd()
    {
        CloseWnd(false);
        GeneralWnd<EventWnd>.Create("EventWnd", "ResGUI/EventWnd/",false);
        GeneralWnd<EventWnd>.m_Self.transform.parent = transform;
        GeneralWnd<EventWnd>.m_Self.transform.localPosition = m_EventWndLocPos;
        GeneralWnd<EventWnd>.m_Self.ObjShow(true);
    }

    /// <summary>
    /// Always closes and reloads, even if the social window is open. UpdateSociaData is the path
    /// that checks that first.
    /// </summary>
    public void OpenSocialWnd(GameObject Obj)
	{
		CloseWnd(false);

        m_SocialWnd = GData.dataLoadManager.LoadObject("SocialWnd", "ResGUI/SocialWnd/").GetComponent<SocialWnd>();

		m_SocialWnd.transform.parent = transform;
		m_SocialWnd.transform.localPosition = m_SocialWndLocPos;
		NGUITools.SetActive(m_SocialWnd.gameObject, true);
		m_SocialWnd.ObjShow(true);

		m_MainMenu[4].isChecked = true;
	}

	/// <summary>
	/// Created only when missing. The back entry to the main window is pushed on every call.
	/// </summary>
	public void OpenSettingList(GameObject Obj)
	{
		if(m_SettingList == null)
		{
			CloseWnd(false);
            m_SettingList = GData.dataLoadManager.LoadObject("SettingList", "ResGUI/SystemSettingWnd/").GetComponent<SettingList>();

			m_SettingList.transform.parent = transform;
            m_SettingList.transform.localPosition = m_SettingWndLocPos;
			NGUITools.SetActive(m_SettingList.gameObject, true);
			m_SettingList.ObjShow(true);
	        m_MainMenu[0].isChecked = true;
		}
		self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.SYSTEM_SETTING_LIST);
	}

    /// <summary>
    /// CloseWnd(true) makes unused assets unload before the create-role window loads at z -1400.
    /// </summary>
    public void OpenCreateRoleWnd()
    {
        if (m_CreateRoleWnd == null)
        {
            CloseWnd(true);
            m_CreateRoleWnd = GData.dataLoadManager.LoadObject("CreateRoleWnd", "ResGUI/CreateRoleWnd/").GetComponent<CreateRoleWnd>();

            m_CreateRoleWnd.transform.parent = transform;
            m_CreateRoleWnd.transform.localPosition = new Vector3(0, 0, -1400);
            NGUITools.SetActive(m_CreateRoleWnd.gameObject, true);
            m_CreateRoleWnd.ObjShow(true);
        }
    }

	/// <summary>
	/// Players below level 3 get string 5705 formatted with "3" and nothing opens.
	/// </summary>
	public void OpenWorkShopWnd(GameObject Obj)
	{
        if (GData.PlayerParams.m_SelfData.nLevel < 3)
		{
            SendNote(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5705).pString, "3"));
			return;
		}

		if(m_WorkShopWnd == null)
		{
	        CloseWnd(false);
	        m_WorkShopWnd = GData.dataLoadManager.LoadObject("WorkShopWnd", "ResGUI/WorkShopWnd/").GetComponent<WorkShopWnd>();

	        m_WorkShopWnd.transform.parent = transform;
            m_WorkShopWnd.transform.localPosition = m_WorkshopWndLocPos;
	        NGUITools.SetActive(m_WorkShopWnd.gameObject, true);
			m_WorkShopWnd.ObjShow(true);

	        m_MainMenu[0].isChecked = true;
		}
		self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.WORKSHOP_WND);
	}

	/// <summary>
	/// Same create-once pattern as settings, with MAIL_WND pushed on every call.
	/// </summary>
	public void OpenMailWnd(GameObject Obj) // Mark "郵件"
	{
		if(m_MailWnd == null)
		{
			CloseWnd(false);
            m_MailWnd = GData.dataLoadManager.LoadObject("MailWnd", "ResGUI/MailWnd/").GetComponent<MailWnd>();

			m_MailWnd.transform.parent = transform;
            m_MailWnd.transform.localPosition = m_MailWndLocPos;
			NGUITools.SetActive(m_MailWnd.gameObject, true);
			m_MailWnd.ObjShow(true);
	        m_MainMenu[0].isChecked = true;
		}
                self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.MAIL_WND);
	}
	/// <summary>
	/// Bottom-menu handler. It returns if the social window is already active and otherwise
	/// rebuilds it.
	/// </summary>
	public void UpdateSociaData(GameObject Obj)
	{
        if (m_SocialWnd != null && m_SocialWnd.gameObject.activeInHierarchy)
            return;

        m_MainMenu[4].isChecked = true;
        self.OpenSocialWnd(null);
    }

	/// <summary>
	/// Created at z -10 after CloseWnd only when missing, and no back entry is added.
	/// </summary>
	public void OpenQuestListWnd()
	{
		if(m_QuestWndList == null)
		{
	        CloseWnd(false);
            m_QuestWndList = GData.dataLoadManager.LoadObject("QuestWndList", "ResGUI/QuestWnd/").GetComponent<QuestWndList>();

            m_QuestWndList.transform.parent = transform;
            m_QuestWndList.transform.localPosition = new Vector3(0, 0, -10);
            NGUITools.SetActive(m_QuestWndList.gameObject, true);
			m_QuestWndList.ObjShow(true);
	        m_MainMenu[0].isChecked = true;
		}
	}

	/// <summary>
	/// Opens over the current screen at z -200 without CloseWnd. ObjShow runs on every call,
	/// whether or not the window was just created.
	/// </summary>
	public void OpenDailyGiftWnd()
	{
		if(m_DailyGiftWnd == null)
		{
            m_DailyGiftWnd = GData.dataLoadManager.LoadObject("DailyGiftWnd", "ResGUI/DailyGiftWnd/").GetComponent<DailyGiftWnd>();

			m_DailyGiftWnd.transform.parent = transform;
			m_DailyGiftWnd.transform.localPosition = new Vector3(0, 0, -200);
			NGUITools.SetActive(m_DailyGiftWnd.gameObject, true);
		}
		
		m_DailyGiftWnd.ObjShow(true);
	}

	/// <summary>
	/// Closes everything, creates the book window at z -100 and registers the back target as the
	/// main window.
	/// </summary>
	public void OpenVientianeBookWnd(GameObject Obj)
	{
		CloseWnd(false);
        GeneralWnd<VientianeBookWnd>.Create("VientianeBookWnd", "ResGUI/VientianeBookWnd/");
        GeneralWnd<VientianeBookWnd>.m_Self.transform.parent = transform;
        GeneralWnd<VientianeBookWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<VientianeBookWnd>.m_Self.gameObject, true);
		self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.VIENTIANEBOOK_WND);
		m_MainMenu[0].isChecked = true;
	}


    /// <summary>
    /// Registers the PvE window with a NULL back parent rather than MAIN_WND.
    /// </summary>
    public void OpenPvEWnd()
    {
        CloseWnd(false);
        GeneralWnd<PvEWnd>.Create("PvEWnd", "ResGUI/MapWnd/",false);
        GeneralWnd<PvEWnd>.m_Self.transform.parent = transform;
        GeneralWnd<PvEWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<PvEWnd>.m_Self.gameObject, true);
        self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.PVE_WND);
        m_MainMenu[0].isChecked = true;
    }

    /// <summary>
    /// Placed by world position (transform.position plus z -100), and no back entry is added.
    /// </summary>
    public void OpenCharmShopWnd()
    {
        CloseWnd(false);
        GeneralWnd<CharmShopWnd>.Create("CharmShopWnd", "ResGUI/CharmShopWnd/", false);
        GeneralWnd<CharmShopWnd>.m_Self.transform.parent = transform;
        GeneralWnd<CharmShopWnd>.m_Self.transform.position = transform.position + new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<CharmShopWnd>.m_Self.gameObject, true);
        m_MainMenu[0].isChecked = true;
    }

    /// <summary>
    /// Refused with an alert whose OK returns to the main window in two cases: when the shop flag's
    /// lGetFlag equals 31, or when the shop's close time is earlier than server time. Otherwise the
    /// shop opens with the given products.
    /// </summary>
    public void OpenRandomShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        if (GData.PlayerParams.m_DBShopFlag.lGetFlag == 31)
        {
            string str = string.Format(_STRINGDATA_.GetString(3705), _STRINGDATA_.GetString(3701));

            GeneralWnd<AlertWnd>.m_Self = null;
            AlertWnd alert = AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), str, OpenMainWnd);
            return;
        }

        if (GData.PlayerParams.m_DBShopFlag.lCloseTime < GData.PlayerParams.GetServerTimeTicks())
		{
			string str = string.Format(_STRINGDATA_.GetString(3702), _STRINGDATA_.GetString(3701));

            GeneralWnd<AlertWnd>.m_Self = null;
            AlertWnd alert = AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), str, OpenMainWnd);
			return;
		}
        // Checked before CloseWnd, which calls DestroyWnd on the random shop. The back entry is
        // therefore added only when the shop was not already open at call time.
        if (GeneralWnd<RandomShopWnd>.m_Self == null)
        {
            self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.RANDOMSHOP_WND);
        }

        CloseWnd(false);

        GeneralWnd<RandomShopWnd>.Create("RandomShopWnd", "ResGUI/RandomShopWnd/", false);
        GeneralWnd<RandomShopWnd>.m_Self.transform.parent = transform;
        GeneralWnd<RandomShopWnd>.m_Self.transform.localPosition = new Vector3(0, 0, -100);
        NGUITools.SetActive(GeneralWnd<RandomShopWnd>.m_Self.gameObject, true);
        GeneralWnd<RandomShopWnd>.m_Self.ObjShow(true, aProductDatas);


        m_MainMenu[0].isChecked = true;
    }

    /// <summary>
    /// Opens over the current screen at local position (0, -1000, -500). It passes the type and
    /// optional text to ObjShow and registers PVP_WND as the back target.
    /// </summary>
    public void OpenRankingBoardWnd(int type,string pString = "")
    {
        GeneralWnd<RankingBoardWnd>.Create("RankingBoardWnd", "ResGUI/RankingBoardWnd/", false);
        GeneralWnd<RankingBoardWnd>.m_Self.transform.parent = transform;
        GeneralWnd<RankingBoardWnd>.m_Self.transform.localPosition = new Vector3(0, -1000, -500);
        NGUITools.SetActive(GeneralWnd<RankingBoardWnd>.m_Self.gameObject, true);
        GeneralWnd<RankingBoardWnd>.m_Self.ObjShow(type,pString);
        self.m_BackKeys.AddWnd(BackKeys.BackBtnType.PVP_WND, BackKeys.BackBtnType.RANKINGBOARD_WND);
    }

    /// <summary>
    /// When no item menu exists, it only requests fresh item data. The menu itself is built in the
    /// callback.
    /// </summary>
    public void OpenItemMenuWnd(GameObject Obj)
    {
        if (m_ItemMenu == null)
        {
            C2M_ReloadItemData ptl = new C2M_ReloadItemData();
            NetworkTask.PostPacket(ptl, OpenItemMenuWndAfterReloadItem, null);
        }
    }

    /// <summary>
    /// Builds the item menu only when the reload succeeded, meaning bState is true. A failed reload
    /// leaves the current screen as it is.
    /// </summary>
    public void OpenItemMenuWndAfterReloadItem(bool bState, object param)
    {
        if(bState == true)
        {
            CloseWnd(false);
            m_ItemMenu = GData.dataLoadManager.LoadObject("ItemMenu", "ResGUI/ItemWnd/").GetComponent<ItemMenu>();

            m_ItemMenu.transform.parent = transform;
            m_ItemMenu.transform.localPosition = new Vector3(0, 0, -100);
            NGUITools.SetActive(m_ItemMenu.gameObject, true);
            m_ItemMenu.ObjShow(true);

            self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAIN_WND, BackKeys.BackBtnType.ITEM_MENU);
            m_MainMenu[0].isChecked = true;
        }
    }

	public void OpenHeroWnd()
	{
        OpenHeroWnd(null);
	}

	/// <summary>
	/// Returns early if the hero window is already active. Otherwise it closes all windows and
	/// rebuilds.
	/// </summary>
	public void OpenHeroWnd(GameObject go)
	{
        if (m_HeroWnd != null && m_HeroWnd.gameObject.activeInHierarchy)
            return;

		CloseWnd(false);
        m_HeroWnd = GData.dataLoadManager.LoadObject("HeroWnd", "ResGUI/HeroWnd/").GetComponent<HeroWnd>();

        m_HeroWnd.transform.parent = transform;
        m_HeroWnd.transform.localPosition = m_HeroWndLocPos;
		NGUITools.SetActive(m_HeroWnd.gameObject, true);
		m_HeroWnd.ObjShow(true);
		m_MainMenu[2].isChecked = true;
	}

	/// <summary>
	/// The CH and JP groups open the card-draw window, and return early if it is already active.
	/// All other countries open the shop street. Checkbox 3 is checked in both cases.
	/// </summary>
	public void OpenShopWnd(GameObject go)
	{
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)// #CMSG_CHANGE GAME_TEXT#
        {
            if (m_DrawCardWnd != null && m_DrawCardWnd.gameObject.activeInHierarchy)
                return;

            CloseWnd(false);
            OpenDrawCardWnd(true);
            m_MainMenu[3].isChecked = true;
        }
        else
        {
            OpenShopStreetWnd(null);
            m_MainMenu[3].isChecked = true;
        }

	}

    /// <summary>
    /// Shown through ObjShow only. Unlike most windows, it is not first activated with
    /// NGUITools.SetActive here.
    /// </summary>
    public void OpenShopStreetWnd(GameObject go)
    {
        if (m_ShopStreetWnd != null && m_ShopStreetWnd.gameObject.activeInHierarchy)
            return;

        CloseWnd(false);
        m_ShopStreetWnd = GData.dataLoadManager.LoadObject("ShopStreetWnd", "ResGUI/ShopWnd/").GetComponent<ShopStreetWnd>();

        m_ShopStreetWnd.transform.parent = transform;
        m_ShopStreetWnd.transform.localPosition = m_ShopWndLocPos;
        m_ShopStreetWnd.ObjShow(true);
    }

	/// <summary>
	/// Toggles the button menu: the first call creates it at z -1400 and opens it, and the next
	/// call destroys it.
	/// </summary>
	public void OpenSelectMenu(GameObject go)
	{
		if(m_BtnMenuWnd == null)
		{
            m_BtnMenuWnd = GData.dataLoadManager.LoadObject("BtnMenuWnd", "ResGUI/MainScreen/").GetComponent<BtnMenuWnd>();

	        m_BtnMenuWnd.transform.parent = transform;
		    m_BtnMenuWnd.transform.localPosition = new Vector3(0, 0, -1400);
		    NGUITools.SetActive(m_BtnMenuWnd.gameObject, true);
			m_BtnMenuWnd.OpenMenu();
		}
		else
		{
		    DestroyImmediate(m_BtnMenuWnd.gameObject);
		}
	}

	/// <summary>
	/// Button handler that closes other windows before opening the melting pot.
	/// </summary>
	public void OpenMeltingPot(GameObject go)
	{
		OpenMeltingPotWnd(true);
	}

    /// <summary>
    /// bCloseWnd decides whether other windows close first, and only when creating. A false
    /// bActiveDrawCardBtn hides the summon button. Passing true does not show it again on a reused
    /// window.
    /// </summary>
    public void OpenMeltingPotWnd(bool bCloseWnd = false, bool bActiveDrawCardBtn = true)
	{
        if (m_MeltingPotWnd == null)
        {
            if (bCloseWnd)
                CloseWnd(false);
			m_MeltingPotWnd = GData.dataLoadManager.LoadObject("MeltingPotWnd", "ResGUI/HeroWnd/").GetComponent<MeltingPotWnd>();

			m_MeltingPotWnd.transform.parent = transform;
			m_MeltingPotWnd.transform.localPosition = new Vector3(0, 0, -100);
			NGUITools.SetActive(m_MeltingPotWnd.gameObject, true);
			m_MeltingPotWnd.ObjShow(true);
		}
        if (!bActiveDrawCardBtn)
        {
            m_MeltingPotWnd.m_SummonBtn.SetActive(false);
        }
    }

    /// <summary>
    /// A new window is activated and then deactivated again before ObjShow runs. Passing false
    /// hides the melting-pot button, and passing true later does not bring it back on the same
    /// instance.
    /// </summary>
    public void OpenDrawCardWnd(bool bActiveMeltingPotWnd = true)
    {
        if (m_DrawCardWnd == null)
        {
            m_DrawCardWnd = GData.dataLoadManager.LoadObject("DrawCardWnd", "ResGUI/ShopWnd/").GetComponent<DrawCardWnd>();

            m_DrawCardWnd.transform.parent = transform;
            m_DrawCardWnd.transform.position = transform.position + new Vector3(0, 0, -100);
            NGUITools.SetActive(m_DrawCardWnd.gameObject, true);
            m_DrawCardWnd.gameObject.SetActive(false);
        }
        m_DrawCardWnd.ObjShow(true);
        if (!bActiveMeltingPotWnd)
        {
            m_DrawCardWnd.m_MeltingPotBtn.SetActive(false);
        }
    }

	/// <summary>
	/// Reuses the friend window if present. The type is set before ObjShow, so the window opens in
	/// that mode.
	/// </summary>
	public void OpenFindFriendWnd(FriendWnd.WndType Type)
	{
		if(m_FriendWnd == null)
		{
			m_FriendWnd = GData.dataLoadManager.LoadObject("FriendWnd", "ResGUI/FriendWnd/").GetComponent<FriendWnd>();

			m_FriendWnd.transform.parent = transform;
			m_FriendWnd.transform.localPosition = transform.position + new Vector3(0, 0, -300);
			NGUITools.SetActive(m_FriendWnd.gameObject, true);
		}

		m_FriendWnd.SetWndType(Type);
		m_FriendWnd.ObjShow(true);
	}
	
	/// <summary>
	/// Creates the AP-recovery window once, at world z offset -1200. The parent and position
	/// arguments are not used.
	/// </summary>
	public void OpenRecoverApWnd(GameObject parent,Vector3 Pos)
	{
		if(m_RecoverApWnd == null)
		{
			m_RecoverApWnd = RecoverApWnd.Create(transform,transform.position + new Vector3(0, 0, -1200));
		}
	}
	
	/// <summary>
	/// Creates the point-purchase window once at z -1200 and shows it with ObjShow(true, false). A
	/// later call does nothing while it exists.
	/// </summary>
	public void CreateAndOpenBuyPointWnd()
	{
		if(m_BuyPointWnd ==  null)
		{
            m_BuyPointWnd = GData.dataLoadManager.LoadObject("BuyPointWnd", "ResGUI/BuyPointWnd/").GetComponent<BuyPointWnd>();

			m_BuyPointWnd.transform.parent = transform;
			m_BuyPointWnd.transform.localPosition = new Vector3(0,0,-1200);
			NGUITools.SetActive(m_BuyPointWnd.gameObject,true);
			m_BuyPointWnd.ObjShow(true,false);
        }
    }

    /// <summary>
    /// Created only when missing. It closes other windows and destroys any card-draw window before
    /// loading, then shows the products at world z offset -200.
    /// </summary>
    public void CreateBuyShopWnd(DB_SHOP_ITEM_DATA[] aProductDatas)
    {
        if (m_BuyShopWnd == null)
        {
            CloseWnd(false);
            if (self.m_DrawCardWnd != null)
            {
                DestroyImmediate(self.m_DrawCardWnd.gameObject);
            }
            m_BuyShopWnd = GData.dataLoadManager.LoadObject("BuyShopWnd", "ResGUI/ShopWnd/").GetComponent<BuyShopWnd>();

            m_BuyShopWnd.transform.parent = transform;
            m_BuyShopWnd.transform.position = transform.position + new Vector3(0, 0, -200);
			NGUITools.SetActive(m_BuyShopWnd.gameObject, true);
            m_BuyShopWnd.ObjShow(true, aProductDatas);
		}
	}
	
	/// <summary>
	/// The guild new-hand step 26 starts before CloseWnd, and CloseWnd does not destroy the
	/// new-hand window. The guild window is then built, initialised and given SOCIAL_WND as its
	/// back target.
	/// </summary>
	public void OpenGuildWnd()
	{
        if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.SWITCH_TO_GUILD_WND) == false)
        {
            NewHandWnd.ShowNewHand(26, null);
        }
		CloseWnd(false);
		
        GeneralWnd<GuildWnd>.Create("GuildWnd", "ResGUI/GuildWnd/",false);
        GeneralWnd<GuildWnd>.m_Self.transform.parent = transform;
        GeneralWnd<GuildWnd>.m_Self.transform.localPosition = m_CommonLocPos;
        NGUITools.SetActive(GeneralWnd<GuildWnd>.m_Self.gameObject, true);
        GeneralWnd<GuildWnd>.m_Self.ObjShow(true);
        GeneralWnd<GuildWnd>.m_Self.Init();
        self.m_BackKeys.AddWnd(BackKeys.BackBtnType.SOCIAL_WND, BackKeys.BackBtnType.GUILD_WND);
	}

    /// <summary>
    /// Opens the weekly gift window over the current screen at the shared z -1 position, without
    /// CloseWnd.
    /// </summary>
    public void OpenWeeklyGiftWnd()
    {
        GeneralWnd<WeeklyGiftWnd>.Create("WeeklyGiftWnd", "ResGUI/EventWnd/",false);
        GeneralWnd<WeeklyGiftWnd>.m_Self.transform.parent = transform;
        GeneralWnd<WeeklyGiftWnd>.m_Self.transform.localPosition = m_CommonLocPos;
        GeneralWnd<WeeklyGiftWnd>.m_Self.ObjShow(true);
    }


	/// <summary>
	/// Copies name, points, money, link points and level into the header. The countdown is reset to
	/// "00:00" until Update writes it again. The rename button shows when the mask bit is set in
	/// lFlag. The leader portrait loads through a coroutine started on GData.gameMainObject.
	/// </summary>
	public void RefreshPlayerInfo()
	{
		m_PlayerName.text = GData.PlayerParams.m_SelfData.pName;
		m_CountDownTime.text = string.Format("{0:00}:{1:00}", 0, 0);
		m_Point.text = GData.PlayerParams.GetPoints().ToString();
        m_Money.text = GData.PlayerParams.m_SelfData.nMoney.ToString();
        m_FPoint.text = GData.PlayerParams.m_SelfData.nLink.ToString();
        m_Level.text = GData.PlayerParams.m_SelfData.nLevel.ToString();
        m_Rename.SetActive((GData.PlayerParams.m_SelfData.lFlag & 2305843009213693952L) != 0 ? true : false);

        GData.gameMainObject.StartCoroutine(SetMainHeroPic());
	}

    /// <summary>
    /// Waits one frame at a time until both XML load flags are true, because the hero table lookup
    /// below needs that data. It then sets the leader portrait and attribute mask from the main
    /// hero. With no main hero, the face atlas is cleared.
    /// </summary>
    public IEnumerator SetMainHeroPic()
    {
        while (!_GAMEDATA_.m_bLoadPreXmlEnd || !_GAMEDATA_.m_bLoadXmlEnd)
        {
            yield return null;
        }

        DB_HERO_DATA dbHeroData = GData.PlayerParams.m_HeroDatas.Values.ToList().Find(r => r.IsMainHero());

        if (dbHeroData != null)
        {
            m_lLeaderUniqID = dbHeroData.lUniqID;
            _HERODATA_ pHData = _GAMEDATA_<uint, _HERODATA_>.GetData(dbHeroData.uXID);
            if (pHData != null)
            {
                m_LeaderFace.LoadAndSetIconEx(pHData.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false, false);
                m_LeaderMask.spriteName = TransData.AttribBallName(pHData.cAttrib);
            }
        }
        else
        {
            m_LeaderFace.atlas = null;
        }
    }

    /// <summary>
    /// Sets the title text and title sprite. The background changes only when both the sprite and
    /// atlas names are non-empty. Same atlas with a new sprite swaps only spriteName. A different
    /// atlas loads it through SetIconEx. Identical values leave it as it is.
    /// </summary>
    public void ChangeTitleAndBg(uint uTitleStringID, string pTitleSprite, string pBgSprite = "", string pBgAtlas = "ui01")
	{
		m_WndTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(uTitleStringID).pString;
		m_WndTitleBg.spriteName = pTitleSprite;

 		if (pBgSprite != string.Empty && pBgAtlas != string.Empty)
 		{
			bool bAtlasSame = m_Bg.atlas.name == pBgAtlas;
			bool bSpriteNameSame = m_Bg.spriteName == pBgSprite;
			if (bAtlasSame && !bSpriteNameSame)
			{
				m_Bg.spriteName = pBgSprite;
			}
			else if (!bAtlasSame)
			{
				m_Bg.SetIconEx(pBgSprite, pBgAtlas, MainScreen.ATLAS_PATH, true);
			}
 		}
	}

	/// <summary>
	/// Starts ShowMenuAll on this component with TWEEN_TIME and DELAY_TIME. Because of that,
	/// CloseWnd's StopAllCoroutines can cut the slide short.
	/// </summary>
	public void ShowMenu(GameObject parent, Transform[] trans, Vector3[] v3vel, bool bPushOut = true, bool bCloseGameObj = false, CallBack callFunc = null, params object[] callObjs)
	{
		StartCoroutine(ShowMenuAll(parent,trans, v3vel, TWEEN_TIME, DELAY_TIME, bPushOut, bCloseGameObj, callFunc, callObjs));
	}

	// the form without bCloseGameObj: the menu's own object stays active
	public void ShowMenu(GameObject parent, Transform[] trans, Vector3[] v3vel, bool bPushOut, CallBack callFunc, params object[] callObjs)
	{
		// Overload without bCloseGameObj. It always passes false, so the parent object stays
		// active after the slide.
		ShowMenu(parent, trans, v3vel, bPushOut, false, callFunc, callObjs);
	}

	/// <summary>
	/// Slides each transform by its offset, eased with sin(π/2·t), and disables child BoxColliders
	/// until the end so the items cannot be clicked mid-move. With bPushOut, items move from origin
	/// minus offset back to origin. Otherwise they move from origin to origin plus offset.
	/// </summary>
	public IEnumerator ShowMenuAll(GameObject parent, Transform[] trans, Vector3[] v3vel, float fPlayTime, float fTimeInterval, bool bPushOut, bool bCloseGameObj, CallBack callFunc, object[] callObjs)
	{
        m_bAnime = true;

		// The two arrays must be non-null and of equal length. Otherwise it returns before any
		// movement.
		if( trans == null || v3vel == null || trans.Length != v3vel.Length )
		{
			yield break;
		}

		int nCount = trans.Length;
		Vector3[] originPos = new Vector3[nCount];
		for (int i = 0; i < nCount; i++)
		{
			originPos[i] = trans[i].position;
			// With bPushOut the items are hidden for one frame. They are shown again only after
			// being moved to their start point, so they never flash at their final position.
			if(bPushOut) trans[i].gameObject.SetActive(false);

			BoxCollider[] bc = trans[i].GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider b in bc)
				b.enabled = false;
		}

		yield return null;

		for (int i = 0; i < nCount; i++)
		{
			if (bPushOut && trans[i] != null)
			{
				trans[i].position =originPos[i] - v3vel[i];
				trans[i].gameObject.SetActive(true);
			}
		}

		float fStartTime = Time.time;
		// Items start DELAY_TIME apart. For example, three items at 0.2 seconds each with a 0.05
		// stagger run for 0.2 + 0.05 × 2 = 0.3 seconds.
		float fTotalPlayTime = fPlayTime + fTimeInterval * (nCount - 1);
		while (fStartTime + fTotalPlayTime >= Time.time)
		{
			for (int i = 0; i < nCount; i++)
			{
				// A transform destroyed during the slide ends the coroutine at once, without the
				// final placement or the callback.
				if (trans[i] == null)
				{
					yield break;
				}

				// Each item's own progress is clamped to the range 0 to 1. For example, at 0.1
				// seconds item 1 has t = (0.1 − 0.05) / 0.2 = 0.25. sin(π/8) ≈ 0.38, so it has
				// moved 38% of its offset.
				float t = (Time.time - fStartTime - fTimeInterval * i) / fPlayTime;

				if (t < 0)
				{
					continue;
				}
				else if (t > 1)
				{
					t = 1;
				}

				if (bPushOut)
				{
					trans[i].position = originPos[i] - v3vel[i] + v3vel[i] * Mathf.Sin(Mathf.PI / 2 * t);
				}
				else
				{
					trans[i].position = originPos[i] + v3vel[i] * Mathf.Sin(Mathf.PI / 2 * t);
				}
			}
			yield return null;
		}

		for (int i = 0; i < nCount; i++)
		{
			if (trans[i] == null)
			{
				continue;
			}

			// The exact end position is assigned after the loop, because the last frame's t can
			// stop slightly short of 1. The colliders are then enabled again.
			trans[i].position = bPushOut ? originPos[i] : originPos[i] + v3vel[i];
		
			BoxCollider[] bc = trans[i].GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider b in bc)
				b.enabled = true;
		}

		// The callback runs only after every surviving item has settled, and before the optional
		// deactivation of the parent.
		if( callFunc != null )
		{
			callFunc.Invoke(callObjs);
		}

        if( bCloseGameObj && parent != null)
		{
			parent.SetActive(false);
		}

        m_bAnime = false;
	}

	// Mark "新手特效呼叫回傳原本新手引導"
	public void NewHandCallBackDo()
	{
        // Runs the click-box player's callback only when the new-hand window and its click box
        // both exist. Otherwise it does nothing.
        if (self.m_NewHandWnd != null && self.m_NewHandWnd.m_ClickBoxPlayer != null)
		{
            self.m_NewHandWnd.m_ClickBoxPlayer.CallBack();
		}
	}

    /// <summary>
    /// Walks level milestones 2, 5, 10, 20, 30, 40 and 50 in order and shows the first step whose
    /// flag is unset and whose level is reached. One call shows at most one step. For example,
    /// level 12 with only the LV2 and LV5 flags set shows step 31.
    /// </summary>
    public void CheckLvUpNewHand()
    {
        int nLevel = GData.PlayerParams.m_SelfData.nLevel;
        if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV2) == false && nLevel>= 2)
        {
            NewHandWnd.ShowNewHand(29);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV5) == false && nLevel >= 5)
        {
            NewHandWnd.ShowNewHand(30);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV10) == false && nLevel >= 10)
        {
            NewHandWnd.ShowNewHand(31);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV20) == false && nLevel >= 20)
        {
            NewHandWnd.ShowNewHand(32);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV30) == false && nLevel >= 30)
        {
            NewHandWnd.ShowNewHand(33);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV40) == false && nLevel >= 40)
        {
            NewHandWnd.ShowNewHand(34);
        }
        else if (GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.LEVELUP_HERO_LV50) == false && nLevel >= 50)
        {
            NewHandWnd.ShowNewHand(35);
        }
    }

    /// <summary>
    /// Suggests one follow-up guide for the CH group from local PlayerPrefs counters, each limited
    /// to under 3 times. The check order is the quest guide, then level-up, then rank-up. The hero
    /// used is the first one whose table entry has uCost 0.
    /// </summary>
    public void CheckSeriesNewhand()
    {
        int nQuestTimes = PlayerPrefs.GetInt("ESTSNewHandQuestTimes");
        int nLevelUpTimes = PlayerPrefs.GetInt("ESTSNewHandLevelUpTimes");
        int nRankUpTimes = PlayerPrefs.GetInt("ESTSNewHandRankUpTimes");

        DB_HERO_DATA dbHeroData = GData.PlayerParams.m_HeroDatas.Values.ToList().Find(x => _GAMEDATA_<uint, _HERODATA_>.GetData(x.uXID).uCost == 0);
        _HERODATA_ pHData = _GAMEDATA_<uint, _HERODATA_>.GetData(dbHeroData.uXID);
        // Step 40 applies when at least one quest is complete and no new-hand window is open.
        if ((GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                && GData.PlayerParams.GetQuestCompleteCount() > 0 && nQuestTimes < 3 && NewHandWnd.m_Self == null)
        {
            NewHandWnd.ShowNewHand(40);
        }
        else if ((GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                && _EXPDATA_.g_HeroExp.GetExp(dbHeroData.nLevel + 1) - dbHeroData.lExp < GData.PlayerParams.m_SelfData.nMeltingPotExp
                && nLevelUpTimes < 3 && dbHeroData.nLevel != pHData.GetLvMax(pHData.cRank, GData.PlayerParams.m_SelfData.nLevel) && NewHandWnd.m_Self == null)
        {
            // Step 41 applies when the hero's EXP still needed for the next level is below the
            // melting-pot EXP and the hero is under its level cap.
            NewHandWnd.ShowNewHand(41);
        }
        else if ((GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                 && pHData.cRank < 6 && pHData.uRankUpItems[0] == 6028 && nRankUpTimes < 3 && NewHandWnd.m_Self == null
                 && GData.PlayerParams.CheckNewHandFlag(TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.RESERVE_BTNTRIGGER_044) == true)
        {
            // Step 42 needs rank below 6, item 6028 as the first rank-up item and the
            // RESERVE_BTNTRIGGER_044 flag. It then also needs the player to hold more of that item
            // than the first rank-up requirement.
            DB_ITEM_DATA Item = GData.PlayerParams.m_ItemDatas.Values.ToList().Find(x => x.uXID == 6028);
            if(Item != null && pHData.nRankUpItemNum[0] < Item.uNum)
            {
                NewHandWnd.ShowNewHand(42);
                
            }
        }
    }

    // #CMSG_CHANGE GAME_TEXT#
    static public void SendNote(uint uStringID)
    {
        // An empty argument array makes the next overload use the string as it is, without
        // formatting.
        SendNote(uStringID, new object[0]);
    }

    /// <summary>
    /// Looks up the string by id and returns silently when it is missing. With no arguments the
    /// text is used as it is; otherwise it goes through string.Format.
    /// </summary>
    static public void SendNote(uint uStringID, object[] objs)
    {
        _STRINGDATA_ String = _GAMEDATA_<uint, _STRINGDATA_>.GetData(uStringID);
        if (String == null)
            return;

        string str = string.Empty;
        if (objs == null || objs.Length <= 0)
        {
            str = String.pString;
        }
        else
        {
            str = string.Format(String.pString, objs);
        }

        SendNote(str);
    }

    /// <summary>
    /// Every note becomes an alert on GData.m_MainPanel at z -1500 with no callback.
    /// </summary>
    static public void SendNote(string pMsg)
    {
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500), pMsg, null);
    }

    /// <summary>
    /// A null packet is ignored. The mail badge shows the count when it is above 0 and is hidden
    /// and cleared otherwise. The badge is updated only while a main window exists, but the guild
    /// apply count is always stored.
    /// </summary>
    public void UpdateCount(M2C_GetCountByBtnMenuWnd ptl)
    {
        if (ptl == null)
            return;

        if (m_MainWnd != null)
        {
            if (ptl.nNewMailCount > 0)
            {
                m_MainWnd.m_MailCounterObj.SetActive(true);
                m_MainWnd.m_MailCounterLabel.text = ptl.nNewMailCount.ToString();
            }
            else
            {
                m_MainWnd.m_MailCounterObj.SetActive(false);
                m_MainWnd.m_MailCounterLabel.text = string.Empty;
            }
        }

        m_GuildApplyNum = ptl.nGuildApplyCount;
    }

    /// <summary>
    /// Sends C2M_CheckDropRate without a callback. Any reply is handled wherever that packet type
    /// is processed.
    /// </summary>
    public void CheckDropRate()
    {
        C2M_CheckDropRate ptl = new C2M_CheckDropRate();
        NetworkTask.PostPacket(ptl);
    }

    /// <summary>
    /// Keeps products whose add time has passed and whose removal time has not, and treats 0 as no
    /// limit. For example, with server time T, a product added at T + 100 is dropped, and one with
    /// removal time 0 is kept.
    /// </summary>
    public List<DB_SHOP_ITEM_DATA> ScreeningProducts(List<DB_SHOP_ITEM_DATA> aProducts)
    {
        List<DB_SHOP_ITEM_DATA> aList = new List<DB_SHOP_ITEM_DATA>();
        foreach (DB_SHOP_ITEM_DATA xShopItem in aProducts)
        {
            if (xShopItem.lShopProductAddedTime > 0 && xShopItem.lShopProductAddedTime > GData.PlayerParams.GetServerTimeTicks())
                continue;
            if (xShopItem.lShopProductRemovedTime > 0 && xShopItem.lShopProductRemovedTime < GData.PlayerParams.GetServerTimeTicks())
                continue;
            aList.Add(xShopItem);
        }
        return aList;
    }



    /// <summary>
    /// Parameterless form that passes a null GameObject to the handler below.
    /// </summary>
    public void GetRandomShopData()
    {
        GetRandomShopData(null);
    }

    /// <summary>
    /// The shop buttons share one pattern. PlayerParams.CanClickBtn(2) gates the click, then a
    /// product type is requested: 1 here, 2 charm, 3 PvP, 6 PvE and 4 random.
    /// </summary>
    public void GetPointShopData(GameObject go)
    {
        if (!GData.PlayerParams.CanClickBtn(2))
        {
            return;
        }
        GetProductData(1);
    }

    public void GetCharmSShopData(GameObject go)
    {
        if (!GData.PlayerParams.CanClickBtn(2))
        {
            return;
        }
        GetProductData(2);
    }

    public void GetPVPShopData(GameObject go)
    {
        if (!GData.PlayerParams.CanClickBtn(2))
        {
            return;
        }
        GetProductData(3);
    }
    public void GetPVEShopData(GameObject go)
    {
        if (!GData.PlayerParams.CanClickBtn(2))
        {
            return;
        }
        GetProductData(6);
    }

    public void GetRandomShopData(GameObject go)
    {
        if (!GData.PlayerParams.CanClickBtn(2))
        {
            return;
        }
        GetProductData(4);
    }

    /// <summary>
    /// Only sends the request. No window opens here; opening depends on the reply.
    /// </summary>
    private void GetProductData(byte cProductType)
    {
        C2M_GetShopProduct ptl = new C2M_GetShopProduct();
        ptl.ProductType = cProductType;
        NetworkTask.PostPacket(ptl);
    }
}
