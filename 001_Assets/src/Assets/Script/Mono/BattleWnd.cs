/*
 * Runs the on-screen side of a battle. The three Open methods each start a map, PvE or PvP battle:
 * they preload every hero's picture, face and voice resources, then hand the heroes to a
 * BattleAction, which calls back into the public methods here to add units, play skill effects,
 * float numbers, switch positions and end waves. Update throttles AutoProcess, which feeds
 * BattleAction one team command per tick while the start toggle is on, or on its own once a PvP
 * battle runs. BattleTeam objects in m_Teams draw both sides, and BattleUnitUI cards show only the
 * right-hand team. A battle's result goes to the server, a full-screen collider resends that
 * request when tapped, and CloseBattle clears the effects and returns to the main screen or map.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;
using GameData = TELRELIN.GameData;
using TELRELIN.Battle;

using Effect.Function;

using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.GameClient;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Oblefen.Tasks;
using Facebook;

public class BattleWnd : MonoBehaviour
{
    //----------------------------------------------------------------
    public const string SKILL_PIC = "ResDATA/SKILL/PIC/";
    /// <summary>
    /// Resource folders passed to the loaders: skill effect prefabs are loaded from SKILL_PIC by
    /// name, and battle backgrounds are loaded as atlases from BATTLEBG_PIC.
    /// </summary>
    public const string BATTLEBG_PIC = "ResDATA/BATTLE/BG/";

    /// <summary>
    /// Horizontal spacing between collected item icons; CheckItemGet places item i at x = i * 80,
    /// so the third item (i = 2) ends at x = 160.
    /// </summary>
    public const float ITEM_GET_OFFSET_X = 80f;
    public const float VAL_LABEL_Y_OFFSET = 0f;
    /// <summary>
    /// VAL_SHOW_DISTANCE is the base drift of a floating number and is scaled by a random
    /// 0.75–1.25, so it drifts 45 to 75 units over VAL_SHOW_DURTIME seconds.
    /// </summary>
    public const float VAL_SHOW_DISTANCE = 60f;
    public const float VAL_SHOW_DURTIME = 2.5f;
    public const float VAL_FADE_OUT_DUR = 1f;
    /// <summary>
    /// Besides enlarging crit numbers, this 1.5 is added as the cut-in wait before cast-stop skills
    /// act. It matches the 1 s + 0.5 s that SkillCutInShow runs, and GetUnitSizeVector3 also uses
    /// it as the scale for size L.
    /// </summary>
    public const float VAL_CRIT_FONT_SCALE = 1.5f;
    /// <summary>
    /// Bubble counterparts of the floating-number values: base drift 100 (randomised per axis), 5 s
    /// of motion, and a 1 s fade.
    /// </summary>
    public const float BUBBLE_SHOW_DISTANCE = 100f;
    public const float BUBBLE_SHOW_DURTIME = 5f;
    public const float BUBBLE_FADE_OUT_DUR = 1f;

    /// <summary>
    /// Z nudges added to a skill effect's own local Z when it is re-parented; both are zero, so an
    /// effect keeps its prefab depth.
    /// </summary>
    public const float SKILL_ACT_OFFSET_Z = 0f;
    public const float SKILL_HIT_OFFSET_Z = 0f;
    /// <summary>
    /// EMIT_FALSE_DUR is how long an effect object lives after its particles stop emitting, so
    /// particles already in flight can finish before the object is destroyed.
    /// </summary>
    public const float EMIT_FALSE_DUR = 2f;
    /// <summary>
    /// HURT_DMG_DUR is how long the hurt pose is held before returning to wait.
    /// </summary>
    public const float HURT_DMG_DUR = 0.5f;
    /// <summary>
    /// MOVE_ATK_DUR is both the run to a target and the run back, and also the attack pose held by
    /// moving skills. Effect and sound delays of moving skills are shifted by this amount.
    /// </summary>
    public const float MOVE_ATK_DUR = 0.5f;
    /// <summary>
    /// Shortest time an actor is kept busy for one skill, and the full duration used when a skill
    /// has no picture data.
    /// </summary>
    public const float MIN_SKILLACT_DUR = 0.5f;

    /// <summary>
    /// Length of the wave transition: the background scroll and the team slide-in last the full 3
    /// s, while the wave banner slides in and out in thirds.
    /// </summary>
    public const float WaveEffectDur = 3f;

    //-----------------------------------------------------------------

    public GameObject m_PvPStartBtn; //PvP firstGo!!

    /// <summary>
    /// Start/pause toggle button; UpdateStartBtn keeps its sprite in step with bCtrlStart.
    /// </summary>
    public GameObject m_StartBtn;
    public UISprite m_StartBtnSP;

    /// <summary>
    /// Local centres of the left and right BattleTeam objects under m_TeamObj; the left team also
    /// starts each wave offset from here and slides back to it.
    /// </summary>
    public static Vector3 L_TEAM_CENTER = new Vector3( -180, 0, 0 );
    public static Vector3 R_TEAM_CENTER = new Vector3( 180, 0, 0 );

    /// <summary>
    /// Cards for the right-hand team, keyed by the hero's team position. A card's own m_ActPos is
    /// the slot it is drawn in, so key and slot differ after a switch.
    /// </summary>
    public Dictionary<CTeamPos, BattleUnitUI> m_BattleUnitUIs = new Dictionary<CTeamPos, BattleUnitUI>();

    public GameObject m_BattleUnitUIObj;

	public GameObject m_TeamObj;
	public GameObject m_SkillObj;
	public GameObject m_ValObj;
    public GameObject m_BubbleObj;

	public GameObject m_SpeedUpBtn;
    
    /// <summary>
    /// Width of one background panel. Slides move by whole multiples of it: three panels for the
    /// middle layer, one for the top layer and for the wave banner.
    /// </summary>
    public static Vector3 vWaveOffset = new Vector3( -720, 0, 0 );
    public static Vector3 vBgTopPos = new Vector3( 0, 400, -2 );
    public static Vector3 vBgMiddePos = new Vector3( 0, 200, -6 );
    /// <summary>
    /// Resting place of the wave banner; it enters from vWaveEffect + vWaveOffset = (-720, 60, -40)
    /// and leaves to vWaveEffect - vWaveOffset = (720, 60, -40).
    /// </summary>
    public static Vector3 vWaveEffect = new Vector3( 0, 60, -40 );
    public GameObject m_Alert;

	/// <summary>
	/// Parent tween of the middle background layer. Its four sprites sit one panel apart and are
	/// rotated after every wave so m_BGMiddle1 is again the leftmost.
	/// </summary>
	public TweenPosition m_BGMiddleTWeenPos;
	public UISprite m_BGMiddle1;
    public UISprite m_BGMiddle2;
    public UISprite m_BGMiddle3;
    public UISprite m_BGMiddle4;

	public TweenPosition m_BGTopTWeenPos;
	public UISprite m_BGTop1;
    public UISprite m_BGTop2;

    public GameObject m_BGCloudRear;
    public GameObject m_BGCloudFront;

    public UILabel m_WaveText;
    public TweenPosition m_WaveTweenPos;

    public GameObject m_ItemGet;
    /// <summary>
    /// Start offset for a new item icon, added to L_TEAM_CENTER and BattleItem.vShakeOffset before
    /// the icon tweens into its row slot.
    /// </summary>
    public static Vector3 vBattleItemOffset = new Vector3( 320, -540, 0 );
    /// <summary>
    /// One entry per item already shown. Its count is compared with m_BattleAction.m_WaveItem so
    /// that only new items get an icon.
    /// </summary>
    public List<BattleItem> m_BattleItemObjs = new List<BattleItem>();
    /// <summary>
    /// Job icons shown or hidden together after the preload, depending on the JOB_VALUE setting.
    /// </summary>
    public List<GameObject> m_JobIconCollect = new List<GameObject>();

    public UILabel m_TopInfoWave;
	public UILabel m_BerserkRound;
	public UILabel m_SpeedUpText;
	public GameObject m_MenuBtn;
    public GameObject m_SkipBtn;
	
	public BattleReportWnd m_BattleReportWnd;
    public long lBattleStartTime;

    /// <summary>
    /// Set while the lose prompt offering a rebirth is open; RequestLose and RebirthAct clear it.
    /// </summary>
    public bool m_bLose = false;

	/// <summary>
	/// -1 means not a ranked PvP battle; OpenPvPBattle stores its rank argument here. Any value of
	/// 0 or more routes finishing and closing through the PvP paths.
	/// </summary>
	private int m_Rank = -1;

    public UISprite m_BattleWaveSprite;

	/// <summary>
	/// Records which request is waiting on the server, so a tap on the protector collider can send
	/// the same request again.
	/// </summary>
	enum BATTLE_CALC_TYPE
    {
        NORMAL_WIN = 0,
        NORMAL_LOSE = 1,
        AUTO = 2,
	}
	private BATTLE_CALC_TYPE m_CalcType;
    /// <summary>
    /// Full-screen collider created while a result request is pending; BattleFinish destroys it.
    /// </summary>
    public BoxCollider m_BattlePtlProtector = null;

	public BattleMenu m_BattleMenu;

    //------

    public SortedList<byte, BattleTeam> m_Teams = new SortedList<byte, BattleTeam>();
    /// <summary>
    /// Battle logic of the current battle. A new one is made by every Open method, and Clear sets
    /// it to null, so most methods here need a battle to be open.
    /// </summary>
    public BattleAction m_BattleAction;
    public TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA[] FirstKillRewardItems = new TELRELIN.Network.Protocols.GameClient.GameServer.DB_ITEM_DATA[ 0 ];

    /// <summary>
    /// Scaled-time moment before which Update does nothing, so commands are issued at a throttled
    /// pace instead of once a frame.
    /// </summary>
    private float m_fNextCmdTime = 0;

	/// <summary>
	/// Time.time of the last front and rear cloud spawns; both start at 0, so the first clouds
	/// appear as soon as the timers elapse.
	/// </summary>
	private float fBGCloudFrontTime = 0;

	private float fBGCloudRearTime = 0;

	/// <summary>
	/// Skip-request throttle time compared in RequestAutoBattle.
	/// </summary>
	private float m_fNextSkipTime = 0;

    /// <summary>
    /// Guards Init, since the teams, unit grid and click handlers must be set up only once per
    /// window.
    /// </summary>
    private bool bInit = false;

    private bool m_bShow = false;

    /// <summary>
    /// Cleared when a wave banner starts, set 2 s later, and also set by BubbleJump while the
    /// tutorial flag bit 3 is unset; it is read outside this class.
    /// </summary>
    public bool m_bNewHandStop = false;


	/// <summary>
	/// Clouds spawn every 4 s in the front layer and every 12 s in the rear layer.
	/// </summary>
	public const float BGCLOUD_CREATE_FRONT_TIME = 4;
    public const float BGCLOUD_CREATE_REAR_TIME = 12;
	public const float BGCLOUD_CREATE_PROB = 0.5f;

    /// <summary>
    /// Current speed step 0, 1 or 2, saved to the "BattleSpeed" player pref whenever a battle ends
    /// or closes.
    /// </summary>
    private byte m_cSpeedUpNum = 0;
    

    //--------------------------------------------------------------------

    public Dictionary<CTeamPos, Vector3> m_vUnitUIPos = new Dictionary<CTeamPos, Vector3>();

    //-------------------------------------------

    private List<GameObject> m_ValObjs = new List<GameObject>();
    /// <summary>
    /// Spawned floating numbers, skill effects and bubbles are tracked in these lists so Clear can
    /// destroy whatever is still alive when a battle closes.
    /// </summary>
    private List<GameObject> m_SkillObjs = new List<GameObject>();
	private List<GameObject> m_BubbleObjs = new List<GameObject>();


    /// <summary>
    /// Pending position swaps per team index, built by AddSwitchHeroPos from drag-and-drop and
    /// applied at the next turn start by DoSwitchHeroPos.
    /// </summary>
    private SortedList<byte, Dictionary<CTeamPos, CTeamPos>> m_SwitchHeroActPos = new SortedList<byte, Dictionary<CTeamPos, CTeamPos>>();
    /// <summary>
    /// True when a swap has been queued since the last turn start.
    /// </summary>
    private bool m_bSwitchPos = false;
    //-------------------------------------------

    public bool bCanCtrlStart = false;      // connected to server for data init. 
    /// <summary>
    /// Toggled by the start button and cleared by skip, the menu and the lose prompt; AutoProcess
    /// copies it into bStarted only at turn starts.
    /// </summary>
    public bool bCtrlStart = false;         // btn.
    /// <summary>
    /// Whether AutoProcess issues commands on the normal path; set from bCtrlStart at turn starts
    /// or through BattlePlay.
    /// </summary>
    public bool bStarted = false;
    /// <summary>
    /// Set once a ranked PvP battle's first wave is ready; from then on AutoProcess plays without
    /// the start button.
    /// </summary>
    public bool bPvPStarted = false;
    private bool m_WinOrLose = false;       // for PVP
    /// <summary>
    /// Set when a PvP battle is forced to end after round 100, so no further commands are issued.
    /// </summary>
    private bool m_EndToPlay = false;       // AutoPlay battle

    /// <summary>
    /// Set by OpenPvEBattle; selects the PvE verify, report and close paths.
    /// </summary>
    private bool m_PvEBattle = false;

    /// <summary>
    /// When set, AfterBattleFinish sends a map login request after closing instead of running the
    /// tutorial and reward checks.
    /// </summary>
    public bool m_Repatch = false;

    
	/// <summary>
	/// Issues at most one BC_NORMAL team command per call for the side whose turn it is, with the
	/// acting unit picked by SearchToAct. PvP plays on its own; other battles play only while
	/// bStarted.
	/// </summary>
	public void AutoProcess()
    {
        if ( m_BattleAction != null )
        {
			// After a forced PvP end, WaveEnd has already been called and no more commands may
			// follow.
			if ( m_EndToPlay == true )
				return;

            // PvP runs without the start button once both the PvP start and the wave transition
            // are done.
            if ( bPvPStarted && bCanCtrlStart )
            {
                TeamCmd tAct = new TeamCmd( BattleCmd.BC_NORMAL, m_BattleAction.cActTeam, m_BattleAction.SearchToAct( m_BattleAction.cActTeam ) );
                m_BattleAction.TeamAction( tAct );

				// Caps PvP battles: on the first command after round 100, the wave is ended with
				// WaveEnd(true) and play stops.
				if( m_BattleAction.m_nRound > 100)
				{
					m_BattleAction.WaveEnd( true );
					m_EndToPlay = true;
				}
            }
            else
            {
                // Position swaps and pause changes are applied only at a turn boundary, so a turn
                // in progress is never interrupted.
                if ( m_BattleAction.m_bTurnStart )
                {
                    // check switch
                    DoSwitchHeroPos();

                    // During a wave transition bStarted keeps its old value, since the start
                    // toggle is latched only when control is allowed.
                    if ( bCanCtrlStart == true )
                        bStarted = bCtrlStart;
                }

                // On the normal path, bStarted decides whether this tick issues a command.
                if ( bStarted )
                {
                    TeamCmd tAct = new TeamCmd( BattleCmd.BC_NORMAL, m_BattleAction.cActTeam, m_BattleAction.SearchToAct( m_BattleAction.cActTeam ) );
                    m_BattleAction.TeamAction( tAct );
                }
            }
        }
    }

    /// <summary>
    /// Runs once a frame but works only when the throttle time has passed. Because Time.time is
    /// scaled, the speed-up setting also shortens the real time between commands.
    /// </summary>
    private void Update()
    {   
	    if ( m_fNextCmdTime > Time.time )
            return;
        // The next tick is GetRandomInt(1, 3) * 0.1 + 0.1 seconds away; a random value of 2, for
        // example, gives 0.3 s.
        m_fNextCmdTime = Time.time + ( TELRELIN.Utility.GetRandomInt( 1, 3 ) * 0.1f ) + 0.1f;

        AutoProcess();
		BGCloudCreate();
        UpdateStartBtn();
    }

	/// <summary>
	/// Spawns drifting clouds on two layers at fixed intervals of scaled time; each cloud is loaded
	/// from a prefab and placed under its layer.
	/// </summary>
	private void BGCloudCreate()
	{
		// Restarting the timer from the current time means a long frame still yields only one
		// cloud per layer.
		if ( fBGCloudFrontTime + BGCLOUD_CREATE_FRONT_TIME < Time.time )
		{
			fBGCloudFrontTime = Time.time;
			{
				BGRandomCloud aCloud = null;
				aCloud = GData.dataLoadManager.LoadObject( "BGRandomCloud", "ResGUI/BattleWnd/" ).GetComponent<BGRandomCloud>();
				aCloud.transform.parent = m_BGCloudFront.transform;
				aCloud.Create( true );
			}
		}

		if ( fBGCloudRearTime + BGCLOUD_CREATE_REAR_TIME < Time.time )
		{
			fBGCloudRearTime = Time.time;
			{
				BGRandomCloud aCloud = null;
				aCloud = GData.dataLoadManager.LoadObject( "BGRandomCloud", "ResGUI/BattleWnd/" ).GetComponent<BGRandomCloud>();
				aCloud.transform.parent = m_BGCloudRear.transform;
				aCloud.Create( false );
			}
		}
	}

    /// <summary>
    /// Keeps the start button's sprite in step with bCtrlStart. The pause sprite is shared by all
    /// countries, while the start sprite and its atlas are chosen by country.
    /// </summary>
    private void UpdateStartBtn()
    {
        if ( bCtrlStart == true )
        {
            // The sprite name is compared first so the icon is set and the button scale reset only
            // when the state changes, not on every tick.
            if ( m_StartBtnSP.spriteName != "BattlePause" )
            {   
                m_StartBtnSP.SetIconEx( "BattlePause", "ui04", "ResDATA/ATLAS/", true );
                m_StartBtn.GetComponent<UIButtonScale>().Reset();
            }
        }
        else
        {
            // Countries not listed here keep whatever start sprite the button already has.
            switch ( GData.GetCountry() )
            {
                case GameMainObject.Country.TW:
                case GameMainObject.Country.TWT:
                    if ( m_StartBtnSP.spriteName != "BattleStart" )
                    {   
                        m_StartBtnSP.SetIconEx( "BattleStart", "ui04", "ResDATA/ATLAS/", true );
                        m_StartBtn.GetComponent<UIButtonScale>().Reset();
                    }
                    break;
                case GameMainObject.Country.CH:
                case GameMainObject.Country.CHT:
                case GameMainObject.Country.CHL:
                    if ( m_StartBtnSP.spriteName != "start_ch" )
                    {
                        m_StartBtnSP.SetIconEx( "start_ch", "uiWordForCH", "ResDATA/ATLAS/", true );
                        m_StartBtn.GetComponent<UIButtonScale>().Reset();
                    }
                    break;
                case GameMainObject.Country.FY:
                case GameMainObject.Country.JP:
                case GameMainObject.Country.JPT:
                    if ( m_StartBtnSP.spriteName != "start_JP" )
                    {
                        m_StartBtnSP.SetIconEx( "start_JP", "uiWordForJP", "ResDATA/ATLAS/", true );
                        m_StartBtn.GetComponent<UIButtonScale>().Reset();
                    }
                    break;
            }
        }
    }

    //------


    //------

    public void Init()
    {
        // Builds the parts that outlive single battles: the two team objects, the card grid, the
        // button handlers, one empty card per main slot and the background and banner start
        // positions. The bInit guard stops it from running twice, which matters because
        // SortedList.Add throws on a duplicate team key.
        if ( bInit )
            return;

        GameObject aObj;
        BattleTeam aTeam;

        // The left team is placed at L_TEAM_CENTER under m_TeamObj with no rotation and unit
        // scale.
        aObj = new GameObject( "LTeamObj" );
        aObj.transform.parent = m_TeamObj.transform;
        aObj.transform.localPosition = L_TEAM_CENTER;
        aObj.transform.localEulerAngles = Vector3.zero;
        aObj.transform.localScale = Vector3.one;
        aTeam = aObj.AddComponent<BattleTeam>();
        aTeam.Init( this, true );
        // Teams are keyed by BattleCalc.TeamIndex of their side, which is the same index heroes
        // carry in m_cTeam, so a hero's team view is looked up directly from the hero.
        m_Teams.Add( BattleCalc.TeamIndex( aTeam.bLeft ), aTeam );

        aObj = new GameObject( "RTeamObj" );
        aObj.transform.parent = m_TeamObj.transform;
        aObj.transform.localPosition = R_TEAM_CENTER;
        aObj.transform.localEulerAngles = Vector3.zero;
        aObj.transform.localScale = Vector3.one;
        aTeam = aObj.AddComponent<BattleTeam>();
        aTeam.Init( this, false );
        m_Teams.Add( BattleCalc.TeamIndex( aTeam.bLeft ), aTeam );

        // Card slots form a 2×2 grid: Main_1 (0,0), Main_2 (360,0), Main_3 (0,-180), Main_4
        // (360,-180). Only these four act positions have slots, so InitUnitUI can create cards
        // only for them.
        m_vUnitUIPos.Add( CTeamPos.Main_1, new Vector3( 0, 0, 0 ) );
        m_vUnitUIPos.Add( CTeamPos.Main_2, new Vector3( 360, 0, 0 ) );
        m_vUnitUIPos.Add( CTeamPos.Main_3, new Vector3( 0, -180, 0 ) );
        m_vUnitUIPos.Add( CTeamPos.Main_4, new Vector3( 360, -180, 0 ) );

        // Handlers are added here and nowhere else in the shown code, which is another reason Init
        // must run once.
        UIEventListener.Get( m_StartBtn ).onClick += ClickOnStart;
        UIEventListener.Get( m_SkipBtn ).onClick += ClickOnSkip;
        UIEventListener.Get( m_MenuBtn ).onClick += ShowBattleMenu;
		UIEventListener.Get( m_SpeedUpBtn ).onClick += OnClickSpeedUpBtn;

        // One empty card per team position except CTP_NONE and the two Sub positions, each drawn
        // in the slot of the same name.
        foreach ( CTeamPos eItem in Enum.GetValues( typeof(CTeamPos) ) )
        {
            if ( eItem == CTeamPos.CTP_NONE )
                continue;
            if ( eItem == CTeamPos.Sub_1 )
                continue;
            if ( eItem == CTeamPos.Sub_2 )
                continue;
            InitUnitUI( eItem, eItem, true );
        }

        // Tweens are disabled and their transforms set to the rest positions so the first
        // NextWaveEffect starts from a known layout.
        m_BGMiddleTWeenPos.enabled = false;
        m_BGMiddleTWeenPos.transform.localPosition = BattleWnd.vBgMiddePos;
        m_BGTopTWeenPos.enabled = false;
        m_BGTopTWeenPos.transform.localPosition = BattleWnd.vBgTopPos;

        m_WaveTweenPos.enabled = false;
        // The wave banner waits off to the left, hidden, until NextWaveText slides it in.
        m_WaveTweenPos.transform.localPosition = vWaveEffect + vWaveOffset;
		m_WaveTweenPos.gameObject.SetActive( false );

        // The wave banner sprite is localised by country.
        switch ( GData.GetCountry() )
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
                m_BattleWaveSprite.SetIconEx( "BattleWave", "ui04", "ResDATA/ATLAS/", true );
                break;
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_BattleWaveSprite.SetIconEx( "BattleWave_CN", "ui04", "ResDATA/ATLAS/", true );
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_BattleWaveSprite.SetIconEx( "BattleWave_JP", "ui04", "ResDATA/ATLAS/", true );
                break;
            default:
                return;
        }

        // The PvP start button is hidden by default; OpenPvPBattle shows it again.
        m_PvPStartBtn.SetActive( false );
        bInit = true;
    }

    /// <summary>
    /// Returns the card for a team position, creating it when bCreate is set. With bCreate false it
    /// is a lookup that returns null when no live card exists. Sub, CTP_NONE and unknown act
    /// positions return null.
    /// </summary>
    public BattleUnitUI InitUnitUI( CTeamPos aTeamPos, CTeamPos aActPos, bool bCreate )
    {   
        if ( aActPos == CTeamPos.CTP_NONE )
            return null;
        if ( aActPos == CTeamPos.Sub_1 )
            return null;
        if ( aActPos == CTeamPos.Sub_2 )
            return null;

        BattleUnitUI aData = null;

        // Unity objects that were destroyed compare equal to null, so a stale entry is removed and
        // can be recreated below.
        if ( m_BattleUnitUIs.ContainsKey( aTeamPos ) )
        {
            aData = m_BattleUnitUIs[ aTeamPos ];
            if ( aData == null )
                m_BattleUnitUIs.Remove( aTeamPos );
        }
        
        // When creating, the act position is updated even for an existing card, so callers can
        // move a card to another slot through this method.
        if ( bCreate )
        {
            if ( aData == null )
            {   
                aData = GData.dataLoadManager.LoadObject( "BattleUnitUI", "ResGUI/BattleWnd/" ).GetComponent<BattleUnitUI>();
                aData.transform.parent = m_BattleUnitUIObj.transform;
                // m_vUnitUIPos holds only the Main_1 to Main_4 slots, so any act position other
                // than these four would not be found here.
                aData.transform.localPosition = m_vUnitUIPos[ aActPos ];
                aData.transform.localEulerAngles = Vector3.zero;
                aData.transform.localScale = Vector3.one;
                NGUITools.SetActive( aData.gameObject, true );
                aData.Init( this, aTeamPos, aActPos );
                m_BattleUnitUIs.Add( aTeamPos, aData );
            }
            aData.m_ActPos = aActPos;
        }
        return aData;
    }

    /// <summary>
    /// Opens a PvE battle from ready-made CHero objects: player heroes become the right team and
    /// defenders the left. Their resources are preloaded, and OpenPvEBattleAfterPreLoad continues
    /// once loading is done.
    /// </summary>
    public void OpenPvEBattle( CHero[] cPlayerHeros, CHero[] cDefenderHeros, uint[] uPlayerTechDataIDs, int nSeed )
    {   
        GData.soundManager.PlaySound( "click_door", "ResDATA/SOUND" );
        m_PvEBattle = true;


        // The main screen's scene and menus are hidden for the duration of the battle; CloseBattle
        // shows them again.
        MainScreen.self.m_SceenObj.SetActive( false );
        MainScreen.self.m_TopMenu.SetActive( false );
        MainScreen.self.m_BtmMenu.SetActive( false );
        MainScreen.self.m_SceenObj.SetActive( false );
        MainScreen.self.m_TopMenu.SetActive( false );
        MainScreen.self.m_BtmMenu.SetActive( false );


        Init();

        bCanCtrlStart = false;
        bCtrlStart = false;
        bStarted = false;

        // The menu button is shown only when no tutorial window is open, and the skip button is
        // hidden in this mode.
        m_MenuBtn.gameObject.SetActive( NewHandWnd.m_Self == null );
        m_SkipBtn.gameObject.SetActive( false );
		// The speed button shows at level 5 or higher. Below level 5 it shows only for CH/CHT/CHL
		// with a VIP level above 3, or for TW/TWT with the COUNT_TREATMENT_SPACE_SPEED switch set
		// and a VIP level above 3.
		m_SpeedUpBtn.gameObject.SetActive( ( ( GData.PlayerParams.m_SelfData.nLevel < 5 && ( ( GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL ) && GData.PlayerParams.GetVIPLevel() > 3 || ( ( GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT ) && GData.PlayerParams.CheckSystemSwitchFlag( TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.COUNT_TREATMENT_SPACE_SPEED ) && GData.PlayerParams.GetVIPLevel() > 3 ) ) ) || GData.PlayerParams.m_SelfData.nLevel >= 5 ) );

        m_BattleAction = new BattleAction( this );

        // Right is the player's side throughout this class: cards and HP/SP card updates are made
        // only for TeamIndex(false).
        byte nRightTeam = BattleCalc.TeamIndex( false );
        byte nLeftTeam = BattleCalc.TeamIndex( true );

        List<CHero> aHeros = new List<CHero>();


        // Create Heros
        foreach ( CHero aHero in cPlayerHeros )
        {
            if ( aHero == null )
                continue;
            // The passed heroes are re-tagged in place, so the arrays given to this method end up
            // with their team index changed.
            aHero.m_cTeam = nRightTeam;
            aHeros.Add( aHero );
        }

        foreach ( CHero aHero in cDefenderHeros )
        {
            if ( aHero == null )
                continue;
            aHero.m_cTeam = nLeftTeam;
            aHeros.Add( aHero );
        }

        // Each picture ID is loaded once, however many heroes share it; heroes without XML data
        // add nothing.
        List<uint> UsedPicIDs = new List<uint>();
        foreach ( CHero aHero in aHeros )
        {
            if ( aHero.XmlData == null )
                continue;
            if ( UsedPicIDs.Contains( aHero.XmlData.uPicid ) == true )
                continue;
            UsedPicIDs.Add( aHero.XmlData.uPicid );
        }

        // Three resources per picture ID (pic, face, voice folder); each WWWRes is given the same
        // string twice.
        List<WWWResLoader.WWWRes> PreLoads = new List<WWWResLoader.WWWRes>();
        foreach ( uint uID in UsedPicIDs )
        {
            string pPicPath = "ResDATA/MERC/" + uID + "/pic";
            string pFacePath = "ResDATA/MERC/" + uID + "/face";
            string pVoicePath = "ResDATA/VOICE/" + uID + "/";

            PreLoads.Add( new WWWResLoader.WWWRes( pPicPath, pPicPath ) );
            PreLoads.Add( new WWWResLoader.WWWRes( pFacePath, pFacePath ) );
            PreLoads.Add( new WWWResLoader.WWWRes( pVoicePath, pVoicePath ) );
        }

        // The heroes are split back into two arrays by team and passed through the loader as its
        // user object.
        LoadPvEBattlePic aPic = new LoadPvEBattlePic();
        aPic.cPlayerHeros = aHeros.FindAll( r => r.m_cTeam == nRightTeam ).ToArray();
        aPic.cDefenderHeros = aHeros.FindAll( r => r.m_cTeam == nLeftTeam ).ToArray();
        aPic.nSeed = nSeed;

        // The loader calls OpenPvEBattleAfterPreLoad with aPic once every resource is loaded.
        GData.wwwResLoader.LoadRes( PreLoads.ToArray(), false, OpenPvEBattleAfterPreLoad, aPic );
    }

    /// <summary>
    /// Second half of PvE opening: starts the battle in BattleAction and, on success, begins the
    /// first wave and applies saved settings; on failure it closes the battle.
    /// </summary>
    public void OpenPvEBattleAfterPreLoad( System.Object _obj )
    {
        LoadPvEBattlePic obj = _obj as LoadPvEBattlePic;

        if ( obj != null )
        {
            // StartNewPvEBattle returns 0 on success; any other value closes the battle and shows
            // the main screen again.
            if ( m_BattleAction.StartNewPvEBattle( obj.nSeed, obj.cPlayerHeros, obj.cDefenderHeros ) == 0 )
            {   
                // BattleNextWave starts the banner and background scroll, and BGM ID 200113 is
                // played as the battle music.
                BattleNextWave();
                PlayNormalGM( 200113 );

                if ( MainScreen.self.m_BattlePreLoadWnd != null )
                    MainScreen.self.m_BattlePreLoadWnd.PreLoadFinish();

                // The saved speed step is restored, but SetSpeedUp still checks its range and the
                // level-5 rule.
                byte cSpeedUp = ( byte )PlayerPrefs.GetInt( "BattleSpeed", 0 );
                SetSpeedUp( cSpeedUp );

                // A JOB_VALUE setting greater than 0 shows the job icons; with nothing saved the
                // default 1 shows them.
                bool Job = PlayerPrefs.GetFloat( OnOffBtn.SET_WHAT.JOB_VALUE.ToString(), 1 ) > 0;
                foreach ( GameObject aObj in MainScreen.self.m_BattleWnd.m_JobIconCollect )
                {
                    if ( aObj != null )
                    {   
                        aObj.SetActive( Job );
                    }
                }

				// PvE and ranked PvP have a single wave, so the labels are fixed at "1/1" and only
				// PvE shows the speed and menu buttons.
				if ( m_Rank >= 0 || m_PvEBattle == true )
				{
                    m_WaveText.text = "1/1";
                    m_TopInfoWave.text = GameData._STRINGDATA_.GetString( 181 ) + "1/1";

					m_SpeedUpBtn.SetActive( m_PvEBattle );
					m_MenuBtn.SetActive( m_PvEBattle );
				}
            }
            else
                CloseBattle( true );
        }
    }

    /// <summary>
    /// Opens a PvP battle from hero data. bWinOrLose is kept for the result screen, and iRank is
    /// stored in m_Rank, which switches finishing and closing to the ranked paths.
    /// </summary>
    public void OpenPvPBattle( CHeroData[] cPlayerHeros, CHeroData[] cDefenderHeros, uint[] uPlayerTechDataIDs, uint[] uDefenderTechDataIDs, int nSeed, bool bWinOrLose, int iRank )
    {
        GData.soundManager.PlaySound( "click_door", "ResDATA/SOUND" );
        // The outcome shown at the end is this stored value, not the result of the simulation.
        m_WinOrLose = bWinOrLose;
		m_Rank = iRank;

        MainScreen.self.m_SceenObj.SetActive( false );
        MainScreen.self.m_TopMenu.SetActive( false );
        MainScreen.self.m_BtmMenu.SetActive( false );

        Init();
        
        // Unlike the other modes, PvP shows a separate start button that Init had hidden.
        m_PvPStartBtn.SetActive( true );

        bCanCtrlStart = false;
        bCtrlStart = false;
        bStarted = false;

        m_MenuBtn.gameObject.SetActive( NewHandWnd.m_Self == null );
        m_SkipBtn.gameObject.SetActive( false );
		m_SpeedUpBtn.gameObject.SetActive( ( ( GData.PlayerParams.m_SelfData.nLevel < 5 && ( ( GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL ) && GData.PlayerParams.GetVIPLevel() > 3 || ( ( GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT ) && GData.PlayerParams.CheckSystemSwitchFlag( TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.COUNT_TREATMENT_SPACE_SPEED ) && GData.PlayerParams.GetVIPLevel() > 3 ) ) ) || GData.PlayerParams.m_SelfData.nLevel >= 5 ) );

        m_BattleAction = new BattleAction( this );

        byte nRightTeam = BattleCalc.TeamIndex( false );
        byte nLeftTeam = BattleCalc.TeamIndex( true );

        List<CHero> aHeros = new List<CHero>();


        // Create Heros
        foreach ( CHeroData aData in cPlayerHeros )
        {
            if ( aData == null )
                continue;
            // New CHero objects are built from the data with their team index already set.
            aHeros.Add( new CHero( aData, nRightTeam ) );
        }

        foreach ( CHeroData aData in cDefenderHeros )
        {
            if ( aData == null )
                continue;
            aHeros.Add( new CHero( aData, nLeftTeam ) );
        }

        List<uint> UsedPicIDs = new List<uint>();
        foreach ( CHero aHero in aHeros )
        {
            if ( aHero.XmlData == null )
                continue;
            if ( UsedPicIDs.Contains( aHero.XmlData.uPicid ) == true )
                continue;
            UsedPicIDs.Add( aHero.XmlData.uPicid );
        }

        List<WWWResLoader.WWWRes> PreLoads = new List<WWWResLoader.WWWRes>();
        foreach ( uint uID in UsedPicIDs )
        {
            string pPicPath = "ResDATA/MERC/" + uID + "/pic";
            string pFacePath = "ResDATA/MERC/" + uID + "/face";
            string pVoicePath = "ResDATA/VOICE/" + uID + "/";

            PreLoads.Add( new WWWResLoader.WWWRes( pPicPath, pPicPath ) );
            PreLoads.Add( new WWWResLoader.WWWRes( pFacePath, pFacePath ) );
            PreLoads.Add( new WWWResLoader.WWWRes( pVoicePath, pVoicePath ) );
        }

        // Carries the split hero arrays and the seed through the loader to
        // OpenPvPBattleAfterPreLoad.
        LoadPvPBattlePic aPic = new LoadPvPBattlePic();
        aPic.cPlayerHeros = aHeros.FindAll( r => r.m_cTeam == nRightTeam ).ToArray();
        aPic.cDefenderHeros = aHeros.FindAll( r => r.m_cTeam == nLeftTeam ).ToArray();
        aPic.nSeed = nSeed;

        {
            GData.wwwResLoader.LoadRes( PreLoads.ToArray(), false, OpenPvPBattleAfterPreLoad, aPic );
        }
    }

    /// <summary>
    /// Second half of PvP opening; it matches the PvE version except for a fixed speed and setting
    /// bPvPStarted.
    /// </summary>
    public void OpenPvPBattleAfterPreLoad( System.Object _obj )
    {
        LoadPvPBattlePic obj = _obj as LoadPvPBattlePic;

        if ( obj != null )
        {
            // A non-zero return from StartNewPvPBattle closes the battle.
            if ( m_BattleAction.StartNewPvPBattle( obj.nSeed, obj.cPlayerHeros, obj.cDefenderHeros ) == 0 )
            {   
                BattleNextWave();
                PlayNormalGM( 200113 );

                if ( MainScreen.self.m_BattlePreLoadWnd != null )
                    MainScreen.self.m_BattlePreLoadWnd.PreLoadFinish();

                // PvP always asks for speed step 1 (×1.7) rather than the saved one; below level 5
                // SetSpeedUp lowers it to 0.
                SetSpeedUp( 1 );

                bool Job = PlayerPrefs.GetFloat( OnOffBtn.SET_WHAT.JOB_VALUE.ToString(), 1 ) > 0;
                foreach ( GameObject aObj in MainScreen.self.m_BattleWnd.m_JobIconCollect )
                {
                    if ( aObj != null )
                    {   
                        aObj.SetActive( Job );
                    }
                }

				if ( m_Rank >= 0 || m_PvEBattle == true )
				{
                    m_WaveText.text = "1/1";
                    m_TopInfoWave.text = GameData._STRINGDATA_.GetString( 181 ) + "1/1";

					m_SpeedUpBtn.SetActive( m_PvEBattle );
					m_MenuBtn.SetActive( m_PvEBattle );
	                // With m_Rank ≥ 0, AutoProcess starts playing once the wave transition sets
	                // bCanCtrlStart.
	                bPvPStarted = true;
				}
            }
            else
                CloseBattle( true );
        }
    }

    /// <summary>
    /// Opens a map battle with the player's heroes only, since enemies come from the map's wave
    /// data. Resources are preloaded through PreLoadRes.
    /// </summary>
    public void OpenBattle( CHeroData[] RightHeros, uint uMapID, float fDropRateBonus, uint[] uTechDataIDs )
    {   
        GData.soundManager.PlaySound( "click_door", "ResDATA/SOUND" );

        // While tutorial flag bit 3 is unset, the main screen's tutorial callback runs before the
        // battle is set up.
        if ( GData.PlayerParams.CheckNewHandFlag( TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.BIT_POS_3 ) == false )
        {
            MainScreen.self.NewHandCallBackDo();
        }

        MainScreen.self.m_SceenObj.SetActive( false );
        MainScreen.self.m_TopMenu.SetActive( false );
        MainScreen.self.m_BtmMenu.SetActive( false );

        Init();

        bCanCtrlStart = false;
        bCtrlStart = false;
        bStarted = false;

        m_MenuBtn.gameObject.SetActive( NewHandWnd.m_Self == null );
        m_SkipBtn.gameObject.SetActive( false );
		m_SpeedUpBtn.gameObject.SetActive( ( ( GData.PlayerParams.m_SelfData.nLevel < 5 && ( ( GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL ) && GData.PlayerParams.GetVIPLevel() > 3 || ( ( GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT ) && GData.PlayerParams.CheckSystemSwitchFlag( TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.COUNT_TREATMENT_SPACE_SPEED ) && GData.PlayerParams.GetVIPLevel() > 3 ) ) ) || GData.PlayerParams.m_SelfData.nLevel >= 5 ) );

		m_BattleAction = new BattleAction( this );

		// Only the right team is built here; the left team is filled wave by wave by BattleAction.
		byte nRightTeam = BattleCalc.TeamIndex( false );

        List<CHero> aHeros = new List<CHero>();
        
        // Create Heros
        foreach ( CHeroData aData in RightHeros )
        {
            if ( aData == null )
                continue;
            aHeros.Add( new CHero( aData, nRightTeam ) );
        }

        // uTechDataIDs is carried along to the callback.
        PreLoadRes( uMapID, aHeros.ToArray(), fDropRateBonus, uTechDataIDs );
    }

    /// <summary>
    /// Collects the picture IDs of the player's heroes and of each wave's uMainHero1 on the map,
    /// then loads three resources per ID and continues in OpenBattleAfterPreLoad.
    /// </summary>
    private void PreLoadRes( uint uMapID, CHero[] RightHeros, float fItemDropBonusRate, uint[] uTechDataIDs )
    {
        List<uint> PreLoadMips = new List<uint>();
        foreach ( CHero aHero in RightHeros )
        {
            if ( aHero.XmlData == null )
                continue;
            if ( PreLoadMips.Contains( aHero.XmlData.uPicid ) == true )
                continue;
            PreLoadMips.Add( aHero.XmlData.uPicid );
        }

        // Wave keys are uMapID * 100 upward, so map 3005 asks RangeData for keys between 300500
        // and 300600; the bound handling is RangeData's own.
        List<_WAVEDATA_> aWaveDatas = GameData._GAMEDATA_< uint, _WAVEDATA_ >.RangeData( uMapID * 100, ( uMapID + 1 ) * 100 );
        if ( aWaveDatas != null )
        {
            foreach ( _WAVEDATA_ aWave in aWaveDatas )
            {
                // Only uMainHero1 of each wave is preloaded here.
                _HERODATA_ aHeroData = _GAMEDATA_< uint, _HERODATA_ >.GetData( aWave.uMainHero1 );

                if ( aHeroData == null )
                    continue;
                if ( PreLoadMips.Contains( aHeroData.uPicid ) == true )
                    continue;

                PreLoadMips.Add( aHeroData.uPicid );
            }
        }

        // The array is sized exactly 3 per unique ID, matching the three writes per ID below.
        WWWResLoader.WWWRes[] wwwRes = new WWWResLoader.WWWRes[ PreLoadMips.Count * 3 ];
        int nCount = 0;
        foreach ( uint uID in PreLoadMips )
        {
            string pPicPath = "ResDATA/MERC/" + uID + "/pic";
            string pFacePath = "ResDATA/MERC/" + uID + "/face";
            string pVoicePath = "ResDATA/VOICE/" + uID + "/";
            wwwRes[ nCount++ ] = new WWWResLoader.WWWRes( pPicPath, pPicPath );
            wwwRes[ nCount++ ] = new WWWResLoader.WWWRes( pFacePath, pFacePath );
            wwwRes[ nCount++ ] = new WWWResLoader.WWWRes( pVoicePath, pVoicePath );
        }

        // Bundles the map, heroes, drop bonus and tech IDs for the loader callback.
        LoadBattlePic _obj = new LoadBattlePic();
        _obj.uMapID = uMapID;
        _obj.RightHeros = RightHeros;
        _obj.fItemDropBonusRate = fItemDropBonusRate;
        _obj.uTechDataIDs = uTechDataIDs;

        GData.wwwResLoader.LoadRes( wwwRes, false, OpenBattleAfterPreLoad, _obj );
    }

    /// <summary>
    /// Starts a map battle with a fresh random seed and tech bonus 10 from the player's params; on
    /// failure it closes the battle.
    /// </summary>
    public void OpenBattleAfterPreLoad( System.Object _obj )
    {
        LoadBattlePic obj = _obj as LoadBattlePic;

        if ( obj != null )
        {
            // StartNewMapBattle returns true on success. The first wave here is started inside
            // BattleAction, not by a BattleNextWave call.
            if ( m_BattleAction.StartNewMapBattle( TELRELIN.Utility.GetRandomInt(), obj.uMapID, obj.RightHeros, GData.PlayerParams.GetTechAdd( 10 ), obj.fItemDropBonusRate ) == true )
            {
                PlayNormalGM( obj.uMapID );

                if ( MainScreen.self.m_BattlePreLoadWnd != null )
                    MainScreen.self.m_BattlePreLoadWnd.PreLoadFinish();

                byte cSpeedUp = ( byte )PlayerPrefs.GetInt( "BattleSpeed", 0 );
                SetSpeedUp( cSpeedUp );

                bool Job = PlayerPrefs.GetFloat( OnOffBtn.SET_WHAT.JOB_VALUE.ToString(), 1 ) > 0;
                foreach ( GameObject aObj in MainScreen.self.m_BattleWnd.m_JobIconCollect )
                {
                    if ( aObj != null )
                    {   
                        aObj.SetActive( Job );
                    }
                }
            }
            else
                CloseBattle( true );
        }
    }

	/// <summary>
	/// Boss music has a fixed name; ChangeBossBGM plays it on a map's last wave.
	/// </summary>
	private void PlayBossBGM()
	{
		GData.soundManager.PlayBgm( "10_jp_bossbattle_take01", "ResDATA/BGM" );
	}

	/// <summary>
	/// The normal battle music name is looked up from the map data by ID.
	/// </summary>
	private void PlayNormalGM( uint uMapID )
	{
		GData.soundManager.PlayBgm( _MAPDATA_.GetBGMName( uMapID ), "ResDATA/BGM" );
	}

	/// <summary>
	/// Shows the result window for PvP and PvE battles and undoes the battle's speed and protector.
	/// For PvP the stored m_WinOrLose is shown and bWin is not used.
	/// </summary>
	public void BattleFinish( bool bWin = false )
    {
        // These two blocks are independent checks rather than an if/else, so each mode creates its
        // own report.
        if ( bPvPStarted == true )
        {
            m_BattleReportWnd = BattleReportWnd.Create( MainScreen.self.transform, new Vector3( 0, 0, -1200 ), m_WinOrLose, m_Rank );

            // The speed step is saved before Time.timeScale is put back to 1, so the result screen
            // runs at normal speed.
            PlayerPrefs.SetInt( "BattleSpeed", m_cSpeedUpNum );
            if ( Time.timeScale != 1 )
                Time.timeScale = 1;
            if ( m_BattlePtlProtector != null )
                Destroy( m_BattlePtlProtector.gameObject );
        }
        // The PvE report gets rank 0 and the extra true argument.
        if ( m_PvEBattle == true )
        {
            m_BattleReportWnd = BattleReportWnd.Create( MainScreen.self.transform, new Vector3( 0, 0, -1200 ), bWin, 0, true );

            PlayerPrefs.SetInt( "BattleSpeed", m_cSpeedUpNum );
            if ( Time.timeScale != 1 )
                Time.timeScale = 1;
            if ( m_BattlePtlProtector != null )
                Destroy( m_BattlePtlProtector.gameObject );
        }
    }

    /// <summary>
    /// Map-battle finish driven by the server's verify reply; the report reads the reply, and the
    /// speed and protector are reset as in the other overload.
    /// </summary>
    public void BattleFinish( M2C_VerifyBattle ptl )
    {
        m_BattleReportWnd = BattleReportWnd.Create( MainScreen.self.transform, new Vector3( 0, 0, -1200 ), ptl );
        PlayerPrefs.SetInt( "BattleSpeed", m_cSpeedUpNum );
        if ( Time.timeScale != 1 )
            Time.timeScale = 1;
        if ( m_BattlePtlProtector != null )
            Destroy( m_BattlePtlProtector.gameObject );
    }

    /// <summary>
    /// Runs when the report window is dismissed: it destroys the report, closes the battle, then
    /// for map battles chooses one follow-up (map login, tutorial, main window, ending talk or
    /// first-kill reward alert) and updates the main-function hint.
    /// </summary>
    public void AfterBattleFinish( bool bOpenMapWnd )
    {   
        bool bFirstWin = false;
        uint uMapID = 0;
        if ( m_BattleReportWnd != null )
        {
            // The first-win flag and map ID are read from the report's server reply before its
            // object is destroyed; other modes leave them false and 0.
            if ( m_Rank < 0 && m_PvEBattle == false && m_BattleReportWnd.m_ptl != null )
            {
                bFirstWin = m_BattleReportWnd.m_ptl.bFirstWin;
                uMapID = m_BattleReportWnd.m_ptl.uMapID;
            }
            DestroyImmediate( m_BattleReportWnd.gameObject );
        }
        // PvP and PvE close with bOpenPvPWnd set and return here, skipping all map follow-ups.
        if ( m_Rank < 0 && m_PvEBattle == false )
        {
            CloseBattle( bOpenMapWnd, bFirstWin );
        }   
		else
		{
			CloseBattle( false, bFirstWin, true );
			return;
		}

        // A pending map login takes priority over every other follow-up.
        if ( m_Repatch == true )
        {
            C2M_MapLogin ptl = new C2M_MapLogin();
            ptl.login_id = TitleTask.m_lLoginID;
            ptl.pVerify = TitleTask.m_pVerify;
            ptl.notify_token = GData.g_NotifyToken;
            GData.PostMessage( TELRELIN.Tasks.Base.TaskType.NetworkTask, NetworkTask.Message_Send, ptl );
            return;
        }
        else if ( GData.PlayerParams.CheckNewHandFlag( TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.BIT_POS_4 ) == false )
        {
			// Tutorial step 5 opens while flag bit 4 is unset, and then opens the main window.
			NewHandWnd.ShowNewHand( 5, MainScreen.self.OpenMainWnd );
        }
		else if ( GData.PlayerParams.CheckNewHandFlag( TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.BIT_POS_36 ) == false && GData.PlayerParams.m_SelfData.nLevel >= 5 )
		{
			// While flag bit 36 is unset, a player at level 5 or higher is sent to the main
			// window.
			MainScreen.self.OpenMainWnd();
		}
        else if ( bFirstWin == true )
        {
            // On a first win, the map's ending talk plays when uEDTalk is above 0; the talk window
            // is created once and kept on MainScreen.
            _MAPDATA_ aMap = GameData._GAMEDATA_<uint, _MAPDATA_>.GetData( uMapID );
            if ( aMap != null && aMap.uEDTalk > 0 )
            {
                if ( MainScreen.self.m_TalkWnd == null )
                {
                    MainScreen.self.m_TalkWnd = GData.dataLoadManager.LoadObject( "TalkWnd", "ResGUI/TalkWnd/" ).GetComponent<TalkWnd>();
                    MainScreen.self.m_TalkWnd.transform.parent = MainScreen.self.transform;
                    MainScreen.self.m_TalkWnd.transform.localPosition = MainScreen.self.m_TalkWndLocPos;
                    NGUITools.SetActive( MainScreen.self.m_TalkWnd.gameObject, true );
                }
                MainScreen.self.m_TalkWnd.ObjShow( true );
                MainScreen.self.m_TalkWnd.MainTalkPlay( aMap.uEDTalk, true );
            }
            else if ( GData.PlayerParams.FirstKillRewardItems.Count() != 0 )
            {   // 一般關 第一次獎勵
                // Item names are joined with ", " into the reward message, and the reward list is
                // emptied afterwards so the alert appears once.
                string pMessage = string.Empty;
                foreach ( DB_ITEM_DATA aItem in GData.PlayerParams.FirstKillRewardItems )
                {
                    if ( pMessage != string.Empty )
                        pMessage += ", ";
                    _ITEMDATA_ aData = _GAMEDATA_<uint, _ITEMDATA_>.GetData( aItem.uXID );
                    pMessage += aData.pName;
                }
                string pWords = string.Format( _GAMEDATA_<uint, _STRINGDATA_>.GetData( 5124 ).pString, pMessage );
                AlertWnd.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1500 ), pWords, null, false );
                GData.PlayerParams.FirstKillRewardItems = new DB_ITEM_DATA[ 0 ];
            }
        }

        // The hint count is -1 when the bag is full, -2 when the main window button needs a hint,
        // otherwise 0.
        CountObj.ShowCountObj( CountObj.CountType.MAINFUNCTION, GData.PlayerParams.IsItemFull() ? -1 : ( GData.PlayerParams.ShowHintForMainWndBtn() ? -2 : 0 ) );

        // Both checks run only for map battles with no tutorial or talk window open. The
        // conditions are evaluated again for CheckDropRate, so if CheckSeriesNewhand leaves either
        // window open, CheckDropRate does not run.
        if ( NewHandWnd.m_Self == null && MainScreen.self.m_TalkWnd == null && m_Rank < 0 && m_PvEBattle == false )
        {
            MainScreen.self.CheckSeriesNewhand();
        }

        if ( NewHandWnd.m_Self == null && MainScreen.self.m_TalkWnd == null && m_Rank < 0 && m_PvEBattle == false )
        {
            MainScreen.self.CheckDropRate();
        }
    }

    /// <summary>
    /// Ends the battle view: clears BattleAction and effects, restores speed and the main screen,
    /// then opens the screen that fits the mode.
    /// </summary>
    public void CloseBattle( bool bOpenMapWnd, bool bFirstWin = false, bool bOpenPvPWnd = false )
    {
        // The map ID is read first because Clear sets m_BattleAction to null.
        uint uMapID = m_BattleAction.m_uMapID;

        Clear();

        // The speed step is saved here too, so closing without a result still keeps the player's
        // choice.
        PlayerPrefs.SetInt( "BattleSpeed", m_cSpeedUpNum );
        if ( Time.timeScale != 1 )
            Time.timeScale = 1;
    
        MainScreen.self.m_SceenObj.SetActive( true );
        MainScreen.self.m_TopMenu.SetActive( true );
        MainScreen.self.m_BtmMenu.SetActive( true );

		// Ranked PvP returns to the map window, PvE asks the server for PvE data, and map battles
		// return to the map when bOpenMapWnd is set.
		if ( m_Rank >= 0 )
		{
			MainScreen.self.OpenMapWnd( null );
		}
		else if ( m_PvEBattle == true )
		{
			C2M_PvEData ptl = new C2M_PvEData();
			NetworkTask.PostPacket( ptl );
		}
        else if ( bOpenMapWnd )
        {
            // The area ID is the map ID divided by 100 in integer math; map 200205, for example,
            // belongs to area 2002.
            uint[] aMapIDs = GameData._MAPDATA_.GetAreaMaps( uMapID / 100 );
            // After a first win where the area's last map has a rate above 0 and the area is not
            // an EVENT area, page 2 of the map window opens; otherwise the window opens at this
            // map.
            if ( bFirstWin && aMapIDs != null && aMapIDs.Length >= 1 && GData.PlayerParams.GetMapRate( aMapIDs[ aMapIDs.Length - 1 ] ) > 0 && GameData._GAMEDATA_<uint, _AREADATA_>.GetData( uMapID / 100 ).type != _AREADATA_.Type.EVENT )
            {
                MapWnd.m_NowPage = 2;
                MainScreen.self.OpenMapWndInner();
            }
            else
                MainScreen.self.OpenMapWnd_ShortCut( uMapID );
        }
    }


    /// <summary>
    /// Start/pause toggle. Starting plays a random charge voice, and pausing stops any playing
    /// voice; the battle itself reacts only at the next turn start.
    /// </summary>
    public void ClickOnStart( GameObject go )
    {
        bCtrlStart = !bCtrlStart;

		if ( bCtrlStart )
			RandomPlayStartVoice();
		else if ( GData.soundManager.VoicePlayer.SoundSource != null )
			GData.soundManager.VoicePlayer.SoundSource.Stop();
    }

	/// <summary>
	/// Picks the voice from heroes on the four main cards. Cards without a hero or XML data are
	/// skipped, and nothing plays when none is left.
	/// </summary>
	private void RandomPlayStartVoice()
	{
		List<uint> uids = new List<uint>();
		foreach ( BattleUnitUI ui in m_BattleUnitUIs.Values )
        {
			if ( ui == null )
				continue;
			if ( ui.aHero == null || ui.aHero.XmlData == null )
				continue;
			// Only cards drawn in a main slot count.
			if ( ui.m_ActPos != CTeamPos.Main_1 && ui.m_ActPos != CTeamPos.Main_2 && ui.m_ActPos != CTeamPos.Main_3 && ui.m_ActPos != CTeamPos.Main_4 )
				continue;
			
			uids.Add( ui.aHero.XmlData.uPicid );
        }

		if ( uids.Count == 0 )
			return;

		// The index is drawn with GetRandomInt(0, Count - 1) and used directly to pick from uids.
		int num = TELRELIN.Utility.GetRandomInt( 0, uids.Count - 1 );
		GData.soundManager.PlayVoice( "charge01", uids[ num ].ToString(), true );
	}


    /// <summary>
    /// Skip pauses local play and asks the server to auto-resolve the map battle.
    /// </summary>
    public void ClickOnSkip( GameObject go )
    {
        bCtrlStart = false;
        bStarted = false;

        RequestAutoBattle();
    }

    /// <summary>
    /// Requests a server-side result for the current map battle; the request is sent only for map
    /// battles with a rate above 0 for this map.
    /// </summary>
    private void RequestAutoBattle()
    {
        // PvP and PvE cannot be skipped.
        if ( bPvPStarted == true || m_PvEBattle == true )
            return;

        if ( m_fNextSkipTime > Time.time )
            return;
        m_fNextCmdTime = Time.time + 5.0f;

        if ( m_BattleAction == null )
            return;

	    // A map rate of 0 or less ends the request here without sending anything.
	    if ( GData.PlayerParams.GetMapRate( m_BattleAction.m_uMapID ) <= 0 )
		    return;

        // The seed and map ID are sent so the server has the same battle input the client used.
        NetworkTask.PostPacket( new C2M_AutoBattle { nSeed = m_BattleAction.m_nSeed, uMapID = m_BattleAction.m_uMapID } );

        // The protector blocks input until the reply arrives, and a tap on it resends this
        // request.
        OpenPtlProtector( BATTLE_CALC_TYPE.AUTO );
    }
    /// <summary>
    /// Pauses play and opens the battle menu, creating it on first use and titling it with the map
    /// and current wave text.
    /// </summary>
    private void ShowBattleMenu( GameObject go )
    {
        bCtrlStart = false;

        // The menu is created once and hidden right away, then shown below, so later calls only
        // reuse it.
        if ( m_BattleMenu == null )
        {
            m_BattleMenu = GData.dataLoadManager.LoadObject( "BattleMenu", "ResGUI/SystemSettingWnd/" ).GetComponent<BattleMenu>();
            m_BattleMenu.transform.parent = transform;
            m_BattleMenu.transform.localPosition = new Vector3( 0, 0, -800 );
            NGUITools.SetActive( m_BattleMenu.gameObject, true );
			m_BattleMenu.ObjShow( false );
        }
        m_BattleMenu.SetTitle( m_BattleAction.m_uMapID, m_WaveText.text );
        m_BattleMenu.ObjShow( true );
        // Registers the menu with the back-key stack so the device back button can close it.
        MainScreen.self.m_BackKeys.AddWnd( BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.BATTLE_MENU );
    }

    
	/// <summary>
	/// Shows a buff effect on the hero's team view and refreshes the buff icons on the hero's card
	/// if one exists.
	/// </summary>
	public void BuffEffect( CHero ActHero, uint uBuffID, bool bShow, bool bPassive, float fDelay )
    {   
        if ( ActHero == null )
            return;

        if ( m_Teams.ContainsKey( ActHero.m_cTeam ) )
        {
            BattleTeam aTeam = m_Teams[ ActHero.m_cTeam ];
            
            if ( aTeam != null )
            {
                aTeam.BuffEffect( ActHero.TeamPos, uBuffID, bShow, bPassive, fDelay );

                // Lookup only (bCreate false), so enemy heroes and heroes without a card get no
                // card update.
                BattleUnitUI aUnitUi = InitUnitUI( ActHero.TeamPos, ActHero.m_ActPos, false );
                if ( aUnitUi != null )
                {
                    aUnitUi.UpdateBuffStatus();
                }
            }
        }
    }

	/// <summary>
	/// Lets the battle start or pause immediately, outside of a turn start, when control is
	/// allowed; NextWaveEffect calls it when a transition ends.
	/// </summary>
	public void BattlePlay( bool bStart )
    {
        if ( bCanCtrlStart == true )
        {
            bStarted = bStart;
        }
    }

    /// <summary>
    /// Called when the player's side wins. PvP shows the report at once, PvE sends its verify, and
    /// map battles show new items, send the verify and raise the protector.
    /// </summary>
    public void BattleWin()
    {   
        if ( bPvPStarted == true )
        {
            BattleFinish( false );
        }
        else if ( m_PvEBattle == true )
        {
            BatleSendPvEVerify( true );
        }
        else
        {
            CheckItemGet();
            BatleSendVerify( true );
            OpenPtlProtector( BATTLE_CALC_TYPE.NORMAL_WIN );
        }
    }

    /// <summary>
    /// Called when the player's side loses. PvP and PvE finish as for a win. Map battles offer a
    /// rebirth through a yes/no prompt when revival times, rebirth items or enough points allow it,
    /// and otherwise send the loss.
    /// </summary>
    public void BattleLose()
	{
		if ( bPvPStarted == true )
		{
			BattleFinish( false );
		}
		else if ( m_PvEBattle == true )
		{
			BatleSendPvEVerify( false );
		}
		else
		{
			CheckItemGet();
			// Product 9005's data is required; without it nothing is sent and no prompt opens.
			DB_SHOP_ITEM_DATA aData = GData.PlayerParams.GetSpecialProduct( 9005 );

			if ( aData == null )
				return;

            string Name = _GAMEDATA_< uint, _ITEMDATA_ >.GetData( 1014 ).pName;
			// Item 1014 is looked up in the player's items, and its count decides one of the
			// prompt paths.
			DB_ITEM_DATA aVIPData = GData.PlayerParams.m_ItemDatas.Values.ToList().Find( r => r.uXID == 1014 );
			uint num = 0;
			if ( aVIPData == null )
				num = 0;
			else
				num = aVIPData.uNum;
			
			string count = string.Empty;

			// The prompt text lists the item offer when the player holds item 1014, or else the
			// point price when the player can pay it.
			if ( aVIPData != null && num > 0 )
            {
                count = string.Format( _STRINGDATA_.GetString( 2003 ), _STRINGDATA_.GetString( 5008 ), _GAMEDATA_< uint, _ITEMDATA_ >.GetData( 1014 ).pName, "" );
                count = count + "\n" + string.Format( _STRINGDATA_.GetString( 5499 ), Name, num.ToString() );
            }
            else if ( GData.PlayerParams.GetPoints() >= aData.uShopProductPrice )
            {
                count = string.Format( _STRINGDATA_.GetString( 2001 ), aData.uShopProductPrice, _STRINGDATA_.GetString( 102 ), _STRINGDATA_.GetString( 5008 ) );
            }

            // CH countries with VIP above 2, or TW countries with the switch flag and VIP above 2,
            // also show the remaining revival times.
            if ( ( GData.GetCountry() == GameMainObject.Country.CH ||
                     GData.GetCountry() == GameMainObject.Country.CHT ||
                     GData.GetCountry() == GameMainObject.Country.CHL ) &&
                 GData.PlayerParams.GetVIPLevel() > 2 )
            {
                count = count + "\n" + _STRINGDATA_.GetString( 5008 ) + ":" + GData.PlayerParams.m_CHVIPBounsData.nRevivalTimes.ToString();
            }
            else if ( ( GData.GetCountry() == GameMainObject.Country.TW ||
                     GData.GetCountry() == GameMainObject.Country.TWT ) &&
                     GData.PlayerParams.CheckSystemSwitchFlag( A2M_SNSwitch.SYSTEM_SWITCH_FLAG.COUNT_TREATMENT_SPACE_SPEED ) &&
                 GData.PlayerParams.GetVIPLevel() > 2 )
            {
                count = count + "\n" + _STRINGDATA_.GetString( 5008 ) + ":" + GData.PlayerParams.m_CHVIPBounsData.nRevivalTimes.ToString();
            }

			// A closing line (string 4930) is added when the item is held.
			if ( aVIPData != null && num > 0 )
            {
                count = count + "\n" + _STRINGDATA_.GetString( 4930 );
            }

			// The order of the checks makes free revival times win over items, and items over
			// points. Without points, RequestLose is sent at once. A quitting game gets no prompt
			// at all.
			m_bLose = true;
			if ( GData.PlayerParams.m_CHVIPBounsData != null && GData.PlayerParams.m_CHVIPBounsData.nRevivalTimes > 0 )
				m_Alert = GameMainObject.m_DoQuitGame ? null : AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1300 ), count, RequestReBirth, RequestLose, string.Empty, string.Empty ).gameObject;
			else if ( aVIPData != null && num > 0 )
				m_Alert = GameMainObject.m_DoQuitGame ? null : AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1300 ), count, RequestReBirth, RequestLose, string.Empty, string.Empty ).gameObject;
			else if ( GData.PlayerParams.GetPoints() < aData.uShopProductPrice )
				RequestLose();
			else
				m_Alert = GameMainObject.m_DoQuitGame ? null : AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1300 ), count, RequestReBirth, RequestLose, string.Empty, string.Empty ).gameObject;
			// Pausing here means no command is issued while the prompt is open.
			bCtrlStart = false;
		}
    }

    /// <summary>
    /// Asks the server for a rebirth, passing the number of commands issued so far so the rebirth
    /// is tied to that point in the command list.
    /// </summary>
    public void RequestReBirth()
    {
        if ( m_BattleAction == null )
            return;
        NetworkTask.PostPacket( new C2M_BattleRebirth() { nThCmd = m_BattleAction.m_TeamCmd.Count } );
    }

    /// <summary>
    /// Sends a loss verify for the map battle and raises the protector so a tap can resend it.
    /// </summary>
    public void RequestLose()
    {
        m_bLose = false;
        BatleSendVerify( false );

        OpenPtlProtector( BATTLE_CALC_TYPE.NORMAL_LOSE );
    }

    /// <summary>
    /// Applies the server's rebirth: records it by command index in BattleAction, issues a
    /// BC_REBIRTH command and refreshes the berserk label.
    /// </summary>
    public void RebirthAct( int nThCmd )
    {   
        m_bLose = false;

        if ( m_BattleAction == null )
            return;

        // The index may already be present, so it is overwritten rather than added twice.
        if ( m_BattleAction.m_ReBirth.ContainsKey( nThCmd ) )
            m_BattleAction.m_ReBirth[ nThCmd ] = true;
        else
            m_BattleAction.m_ReBirth.Add( nThCmd, true );      

        TeamCmd act = new TeamCmd( BattleCmd.BC_REBIRTH );
        m_BattleAction.TeamAction( act );

		ShowBerserkRound();
    }

    /// <summary>
    /// Sends the map battle result with everything BattleAction recorded: seed, map, team commands
    /// and collected wave items.
    /// </summary>
    public void BatleSendVerify( bool bWin )
    {
	    NetworkTask.PostPacket( new C2M_VerifyBattle() { bWin = bWin,
			    nSeed = m_BattleAction.m_nSeed,
			    uMapID = m_BattleAction.m_uMapID,
			    VerifyTeamCmds = m_BattleAction.GetVeriftTeamCmds(),
			    VerifyWaveItems = m_BattleAction.GetVerifyWaveItems()
			    } );
    }

    /// <summary>
    /// PvE verify carries only the result and the team commands.
    /// </summary>
    public void BatleSendPvEVerify( bool bWin )
    {
	    NetworkTask.PostPacket( new C2M_PvEVerifyBattle() { bWin = bWin,
			    VerifyTeamCmds = m_BattleAction.GetVeriftTeamCmds()
			    } );
    }

    /// <summary>
    /// Creates the invisible 2048×2048 collider that catches taps over the battle while a result
    /// request is pending, and remembers which request to resend. Only one exists at a time.
    /// </summary>
    private void OpenPtlProtector( BATTLE_CALC_TYPE type )
    {   
        if ( m_BattlePtlProtector != null )
            return;

        GameObject aObj = new GameObject();
        aObj.transform.parent = transform;
        // Z -1150 puts it in front of the battle view.
        aObj.transform.position = new Vector3( 0, 0, -1150 );
        aObj.name = "PtlProtector";
        m_BattlePtlProtector = aObj.AddComponent<BoxCollider>();

        m_BattlePtlProtector.size = new Vector3( 2048, 2048, 1 );
        m_BattlePtlProtector.center = new Vector3( 0, 0, 0 );

        m_CalcType = type;

        // Each tap resends the request through ResendBattlePtl.
        UIEventListener.Get( aObj ).onClick += ResendBattlePtl;
    }

    /// <summary>
    /// Repeats the pending request. A win runs BattleWin again, which for map battles also rechecks
    /// items and sends the verify again.
    /// </summary>
    private void ResendBattlePtl( GameObject go )
    {
        switch ( m_CalcType )
        {
			case BATTLE_CALC_TYPE.NORMAL_WIN :
			{   
                BattleWin();
				break;
			}
			case BATTLE_CALC_TYPE.NORMAL_LOSE :
			{
                RequestLose();
				break;
			}
			case BATTLE_CALC_TYPE.AUTO :
			{
                RequestAutoBattle();
				break;
            }
        }
    }

	// ------------------------------------------------------------------------------
	
	public void BattleNextWave()
    {
        // Starts a wave: new item icons, the banner and background scroll running in parallel, the
        // berserk label and the boss music on a last wave.
        CheckItemGet();

        StartCoroutine( NextWaveText() );
        StartCoroutine( NextWaveEffect() );
		ShowBerserkRound();
        ChangeBossBGM();
	}

    /// <summary>
    /// Creates icons only for items that have no icon yet, keeping m_BattleItemObjs the same length
    /// as m_BattleAction.m_WaveItem; each icon tweens from the drop point to its row slot.
    /// </summary>
    private void CheckItemGet()
    {   
        if ( m_BattleAction == null )
            return;
        
        if ( m_BattleAction.m_WaveItem.Count > m_BattleItemObjs.Count )
        {
            for ( int i = m_BattleItemObjs.Count; i < m_BattleAction.m_WaveItem.Count; ++i )
            {   
                uint uItemID = m_BattleAction.m_WaveItem[ i ];

                // All icons start from one point, and the index fixes where each one ends.
                Vector3 vPos = vBattleItemOffset + L_TEAM_CENTER + BattleItem.vShakeOffset;
                Vector3 vTarget = new Vector3( i * ITEM_GET_OFFSET_X, 0, 0 );
          
                BattleItem aItem = BattleItem.Create( uItemID, m_ItemGet.transform, vPos );
                m_BattleItemObjs.Add( aItem );
                StartCoroutine( aItem.TweenToPos( vTarget, 1f, 1f ) );
            }
        }
    }

    /// <summary>
    /// Updates the wave labels and slides the wave banner in, holds it, and slides it out;
    /// m_bNewHandStop flips to true 2 s in.
    /// </summary>
    public IEnumerator NextWaveText()
    {   
        m_bNewHandStop = false;

        // "?/?" stays shown when there is no battle action.
        string pWaveText = "?/?";
        m_TopInfoWave.text = GameData._STRINGDATA_.GetString( 181 ) + pWaveText;

        if ( m_BattleAction != null )
        {
            string pMaxWave = "?";
            // The total is the number of wave entries for this map.
            int nMaxWave = GameData._WAVEDATA_.GetMapWaves( m_BattleAction.m_uMapID ).Length;
            if ( nMaxWave > 0 )
            {
                pMaxWave = nMaxWave.ToString();
            }

            // The current wave number is the last two decimal digits of the wave ID, e.g. 300503 %
            // 100 = 3, shown as "3 / 5" in the banner and "3/5" in the top label.
            pWaveText = ( m_BattleAction.m_uWaveID % 100 ).ToString() + " / " + pMaxWave;
            m_TopInfoWave.text = GameData._STRINGDATA_.GetString( 181 ) + ( m_BattleAction.m_uWaveID % 100 ).ToString() + "/"+ pMaxWave;
        }
		m_WaveText.text = pWaveText;

        // ----

        m_WaveTweenPos.transform.localPosition = vWaveEffect + vWaveOffset;
        // The tween runs in scaled time (ignoreTimeScale false), so speed-up shortens it too.
        m_WaveTweenPos.gameObject.SetActive( true );
        m_WaveTweenPos.ignoreTimeScale = false;
        m_WaveTweenPos.delay = 0;
        // The slide in takes WaveEffectDur / 3 = 1 s.
        m_WaveTweenPos.duration = WaveEffectDur / 3;
        m_WaveTweenPos.from = vWaveEffect + vWaveOffset;
        m_WaveTweenPos.to = vWaveEffect;
        m_WaveTweenPos.method = UITweener.Method.EaseInOut;
        m_WaveTweenPos.style = UITweener.Style.Once;
        m_WaveTweenPos.enabled = true;
        m_WaveTweenPos.Reset();
        m_WaveTweenPos.Play();
        // The 2 s wait covers the 1 s slide in and 1 s of holding at vWaveEffect.
        yield return new WaitForSeconds( WaveEffectDur * 2 / 3 );
        m_bNewHandStop = true;
        m_WaveTweenPos.transform.localPosition = vWaveEffect;
        m_WaveTweenPos.ignoreTimeScale = false;
        m_WaveTweenPos.delay = 0;
        m_WaveTweenPos.duration = WaveEffectDur / 3;
        m_WaveTweenPos.from = vWaveEffect;
        // The slide out moves one more panel width to the right over the final 1 s.
        m_WaveTweenPos.to = vWaveEffect - vWaveOffset;
        m_WaveTweenPos.method = UITweener.Method.EaseInOut;
        m_WaveTweenPos.style = UITweener.Style.Once;
        m_WaveTweenPos.enabled = true;
        m_WaveTweenPos.Reset();
        m_WaveTweenPos.Play();
        // After the slide out the banner is disabled until the next wave.
        yield return new WaitForSeconds( WaveEffectDur / 3 );
        m_WaveTweenPos.enabled = false;
        m_WaveTweenPos.gameObject.SetActive( false );
    }

    /// <summary>
    /// Scrolls the background and slides the left team in over 3 s while the right team runs in
    /// place, then rotates the sprite references and lets commands start again. Control is blocked
    /// for the whole transition.
    /// </summary>
    public IEnumerator NextWaveEffect()
    {   
        bCanCtrlStart = false;

        string pBattleBg = string.Empty;
        if ( m_BattleAction != null )
        {
            _MAPDATA_ aMap = _GAMEDATA_< uint, _MAPDATA_ >.GetData( m_BattleAction.m_uMapID );
            if ( aMap != null )
            {
                pBattleBg = aMap.pBattleBg;
            }
        }

        // With no map or an empty background name, the sprites keep their old images.
        if ( pBattleBg != string.Empty )
        {
            // Panels alternate between the _m_0 and _m_1 images starting from whatever m_BGMiddle1
            // already shows, so the seam between waves matches.
            if ( m_BGMiddle1.spriteName == pBattleBg + "_m_0" )
            {
                m_BGMiddle2.SetIconEx( pBattleBg + "_m_1", pBattleBg, BATTLEBG_PIC, true );

                m_BGMiddle3.SetIconEx( pBattleBg + "_m_0", pBattleBg, BATTLEBG_PIC, true );
                
                m_BGMiddle4.SetIconEx( pBattleBg + "_m_1", pBattleBg, BATTLEBG_PIC, true );
            }
            else if ( m_BGMiddle1.spriteName == pBattleBg + "_m_1" )
            {
                m_BGMiddle2.SetIconEx( pBattleBg + "_m_0", pBattleBg, BATTLEBG_PIC, true );

                m_BGMiddle3.SetIconEx( pBattleBg + "_m_1", pBattleBg, BATTLEBG_PIC, true );
                
                m_BGMiddle4.SetIconEx( pBattleBg + "_m_0", pBattleBg, BATTLEBG_PIC, true );
            }
            else
            {
                m_BGMiddle1.SetIconEx( pBattleBg + "_m_0", pBattleBg, BATTLEBG_PIC, true );
                
                m_BGMiddle2.SetIconEx( pBattleBg + "_m_1", pBattleBg, BATTLEBG_PIC, true );

                m_BGMiddle3.SetIconEx( pBattleBg + "_m_0", pBattleBg, BATTLEBG_PIC, true );
                
                m_BGMiddle4.SetIconEx( pBattleBg + "_m_1", pBattleBg, BATTLEBG_PIC, true );
            }


            
            // The top layer alternates its two images in the same way.
            if ( m_BGTop1.spriteName == pBattleBg + "_t_0" )
            {
                m_BGTop2.SetIconEx( pBattleBg + "_t_1", pBattleBg, BATTLEBG_PIC, true );
            }
            else if ( m_BGTop1.spriteName == pBattleBg + "_t_1" )
            {
                m_BGTop2.SetIconEx( pBattleBg + "_t_0", pBattleBg, BATTLEBG_PIC, true );
            }
            else
            {
                m_BGTop1.SetIconEx( pBattleBg + "_t_0", pBattleBg, BATTLEBG_PIC, true );
                
                m_BGTop2.SetIconEx( pBattleBg + "_t_1", pBattleBg, BATTLEBG_PIC, true );
            }
        }

        // Panels are laid out leftward one width apart (0, -720, -1440, -2160) under a parent
        // reset to its rest position.
        m_BGMiddle1.transform.localPosition = Vector3.zero;
        m_BGMiddle2.transform.localPosition = vWaveOffset;
        m_BGMiddle3.transform.localPosition = vWaveOffset * 2;
        m_BGMiddle4.transform.localPosition = vWaveOffset * 3;
        m_BGMiddleTWeenPos.transform.localPosition = vBgMiddePos;
        m_BGMiddle1.gameObject.SetActive( true );
        m_BGMiddle2.gameObject.SetActive( true );
        m_BGMiddle3.gameObject.SetActive( true );
        m_BGMiddle4.gameObject.SetActive( true );

        // Top layer: two panels 720 apart, parent at its rest position.
        m_BGTopTWeenPos.transform.localPosition = vBgTopPos;
        m_BGTop1.transform.localPosition = Vector3.zero;
        m_BGTop2.transform.localPosition = vWaveOffset;
        m_BGTop1.gameObject.SetActive( true );
        m_BGTop2.gameObject.SetActive( true );

        byte nLeftTeam = BattleCalc.TeamIndex( true );
        byte nRightTeam = BattleCalc.TeamIndex( false );
        BattleTeam LeftTeam = null;
        if ( m_Teams.ContainsKey( nLeftTeam ) )
            LeftTeam = m_Teams[ nLeftTeam ];
        BattleTeam RightTeam = null;
        if ( m_Teams.ContainsKey( nRightTeam ) )
            RightTeam = m_Teams[ nRightTeam ];

        // Without both teams the transition is skipped but control is still enabled.
        if ( LeftTeam == null || RightTeam == null )
        {   
            bCanCtrlStart = true;
            yield break;
        }
        
        // The player's units play the run animation so they seem to advance while the scene
        // scrolls.
        foreach ( BattleUnit aUnit in RightTeam.m_Units.Values )
        {
            if ( aUnit != null )
            {
                aUnit.SetRun();
            }
        }

        // 50 keys of sin(π/2 · t) for t from 0 to 0.98 give an ease-out curve; at t = 0.5 the
        // value is about 0.71.
        Keyframe[] sinFrame = new Keyframe[ 50 ];
        for ( int i = 0; i < sinFrame.Length; ++i )
        {
            float fIndex = (float)i / (float)sinFrame.Length;
            sinFrame[ i ] = new Keyframe( fIndex, Mathf.Sin( Mathf.PI / 2 * fIndex ) );
        }

        
        m_BGMiddleTWeenPos.ignoreTimeScale = false;
        m_BGMiddleTWeenPos.delay = 0;
        m_BGMiddleTWeenPos.duration = WaveEffectDur;
        m_BGMiddleTWeenPos.from = BattleWnd.vBgMiddePos;
        // The middle layer moves right by three panel widths, from x 0 to 2160, which brings the
        // leftmost panel into view.
        m_BGMiddleTWeenPos.to = BattleWnd.vBgMiddePos - vWaveOffset * 3;
        m_BGMiddleTWeenPos.method = UITweener.Method.Linear;
        m_BGMiddleTWeenPos.style = UITweener.Style.Once;
        m_BGMiddleTWeenPos.enabled = true;
        m_BGMiddleTWeenPos.animationCurve = new AnimationCurve( sinFrame );
        m_BGMiddleTWeenPos.Reset();
        m_BGMiddleTWeenPos.Play();
        
        m_BGTopTWeenPos.ignoreTimeScale = false;
        m_BGTopTWeenPos.delay = 0;
        m_BGTopTWeenPos.duration = WaveEffectDur;
        m_BGTopTWeenPos.from = BattleWnd.vBgTopPos;
        // The top layer moves only one width, which makes it look farther away than the middle
        // layer.
        m_BGTopTWeenPos.to = BattleWnd.vBgTopPos - vWaveOffset;
        m_BGTopTWeenPos.method = UITweener.Method.Linear;
        m_BGTopTWeenPos.style = UITweener.Style.Once;
        m_BGTopTWeenPos.enabled = true;
        m_BGTopTWeenPos.animationCurve = new AnimationCurve( sinFrame );
        m_BGTopTWeenPos.Reset();
        m_BGTopTWeenPos.Play();

        // The enemy team starts three widths to the left (x -2340) and arrives at its centre
        // together with the scroll.
        LeftTeam.transform.localPosition = L_TEAM_CENTER + BattleWnd.vWaveOffset * 3;
        LeftTeam.m_TweenPos.ignoreTimeScale = false;
		LeftTeam.m_TweenPos.delay = 0;
        LeftTeam.m_TweenPos.duration = WaveEffectDur;
        LeftTeam.m_TweenPos.from = L_TEAM_CENTER + BattleWnd.vWaveOffset * 3;
        LeftTeam.m_TweenPos.to = L_TEAM_CENTER;
        LeftTeam.m_TweenPos.method = UITweener.Method.Linear;
        LeftTeam.m_TweenPos.style = UITweener.Style.Once;
        LeftTeam.m_TweenPos.enabled = true;
        LeftTeam.m_TweenPos.animationCurve = new AnimationCurve( sinFrame );
        LeftTeam.m_TweenPos.Reset();
        LeftTeam.m_TweenPos.Play();
        // The wait matches the 3 s tweens, so everything below runs once they have finished.
        yield return new WaitForSeconds( WaveEffectDur );

        foreach ( BattleUnit aUnit in RightTeam.m_Units.Values )
        {
            if ( aUnit != null )
            {
                aUnit.SetWait();
            }
        }

        m_BGMiddleTWeenPos.enabled = false;
        // Positions are snapped to the tween end values so the layout is exact for the next wave.
        m_BGMiddleTWeenPos.transform.localPosition = BattleWnd.vBgMiddePos - vWaveOffset * 3;
        
        LeftTeam.m_TweenPos.enabled = false;
        LeftTeam.transform.localPosition = L_TEAM_CENTER;

        // The references are rotated one step, so m_BGMiddle1 names the panel that was m_BGMiddle2
        // and the old first panel becomes m_BGMiddle4. The object names are renamed to match.
        UISprite TmpSp = null;
        TmpSp = m_BGMiddle1;
        m_BGMiddle1 = m_BGMiddle2;
        m_BGMiddle1.name = "BGMiddle1";
        m_BGMiddle2 = m_BGMiddle3;
        m_BGMiddle2.name = "BGMiddle2";
        m_BGMiddle3 = m_BGMiddle4;
        m_BGMiddle3.name = "BGMiddle3";
        m_BGMiddle4 = TmpSp;
        m_BGMiddle4.name = "BGMiddle4";
        
        m_BGTopTWeenPos.enabled = false;
        m_BGTopTWeenPos.transform.localPosition = BattleWnd.vBgTopPos - vWaveOffset;
        TmpSp = m_BGTop1;
        m_BGTop1 = m_BGTop2;
        m_BGTop1.name = "BGTop1";
        m_BGTop2 = TmpSp;
        m_BGTop2.name = "BGTop2";
        

        // Any start pressed during the transition takes effect now through BattlePlay.
        bCanCtrlStart = true;
        BattlePlay( bCtrlStart );
		// For ranked PvP this enables AutoProcess's PvP path.
		if ( m_Rank >= 0 )
		{
            bPvPStarted = true;
		}
    }

    /// <summary>
    /// Adds a hero's unit to its team view. For the player's team it also fills the card of the
    /// hero's main slot, creating the card if needed.
    /// </summary>
    public void BattleAddUnit( CHero aHero )
    {
        if ( aHero == null )
            return;
        if ( aHero.XmlData == null )
            return;
        if ( aHero.GroupData == null )
            return;

        if ( !m_Teams.ContainsKey( aHero.m_cTeam ) )
            return;

        if ( m_Teams[ aHero.m_cTeam ] == null )
            return;

        // The card is updated only when AddUnit succeeds and the hero is on the right team.
        if ( m_Teams[ aHero.m_cTeam ].AddUnit( aHero ) && aHero.m_cTeam == BattleCalc.TeamIndex( false ) )
        {
            if ( aHero.m_ActPos == CTeamPos.Main_1 ||
                 aHero.m_ActPos == CTeamPos.Main_2 ||
                 aHero.m_ActPos == CTeamPos.Main_3 ||
                 aHero.m_ActPos == CTeamPos.Main_4 )
            {
                // The card is placed in its slot again, in case a running tween left it elsewhere.
                BattleUnitUI aUI = InitUnitUI( aHero.TeamPos, aHero.m_ActPos, true );
                aUI.transform.localPosition = m_vUnitUIPos[ aHero.m_ActPos ];
                aUI.SetData( aHero );
            }
        }
    }

    /// <summary>
    /// Empties one team view; for the player's team it also destroys every card and creates empty
    /// ones for every slot.
    /// </summary>
    public void BattleTeamClear( byte t_cTeam )
    {
        if ( !m_Teams.ContainsKey( t_cTeam ) )
            return;

        if ( m_Teams[ t_cTeam ] == null )
            return;

        m_Teams[ t_cTeam ].Clear();

        // Rebuilding the cards from scratch resets every card's key to its own slot.
        if ( t_cTeam == BattleCalc.TeamIndex( false ) )
        {
            foreach ( BattleUnitUI aUtUi in m_BattleUnitUIs.Values )
            {
                if ( aUtUi != null )
                    Destroy( aUtUi.gameObject );
            }
            m_BattleUnitUIs.Clear();

            foreach ( CTeamPos eItem in Enum.GetValues( typeof(CTeamPos) ) )
            {
                if ( eItem == CTeamPos.CTP_NONE )
                    continue;
                if ( eItem == CTeamPos.Sub_1 )
                    continue;
                if ( eItem == CTeamPos.Sub_2 )
                    continue;
                InitUnitUI( eItem, eItem, true );
            }
        }
    }

    /// <summary>
    /// Clears the battle logic and destroys every tracked effect, number and bubble. It needs a
    /// live m_BattleAction and leaves it null.
    /// </summary>
    public void Clear()
    {
        // BattleAction is cleared before the references are dropped.
        m_BattleAction.Clear();

        foreach ( GameObject aObj in m_ValObjs )
        {
            if ( aObj != null )
                Destroy( aObj );
        }
        m_ValObjs.Clear();

        foreach ( GameObject aObj in m_SkillObjs )
        {
            if ( aObj != null )
                Destroy( aObj );
        }
        m_SkillObjs.Clear();
		
        foreach ( GameObject aObj in m_BubbleObjs )
        {
            if ( aObj != null )
                Destroy( aObj );
        }
        m_BubbleObjs.Clear();

	    m_BattleAction = null;
    }

    /// <summary>
    /// Refreshes HP bars for a hero: the team view's unit shows HP only, while the player's card
    /// shows HP and/or SP.
    /// </summary>
    public void UpdateHPSP( TELRELIN.Battle.CHero ActHero, bool bHP, bool bSP )
    {
        BattleTeam aTeam = null;
        BattleUnit aUnit = null;

        if ( ActHero != null )
        {
            if ( m_Teams.ContainsKey( ActHero.m_cTeam ) )
            {
                aTeam = m_Teams[ ActHero.m_cTeam ];

                if ( aTeam.m_Units.ContainsKey( ActHero.TeamPos ) )
                {
                    aUnit = aTeam.m_Units[ ActHero.TeamPos ];
                    // The SP flag has no effect on the team view's unit.
                    if ( bHP )
                    {
                        aUnit.SetHP();
                    }
                }
            }

            // Only right-team heroes in a main slot have a card to update.
            if ( ActHero.m_cTeam == BattleCalc.TeamIndex( false ) )
            {
                if ( ActHero.m_ActPos == CTeamPos.Main_1 ||
                     ActHero.m_ActPos == CTeamPos.Main_2 ||
                     ActHero.m_ActPos == CTeamPos.Main_3 ||
                     ActHero.m_ActPos == CTeamPos.Main_4 )
                {
                    BattleUnitUI aUnitUi = InitUnitUI( ActHero.TeamPos, ActHero.m_ActPos, false );
                    if ( aUnitUi != null )
                    {
                        if ( bHP )
                            aUnitUi.SetHP();
                        if ( bSP )
                            aUnitUi.SetSP();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a skill. Up to four act effects and four hit effects are started from the skill's
    /// picture data with their delays, and sounds and actor movement are scheduled. bActing and
    /// bTargeting are set here and cleared by the coroutines started below. TargetHeros needs at
    /// least one entry when picture data exists.
    /// </summary>
    public void BattleSkillAct( CSkill ActSkill, CHero ActHero, CHero[] TargetHeros )
    {   
        ActHero.bActing = true;
        foreach ( CHero aData in TargetHeros )
        {
            if ( aData != null )
                aData.bTargeting = true;
        }

        // fMaxSkillActSec becomes the longest act delay plus duration, never less than 0.5 s. The
        // other two hold the smallest non-zero hit and act delays, 0 meaning not yet set.
        float fMaxSkillActSec = MIN_SKILLACT_DUR; // default
        float fMinHitStart = 0; // fastest sfx time
        float fMinHitStartSFX = 0; // fastest sound time

        // 找不到招式圖檔 -> 一次就完成! 不管受不受影響
        if ( ActSkill.SkillPicData == null )
        {
            // Without picture data the skill resolves at once: SP bars refresh, the actor holds
            // its attack pose for 0.5 s, and with zero delays WaitTargeting refreshes and clears
            // targets within this call.
            UpdateHPSP( ActHero, false, true );
            foreach ( CHero aData in TargetHeros )
            {
                if ( aData != null )
                    UpdateHPSP( aData, false, true );
            }

            StartCoroutine( WaitForSkillActing( ActHero, fMaxSkillActSec, false ) );

            StartCoroutine( WaitTargeting( 0, 0, ActHero, TargetHeros, false, false ) );
        }
        else
        {
            // Moving skills run to the first target before acting, and cast-stop skills show a
            // cut-in first; both push every delay back.
            bool isMove = ActSkill.SkillPicData.cMove > 0;
            bool isCastCheck = ActSkill.SkillData.cType == ( byte )CSkill.SkillType.CASTSTOP;

            // The cut-in runs in parallel; the other coroutines wait the same 1.5 s on their own.
            if ( isCastCheck == true )
            {
                ActHero.bSkillCutIn = true;
                StartCoroutine( SkillCutInShow( ActHero ) );
            }

            // An act slot is used only when it has a type, an effect name and a positive duration.
            if ( ActSkill.SkillPicData.cType1 > 0 &&
                 ActSkill.SkillPicData.pAct1 != string.Empty &&
                 ActSkill.SkillPicData.fAtkSec1 > 0 )
            {
                // For example, fAtkSec1 0.8 and fAtkDelay1 0.2 raise the actor's busy time to 1.0
                // s.
                if ( ActSkill.SkillPicData.fAtkSec1 + ActSkill.SkillPicData.fAtkDelay1 > fMaxSkillActSec )
                    fMaxSkillActSec = ActSkill.SkillPicData.fAtkSec1 + ActSkill.SkillPicData.fAtkDelay1;

                // Sound timing uses the raw delay; the move and cut-in offsets are added later in
                // SkillActSound.
                float fDelayOrg = ActSkill.SkillPicData.fAtkDelay1;
                if ( fMinHitStartSFX == 0 || fMinHitStartSFX > fDelayOrg )
                    fMinHitStartSFX = fDelayOrg;

                // A moving cast-stop skill with delay 0.2 starts this effect at 0.2 + 0.5 + 1.5 =
                // 2.2 s.
                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                // Projectile types launch one effect per target (including null entries, which
                // SkillActingRun rejects); other types play once, relative to the first target.
                if ( ActSkill.SkillPicData.cType1 == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE || ActSkill.SkillPicData.cType1 == ( byte )SKILL_ACT_TYPE.HOMING_PROJECTILE )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillActing( ActSkill.SkillPicData.cType1, ActSkill.SkillPicData.pAct1, ActSkill.SkillPicData.fAtkSec1, fDelay, ActHero, aData );
                }
                else
                {
                    SkillActing( ActSkill.SkillPicData.cType1, ActSkill.SkillPicData.pAct1, ActSkill.SkillPicData.fAtkSec1, fDelay, ActHero, TargetHeros[ 0 ] );
                }
            }

            // Slots 2 to 4 repeat slot 1 with their own fields.
            if ( ActSkill.SkillPicData.cType2 > 0 &&
                 ActSkill.SkillPicData.pAct2 != string.Empty &&
                 ActSkill.SkillPicData.fAtkSec2 > 0 )
            {
                if ( ActSkill.SkillPicData.fAtkSec2 + ActSkill.SkillPicData.fAtkDelay2 > fMaxSkillActSec )
                    fMaxSkillActSec = ActSkill.SkillPicData.fAtkSec2 + ActSkill.SkillPicData.fAtkDelay2;

                float fDelayOrg = ActSkill.SkillPicData.fAtkDelay2;
                if ( fMinHitStartSFX == 0 || fMinHitStartSFX > fDelayOrg )
                    fMinHitStartSFX = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cType2 == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE || ActSkill.SkillPicData.cType2 == ( byte )SKILL_ACT_TYPE.HOMING_PROJECTILE )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillActing( ActSkill.SkillPicData.cType2, ActSkill.SkillPicData.pAct2, ActSkill.SkillPicData.fAtkSec2, fDelay, ActHero, aData );
                }
                else
                {
                    SkillActing( ActSkill.SkillPicData.cType2, ActSkill.SkillPicData.pAct2, ActSkill.SkillPicData.fAtkSec2, fDelay, ActHero, TargetHeros[ 0 ] );
                }
            }

            if ( ActSkill.SkillPicData.cType3 > 0 &&
                 ActSkill.SkillPicData.pAct3 != string.Empty &&
                 ActSkill.SkillPicData.fAtkSec3 > 0 )
            {
                if ( ActSkill.SkillPicData.fAtkSec3 + ActSkill.SkillPicData.fAtkDelay3 > fMaxSkillActSec )
                    fMaxSkillActSec = ActSkill.SkillPicData.fAtkSec3 + ActSkill.SkillPicData.fAtkDelay3;

                float fDelayOrg = ActSkill.SkillPicData.fAtkDelay3;
                if ( fMinHitStartSFX == 0 || fMinHitStartSFX > fDelayOrg )
                    fMinHitStartSFX = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cType3 == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE || ActSkill.SkillPicData.cType3 == ( byte )SKILL_ACT_TYPE.HOMING_PROJECTILE )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillActing( ActSkill.SkillPicData.cType3, ActSkill.SkillPicData.pAct3, ActSkill.SkillPicData.fAtkSec3, fDelay, ActHero, aData );
                }
                else
                {
                    SkillActing( ActSkill.SkillPicData.cType3, ActSkill.SkillPicData.pAct3, ActSkill.SkillPicData.fAtkSec3, fDelay, ActHero, TargetHeros[ 0 ] );
                }
            }

            if ( ActSkill.SkillPicData.cType4 > 0 &&
                 ActSkill.SkillPicData.pAct4 != string.Empty &&
                 ActSkill.SkillPicData.fAtkSec4 > 0 )
            {
                if ( ActSkill.SkillPicData.fAtkSec4 + ActSkill.SkillPicData.fAtkDelay4 > fMaxSkillActSec )
                    fMaxSkillActSec = ActSkill.SkillPicData.fAtkSec4 + ActSkill.SkillPicData.fAtkDelay4;

                float fDelayOrg = ActSkill.SkillPicData.fAtkDelay4;
                if ( fMinHitStartSFX == 0 || fMinHitStartSFX > fDelayOrg )
                    fMinHitStartSFX = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cType4 == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE || ActSkill.SkillPicData.cType4 == ( byte )SKILL_ACT_TYPE.HOMING_PROJECTILE )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillActing( ActSkill.SkillPicData.cType4, ActSkill.SkillPicData.pAct4, ActSkill.SkillPicData.fAtkSec4, fDelay, ActHero, aData );
                }
                else
                {
                    SkillActing( ActSkill.SkillPicData.cType4, ActSkill.SkillPicData.pAct4, ActSkill.SkillPicData.fAtkSec4, fDelay, ActHero, TargetHeros[ 0 ] );
                }
            }
            
            // fMinHitDelayOrg ends up as the largest hit delay and fMaxHitSec as the longest hit
            // duration. Together they time the SP refresh and the end of targeting in
            // WaitTargeting.
            float fMinHitDelayOrg = 0;
            float fMaxHitSec = 0;

            if ( ActSkill.SkillPicData.cHitType1 > 0 &&
                 ActSkill.SkillPicData.pHit1 != string.Empty &&
                 ActSkill.SkillPicData.fHitSec1 > 0 )
            {
                // Hit slots follow the same rules as act slots but play on targets.
                if ( ActSkill.SkillPicData.fHitDelay1 > fMinHitDelayOrg )
                    fMinHitDelayOrg = ActSkill.SkillPicData.fHitDelay1;
                if ( ActSkill.SkillPicData.fHitSec1 > fMaxHitSec )
                    fMaxHitSec = ActSkill.SkillPicData.fHitSec1;

                // fMinHitStart is the smallest hit delay, used for the hit sound.
                float fDelayOrg = ActSkill.SkillPicData.fHitDelay1;
                if ( fMinHitStart == 0 || fMinHitStart > fDelayOrg )
                    fMinHitStart = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                // SELF and RANDOM_SELF hits play on every target; other hit types play once, using
                // the first target.
                if ( ActSkill.SkillPicData.cHitType1 == ( byte )SKILL_HIT_TARGET.SELF || ActSkill.SkillPicData.cHitType1 == ( byte )SKILL_HIT_TARGET.RANDOM_SELF )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillHitting( ActSkill.SkillPicData.cHitType1, ActSkill.SkillPicData.pHit1, ActSkill.SkillPicData.fHitSec1, fDelay, aData );
                }
                else
                {
                    SkillHitting( ActSkill.SkillPicData.cHitType1, ActSkill.SkillPicData.pHit1, ActSkill.SkillPicData.fHitSec1, fDelay, TargetHeros[ 0 ] );
                }
            }

            if ( ActSkill.SkillPicData.cHitType2 > 0 &&
                 ActSkill.SkillPicData.pHit2 != string.Empty &&
                 ActSkill.SkillPicData.fHitSec2 > 0 )
            {
                if ( ActSkill.SkillPicData.fHitDelay2 > fMinHitDelayOrg )
                    fMinHitDelayOrg = ActSkill.SkillPicData.fHitDelay2;
                if ( ActSkill.SkillPicData.fHitSec2 > fMaxHitSec )
                    fMaxHitSec = ActSkill.SkillPicData.fHitSec2;

                float fDelayOrg = ActSkill.SkillPicData.fHitDelay2;
                if ( fMinHitStart == 0 || fMinHitStart > fDelayOrg )
                    fMinHitStart = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cHitType2 == ( byte )SKILL_HIT_TARGET.SELF || ActSkill.SkillPicData.cHitType2 == ( byte )SKILL_HIT_TARGET.RANDOM_SELF )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillHitting( ActSkill.SkillPicData.cHitType2, ActSkill.SkillPicData.pHit2, ActSkill.SkillPicData.fHitSec2, fDelay, aData );
                }
                else
                {
                    SkillHitting( ActSkill.SkillPicData.cHitType2, ActSkill.SkillPicData.pHit2, ActSkill.SkillPicData.fHitSec2, fDelay, TargetHeros[ 0 ] );
                }
            }

            if ( ActSkill.SkillPicData.cHitType3 > 0 &&
                 ActSkill.SkillPicData.pHit3 != string.Empty &&
                 ActSkill.SkillPicData.fHitSec3 > 0 )
            {
                if ( ActSkill.SkillPicData.fHitDelay3 > fMinHitDelayOrg )
                    fMinHitDelayOrg = ActSkill.SkillPicData.fHitDelay3;
                if ( ActSkill.SkillPicData.fHitSec3 > fMaxHitSec )
                    fMaxHitSec = ActSkill.SkillPicData.fHitSec3;

                float fDelayOrg = ActSkill.SkillPicData.fHitDelay3;
                if ( fMinHitStart == 0 || fMinHitStart > fDelayOrg )
                    fMinHitStart = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cHitType3 == ( byte )SKILL_HIT_TARGET.SELF || ActSkill.SkillPicData.cHitType3 == ( byte )SKILL_HIT_TARGET.RANDOM_SELF )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillHitting( ActSkill.SkillPicData.cHitType3, ActSkill.SkillPicData.pHit3, ActSkill.SkillPicData.fHitSec3, fDelay, aData );
                }
                else
                {
                    SkillHitting( ActSkill.SkillPicData.cHitType3, ActSkill.SkillPicData.pHit3, ActSkill.SkillPicData.fHitSec3, fDelay, TargetHeros[ 0 ] );
                }
            }

            if ( ActSkill.SkillPicData.cHitType4 > 0 &&
                 ActSkill.SkillPicData.pHit4 != string.Empty &&
                 ActSkill.SkillPicData.fHitSec4 > 0 )
            {
                if ( ActSkill.SkillPicData.fHitDelay4 > fMinHitDelayOrg )
                    fMinHitDelayOrg = ActSkill.SkillPicData.fHitDelay4;
                if ( ActSkill.SkillPicData.fHitSec4 > fMaxHitSec )
                    fMaxHitSec = ActSkill.SkillPicData.fHitSec4;

                float fDelayOrg = ActSkill.SkillPicData.fHitDelay4;
                if ( fMinHitStart == 0 || fMinHitStart > fDelayOrg )
                    fMinHitStart = fDelayOrg;

                float fDelay = fDelayOrg;
                if ( isMove )
                    fDelay += MOVE_ATK_DUR;
                if ( isCastCheck )
                    fDelay += VAL_CRIT_FONT_SCALE;
                if ( ActSkill.SkillPicData.cHitType4 == ( byte )SKILL_HIT_TARGET.SELF || ActSkill.SkillPicData.cHitType4 == ( byte )SKILL_HIT_TARGET.RANDOM_SELF )
                {
                    foreach ( CHero aData in TargetHeros )
                        SkillHitting( ActSkill.SkillPicData.cHitType4, ActSkill.SkillPicData.pHit4, ActSkill.SkillPicData.fHitSec4, fDelay, aData );
                }
                else
                {
                    SkillHitting( ActSkill.SkillPicData.cHitType4, ActSkill.SkillPicData.pHit4, ActSkill.SkillPicData.fHitSec4, fDelay, TargetHeros[ 0 ] );
                }
            }

            // Refreshes SP bars after the last hit starts and clears bTargeting after the longest
            // hit.
            StartCoroutine( WaitTargeting( fMinHitDelayOrg, fMaxHitSec, ActHero, TargetHeros, isCastCheck, isMove ) );
            // Sound coroutines check for missing sound names themselves.
            StartCoroutine( SkillActSound( isCastCheck, isMove, fMinHitStartSFX, ActSkill ) );

            // Moving skills hand the actor to SkillMoving, other skills to WaitForSkillActing;
            // both clear bActing when done.
            if ( isMove )
                StartCoroutine( SkillMoving( ActHero, TargetHeros[ 0 ], fMaxSkillActSec, isCastCheck ) );
            else
                StartCoroutine( WaitForSkillActing( ActHero, fMaxSkillActSec, isCastCheck ) );

            StartCoroutine( SkillHitSound( isCastCheck, isMove, fMinHitStart, ActSkill ) );
        }
    }

	/// <summary>
	/// Waits until hits land, refreshes SP for the actor and every target, then clears bTargeting
	/// after the hit duration. Zero times mean no waiting at all.
	/// </summary>
	public IEnumerator WaitTargeting( float fHitDelay, float fHitSec, CHero ActHero, CHero[] TargetHeros, bool bCast, bool bMove )
    {
        float fDelay = fHitDelay;
        if ( bMove )
            fDelay += MOVE_ATK_DUR;
        if ( bCast )
            fDelay += VAL_CRIT_FONT_SCALE;

        // The delay includes the 0.5 s run and the 1.5 s cut-in when those apply, matching the
        // effect delays.
        if ( fDelay > 0 )
            yield return new WaitForSeconds( fDelay );
        // Only SP is refreshed here; HP follows the floating numbers in ValTextEffect.
        UpdateHPSP( ActHero, false, true );
        foreach ( CHero aData in TargetHeros )
        {  
            if ( aData != null )
                UpdateHPSP( aData, false, true );
        }

        // bTargeting stays set until the longest hit effect has played.
        if ( fHitSec > 0 )
            yield return new WaitForSeconds( fHitSec );

        foreach ( CHero aData in TargetHeros )
        {
            if ( aData != null )
                aData.bTargeting = false;
        }
        yield break;
    }

	/// <summary>
	/// Shows the cut-in for a cast-stop skill: a sound and the hero's voice, the hero art and skill
	/// art tweening in from opposite sides for 1 s, a 0.5 s fade, then cleanup and bSkillCutIn
	/// cleared.
	/// </summary>
	public IEnumerator SkillCutInShow( CHero ActHero )
    {
        GData.soundManager.PlaySound( "battle_cutin", "ResDATA/SOUND" );
		GData.soundManager.PlayVoice( "skill01", ActHero.XmlData.uPicid.ToString(), true );

        SkillCutIn aCutIn = GData.dataLoadManager.LoadObject( "SkillCutIn", "ResGUI/BattleWnd/" ).GetComponent<SkillCutIn>();
        aCutIn.Init();
        aCutIn.transform.parent = transform;
        Vector3 vHeroFrom;
        Vector3 vHeroTo;
        Vector3 vSkillFrom;
        Vector3 vSkillTo;
        // For a left-team caster the hero art enters from the left (-720 to 0) and the skill art
        // from the right (720 to 180); the right team mirrors this.
        if ( ActHero.m_cTeam == BattleCalc.TeamIndex( true ) )
        {
            vHeroFrom = new Vector3( -720, 0, -5 );
            vHeroTo = new Vector3( 0, 0, -5 );
            vSkillFrom = new Vector3( 720, 0, -10 );
            vSkillTo = new Vector3( 180, 0, -10 );
        }
        else
        {
            vHeroFrom = new Vector3( 720, 0, -5 );
            vHeroTo = new Vector3( 0, 0, -5 );
            vSkillFrom = new Vector3( -720, 0, -10 );
            vSkillTo = new Vector3( -180, 0, -10 );
        }
        aCutIn.transform.localPosition = new Vector3( 0, 0, -30 );
        aCutIn.transform.eulerAngles = Vector3.zero;
        aCutIn.transform.localScale = Vector3.one;
        NGUITools.SetActive( aCutIn.gameObject, true );
        aCutIn.SetData( ActHero );

        aCutIn.HeroTween( vHeroFrom, vHeroTo );
        aCutIn.SkillTween( vSkillFrom, vSkillTo );
        // 1 s in plus 0.5 s fading equals the 1.5 s added to delays elsewhere.
        yield return new WaitForSeconds( 1f );
        
        // Particles stop emitting before the fade, so none are left when the object is destroyed.
        ParticleScaler.SetParticleEmit( aCutIn.m_Effect, false );
        aCutIn.AlphaTween();
        yield return new WaitForSeconds( 0.5f );

        if ( aCutIn.gameObject != null )
            Destroy( aCutIn.gameObject );
        if ( aCutIn != null )
            Destroy( aCutIn );

        // Cleared after cleanup so whatever watches the flag sees the cut-in end.
        ActHero.bSkillCutIn = false;
    }

	/// <summary>
	/// Runs the actor to the first target, plays the attack or cast, runs back with a hop, and
	/// restores its facing. bActing is cleared on every exit.
	/// </summary>
	public IEnumerator SkillMoving( CHero ActHero, CHero TargetHero, float fMaxSkillActSec, bool bCast )
    {
        // Waits for the cut-in to finish before moving.
        if ( bCast )
            yield return new WaitForSeconds( VAL_CRIT_FONT_SCALE );

        BattleTeam ActTeam = null;
        BattleUnit ActUnit = null;

        if ( ActHero != null && m_Teams.ContainsKey( ActHero.m_cTeam ) )
        {
            ActTeam = m_Teams[ ActHero.m_cTeam ];

            if ( ActTeam.m_Units.ContainsKey( ActHero.TeamPos ) )
            {
                ActUnit = ActTeam.m_Units[ ActHero.TeamPos ];
            }
        }

        // Without a team view or unit the action finishes at once.
        if ( ActTeam == null || ActUnit == null )
        {
            ActHero.bActing = false;
            yield break;
        }

        BattleTeam TargetTeam = null;
        BattleUnit TargetUnit = null;

        if ( TargetHero != null && m_Teams.ContainsKey( TargetHero.m_cTeam ) )
        {
            TargetTeam = m_Teams[ TargetHero.m_cTeam ];

            if ( TargetTeam.m_Units.ContainsKey( TargetHero.TeamPos ) )
            {
                TargetUnit = TargetTeam.m_Units[ TargetHero.TeamPos ];
            }
        }

        if ( TargetTeam == null || TargetUnit == null )
        {
            ActHero.bActing = false;
            yield break;
        }

		ActUnit.SetRun();
		// The X gap between the two heroes comes from both heroes' group offsets, signed by side
		// so each keeps its distance from the other.
		int nOffsetX = 0;
		if ( ActTeam.bLeft )
			nOffsetX -= ActHero.GroupData.nOffsetX;
		else
			nOffsetX += ActHero.GroupData.nOffsetX;
		if ( TargetTeam.bLeft )
			nOffsetX += TargetHero.GroupData.nOffsetX;
		else
			nOffsetX -= TargetHero.GroupData.nOffsetX;

        ActUnit.m_TweenPos.delay = 0;
        ActUnit.m_TweenPos.duration = 0.5f;
        ActUnit.m_TweenPos.from = ActUnit.transform.localPosition;
        // The target position is worked out in the actor team's local space: target unit plus
        // target team minus actor team, plus the target's Y offset and the X gap, minus the
        // actor's Y offset.
        ActUnit.m_TweenPos.to = TargetUnit.transform.localPosition - new Vector3( 0, -TargetHero.GroupData.nOffsetY, 0 ) + TargetTeam.transform.localPosition - ActTeam.transform.localPosition + new Vector3( nOffsetX, -ActHero.GroupData.nOffsetY, 0 );
        ActUnit.m_TweenPos.method = UITweener.Method.EaseInOut;
        ActUnit.m_TweenPos.style = UITweener.Style.Once;
        ActUnit.m_TweenPos.Reset();
        ActUnit.m_TweenPos.enabled = true;
        ActUnit.m_TweenPos.Play();

        // The start position is kept for the run back.
        Vector3 fromPos = ActUnit.m_TweenPos.from;

        yield return new WaitForSeconds( MOVE_ATK_DUR );

        // A cast holds the cast pose for the full busy time. An attack shows 0.5 s of attack pose,
        // then waits out the rest: a busy time of 1.2 s gives 0.5 s of attack and 0.7 s of wait.
        if ( bCast )
        {   
            ActUnit.SetCast();
            yield return new WaitForSeconds( fMaxSkillActSec );
        }
        else
        {   
            ActUnit.SetAtk();
            yield return new WaitForSeconds( MOVE_ATK_DUR );
            if ( fMaxSkillActSec > MOVE_ATK_DUR )
            {   
                ActUnit.SetWait();
                yield return new WaitForSeconds( fMaxSkillActSec - MOVE_ATK_DUR );
            }
        }

		// The unit may have been destroyed during the waits.
		if ( ActUnit == null || ActUnit.transform == null  )
		{
			ActHero.bActing = false;
			yield break;
		}
        ActUnit.SetRun();

        ActUnit.m_TweenPos.delay = 0;
        ActUnit.m_TweenPos.duration = 0.5f;
        ActUnit.m_TweenPos.from = ActUnit.transform.localPosition;
        ActUnit.m_TweenPos.to = fromPos;
        ActUnit.m_TweenPos.method = UITweener.Method.EaseInOut;
        ActUnit.m_TweenPos.style = UITweener.Style.Once;
        ActUnit.m_TweenPos.Reset();
        ActUnit.m_TweenPos.enabled = true;
        ActUnit.m_TweenPos.Play();

        // During the 0.5 s run back the inner model hops on a half sine with a random peak of
        // 100–150, highest halfway.
        Vector3 vModifyObjFrom = ActUnit.m_ModifyObj.transform.localPosition;
        float fMaxHeight = TELRELIN.Utility.GetRandomInt( 100, 150 );
		float fStartTime = Time.time;
        while ( fStartTime + MOVE_ATK_DUR > Time.time )
        {
			// t runs from 0 to 1 over the run; at t = 0.5 the hop is at its full height.
			float t = ( Time.time - fStartTime ) / MOVE_ATK_DUR;			// % of move
			float fHeight = Mathf.Sin( t * Mathf.PI ) * fMaxHeight;

			if( ActUnit == null )
			{
				ActHero.bActing = false;
				yield break;
			}
			if ( ActUnit.m_ModifyObj == null )
			{	
                ActUnit.SetWait();
                ActHero.bActing = false;
                yield break;
            }
            ActUnit.m_ModifyObj.transform.localPosition = vModifyObjFrom + new Vector3( 0, fHeight, 0 );
            yield return new WaitForFixedUpdate();
        }
        // The inner model is put back at its base height after the hop.
        ActUnit.m_ModifyObj.transform.localPosition = vModifyObjFrom;

		ActUnit.SetWait();
		// Left-team units face right with a mirrored -0.8 X scale; right-team units use 0.8.
		if ( ActTeam.bLeft )
			ActUnit.m_ModifyObj.transform.localScale = new Vector3( -0.8f, 0.8f, 1 );
		else
			ActUnit.m_ModifyObj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );

        ActHero.bActing = false;
        yield break;
    }

	/// <summary>
	/// Holds the cast or attack pose in place for the skill's busy time, then returns to wait and
	/// clears bActing.
	/// </summary>
	public IEnumerator WaitForSkillActing( CHero ActHero, float fMaxSkillActSec, bool bCast )
	{
		if ( bCast )
			yield return new WaitForSeconds( VAL_CRIT_FONT_SCALE );

		BattleTeam ActTeam = null;
		BattleUnit ActUnit = null;
        
        if ( ActHero != null && m_Teams.ContainsKey( ActHero.m_cTeam ) )
        {
            ActTeam = m_Teams[ ActHero.m_cTeam ];

            if ( ActTeam.m_Units.ContainsKey( ActHero.TeamPos ) )
            {
                ActUnit = ActTeam.m_Units[ ActHero.TeamPos ];
            }
        }

        if ( ActTeam == null || ActUnit == null )
        {
            ActHero.bActing = false;
            yield break;
        }

        // -------------------------------------------------------------------------
        if ( bCast )
        {   
            ActUnit.SetCast();
        }
		else
        {   
            ActUnit.SetAtk();
        }
        // No move offset here, because the unit does not move.
        yield return new WaitForSeconds( fMaxSkillActSec );
        ActUnit.SetWait();

        ActHero.bActing = false;
        yield break;
    }

	/// <summary>
	/// Plays the skill's attack sound once, after the cut-in wait and the move time when they
	/// apply, then the earliest act delay.
	/// </summary>
	public IEnumerator SkillActSound( bool bCast, bool bMove, float fMinActDealy, CSkill ActSkill )
    {
        if ( ActSkill == null )
            yield break;
        if ( ActSkill.SkillPicData == null )
            yield break;
        if ( string.IsNullOrEmpty( ActSkill.SkillPicData.pAtkSound ) )
            yield break;

        // The cut-in wait comes first, then the move time and act delay are waited together.
        if ( bCast )
            yield return new WaitForSeconds( VAL_CRIT_FONT_SCALE );
        if ( bMove )
            fMinActDealy += MOVE_ATK_DUR;
        if ( fMinActDealy > 0 )
            yield return new WaitForSeconds( fMinActDealy );

        GData.soundManager.PlaySound( ActSkill.SkillPicData.pAtkSound, "ResDATA/SOUND" );
    }

	/// <summary>
	/// Same timing as SkillActSound, using the skill's hit sound and earliest hit delay.
	/// </summary>
	public IEnumerator SkillHitSound( bool bCast, bool bMove, float fMinHitDealy, CSkill ActSkill )
    {
        if ( ActSkill == null )
            yield break;
        if ( ActSkill.SkillPicData == null )
            yield break;
        if ( string.IsNullOrEmpty( ActSkill.SkillPicData.pHitSound ) )
            yield break;

        if ( bCast )
            yield return new WaitForSeconds( VAL_CRIT_FONT_SCALE );
        if ( bMove )
            fMinHitDealy += MOVE_ATK_DUR;
        if ( fMinHitDealy > 0 )
            yield return new WaitForSeconds( fMinHitDealy );

        GData.soundManager.PlaySound( ActSkill.SkillPicData.pHitSound, "ResDATA/SOUND" );
    }

	/// <summary>
	/// Queues one act effect for async loading; SkillActingBack places it when the prefab arrives.
	/// Nothing happens for an empty name or when battle effects are switched off.
	/// </summary>
	public void SkillActing( byte cType, string pAct, float fAtkSec, float fAtkDelay, CHero ActHero, CHero TargetHero )
    {
        if ( string.IsNullOrEmpty( pAct ) )
	        return;

        // A BATTLE_EFFECT_VALUE setting of 0 turns effects off; without a saved setting the
        // default 1 keeps them on.
        if( PlayerPrefs.GetFloat( OnOffBtn.SET_WHAT.BATTLE_EFFECT_VALUE.ToString(), 1 ) == 0 )
            return;

        SkillActObj aSkillObj = null;
        // A leading '*' marks an effect that is never mirrored; the star is removed before
        // loading, so "*fire" loads "fire".
        if ( pAct[ 0 ] == '*' )
        {
            aSkillObj = new SkillActObj( cType, pAct.Substring( 1 ), true, fAtkDelay, fAtkSec, ActHero, TargetHero );
        }
        else
        {
            aSkillObj = new SkillActObj( cType, pAct, false, fAtkDelay, fAtkSec, ActHero, TargetHero );
        }
        
        // The request object travels through the loader and comes back as the callback's second
        // argument.
        DataLoadManager.AsyncLoadBackSp bl = new DataLoadManager.AsyncLoadBackSp( SkillActingBack );
        GData.dataLoadManager.AsyncLoadObjectSp( aSkillObj, aSkillObj.pAct, SKILL_PIC, bl, false );
    }

	/// <summary>
	/// Starts placing a loaded act effect; a failed load ends here silently.
	/// </summary>
	public void SkillActingBack( GameObject res, System.Object obj )
    {
        if ( res == null )
            return;
        StartCoroutine( SkillActingRun( ( SkillActObj ) obj, res ) );
    }

	/// <summary>
	/// Places a loaded act effect by its type, lets it play for its duration, stops its particles,
	/// and destroys it EMIT_FALSE_DUR later. The delay is counted from the moment the load
	/// finishes.
	/// </summary>
	public IEnumerator SkillActingRun( SkillActObj aSkillObj, GameObject res )
    {
        GameObject add_obj = null;
		GameObject scale_obj = null;

        BattleTeam ActTeam = null;
        BattleUnit ActUnit = null;
        
        if ( aSkillObj.ActHero != null && m_Teams.ContainsKey( aSkillObj.ActHero.m_cTeam ) )
        {
            ActTeam = m_Teams[ aSkillObj.ActHero.m_cTeam ];

            if ( ActTeam.m_Units.ContainsKey( aSkillObj.ActHero.TeamPos ) )
            {
                ActUnit = ActTeam.m_Units[ aSkillObj.ActHero.TeamPos ];
            }
        }

        if ( ActTeam == null || ActUnit == null )
        {
			Destroy( res );
            yield break;
        }

        // The target is resolved before the delay; only projectile types need it.
        BattleTeam TargetTeam = null;
        BattleUnit TargetUnit = null;

        if ( aSkillObj.TargetHero != null && m_Teams.ContainsKey( aSkillObj.TargetHero.m_cTeam ) )
        {
            TargetTeam = m_Teams[ aSkillObj.TargetHero.m_cTeam ];

            if ( TargetTeam.m_Units.ContainsKey( aSkillObj.TargetHero.TeamPos ) )
            {
                TargetUnit = TargetTeam.m_Units[ aSkillObj.TargetHero.TeamPos ];
            }
        }

        // -------------------------------------------------------------
        if ( aSkillObj.fAtkDelay > 0.0f )
			yield return new WaitForSeconds( aSkillObj.fAtkDelay );

        if ( ActTeam == null || ActUnit == null )
        {
            Destroy( res );
            yield break;
        }

        // -------------------------------------------------------------
        Vector3 skvtP, skvtR, skvtS;
        // Every type wraps the effect as add_obj → scale_obj → res: add_obj is positioned, and
        // scale_obj mirrors for left-side actors. res keeps its prefab's local transform, saved
        // before re-parenting and restored after.
        if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL )
        {
            add_obj = new GameObject( "SkillNormal" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        // Left-team actors get scale_obj X = -1, so the effect is mirrored to face right,
	        // unless the name had the '*' marker.
	        if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {   
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
            res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

            // NORMAL effects follow the actor by being parented to its unit at the unit's origin.
            add_obj.transform.parent = ActUnit.transform;
            add_obj.transform.localPosition = Vector3.zero;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fAtkSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
        else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL_TARGET )
        {
            add_obj = new GameObject( "SkillNormal" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
            if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

            add_obj.transform.parent = ActUnit.transform;
            // NORMAL_TARGET is parented to the actor but raised by the hero's Y offset.
            add_obj.transform.localPosition = new Vector3( 0, ActUnit.m_aHero.GroupData.nOffsetY, 0 );
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fAtkSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
        else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL_AREA )
        {
            add_obj = new GameObject( "SkillArea" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {	
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

			// Area effects sit on the shared skill layer, centred on the actor's team.
			add_obj.transform.parent = m_SkillObj.transform;
            // The team position is moved into m_SkillObj's space by adding m_TeamObj's local
            // position and subtracting m_SkillObj's.
            add_obj.transform.localPosition = ActTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fAtkSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
        else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL_FULLSCREEN )
        {
            add_obj = new GameObject( "SkillFullScreen" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
            if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {	
            	scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

			add_obj.transform.parent = m_SkillObj.transform;
            // Full-screen effects are placed at m_TeamObj's origin in skill-layer space.
            add_obj.transform.localPosition = m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fAtkSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
        else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE )
        {
            // Projectiles need a target unit; without one the loaded object is destroyed.
            if ( TargetTeam == null || TargetUnit == null )
            {
                Destroy( res );
                yield break;
            }

            add_obj = new GameObject( "SkillNormalProject" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {	
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );
            
			// Source and target are unit positions moved into skill-layer space through their
			// team, m_TeamObj and m_SkillObj.
			Vector3 vSource = ActUnit.transform.localPosition + ActTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
			Vector3 vTarget = TargetUnit.transform.localPosition + TargetTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
			TweenPosition aTween = add_obj.AddComponent< TweenPosition >();
			add_obj.transform.parent = m_SkillObj.transform;
			add_obj.transform.localPosition = vSource;
			add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			add_obj.transform.localScale = Vector3.one;
			aTween.from = add_obj.transform.localPosition;
			aTween.to = vTarget;
			// The flight takes exactly the act duration, so it lands when the wait below ends.
			aTween.duration = aSkillObj.fAtkSec;

			aTween.Reset();
			aTween.Play();

			if ( aSkillObj.fAtkSec > 0 )
				yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
        else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.HOMING_PROJECTILE )
        {
            if ( TargetTeam == null || TargetUnit == null )
            {
                Destroy( res );
                yield break;
            }

            add_obj = new GameObject( "SkillNormalProject" );
            m_SkillObjs.Add( add_obj );

            scale_obj = new GameObject( "skillact-scale" );
            scale_obj.transform.parent = add_obj.transform;
            scale_obj.transform.localPosition = Vector3.zero;
            scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
            if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
            {
                scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
            res.transform.parent = scale_obj.transform;
            res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );
            
            Vector3 vSource = ActUnit.transform.localPosition + ActTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            // The homing variant aims at the target raised by its Y offset.
            Vector3 vTarget = new Vector3( 0, TargetUnit.m_aHero.GroupData.nOffsetY, 0 ) + TargetUnit.transform.localPosition + TargetTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            TweenPosition aTween = add_obj.AddComponent< TweenPosition >();
            add_obj.transform.parent = m_SkillObj.transform;
            add_obj.transform.localPosition = vSource;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;
            aTween.from = add_obj.transform.localPosition;
            aTween.to = vTarget;
            aTween.duration = aSkillObj.fAtkSec;

            aTween.Reset();
            aTween.Play();

            if ( aSkillObj.fAtkSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fAtkSec );
        }
	    else if ( aSkillObj.cType == ( byte )SKILL_ACT_TYPE.NORMAL_PROJECTILE_2 )
	    {
		    if ( TargetTeam == null || TargetUnit == null )
		    {
				Destroy( res );
				yield break;
		    }

		    add_obj = new GameObject( "SkillNormalProject" );
		    m_SkillObjs.Add( add_obj );

				scale_obj = new GameObject( "skillact-scale" );
				scale_obj.transform.parent = add_obj.transform;
				scale_obj.transform.localPosition = Vector3.zero;
				scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
				scale_obj.transform.localScale = Vector3.one;

		    skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_ACT_OFFSET_Z );
		    skvtR = res.transform.localRotation.eulerAngles;
		    skvtS = res.transform.localScale;
		    ParticleScaler.AddParticleScaler( res );
				if ( ActTeam.bLeft && !aSkillObj.bNoReflect )
		    {
					scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
		    }
				res.transform.parent = scale_obj.transform;
				res.transform.localPosition = skvtP;
		    res.transform.localRotation = Quaternion.Euler( skvtR );
		    res.transform.localScale = skvtS;
		    NGUITools.SetActive( res, true );

			    Vector3 vSource = ActUnit.transform.localPosition + ActTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
			    // NORMAL_PROJECTILE_2 flies to the target team's centre instead of a unit.
			    Vector3 vTarget = TargetTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
			    TweenPosition aTween = add_obj.AddComponent< TweenPosition >();
			    add_obj.transform.parent = m_SkillObj.transform;
				add_obj.transform.localPosition = vSource;
				add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
				add_obj.transform.localScale = Vector3.one;
				aTween.from = add_obj.transform.localPosition;
			    aTween.to = vTarget;
			    aTween.duration = aSkillObj.fAtkSec;

			    aTween.Reset();
			    aTween.Play();

			    if ( aSkillObj.fAtkSec > 0 )
					yield return new WaitForSeconds( aSkillObj.fAtkSec );
	    }
        else
        {
            // Unknown act types destroy the loaded object.
            Destroy( res );
            yield break;
        }

        // Emission stops first, and the object is destroyed after EMIT_FALSE_DUR, so live
        // particles fade out instead of vanishing.
        ParticleScaler.SetParticleEmit( res, false );
        yield return new WaitForSeconds( EMIT_FALSE_DUR );

        if ( add_obj != null )
        {
            Destroy( add_obj );
            m_SkillObjs.Remove( add_obj );
        }
        yield break;
    }


    /// <summary>
    /// Queues one hit effect for async loading on a target; it follows the same '*' and settings
    /// rules as SkillActing.
    /// </summary>
    public void SkillHitting( byte cHitType, string pHit, float fHitSec, float fDelay, CHero TargetHero )
    {
        if ( string.IsNullOrEmpty( pHit ) )
            return;

        if( PlayerPrefs.GetFloat( OnOffBtn.SET_WHAT.BATTLE_EFFECT_VALUE.ToString(), 1 ) == 0 )
            return;

        SkillHitObj aSkillObj = null;
        // '*' again means never mirrored; the star is removed before loading.
        if ( pHit[ 0 ] == '*' )
        {
            aSkillObj = new SkillHitObj( cHitType, pHit.Substring( 1 ), true, fDelay, fHitSec, TargetHero );
        }
        else
        {
            aSkillObj = new SkillHitObj( cHitType, pHit, false, fDelay, fHitSec, TargetHero );
        }

        DataLoadManager.AsyncLoadBackSp bl = new DataLoadManager.AsyncLoadBackSp( SkillHittingBack );
        GData.dataLoadManager.AsyncLoadObjectSp( aSkillObj, aSkillObj.pHit, SKILL_PIC, bl, false );
    }

	/// <summary>
	/// Starts placing a loaded hit effect; a failed load ends here.
	/// </summary>
	public void SkillHittingBack( GameObject res, System.Object obj )
    {
        if ( res == null )
            return;
        StartCoroutine( SkillHittingRun( ( SkillHitObj ) obj, res ) );
    }

	/// <summary>
	/// Places a loaded hit effect on or around its target by hit type, plays it for its duration,
	/// stops emission and destroys it later. A missing target destroys the loaded object.
	/// </summary>
	public IEnumerator SkillHittingRun( SkillHitObj aSkillObj, GameObject res )
    { 
        GameObject add_obj = null;
		GameObject scale_obj = null;
        
        BattleTeam TargetTeam = null;
        BattleUnit TargetUnit = null;
        
        if ( aSkillObj.TargetHero != null && m_Teams.ContainsKey( aSkillObj.TargetHero.m_cTeam ) )
        {
            TargetTeam = m_Teams[ aSkillObj.TargetHero.m_cTeam ];

            if ( TargetTeam.m_Units.ContainsKey( aSkillObj.TargetHero.TeamPos ) )
            {
                TargetUnit = TargetTeam.m_Units[ aSkillObj.TargetHero.TeamPos ];
            }
        }

        // -------------------------------------------------------------

        if ( TargetTeam == null || TargetUnit == null )
        {
            // Without a target unit the loaded effect is discarded before the delay.
            Destroy( res );
            yield break;
        }

        // --------------------------------------------------------------
		
        if ( aSkillObj.fHitDelay > 0.0f )
			yield return new WaitForSeconds( aSkillObj.fHitDelay );
        // Checked again after the delay wait.
        if ( TargetTeam == null || TargetUnit == null )
        {
            Destroy( res );
            yield break;
        }

        // --------------------------------------------------------------
        Vector3 skvtP, skvtR, skvtS;

        // Each type uses the same wrapper scheme as act effects, but mirroring follows the
        // target's side.
        if ( aSkillObj.cHitType == ( byte )SKILL_HIT_TARGET.SELF )
        {
            add_obj = new GameObject( "SkillNormalHit" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_HIT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        if ( TargetTeam.bLeft && !aSkillObj.bNoReflect )
            {
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

            add_obj.transform.parent = TargetUnit.transform;
            // SELF hits attach to the target unit, 45 units below its origin.
            add_obj.transform.localPosition = Vector3.zero + new Vector3( 0, -45, 0 );
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fHitSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fHitSec );
        }
        else if ( aSkillObj.cHitType == ( byte )SKILL_HIT_TARGET.RANDOM_SELF )
        {
            add_obj = new GameObject( "SkillNormalHit" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_HIT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        if ( TargetTeam.bLeft && !aSkillObj.bNoReflect )
            {
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }			
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

            add_obj.transform.parent = TargetUnit.transform;
            // RANDOM_SELF hits attach at the target hero's Y offset instead.
            add_obj.transform.localPosition = new Vector3( 0, TargetUnit.m_aHero.GroupData.nOffsetY, 0 );
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fHitSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fHitSec );
        }
        else if ( aSkillObj.cHitType == ( byte )SKILL_HIT_TARGET.NORMAL_AREA )
        {
            add_obj = new GameObject( "SkillArea" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_HIT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
	        if ( TargetTeam.bLeft && !aSkillObj.bNoReflect )
            {
				scale_obj.transform.localScale = new Vector3( -1, 1, 1 );
            }
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

			add_obj.transform.parent = m_SkillObj.transform;
            // Area hits are centred on the target team in skill-layer space.
            add_obj.transform.localPosition = TargetTeam.transform.localPosition + m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fHitSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fHitSec );
        }
        else if ( aSkillObj.cHitType == ( byte )SKILL_HIT_TARGET.NORMAL_FULLSCREEN )
        {
            add_obj = new GameObject( "SkillFullScreen" );
            m_SkillObjs.Add( add_obj );

			scale_obj = new GameObject( "skillact-scale" );
			scale_obj.transform.parent = add_obj.transform;
			scale_obj.transform.localPosition = Vector3.zero;
			scale_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
			scale_obj.transform.localScale = Vector3.one;

            skvtP = res.transform.localPosition + new Vector3( 0, 0, SKILL_HIT_OFFSET_Z );
            skvtR = res.transform.localRotation.eulerAngles;
            skvtS = res.transform.localScale;
            ParticleScaler.AddParticleScaler( res );
			// Full-screen hits are not mirrored.
			res.transform.parent = scale_obj.transform;
			res.transform.localPosition = skvtP;
            res.transform.localRotation = Quaternion.Euler( skvtR );
            res.transform.localScale = skvtS;
            NGUITools.SetActive( res, true );

            add_obj.transform.parent = m_SkillObj.transform;
            add_obj.transform.localPosition = m_TeamObj.transform.localPosition - m_SkillObj.transform.localPosition;
            add_obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
            add_obj.transform.localScale = Vector3.one;

            if ( aSkillObj.fHitSec > 0 )
                yield return new WaitForSeconds( aSkillObj.fHitSec );
        }
        else
        {
            Destroy( res );
            yield break;
        }

        // The same stop-emit-then-destroy cleanup as act effects.
        ParticleScaler.SetParticleEmit( res, false );
        yield return new WaitForSeconds( EMIT_FALSE_DUR );

        if ( add_obj != null )
        {
            Destroy( add_obj );
            m_SkillObjs.Remove( add_obj );
        }
        yield break;
    }
    
    /// <summary>
    /// Floats a number over a hero after fDelay. Damage also plays the hurt pose, and a hero whose
    /// HP is already 0 or below starts its death effect with the same delay.
    /// </summary>
    public void ShowValText( float fDelay, float fHitSec, BattleCalc.ValTextType cType, int nVal, CHero aHero, bool bCrit )
    {
        StartCoroutine( ValTextEffect( fDelay, cType, nVal, aHero, bCrit ) );
        if ( cType == BattleCalc.ValTextType.DMG )
        {
            StartCoroutine( UnitHurt( fDelay, aHero ) );
        }

        // HP is read now, not when the number appears, so the death effect is scheduled by this
        // call's delay.
        if ( aHero.nHP <= 0 )
        {
            UnitDead( aHero, fDelay );
        }
    }

	/// <summary>
	/// After the delay, plays the hurt pose for 0.5 s and then returns to wait. A hero without a
	/// team view or unit is ignored.
	/// </summary>
	public IEnumerator UnitHurt( float fDelay, CHero aHero )
    {
        if ( !m_Teams.ContainsKey( aHero.m_cTeam ) )
            yield break;

        BattleTeam aTeam = m_Teams[ aHero.m_cTeam ];
        if ( !aTeam.m_Units.ContainsKey( aHero.TeamPos ) )
            yield break;

        BattleUnit aUnit = aTeam.m_Units[ aHero.TeamPos ];

        if ( fDelay > 0 )
            yield return new WaitForSeconds( fDelay );

        aUnit.SetHurt();
        yield return new WaitForSeconds( HURT_DMG_DUR );
        aUnit.SetWait();

        yield break;
    }

	/// <summary>
	/// After the delay, refreshes the HP or SP bars, then floats a coloured number out from the
	/// unit and destroys it after 2.5 s. A value of 0 only refreshes the bars.
	/// </summary>
	public IEnumerator ValTextEffect( float fDelay, BattleCalc.ValTextType cType, int nVal, CHero aHero, bool bCrit )
    {
        if ( fDelay > 0 )
            yield return new WaitForSeconds( fDelay );

        // SP numbers refresh SP bars; every other type refreshes HP.
        UpdateHPSP( aHero, cType != BattleCalc.ValTextType.SP, cType == BattleCalc.ValTextType.SP );

        // The bar refresh above happens even for 0, so healing or damage of 0 still updates the
        // display.
        if ( nVal == 0 )
            yield break;

        if ( !m_Teams.ContainsKey( aHero.m_cTeam ) )
            yield break;

        BattleTeam aTeam = m_Teams[ aHero.m_cTeam ];
        if ( !aTeam.m_Units.ContainsKey( aHero.TeamPos ) )
            yield break;

        BattleUnit aUnit = aTeam.m_Units[ aHero.TeamPos ];

        // The unit's position is moved into m_ValObj's space through m_TeamObj and its team.
        Vector3 vOriginPos = new Vector3( 0, 0, 0 ) + m_TeamObj.transform.localPosition + aTeam.transform.localPosition + aUnit.transform.localPosition - m_ValObj.transform.localPosition;
        // SP numbers start 20 to the right and others 10 to the left; the sign flips for the left
        // team, so damage on the left team starts at +10.
        vOriginPos = new Vector3( vOriginPos.x + ( cType == BattleCalc.ValTextType.SP ? 20 : -10 ) * ( aHero.m_cTeam == BattleCalc.TeamIndex( true ) ? -1 : 1 ), vOriginPos.y, 0 );

        GameObject aValObj = GData.dataLoadManager.LoadObject( "ValLabel", "ResGUI/BattleWnd/" );
        m_ValObjs.Add( aValObj );

        aValObj.transform.parent = m_ValObj.transform;
        aValObj.transform.localPosition = vOriginPos;
        if ( bCrit )
        {
            // Crits are drawn 1.5 times larger in X and Y.
            aValObj.transform.localScale = new Vector3( aValObj.transform.localScale.x * VAL_CRIT_FONT_SCALE, aValObj.transform.localScale.y * VAL_CRIT_FONT_SCALE, aValObj.transform.localScale.z );
        }
        NGUITools.SetActive( aValObj, true );

        UILabel DmgLabel = aValObj.GetComponent<UILabel>();
        DmgLabel.text = nVal.ToString();
        // Red for damage and attack, green for healing, light blue for SP; other types keep the
        // prefab colour.
        switch ( cType )
        {
            case BattleCalc.ValTextType.DMG:
            case BattleCalc.ValTextType.ATK:
                DmgLabel.color = new Color( 1, 0, 0 );
                break;
            case BattleCalc.ValTextType.HP:
                DmgLabel.color = new Color( 0, 1, 0 );
                break;
            case BattleCalc.ValTextType.SP:
                DmgLabel.color = new Color( 0.5f, 0.5f, 1 );
                break;
        }

        Script_Functions.objSetMixerFadeOut( this, aValObj.gameObject, 255, 200, VAL_FADE_OUT_DUR, 1f );

        float fStartTime = Time.time;
        // Each number gets its own random drift of 45 to 75.
        float fShowDistance = VAL_SHOW_DISTANCE * TELRELIN.Utility.GetRandomFloat( 0.75f, 1.25f );
        while ( fStartTime + VAL_SHOW_DURTIME >= Time.time )
        {
            float fDropDownPercetage = ( Time.time - fStartTime ) / VAL_SHOW_DURTIME;
            // Height follows sin(1.5π·p): it peaks at p = 1/3, is back at the start height at p =
            // 2/3, and ends one drift distance below the start at p = 1.
            float fHeight = Mathf.Sin( 1.5f * Mathf.PI * fDropDownPercetage ) * fShowDistance;
            // Sideways drift grows evenly with p, away from the team centre on either side.
            float fWidth = fDropDownPercetage * fShowDistance;
            if ( aHero.m_cTeam == BattleCalc.TeamIndex( true ) )
                fWidth *= -1;
            
            // Z goes from -1 to 0 over the life of the number.
            float fOffsetZ = fDropDownPercetage - 1;

            aValObj.transform.localPosition = vOriginPos + new Vector3( fWidth, fHeight, fOffsetZ );
            yield return new WaitForFixedUpdate();
        }
        Destroy( aValObj );
        m_ValObjs.Remove( aValObj );

        yield break;
    }

    /// <summary>
    /// Starts the unit's death effect after fDelay; the coroutine runs on the unit itself.
    /// </summary>
    public void UnitDead( CHero DeadHero, float fDelay )
    {
        if ( !m_Teams.ContainsKey( DeadHero.m_cTeam ) )
            return;

        BattleTeam aTeam = m_Teams[ DeadHero.m_cTeam ];
        if ( !aTeam.m_Units.ContainsKey( DeadHero.TeamPos ) )
            return;

        BattleUnit aUnit = aTeam.m_Units[ DeadHero.TeamPos ];
        // Because the coroutine belongs to the unit, it stops if the unit is destroyed.
        aUnit.StartCoroutine( aUnit.DeathEffect( fDelay ) );
    }

    /// <summary>
    /// Marks the hero as switching and moves its unit to the slot of its current act position; the
    /// flag clears when the move ends or fails.
    /// </summary>
    public void SwitchHeroPos( CHero ActHero, float fSwitch, float fDelay )
    {
        ActHero.bSwitching = true;
        StartCoroutine( SwitchHeroPosEffect( ActHero, fSwitch, fDelay ) );
    }

	public IEnumerator SwitchHeroPosEffect( CHero ActHero, float fSwitch, float fDelay )
    {
        // The swap sound plays before the delay.
        GData.soundManager.PlaySound( "click_swap", "ResDATA/SOUND" );

        if ( fDelay > 0 )
        {
            yield return new WaitForSeconds( fDelay );
        }

        if ( !m_Teams.ContainsKey( ActHero.m_cTeam ) )
        {
            ActHero.bSwitching = false;
            yield break;
        }
            

        BattleTeam aTeam = m_Teams[ ActHero.m_cTeam ];
        if ( !aTeam.m_Units.ContainsKey( ActHero.TeamPos ) )
        {
            ActHero.bSwitching = false;
            yield break;
        }

        BattleUnit aUnit = aTeam.m_Units[ ActHero.TeamPos ];
        if ( !aTeam.m_vUnitPos.ContainsKey( ActHero.m_ActPos ) )
        {
            ActHero.bSwitching = false;
            yield break;
        }

        aUnit.SetRun();

        aUnit.m_TweenPos.delay = 0;
        aUnit.m_TweenPos.duration = fSwitch;
        aUnit.m_TweenPos.from = aUnit.transform.localPosition;
        // The target slot is the team's unit position for the act position, lowered by the hero's
        // Y offset.
        Vector3 vPos = aTeam.m_vUnitPos[ ActHero.m_ActPos ] + new Vector3( 0, -ActHero.GroupData.nOffsetY, 0 );
        // Front heroes stand 180 closer to the middle: +180 on the left team, -180 on the right.
        if ( ActHero.bFront )
        {
            if ( aTeam.bLeft )
                vPos += new Vector3( 180, 0, 0 );
            else
                vPos -= new Vector3( 180, 0, 0 );
        }

        // The unit faces where it moves: rightward travel gets the mirrored -0.8 scale, leftward
        // 0.8, and no horizontal move keeps the current facing.
        if ( vPos.x > aUnit.transform.localPosition.x )
            aUnit.m_ModifyObj.transform.localScale = new Vector3( -0.8f, 0.8f, 1 );
        else if ( vPos.x < aUnit.transform.localPosition.x )
            aUnit.m_ModifyObj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );
        aUnit.m_TweenPos.to = vPos;
        aUnit.m_TweenPos.method = UITweener.Method.EaseInOut;
        aUnit.m_TweenPos.style = UITweener.Style.Once;
        aUnit.m_TweenPos.Reset();
        aUnit.m_TweenPos.enabled = true;
        aUnit.m_TweenPos.Play();

        yield return new WaitForSeconds( fSwitch );
        if ( aUnit != null )
        {
            // After the move the unit faces its team's default direction again.
            if ( aTeam.bLeft )
                aUnit.m_ModifyObj.transform.localScale = new Vector3( -0.8f, 0.8f, 1 );
            else
                aUnit.m_ModifyObj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );
            aUnit.SetWait();
        }

        ActHero.bSwitching = false;
        yield break;
    }

    /// <summary>
    /// Starts UnitUIMoveEffect, which moves the player's card with team key o_TeamPos to slot
    /// t_ActPos.
    /// </summary>
    public void UnitUIMove( byte t_cTeam, CTeamPos o_TeamPos, CTeamPos t_ActPos, float fSwitch, float fDelay, CHero SetHero )
    {
        StartCoroutine( UnitUIMoveEffect( t_cTeam, o_TeamPos, t_ActPos, fSwitch, fDelay, SetHero ) );
    }

	/// <summary>
	/// After the delay, gets or creates the right-team card for o_TeamPos, points it at t_ActPos
	/// (optionally with a new hero) and tweens it to that slot. Other teams and non-main slots are
	/// ignored.
	/// </summary>
	public IEnumerator UnitUIMoveEffect( byte t_cTeam, CTeamPos o_TeamPos, CTeamPos t_ActPos, float fSwitch, float fDelay, CHero SetHero )
    {
        if ( fDelay > 0 )
        {
            yield return new WaitForSeconds( fDelay );
        }

        // Cards exist only for the right team.
        if ( t_cTeam == BattleCalc.TeamIndex( false ) )
        {
            if ( t_ActPos == CTeamPos.Main_1 ||
                 t_ActPos == CTeamPos.Main_2 ||
                 t_ActPos == CTeamPos.Main_3 ||
                 t_ActPos == CTeamPos.Main_4 )
            {
                // With bCreate set, InitUnitUI also stores t_ActPos on an existing card.
                BattleUnitUI aBattleUnitUI = InitUnitUI( o_TeamPos, t_ActPos, true );
                if ( SetHero != null )
                {
                    aBattleUnitUI.SetData( SetHero );
                }
                else
                {
                    aBattleUnitUI.m_ActPos = t_ActPos;
                }

                // A card already in place gets no tween.
                if ( aBattleUnitUI.transform.localPosition == m_vUnitUIPos[ t_ActPos ] )
                    yield break;

                aBattleUnitUI.m_TweenPos.delay = 0;
                aBattleUnitUI.m_TweenPos.duration = fSwitch;
                aBattleUnitUI.m_TweenPos.from = aBattleUnitUI.transform.localPosition;
                aBattleUnitUI.m_TweenPos.to = m_vUnitUIPos[ t_ActPos ];
                aBattleUnitUI.m_TweenPos.method = UITweener.Method.EaseInOut;
                aBattleUnitUI.m_TweenPos.style = UITweener.Style.Once;
                aBattleUnitUI.m_TweenPos.Reset();
                aBattleUnitUI.m_TweenPos.enabled = true;
                aBattleUnitUI.m_TweenPos.Play();
            }
        }
    }

    /// <summary>
    /// Marks a right-team card dead after fDelay when bFound is false; all other calls do nothing.
    /// </summary>
    public void BattleUnitUISetDead( byte t_cTeam, CTeamPos o_TeamPos, bool bFound, float fDelay )
    {
        if ( t_cTeam == BattleCalc.TeamIndex( false ) )
        {
            if ( bFound == false )
            {   
                StartCoroutine( UnitUIHeroDead( o_TeamPos, fDelay ) );
            }
        }
    }

    /// <summary>
    /// Plays the hero's Damage01 voice and switches its card to the dead look. A missing or
    /// destroyed card is ignored.
    /// </summary>
    public IEnumerator UnitUIHeroDead( CTeamPos aTeamPos, float fDelay )
    {
        if ( fDelay > 0 )
        {
            yield return new WaitForSeconds( fDelay );
        }

        if ( m_BattleUnitUIs.ContainsKey( aTeamPos ) )
        {
            BattleUnitUI aBattleUnitUI = m_BattleUnitUIs[ aTeamPos ];
            if ( aBattleUnitUI != null )
            {
                // A card whose hero has no XML data still goes dead, but silently.
                if ( aBattleUnitUI.aHero.XmlData != null )
                    GData.soundManager.PlayVoice( "Damage01", aBattleUnitUI.aHero.XmlData.uPicid.ToString(), true );
                aBattleUnitUI.HeroDead();
            }
        }
        yield break;
    }

    /// <summary>
    /// Destroys a card after fDelay and removes its key, even when the stored card was already
    /// destroyed.
    /// </summary>
    public IEnumerator UnitUIDestroy( CTeamPos aTeamPos, float fDelay )
    {
        if ( fDelay > 0 )
        {
            yield return new WaitForSeconds( fDelay );
        }

        if ( m_BattleUnitUIs.ContainsKey( aTeamPos ) )
        {
            BattleUnitUI aBattleUnitUI = m_BattleUnitUIs[ aTeamPos ];
            if ( aBattleUnitUI != null )
            {
                Destroy( aBattleUnitUI.gameObject );
                Destroy( aBattleUnitUI );
            }
            m_BattleUnitUIs.Remove( aTeamPos );
        }
        yield break;
    }

    /// <summary>
    /// Moves an existing right-team card to a new hero. The card keeps the slot it is drawn in and
    /// is re-keyed from o_TeamPos to the new hero's team position.
    /// </summary>
    public void BattleUnitUIChangeHero( byte t_cTeam, CTeamPos o_TeamPos, CHero SetHero )
    {
        if ( o_TeamPos == CTeamPos.CTP_NONE )
            return;
        if ( SetHero == null )
            return;

        if ( t_cTeam == TELRELIN.Battle.BattleCalc.TeamIndex( false ) )
        {
            if ( m_BattleUnitUIs.ContainsKey( o_TeamPos ) )
            {
                BattleUnitUI aData = null;
                aData = m_BattleUnitUIs[ o_TeamPos ];
                if ( aData == null )
                    return;
		        // The slot is saved because SetData may change m_ActPos.
		        CTeamPos tmActPos = aData.m_ActPos;

				aData.SetData( SetHero );
				aData.m_TeamPos = SetHero.TeamPos;
		        aData.m_ActPos = tmActPos;
                // The old key is removed first, so the new key may equal o_TeamPos. Any other key
                // already in the dictionary would make Add throw.
                m_BattleUnitUIs.Remove( o_TeamPos );
                m_BattleUnitUIs.Add( SetHero.TeamPos, aData );
            }
        }
    }

    /// <summary>
    /// Handles dropping one card onto another in a different slot by queueing a swap of the two
    /// slots. The hero of the drop target is used when it has one, else the dragged card's hero.
    /// </summary>
    public void DropUnitUI( GameObject go, GameObject dragged )
    {
        BattleUnitUI AUnitUI = go.GetComponent<BattleUnitUI>();
        BattleUnitUI BUnitUI = dragged.GetComponent<BattleUnitUI>();
        if ( AUnitUI != null && BUnitUI != null && BUnitUI.m_ActPos != AUnitUI.m_ActPos )
        {
            // A card with no slot cannot take part in a swap.
            if ( BUnitUI.m_ActPos == CTeamPos.CTP_NONE || AUnitUI.m_ActPos == CTeamPos.CTP_NONE )
                return;

            // A dragged hero is moved from its own slot to the other card's slot, or the reverse
            // when only the drop target holds a hero.
            if ( AUnitUI.aHero != null )
            {
                if ( AUnitUI.aHero.m_cTeam == AUnitUI.aHero.m_cTeam )
                {
                    AddSwitchHeroPos( AUnitUI.aHero.m_cTeam, AUnitUI.aHero.TeamPos, AUnitUI.m_ActPos, BUnitUI.m_ActPos );
                }
            }
            else if ( BUnitUI.aHero != null )
            {
                if ( BUnitUI.aHero.m_cTeam == BUnitUI.aHero.m_cTeam )
                {
                    AddSwitchHeroPos( BUnitUI.aHero.m_cTeam, BUnitUI.aHero.TeamPos, BUnitUI.m_ActPos, AUnitUI.m_ActPos );
                }
            }
        }
    }

    /// <summary>
    /// Issues a BC_CAST command for the unit at t_TeamPos on team t_cActTeam.
    /// </summary>
    public void CastSkill( byte t_cActTeam, CTeamPos t_TeamPos )
    {
        TeamCmd act = new TeamCmd( BattleCmd.BC_CAST, t_cActTeam, t_TeamPos );
        m_BattleAction.TeamAction( act );
    }

	/// <summary>
	/// The berserk countdown is refreshed when a turn passes with bLeft false.
	/// </summary>
	public void BattleChangeTurn( bool bLeft )
	{
		if ( !bLeft )
			ShowBerserkRound();
    }

	/// <summary>
	/// Shows the berserk countdown, and only on a map's last wave (no wave data for the next ID)
	/// when that wave has a berserk round above 0. Elsewhere the label is cleared.
	/// </summary>
	private void ShowBerserkRound()
	{
		// The next wave ID's data is missing only on the last wave.
		if ( GameData._GAMEDATA_< uint, _WAVEDATA_ >.GetData( m_BattleAction.m_uWaveID + 1 ) == null )
		{
			_WAVEDATA_ aData = _GAMEDATA_< uint, _WAVEDATA_ >.GetData( m_BattleAction.m_uWaveID );
			if ( aData != null && aData.nBerserkRound > 0 )
			{
				// Two rounds make one step, and rebirth rounds are left out of the count. With
				// nBerserkRound 10, m_nRound 4 and no rebirth: 10 - (6 / 2) + 1 = 8. At 0 or
				// below, the label switches to string 5023.
				int nRound = aData.nBerserkRound - ( ( m_BattleAction.m_nRound - m_BattleAction.m_nReBirthRound + 2 ) / 2 ) + 1;
				if ( nRound > 0 )
				{
					m_BerserkRound.text = string.Format( _STRINGDATA_.GetString( 5022 ), nRound );
				}
				else
				{
					m_BerserkRound.text = _STRINGDATA_.GetString( 5023 );
				}
			}
			else
			{
				m_BerserkRound.text = string.Empty;
			}
		}
		else
		{
			m_BerserkRound.text = string.Empty;
		}
	}

    /// <summary>
    /// Switches to the boss music when the current wave is the last one.
    /// </summary>
    private void ChangeBossBGM()
    {
        if ( GameData._GAMEDATA_<uint, _WAVEDATA_>.GetData( m_BattleAction.m_uWaveID + 1 ) == null )
        {
            PlayBossBGM();
        }
    }

    /// <summary>
    /// Queues a swap of the heroes drawn in slots t_ActFromPos and t_ActToPos for a team, and moves
    /// the two player cards at once. The swap itself is sent as commands at the next turn start.
    /// </summary>
    private void AddSwitchHeroPos( byte t_cActTeam, CTeamPos t_FromTeamPos, CTeamPos t_ActFromPos, CTeamPos t_ActToPos )
    {
        // On first use for a team, the pending map is built from BattleAction's current
        // m_HeroActPos, keyed by its values; a duplicate value stops the build at that point.
        if ( !m_SwitchHeroActPos.ContainsKey( t_cActTeam ) )
        {
            CTeam aData = null;
            if ( m_BattleAction.m_Teams.ContainsKey( t_cActTeam ) )
            {
                aData = m_BattleAction.m_Teams[ t_cActTeam ];
            }
            if ( aData == null )
                return;

            m_SwitchHeroActPos.Add( t_cActTeam, new Dictionary<CTeamPos, CTeamPos>() );

            foreach ( CTeamPos eItem in Enum.GetValues( typeof(CTeamPos) ) )
            {
                if ( eItem == CTeamPos.CTP_NONE )
                    continue;
                if ( m_SwitchHeroActPos[ t_cActTeam ].ContainsKey( aData.m_HeroActPos[ eItem ] ) )
                    return;
                m_SwitchHeroActPos[ t_cActTeam ].Add( aData.m_HeroActPos[ eItem ], eItem );
            }
        }

        // Finds the card now drawn in the target slot; without one nothing is queued.
        CTeamPos tToFromTeamPos = CTeamPos.CTP_NONE;
        foreach( KeyValuePair< CTeamPos, BattleUnitUI > aKeyValue in m_BattleUnitUIs )
        {
            if ( aKeyValue.Value.m_ActPos == t_ActToPos )
            {
                tToFromTeamPos = aKeyValue.Key;
                break;
            }
        }

        if ( tToFromTeamPos == CTeamPos.CTP_NONE )
            return;

        // The passed team position is replaced by the key of the card now drawn in the source
        // slot, so repeated drags work from the current layout.
        t_FromTeamPos = CTeamPos.CTP_NONE;
        foreach( KeyValuePair< CTeamPos, BattleUnitUI > aKeyValue in m_BattleUnitUIs )
        {
            if ( aKeyValue.Value.m_ActPos == t_ActFromPos )
            {
                t_FromTeamPos = aKeyValue.Key;
                break;
            }
        }

        if ( t_FromTeamPos == CTeamPos.CTP_NONE )
            return;

        if ( !m_SwitchHeroActPos[ t_cActTeam ].ContainsKey( t_FromTeamPos ) )
            return;
        if ( !m_SwitchHeroActPos[ t_cActTeam ].ContainsKey( tToFromTeamPos ) )
            return;

        // Writes the swap into the pending map: the target slot gets the source card's key and the
        // source slot gets the target card's key.
        m_SwitchHeroActPos[ t_cActTeam ][ t_ActToPos ] = t_FromTeamPos;
        m_SwitchHeroActPos[ t_cActTeam ][ t_ActFromPos ] = tToFromTeamPos;

        // Only player cards are animated, 0.5 s each, with no delay.
        if ( t_cActTeam == BattleCalc.TeamIndex( false ) )
        {
            UnitUIMove( t_cActTeam, t_FromTeamPos, t_ActToPos, 0.5f, 0, null );
            UnitUIMove( t_cActTeam, tToFromTeamPos, t_ActFromPos, 0.5f, 0, null );
        }

        // DoSwitchHeroPos applies the queued swap at the next turn start.
        m_bSwitchPos = true;
    }

    /// <summary>
    /// Called at turn start. For each team with pending swaps it compares sums of the byte values
    /// of the real and pending maps over the main entries. When they match it issues one BC_SWITCH
    /// command per main slot. Afterwards the cards are synced with the battle's real layout.
    /// </summary>
    private void DoSwitchHeroPos()
    {
        if ( m_bSwitchPos == false )
            return;

        // num and total are declared once for all teams.
        int num = 0;
        int total = 0;
        foreach ( KeyValuePair< byte, Dictionary< CTeamPos, CTeamPos > > aKeyValue in m_SwitchHeroActPos )
        {
            CTeam aCTeam = null;
            if ( m_BattleAction.m_Teams.ContainsKey( aKeyValue.Key ) )
            {
                aCTeam = m_BattleAction.m_Teams[ aKeyValue.Key ];
            }
            if ( aCTeam == null )
                continue;

            // total adds the values of BattleAction's real m_HeroActPos, leaving out CTP_NONE and
            // the Sub positions.
            foreach ( KeyValuePair< CTeamPos, CTeamPos > aKeyValue2 in aCTeam.m_HeroActPos )
            {
                if ( aKeyValue2.Key == CTeamPos.CTP_NONE )
                    continue;
                if ( aKeyValue2.Key == CTeamPos.Sub_1 || aKeyValue2.Key == CTeamPos.Sub_2 )
                    continue;
                total += ( byte )aKeyValue2.Value;
            }

            foreach ( KeyValuePair< CTeamPos, CTeamPos > aKeyValue2 in aKeyValue.Value )
            {
                if ( aKeyValue2.Key == CTeamPos.CTP_NONE )
                    continue;
                if ( aKeyValue2.Key == CTeamPos.Sub_1 || aKeyValue2.Key == CTeamPos.Sub_2 )
                    continue;
                num += ( byte )aKeyValue2.Value;
            }

            // Commands are sent only when the two sums match.
            if ( num == total )
            {
                foreach ( KeyValuePair< CTeamPos, CTeamPos > aKeyValue2 in aKeyValue.Value )
                {
                    if ( aKeyValue2.Key == CTeamPos.CTP_NONE || aKeyValue2.Key == CTeamPos.Sub_1 || aKeyValue2.Key == CTeamPos.Sub_2 )
                        continue;
                    // Each command carries the team with the pending map's value and key.
                    TeamCmd cmd = new TeamCmd( BattleCmd.BC_SWITCH, aKeyValue.Key, aKeyValue2.Value, aKeyValue.Key, aKeyValue2.Key );
                    m_BattleAction.TeamAction( cmd );
                }
            }
        }
        // Cards are moved back to match the battle's own layout after the commands, and the flag
        // is cleared.
        ResetUnitUI();
        m_bSwitchPos = false;
    }

    /// <summary>
    /// Copies the right team's real m_HeroActPos into the pending map and tweens each main-slot
    /// card to match. It does nothing when no swap map has been built yet.
    /// </summary>
    public void ResetUnitUI()
    {
        CTeam aCTeam = null;
        if ( m_BattleAction.m_Teams.ContainsKey( BattleCalc.TeamIndex( false ) ) )
        {
            aCTeam = m_BattleAction.m_Teams[ BattleCalc.TeamIndex( false ) ];
        }
        if ( aCTeam == null )
            return;
        if ( m_SwitchHeroActPos.Count == 0 )
            return;

        foreach ( CTeamPos eItem in Enum.GetValues( typeof(CTeamPos) ) )
        {
            if ( eItem == CTeamPos.CTP_NONE )
                continue;
            // Sub entries are copied into the map too, but get no card move.
            m_SwitchHeroActPos[ BattleCalc.TeamIndex( false ) ][ eItem ] = aCTeam.m_HeroActPos[ eItem ];

            if ( eItem == CTeamPos.Sub_1 || eItem == CTeamPos.Sub_2 )
                continue;
            UnitUIMove( BattleCalc.TeamIndex( false ), aCTeam.m_HeroActPos[ eItem ], eItem, 0.5f, 0, null );
        }
    }

	/// <summary>
	/// Starts BubbleJump, which shows a bubble that flies off the hero and can be tapped while
	/// visible.
	/// </summary>
	public void BubbleEffect( float fDelay, float fHitSec, CBubble bubble, CHero aHero )
	{
		StartCoroutine( BubbleJump( fDelay, fHitSec, bubble, aHero ) );
	}

    /// <summary>
    /// After the delay, spawns a bubble near the hero's unit, fades it, and moves it along an arc
    /// for 5 s or until it is destroyed elsewhere, then removes it.
    /// </summary>
    public IEnumerator BubbleJump( float fDelay, float fHitSec, CBubble bubble, CHero aHero )
	{
		if ( fDelay > 0 )
			yield return new WaitForSeconds( fDelay );

		if ( !m_Teams.ContainsKey( aHero.m_cTeam ) )
			yield break;

		BattleTeam aTeam = m_Teams[ aHero.m_cTeam ];
		if ( !aTeam.m_Units.ContainsKey( aHero.TeamPos ) )
			yield break;

		BattleUnit aUnit = aTeam.m_Units[ aHero.TeamPos ];

		// The start is the unit's position in m_BubbleObj space plus a small random jitter of
		// GetRandomFloat() * 5 on each axis.
		Vector3 vOriginPos = new Vector3( 0 + TELRELIN.Utility.GetRandomFloat() * 5, 0 + TELRELIN.Utility.GetRandomFloat() * 5, 0 ) + m_TeamObj.transform.localPosition + aTeam.transform.localPosition + aUnit.transform.localPosition - m_BubbleObj.transform.localPosition;
		vOriginPos = new Vector3( vOriginPos.x, vOriginPos.y, 0 );

		GameObject aBubbleObj = GData.dataLoadManager.LoadObject( "Bubble", "ResGUI/BattleWnd/" );
		m_BubbleObjs.Add( aBubbleObj );

		aBubbleObj.transform.parent = m_BubbleObj.transform;
		aBubbleObj.transform.localPosition = vOriginPos;
		aBubbleObj.GetComponent< BubbleBtn >().SetData( this, bubble );
		NGUITools.SetActive( aBubbleObj, true );

		// While tutorial flag bit 3 is unset, a bubble sets m_bNewHandStop.
		if ( GData.PlayerParams.CheckNewHandFlag( TELRELIN.Network.Protocols.GameClient.GameServer.PlayerDBData.NEW_HAND_FLAG.BIT_POS_3 ) == false )
		{
			m_bNewHandStop = true;
		}

		Script_Functions.objSetMixerFadeOut( this, aBubbleObj.gameObject, 255, 200, BUBBLE_FADE_OUT_DUR, 4 );
        if ( aBubbleObj.GetComponent< BubbleBtn >().m_Effect != null )
        {
            Script_Functions.objSetMixerFadeOut( this, aBubbleObj.GetComponent< BubbleBtn >().m_Effect.gameObject, 255, 200, 0, 4.5f, true );
        }

		float fStartTime = Time.time;
		// Height and width get separate random distances of 75–125.
		float fShowDistanceH = BUBBLE_SHOW_DISTANCE * TELRELIN.Utility.GetRandomFloat( 0.75f, 1.25f );
		float fShowDistanceW = BUBBLE_SHOW_DISTANCE * TELRELIN.Utility.GetRandomFloat( 0.75f, 1.25f );

		// The loop also ends when the bubble object is gone, for example after the bubble has been
		// tapped and removed.
		while ( fStartTime + BUBBLE_SHOW_DURTIME >= Time.time && aBubbleObj != null )
		{
			float fDropDownPercetage = ( Time.time - fStartTime ) / BUBBLE_SHOW_DURTIME;
			float fHeight = Mathf.Sin( 1.5f * Mathf.PI * fDropDownPercetage ) * fShowDistanceH;
			float fWidth = fDropDownPercetage * fShowDistanceW;
			// Depth comes from bubble.create so bubbles stack in a fixed order: create 300 gives
			// 300 % 256 = 44, so Z = -88.
			float fOffsetZ = -( bubble.create % 256 ) * 2;

			aBubbleObj.transform.localPosition = vOriginPos + new Vector3( fWidth, fHeight, fOffsetZ );
			yield return new WaitForFixedUpdate();
		}

		// Runs after the loop on both exits.
		Destroy( aBubbleObj );
		m_BubbleObjs.Remove( aBubbleObj );

		yield break;
	}

	/// <summary>
	/// Cycles the speed step. Three steps are allowed with VIP above 3 in CH/CHT/CHL/JP/JPT, or in
	/// TW/TWT with the COUNT_TREATMENT_SPACE_SPEED switch; otherwise two.
	/// </summary>
	private void OnClickSpeedUpBtn( GameObject go )
	{
		byte num = 0;
		
		if ( GData.PlayerParams.GetVIPLevel() > 3 )
		{
			if ( GData.GetCountry() == GameMainObject.Country.CH || 
			GData.GetCountry() == GameMainObject.Country.CHT ||
			GData.GetCountry() == GameMainObject.Country.CHL || 
			GData.GetCountry() == GameMainObject.Country.JP || 
			GData.GetCountry() == GameMainObject.Country.JPT )
			{
				// With three steps the cycle is 0 → 1 → 2 → 0.
				num = ( byte )( ( m_cSpeedUpNum + 1 ) % 3 );
			}
			else if ( GData.GetCountry() == GameMainObject.Country.TW ||
					GData.GetCountry() == GameMainObject.Country.TWT )
			{
				if ( GData.PlayerParams.CheckSystemSwitchFlag( A2M_SNSwitch.SYSTEM_SWITCH_FLAG.COUNT_TREATMENT_SPACE_SPEED ) )
				{
					num = ( byte )( ( m_cSpeedUpNum + 1 ) % 3 );
				}
				else
				{
					num = ( byte )( ( m_cSpeedUpNum + 1 ) % 2 );
				}
			}
			else
			{
				num = ( byte )( ( m_cSpeedUpNum + 1 ) % 2 );
			}
		}
		else
		{
			// With two steps the cycle is 0 → 1 → 0; from step 2 (left from an earlier setting) it
			// goes to 1.
			num = ( byte )( ( m_cSpeedUpNum + 1 ) % 2 );
		}

		SetSpeedUp( num );
    }

    /// <summary>
    /// Applies a speed step to Time.timeScale and the label, and stores it in m_cSpeedUpNum; values
    /// of 3 or more are ignored.
    /// </summary>
    private void SetSpeedUp( byte cSpeed )
    {
        if ( cSpeed < 0 || cSpeed >= 3 )
	        return;

        // Players below level 5 always get step 0.
        if ( GData.PlayerParams.m_SelfData.nLevel < 5 )
            cSpeed = 0;

        m_cSpeedUpNum = cSpeed;
        // The label shows step + 1, e.g. "x2" for step 1.
        m_SpeedUpText.text = "x" + ( byte )( cSpeed + 1 );

        // timeScale = 1 + 0.7 · step: 1.0, 1.7 or 2.4. Time.time and every WaitForSeconds here
        // scale with it.
        Time.timeScale = 1.0f * ( float )( ( cSpeed * 0.7 ) + 1 );
    }

	/// <summary>
	/// Scale for a unit size: L gets 1.5 in X and Y, S, SS, M and LL get 1.2, and any other size 1.
	/// </summary>
	public static Vector3 GetUnitSizeVector3( CHero.UnitSize aUnitSize )
	{
		if ( aUnitSize == CHero.UnitSize.L )
		{
			return new Vector3( BattleWnd.VAL_CRIT_FONT_SCALE, BattleWnd.VAL_CRIT_FONT_SCALE, 1.0f );
		}
		else if ( aUnitSize == CHero.UnitSize.S || aUnitSize == CHero.UnitSize.SS || aUnitSize == CHero.UnitSize.M || aUnitSize == CHero.UnitSize.LL )
		{
			return new Vector3( 1.2f, 1.2f, 1.0f );
		}

		return Vector3.one;
	}

    /// <summary>
    /// After a first win, opens a share prompt in TW/TWT or a review prompt in JP/JPT when the
    /// area's progress fits; it returns true when a prompt was started. Requires the report window
    /// and its server reply.
    /// </summary>
    public bool FBCheck()
    {
        uint uMapID = m_BattleAction.m_uMapID;
        uint[] aMapIDs = GameData._MAPDATA_.GetAreaMaps( uMapID / 100 );
        // The first-win flag comes from the server reply held by the report window.
        bool bFirstWin = m_BattleReportWnd.m_ptl.bFirstWin;

        // TW fb share
        if ( GData.GetCountry() == GameMainObject.Country.TW ||
             GData.GetCountry() == GameMainObject.Country.TWT )
        {
		    // The first share prompt needs a NORMAL area whose second-to-last map has a rate above
		    // 0 while its last map does not yet.
		    if ( bFirstWin && aMapIDs != null && aMapIDs.Length >= 2
					       && GData.PlayerParams.GetMapRate( aMapIDs[ aMapIDs.Length - 2 ] ) > 0
					       && GData.PlayerParams.GetMapRate( aMapIDs[ aMapIDs.Length - 1 ] ) <= 0
					       && GameData._GAMEDATA_<uint, _AREADATA_>.GetData( uMapID / 100 ).type == _AREADATA_.Type.NORMAL 
					       && GameData._GAMEDATA_<uint, _AREADATA_>.GetData( uMapID / 100 ).type != _AREADATA_.Type.EVENT )
		    {
                AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1500 ), GameData._STRINGDATA_.GetString( 215 ), clickShareBtnYes, clickShareBtnNo, string.Empty, string.Empty );
                return true;
		    }

		    // The second needs an ELITE area whose last map already has a rate above 0.
		    if ( bFirstWin && aMapIDs != null && aMapIDs.Length >= 1
						&& GData.PlayerParams.GetMapRate( aMapIDs[ aMapIDs.Length - 1 ] ) > 0
						&& GameData._GAMEDATA_<uint, _AREADATA_>.GetData( uMapID / 100 ).type == _AREADATA_.Type.ELITE 
						&& GameData._GAMEDATA_<uint, _AREADATA_>.GetData( uMapID / 100 ).type != _AREADATA_.Type.EVENT )
		    {
                AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1500 ), GameData._STRINGDATA_.GetString( 216 ), clickShareBtnYes, clickShareBtnNo, string.Empty, string.Empty );
                return true;
		    }
            return false;
        }

        // JP review
        if ( GData.GetCountry() == GameMainObject.Country.JP ||
             GData.GetCountry() == GameMainObject.Country.JPT )
        {
            // The review prompt also needs the review link string, the REVIEW switch flag and
            // fewer than 3 reviews so far.
            if ( bFirstWin && aMapIDs != null && aMapIDs.Length >= 1 && 
                GData.PlayerParams.GetMapRate( aMapIDs[ aMapIDs.Length - 1 ] ) > 0 &&
                GameData._STRINGDATA_.GetString( 170 ) != null && 
                GData.PlayerParams.CheckSystemSwitchFlag( A2M_SNSwitch.SYSTEM_SWITCH_FLAG.REVIEW ) && 
                GData.PlayerParams.m_SelfData.nReviewTimes < 3 )
            {
                // Only areas in this fixed list start the review prompt.
                if ( uMapID / 100 == 2002 || uMapID / 100 == 2004 || uMapID / 100 == 2006 || 
                     uMapID / 100 == 2008 || uMapID / 100 == 2010 || uMapID / 100 == 2012 )
                {
                    StartCoroutine( clickFiveStarBtn() );
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Reports a share attempt to the server as FB_CALL on error or FB_SHARE otherwise. Share type
    /// is NORMAL for normal areas and ELITE for elite or activity areas; other area types send
    /// nothing.
    /// </summary>
    private void FBShareCallBack( FBResult result )
    {
        if ( result == null )
            return;

        // A null result sends nothing.
        if ( result.Error != null )
        {
            C2M_FBShare ptl = new C2M_FBShare();
            if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.NORMAL )
                ptl.cShareType = ( byte ) CPlayerFB.ConnectType.NORMAL;
            else if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ELITE ||
                GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ACTIVITY )
                ptl.cShareType = ( byte ) CPlayerFB.ConnectType.ELITE;
            else
                return;

            ptl.lValue = m_BattleAction.m_uMapID;
            ptl.cFBType = ( byte ) CPlayerFB.FBType.FB_CALL;
            NetworkTask.PostPacket( ptl );
        }
        else
        {
            C2M_FBShare ptl = new C2M_FBShare();
            if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.NORMAL )
                ptl.cShareType = ( byte ) CPlayerFB.ConnectType.NORMAL;
            else if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ELITE ||
                GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ACTIVITY )
                ptl.cShareType = ( byte ) CPlayerFB.ConnectType.ELITE;
            else
                return;

            ptl.lValue = m_BattleAction.m_uMapID;
            ptl.cFBType = ( byte ) CPlayerFB.FBType.FB_SHARE;
            NetworkTask.PostPacket( ptl );
        }
    }

    /// <summary>
    /// Builds the share text from the area name with string 208 or 209 and starts the share with
    /// title 207 or 210 for normal or elite areas; other area types start no share.
    /// </summary>
    private void clickShareBtnYes()
    {
        string s = string.Empty;
        if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.NORMAL )
        {
            s = string.Format( GameData._STRINGDATA_.GetString( 208 ), GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).pName );
            StartCoroutine( GameMainObject.ShareToFB( GameData._STRINGDATA_.GetString( 207 ), s, FBShareCallBack ) );
        }
        else if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ELITE )
        {
            s = string.Format( GameData._STRINGDATA_.GetString( 209 ), GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).pName );
            StartCoroutine( GameMainObject.ShareToFB( GameData._STRINGDATA_.GetString( 210 ), s, FBShareCallBack ) );
        }
    }

    /// <summary>
    /// Tells the server the share was declined (FB_CANCEL), with the same share-type rules.
    /// </summary>
    private void clickShareBtnNo()
    {
        C2M_FBShare ptl = new C2M_FBShare();
        if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.NORMAL )
            ptl.cShareType = ( byte ) CPlayerFB.ConnectType.NORMAL;
        else if ( GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ELITE ||
                GameData._GAMEDATA_<uint, _AREADATA_>.GetData( m_BattleAction.m_uMapID / 100 ).type == _AREADATA_.Type.ACTIVITY )
            ptl.cShareType = ( byte ) CPlayerFB.ConnectType.ELITE;
        else
            return;

        ptl.lValue = m_BattleAction.m_uMapID;
        ptl.cFBType = ( byte ) CPlayerFB.FBType.FB_CANCEL;
        NetworkTask.PostPacket( ptl );
    }

    /// <summary>
    /// Sets the global g_NeedUnload flag when the window is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        GData.g_NeedUnload = true;
    }

    /// <summary>
    /// Downloads the review prompt text, then shows it in a yes/no alert.
    /// </summary>
    private IEnumerator clickFiveStarBtn()
    {
        // The text file is fetched relative to WWWResLoader.WWW_FRONTSTART_URL.
        WWW www = new WWW( WWWResLoader.WWW_FRONTSTART_URL + "review.txt" );
        yield return www;

        // The alert shows the downloaded text as it arrives.
        AlertYesNo.Create( GData.m_MainPanel.transform, new Vector3( 0, 0, -1550 ), www.text, clickFiveStarBtnYes, clickFiveStarNo, string.Empty, string.Empty );
    }

    /// <summary>
    /// Opens the review link from string 170 and reports REVIEW_YES for this map.
    /// </summary>
    private void clickFiveStarBtnYes()
    {
        Application.OpenURL( GameData._STRINGDATA_.GetString( 170 ) );
        NetworkTask.PostPacket( new C2M_FBShare() { cShareType = ( byte ) CPlayerFB.ConnectType.REVIEW, lValue = m_BattleAction.m_uMapID, cFBType = ( byte ) CPlayerFB.FBType.REVIEW_YES } );
    }

    /// <summary>
    /// A declined review is reported as FB_CANCEL with the REVIEW share type.
    /// </summary>
    private void clickFiveStarNo()
    {
        NetworkTask.PostPacket( new C2M_FBShare() { cShareType = ( byte ) CPlayerFB.ConnectType.REVIEW, lValue = m_BattleAction.m_uMapID, cFBType = ( byte ) CPlayerFB.FBType.FB_CANCEL } );
    }

    /// <summary>
    /// Passes PvE heroes and seed through the resource loader to OpenPvEBattleAfterPreLoad.
    /// </summary>
    public class LoadPvEBattlePic
    {
        public CHero[] cPlayerHeros;
        public CHero[] cDefenderHeros;
        public int nSeed;
    }

    /// <summary>
    /// Passes PvP heroes and seed through the resource loader to OpenPvPBattleAfterPreLoad.
    /// </summary>
    public class LoadPvPBattlePic
    {
        public CHero[] cPlayerHeros;
        public CHero[] cDefenderHeros;
        public int nSeed;
    }

    /// <summary>
    /// Passes the map battle's inputs through the resource loader to OpenBattleAfterPreLoad;
    /// RightHeros defaults to an empty array.
    /// </summary>
    public class LoadBattlePic
    {
        public uint uMapID;
        public CHero[] RightHeros = new CHero[ 0 ];
        public float fItemDropBonusRate;
        public uint[] uTechDataIDs;
    }

    /// <summary>
    /// One act effect request, passed through the async loader to SkillActingRun. bNoReflect is set
    /// when the name had the '*' marker.
    /// </summary>
    public class SkillActObj
    {   
        public byte cType;
        public string pAct;
        public bool bNoReflect;
        public float fAtkDelay;
        public float fAtkSec;
        public CHero ActHero;
        public CHero TargetHero;

        /// <summary>
        /// Copies every argument into its field; pAct arrives with the '*' already removed.
        /// </summary>
        public SkillActObj( byte t_cType, string t_pAct, bool t_bNoReflect, float t_fAtkDelay, float t_fAtkSec, CHero t_ActHero, CHero t_TargetHero )
        {
            cType = t_cType;
            pAct = t_pAct;
            bNoReflect = t_bNoReflect;
            fAtkDelay = t_fAtkDelay;
            fAtkSec = t_fAtkSec;
            ActHero = t_ActHero;
            TargetHero = t_TargetHero;
        }
    };

    /// <summary>
    /// One hit effect request for SkillHittingRun. It names only the target, because hit placement
    /// does not depend on the actor.
    /// </summary>
    public class SkillHitObj
    {   
        public byte cHitType;
        public string pHit;
        public bool bNoReflect;
        public float fHitDelay;
        public float fHitSec;
        public CHero TargetHero;

        public SkillHitObj( byte t_cHitType, string t_pHit, bool t_bNoReflect, float t_fHitDelay, float t_fHitSec, CHero t_TargetHero )
        {
            cHitType = t_cHitType;
            pHit = t_pHit;
            bNoReflect = t_bNoReflect;
            fHitDelay = t_fHitDelay;
            fHitSec = t_fHitSec;
            TargetHero = t_TargetHero;
        }
    };
};
