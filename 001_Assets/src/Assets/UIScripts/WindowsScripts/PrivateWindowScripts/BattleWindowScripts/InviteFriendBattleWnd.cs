/*
 * Runs the screen where the player picks a friend's hero to bring into battle, picks one of their
 * own parties, and sends the create-battle request. InviteFriendBattleWnd builds one
 * InviteFriendObj row per entry in the static g_FriendDatas list and orders them through a
 * selectable sort. Clicking a row stores the friend's invite ID in CreateBattleCheckNeedData and
 * opens the party pager, where swipes or arrow buttons swap PartyObj pages and ChangeTitle
 * recomputes cost and pair skills. GoBattle then adds the party index and g_stamp and posts the
 * request once map, friend and team have all been supplied.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Newtonsoft.Json;

/// <summary>
/// Collects the three parts of a create-battle request and posts it only when map, friend and team
/// have each been set at least once. The flags are never cleared, so after a first send, later Send
/// calls reuse whatever values were last set.
/// </summary>
public class CreateBattleCheckNeedData
{
    private bool bSetMap = false;
    private bool bSelectFriend = false;
    private bool bSelectTeam = false;
    public C2M_CreateBattle send = new C2M_CreateBattle();

    public void SetMapID(uint uID)
    {
        send.uMapID = uID;
        this.bSetMap = true;
    }

    public void SetFriend(long lFInviteID)
    {
        send.FriendInviteID = lFInviteID;
        this.bSelectFriend = true;
    }

    public void SetTeam(byte cTeam)
    {
        send.cPartyNum = cTeam;
        this.bSelectTeam = true;
    }

    /// <summary>
    /// Returns false without posting while any of the three setters has not yet been called;
    /// callers learn of the gap only through this return value.
    /// </summary>
    public bool Send()
    {
        if (this.bSetMap && this.bSelectFriend && this.bSelectTeam)
        {
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(send);
            return true;
        }
        return false;
    }
}

public class InviteFriendBattleWnd : GeneralWnd<InviteFriendBattleWnd>
{
    /// <summary>
    /// Static friend list, keyed by a long ID, that UpdateFriendList turns into rows; its contents
    /// come from outside this class and outlive the window.
    /// </summary>
    public static SortedList<long, CLIENT_FRIEND_DATA> g_FriendDatas  = new SortedList<long, CLIENT_FRIEND_DATA>();

    /// <summary>
    /// Copied into the request's stamp field by GoBattle just before sending.
    /// </summary>
    public static long g_stamp;

    public FriendDataTip m_FriendDataTip;

    public UIGrid m_Grid;

    public RecoverApWnd m_RecoverApWnd;

    public UILabel m_Cost;
    public UILabel m_LabelTip;
    public GameObject m_SelectPartyWnd;

    public GameObject m_BlackBtn;

    public GameObject m_ChangeSelectPartyBtn;

    public GameObject m_ChangeSelectPartyBtnLeft;

    public GameObject m_ChangeSelectPartyBtnRight;

    public GameObject m_ReturnBtn;

    public GameObject m_GoBattleBtn;

    public Transform m_PartyObjParent;

    public UILabel m_SelectPartyTitle;

    public UILabel m_AreaCh;

    public UILabel m_AreaName;

    public UILabel m_GoBattleLabel;

    public UILabel m_HGSkillLabel;

    public Dictionary<long, InviteFriendObj> m_FriendObjList = new Dictionary<long, InviteFriendObj>();

    public CreateBattleCheckNeedData m_SendNeedData = new CreateBattleCheckNeedData();

    /// <summary>
    /// Set by GoBattleAnim; while true, ReturnBtn, GoBattle and ChangePage return at once, so input
    /// is ignored during the battle-start animation.
    /// </summary>
    private bool m_bAnim = false;

    private bool m_bInit = false;

    private bool m_bShow = false;

    public GameObject m_Sword1;

    public GameObject m_Sword2;

    public UISprite m_Sword1Sprite;

    public UISprite m_Sword2Sprite;

    public UISprite m_BackPic;

    public UISprite m_GoBattleBtnBg;

    /// <summary>
    /// True from the start of a party swipe until EndPlay runs, so a second swipe cannot start
    /// while the page change is still under way.
    /// </summary>
    private bool bPlay;
    private PartyObj m_PartyObj;
    private long m_lCostMax;

    /// <summary>
    /// Static index of the party being shown, so the last viewed party is still selected the next
    /// time the pager opens.
    /// </summary>
    public static byte m_cParty = 0;
    private byte m_cSortNum = 0;

    /// <summary>
    /// Stays empty until Init fills it with the six sort methods; ClickLabelTip indexes it, so Init
    /// has to run before any friend list is built.
    /// </summary>
    private UIEventListener.VoidDelegate[] m_SortDelegate = new UIEventListener.VoidDelegate[]{};

    /// <summary>
    /// String IDs for the sort label, matched index by index to m_SortDelegate: level, rank, life,
    /// attack, defence, attribute.
    /// </summary>
    private uint[] m_SortDelegateTipID = new uint[] { 1116, 1123, 1165, 1166, 1167, 1168 };

    private CLIENT_FRIEND_DATA m_FriendData;

    private InviteFriendObj m_NewHandFriendObj;

    /// <summary>
    /// Wires drag, arrow, return, battle and sort-label input. The background sprite depends on the
    /// country group, and countries outside both case lists keep the sprite as it is.
    /// </summary>
    private void Start()
    {
        UIEventListener.Get(m_ChangeSelectPartyBtn).onDrag = ChangePage;

        UIEventListener.Get((m_ChangeSelectPartyBtnLeft)).onClick = ChangePageLeft;
        UIEventListener.Get((m_ChangeSelectPartyBtnRight)).onClick = ChangePageRight;

        UIEventListener.Get((m_ReturnBtn)).onClick = ReturnBtn;

        UIEventListener.Get(m_GoBattleBtn).onClick = GoBattle;

        UIEventListener.Get(m_LabelTip.gameObject).onClick = ClickLabelTip;

        switch (GData.GetCountry())
        {
            case GameMainObject.Country.FY:
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT:
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL:
                m_BackPic.SetIconEx("m_BackPic", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT:
                m_BackPic.SetIconEx("m_BackPic_JP", "ui_common01", "ResDATA/ATLAS/", true);
                break;
        }
    }

    /// <summary>
    /// One-time setup guarded by m_bInit: creates the tip at z -700 in front of the list, restores
    /// the saved sort index from PlayerPrefs (default 0), and fills the sort table.
    /// </summary>
    private void Init()
    {
        if (m_bInit == false)
        {
            m_FriendDataTip = FriendDataTip.Create(transform, new Vector3(0.0f, 0.0f, -700.0f));
            m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.PLAYER;
            m_bInit = true;

            m_cSortNum = (byte)PlayerPrefs.GetInt(SVR_DEFINE.PPKEYS_HERO_SELECT_SORT, 0);

            m_SortDelegate = new UIEventListener.VoidDelegate[]{
            SortByLevel,
            SortByRank,
            SortByLife,
            SortByAttack,
            SortByDefence,
            SortByAttrib,
            };

            m_Grid.SetStartValue(true);
            m_Grid.sorted = true;
        }
    }

    /// <summary>
    /// Toggles visibility using the tracked m_bShow flag instead of the GameObject's active state.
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
    /// On show, the order matters: the cost limit is read before ChangeTitle can display it, and
    /// Init runs before UpdateData so the sort table exists when UpdateFriendList calls
    /// ClickLabelTip.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;

        if (bShow)
        {
            if (this.gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }

            MainScreen.self.ChangeTitleAndBg(5229u, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);

            m_lCostMax = GData.PlayerParams.GetCostLimit();

            Init();

            m_Sword1.SetActive(false);
            m_Sword2.SetActive(false);
            UpdateData();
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
    /// Back handling closes the top-most layer first: the recovery window when its tween sits at
    /// its target, then the tip, then the party pager (restoring title and music), and only then
    /// returns to page 3 of the map.
    /// </summary>
    public void ReturnBtn(GameObject Obj)
    {
        if (m_bAnim)
        {
            return;
        }

        if (m_RecoverApWnd != null && m_RecoverApWnd.m_Tween.transform.localPosition == m_RecoverApWnd.m_Tween.to)
        {
            m_RecoverApWnd.m_Tween.Play(false);
        }
        else if (m_FriendDataTip.gameObject.activeInHierarchy)
        {
            m_FriendDataTip.gameObject.SetActive(false);
        }
        else if (m_SelectPartyWnd.activeInHierarchy)
        {
            MainScreen.self.ChangeTitleAndBg(5229u, "mainscreen_title_red", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("04_chara_take01", "ResDATA/BGM", false);
            m_SelectPartyWnd.SetActive(false);
        }
        else
        {
            MainScreen.self.m_BackKeys.m_BackBtn.gameObject.SetActive(true);

            MapWnd.m_NowPage = 0;
            MainScreen.self.OpenMapWndInner();
            GeneralWnd<MapWnd>.m_Self.ShowPage3(MapWnd.m_uAreaID, true);
        }
    }

    /// <summary>
    /// Hides this window, opens the AP recovery window under the same parent at z -800, slides it
    /// in, and registers both windows with the back-key stack.
    /// </summary>
    public void RecoverAp()
    {
        ObjShow(false);
        MainScreen.self.OpenRecoverApWnd(this.transform.parent.gameObject, new Vector3(0.0f, 0.0f, -800.0f));
        MainScreen.self.m_RecoverApWnd.m_Tween.Play(true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_INVITE_FRIEND_BATTLE_WND, BackKeys.BackBtnType.RECOVER_AP_WND);
    }

    /// <summary>
    /// Hides the shared back button because ReturnBtn handles going back, rebuilds the rows, and in
    /// the tutorial forces rank order so m_NewHandFriendObj is chosen.
    /// </summary>
    private void UpdateData()
    {
        MainScreen.self.m_BackKeys.m_BackBtn.gameObject.SetActive(false);
        m_FriendDataTip.CloseFriendDataTip(null);
        m_FriendDataTip.NoShowBtn();

        UpdateFriendList();

        if (NewHandWnd.m_Self != null)
        {
            SortByRank(null);
        }

        m_SelectPartyWnd.SetActive(false);

        if (GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.START_WITH_FRIEND) == false)
        {
            MainScreen.self.NewHandCallBackDo();
        }

        m_AreaName.text = _GAMEDATA_<uint, _MAPDATA_>.GetData(m_SendNeedData.send.uMapID).pName;
        // The area ID is the map ID divided by 100 with integer division; for example map 1203
        // gives area 12.
        m_AreaCh.text = _GAMEDATA_<uint, _AREADATA_>.GetData(m_SendNeedData.send.uMapID / 100u).pName;

    }

    /// <summary>
    /// Tutorial entry point: acts as if the row picked by SortByRank were clicked; nothing happens
    /// if no row has been chosen yet.
    /// </summary>
    public void NewHandClickInviteFriendObj()
    {
        ClickInviteFriendObj(m_NewHandFriendObj);
    }

    /// <summary>
    /// Converts the friend's account ID into an invite ID for the request, remembers the friend for
    /// ChangeTitle, and opens the party pager.
    /// </summary>
    private void ClickInviteFriendObj(InviteFriendObj inviteFriendObj)
    {
        if (inviteFriendObj != null)
        {
            m_SendNeedData.SetFriend(SVR_DEFINE.LoginID2InviteID(inviteFriendObj.m_FriendData.friendDbHeroData.lAccID));
            m_FriendData = inviteFriendObj.m_FriendData;
            OpenSelectParty();
            if (GData.PlayerParams.CheckNewHandFlag(PlayerDBData.NEW_HAND_FLAG.START_WITH_FRIEND) == false)
            {
                MainScreen.self.NewHandCallBackDo();
            }
        }
    }

    /// <summary>
    /// Builds the page for the current party without slide animation; the tip switches to hero info
    /// because the pager shows heroes.
    /// </summary>
    private void OpenSelectParty()
    {
        MainScreen.self.ChangeTitleAndBg(509u, "mainscreen_title_red", "mainscreen_bg", "ui01");
        PartyObj.Create(m_PartyObjParent, this.gameObject, m_cParty, m_FriendData, m_FriendDataTip.SetData, ChangePage, false, false);
        m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.HERO;
        m_SelectPartyWnd.SetActive(true);
    }

    /// <summary>
    /// Destroys every existing row and rebuilds from g_FriendDatas, so rows always mirror the
    /// static list. A copy of the values is iterated because rows are destroyed in the loop.
    /// Reapplying the current sort renames rows before the grid repositions.
    /// </summary>
    public void UpdateFriendList()
    {
        if (m_FriendObjList.Count > 0)
        {
            foreach (InviteFriendObj InviteFriendObj in new List<InviteFriendObj>(m_FriendObjList.Values.ToList()))
            {
                DestroyImmediate(InviteFriendObj.gameObject);
            }

            m_FriendObjList.Clear();
        }

        foreach (KeyValuePair<long, CLIENT_FRIEND_DATA> keyValue in g_FriendDatas)
        {
            if (m_FriendObjList.ContainsKey(keyValue.Key))
            {
                m_FriendObjList[keyValue.Key].SetData(keyValue.Value);
            }
            else
            {
                InviteFriendObj InviteFriendObj = InviteFriendObj.Create(m_Grid.transform,
                    new Vector3(0.0f, 0.0f, -5.0f),
                    keyValue.Value,
                    ClickInviteFriendObj,
                    m_FriendDataTip.SetData);

                m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.HERO;
                m_FriendObjList.Add(keyValue.Key, InviteFriendObj);
            }
        }

        ClickLabelTip(m_cSortNum);

        m_Grid.repositionNow = true;
    }

    /// <summary>
    /// Moves to the next party and wraps to 0 past the end; with 3 parties, index 2 becomes 0.
    /// </summary>
    private byte GetPartyNextNum()
    {
        if (m_cParty + 1 >= GData.PlayerParams.m_Party.Count)
        {
            m_cParty = 0;
        }
        else
        {
            m_cParty += 1;
        }

        return m_cParty;
    }

    /// <summary>
    /// Moves to the previous party and wraps from 0 to the last index; with 3 parties, 0 becomes 2.
    /// </summary>
    private byte GetPartyPreNum()
    {
        if (m_cParty == 0)
        {
            m_cParty = (byte)(GData.PlayerParams.m_Party.Count - 1);
        }
        else
        {
            m_cParty -= 1;
        }

        return m_cParty;
    }

    /// <summary>
    /// A click on the label moves to the next sort. The byte addition wraps at 255, and
    /// ClickLabelTip turns any index past the table into 0.
    /// </summary>
    private void ClickLabelTip(GameObject go)
    {
        ClickLabelTip((byte)(m_cSortNum + 1));
    }

    /// <summary>
    /// Applies sort cIndex, resetting it to 0 when it is out of range (index 5 + 1 = 6 is at least
    /// 6, so 0), shows its label, reorders the rows and saves the choice to PlayerPrefs.
    /// </summary>
    private void ClickLabelTip(byte cSortNum)
    {
        if (m_cSortNum >= byte.MaxValue)
        {
            return;
        }

        m_cSortNum = cSortNum;

        if (m_cSortNum >= m_SortDelegate.Length)
        {
            m_cSortNum = 0;
        }

        m_LabelTip.text = _STRINGDATA_.GetString(m_SortDelegateTipID[m_cSortNum]);
        m_SortDelegate[m_cSortNum](null);

        PlayerPrefs.SetInt(SVR_DEFINE.PPKEYS_HERO_SELECT_SORT, m_cSortNum);
    }

    /// <summary>
    /// Each sort writes a number into the row's GameObject name, and the grid, set to sorted,
    /// orders rows by name. Subtracting from uint.MaxValue makes larger values produce smaller
    /// names, so they come first. Here attribute outweighs rank, and rank outweighs level.
    /// </summary>
    private void SortByAttrib(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            int nAttrib = 0;
            // Weighted key: for example attribute 2, rank 5, level 30 gives -20000 + 5000 + 30 =
            // -14970.
            nAttrib = InviteFriendObj.m_HeroBall.m_HeroData.cAttrib * -10000 + InviteFriendObj.m_HeroBall.m_HeroData.cRank * 1000 + InviteFriendObj.m_HeroBall.m_HeroDBData.nLevel;
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - nAttrib);
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Key is rank times 1000 plus level; rank 5 level 30 gives 5030, and the name becomes
    /// 4294967295 - 5030 = 4294962265.
    /// </summary>
    private void SortByRank(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            int nRank = 0;
            nRank = InviteFriendObj.m_HeroBall.m_HeroData.cRank * 1000 + InviteFriendObj.m_HeroBall.m_HeroDBData.nLevel;
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - nRank);
        }

        // Keeps the row with the smallest numeric name, which is the highest rank and level, as
        // the tutorial's target. A row chosen earlier is kept only while nothing smaller appears.
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            if (m_NewHandFriendObj == null)
            {
                m_NewHandFriendObj = InviteFriendObj;
            }
            else if (Convert.ToUInt32(InviteFriendObj.name) < Convert.ToUInt32(m_NewHandFriendObj.name))
            {
                m_NewHandFriendObj = InviteFriendObj;
            }
        }

        m_Grid.Reposition();
    }

    private void SortByLevel(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - InviteFriendObj.m_HeroBall.m_HeroDBData.nLevel);
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Reads HP from the label text that SetData filled with an integer, so the label must hold
    /// plain digits for the parse to succeed.
    /// </summary>
    private void SortByLife(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - Convert.ToUInt32(InviteFriendObj.m_HeroAttrib_HP.text));
        }

        m_Grid.Reposition();
    }

    private void SortByAttack(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - Convert.ToUInt32(InviteFriendObj.m_HeroAttrib_ATK.text));
        }

        m_Grid.Reposition();
    }

    private void SortByDefence(GameObject go)
    {
        foreach (InviteFriendObj InviteFriendObj in m_FriendObjList.Values)
        {
            InviteFriendObj.name = string.Format("{000}", uint.MaxValue - Convert.ToUInt32(InviteFriendObj.m_HeroAttrib_DEF.text));
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// Only horizontal drags longer than 10 units change the party. A positive delta shows the
    /// previous party and a negative one shows the next. The new page is built with a flag that
    /// differs by direction, and the current page is told its exit side before it animates out.
    /// </summary>
    private void ChangePage(GameObject Obj, Vector2 Delta)
    {
        if (m_bAnim)
        {
            return;
        }

        if (Math.Abs(Delta.x) > 10.0f)
        {
            if (bPlay)
            {
                return;
            }

            bPlay = true;
            GData.soundManager.PlaySound("click_page", "ResDATA/SOUND", false);

            if (Delta.x > 0.0f)
            {
                PartyObj.Create(m_PartyObjParent, this.gameObject, GetPartyPreNum(), m_FriendData, m_FriendDataTip.SetData, ChangePage, true, true);
                m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.HERO;
                if (m_PartyObj != null)
                {
                    m_PartyObj.SetOutToPos(false);
                    m_PartyObj.PlayLeftOut();
                }
            }
            else
            {
                PartyObj.Create(m_PartyObjParent, this.gameObject, GetPartyNextNum(), m_FriendData, m_FriendDataTip.SetData, ChangePage, false, true);
                m_FriendDataTip.m_infotype = FriendDataTip.INFOTYPE.HERO;
                if (m_PartyObj != null)
                {
                    m_PartyObj.SetOutToPos(true);
                    m_PartyObj.PlayLeftOut();
                }
            }
        }
    }

    /// <summary>
    /// The arrow buttons fake a 15-unit drag so that they pass the 10-unit threshold in ChangePage.
    /// </summary>
    private void ChangePageLeft(GameObject Obj)
    {
        ChangePage(Obj, new Vector2(15.0f, 0.0f));
    }

    private void ChangePageRight(GameObject Obj)
    {
        ChangePage(Obj, new Vector2(-15.0f, 0.0f));
    }

    /// <summary>
    /// Takes the tweener that just finished: destroys the page that was leaving, adopts the
    /// tweener's PartyObj as the current page, refreshes the title, and allows the next swipe.
    /// </summary>
    private void EndPlay(System.Object Obj)
    {
        if (m_PartyObj != null)
        {
            m_PartyObj.m_Tween.enabled = false;
            m_PartyObj.gameObject.SetActive(false);
            Destroy(m_PartyObj.gameObject);
        }

        m_PartyObj = (Obj as UITweener).gameObject.GetComponent<PartyObj>();

        ChangeTitle(m_PartyObj.m_PartyHeroObjs);
        bPlay = false;
    }

    /// <summary>
    /// Rebuilds the party title, the cost line and the pair-skill text for the shown party plus the
    /// friend's hero.
    /// </summary>
    private void ChangeTitle(PartyHeroObj[] PartyHeroObjs)
    {
        m_HGSkillLabel.text = string.Empty;

        // Party titles are consecutive string IDs; party 2 uses 4603.
        m_SelectPartyTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(4601u + m_cParty).pString;

        int nConstCost = 0;
        List<ProtoHero> ProtoHeroList = new List<ProtoHero>();

        // Empty slots and heroes that are missing from the player's data or the hero table are
        // skipped and add no cost.
        foreach (PartyHeroObj PartyHeroObj in PartyHeroObjs)
        {
            if (PartyHeroObj.m_HeroDBData == null)
            {
                continue;
            }

            DB_HERO_DATA heroData;

            if (GData.PlayerParams.m_HeroDatas.TryGetValue(PartyHeroObj.m_HeroDBData.lUniqID, out heroData))
            {
                _HERODATA_ CHero = _GAMEDATA_<uint, _HERODATA_>.GetData(heroData.uXID);
                if (CHero == null)
                {
                    continue;
                }

                nConstCost += (int)CHero.uCost;

                ProtoHero Hero = new ProtoHero(heroData);

                if (ProtoHeroList.Contains(Hero) == false)
                {
                    ProtoHeroList.Add(Hero);
                }
            }
            else
            {
                continue;
            }
        }

        // Only the player's own heroes count toward cost; with costs 10 and 12 and a limit of 60
        // this shows "22/60".
        m_Cost.text = nConstCost + "/" + m_lCostMax;

        ProtoHero proto_Friend = new ProtoHero(m_FriendData.friendDbHeroData);

        if (ProtoHeroList.Contains(proto_Friend) == false)
        {
            ProtoHeroList.Add(proto_Friend);
        }

        // Checks every ordered pair of distinct heroes, so a skill defined both ways for two
        // heroes is listed once per direction. The description uses the first hero's attack.
        foreach (ProtoHero ProtoHero in ProtoHeroList)
        {
            foreach (ProtoHero OtherHero in ProtoHeroList)
            {
                if (ProtoHero == OtherHero)
                {
                    continue;
                }
                else
                {
                    uint uSkillID = 0;

                    if ((uSkillID = ProtoHero.GroupData.GetHGSkill(OtherHero.GroupData.id)) > 0)
                    {
                        CSkill CSkill = new CSkill(uSkillID);

                        m_HGSkillLabel.text += string.Format(_STRINGDATA_.GetString(1181u), ProtoHero.XmlData.pName, OtherHero.XmlData.pName);
                        m_HGSkillLabel.text += string.Format(_STRINGDATA_.GetString(1182u), CSkill.SkillData.pName, TransData.GetSkillTip(CSkill, ProtoHero.nATK, GData.GetCountry().ToString()));
                    }
                }
            }
        }
    }

    public void NewHandGoBattle()
    {
        GoBattle(null);
    }

    /// <summary>
    /// Fixes the team to the party now on screen and sends the request; the asset unload and
    /// garbage collection run whether or not it was posted.
    /// </summary>
    private void GoBattle(GameObject Obj)
    {
        if (m_bAnim)
        {
            return;
        }

        m_SendNeedData.SetTeam(m_cParty);
        m_SendNeedData.send.stamp = g_stamp;
        if (!m_SendNeedData.Send())
        {
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Battle-start effect: both swords fly from (-500,-500) to the origin in 0.3 s, the second one
    /// 0.15 s later. Each then tilts 3 degrees, the button background grows tenfold while moving to
    /// z -1260 and fading, and the swords fade out. Tweens are added as new components on each run.
    /// </summary>
    public IEnumerator GoBattleAnim()
    {
        m_bAnim = true;

        NGUITools.SetActive(m_GoBattleLabel.gameObject, false);

        Vector3 v3SwordFrom = new Vector3(-500.0f, -500.0f, 0.0f);
        Vector3 v3SwordTo = new Vector3(0.0f, 0.0f, 0.0f);

        m_Sword1.SetActive(true);
        m_Sword2.SetActive(true);

        m_Sword1Sprite.transform.localPosition = v3SwordFrom;
        m_Sword2Sprite.transform.localPosition = v3SwordFrom;

        TweenPosition TP_Sword1                 = m_Sword1Sprite.gameObject.AddComponent<TweenPosition>();
        TP_Sword1.from                          = v3SwordFrom;
        TP_Sword1.to                            = v3SwordTo;
        TP_Sword1.duration                      = 0.3f;
        TP_Sword1.Play(true);

        TweenPosition TP_Sword2 = m_Sword2Sprite.gameObject.AddComponent<TweenPosition>();
        TP_Sword2.from = v3SwordFrom;
        TP_Sword2.to = v3SwordTo;
        TP_Sword2.duration = 0.3f;
        TP_Sword2.delay = 0.15f;
        TP_Sword2.Play(true);

        yield return new WaitForSeconds(0.35f);

        m_Sword1Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 3.0f));

        yield return new WaitForSeconds(0.1f);

        m_Sword2Sprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 3.0f));

        Vector3 battleBtnBgScale = m_GoBattleBtnBg.transform.localScale;
        TweenScale TP_GoBattleBtnBg            = m_GoBattleBtnBg.gameObject.AddComponent<TweenScale>();
        TP_GoBattleBtnBg.from                  = battleBtnBgScale * 1f;
        TP_GoBattleBtnBg.to                    = battleBtnBgScale * 10f;
        TP_GoBattleBtnBg.duration              = 1.0f;
        TP_GoBattleBtnBg.Play(true);

        m_GoBattleBtnBg.transform.position = new Vector3(m_GoBattleBtnBg.transform.position.x, m_GoBattleBtnBg.transform.position.y, -1260.0f);

        TweenAlpha TA_GoBattleBtnBg            = m_GoBattleBtnBg.gameObject.AddComponent<TweenAlpha>();
        TA_GoBattleBtnBg.from                  = 1.0f;
        TA_GoBattleBtnBg.to                    = 0.0f;
        TA_GoBattleBtnBg.duration              = 0.5f;
        TA_GoBattleBtnBg.Play(true);

        TweenAlpha TA_Sword1Sprite            = m_Sword1Sprite.gameObject.AddComponent<TweenAlpha>();
        TA_Sword1Sprite.from                  = 1.0f;
        TA_Sword1Sprite.to                    = 0.0f;
        TA_Sword1Sprite.duration              = 0.3f;
        TA_Sword1Sprite.Play(true);

        TweenAlpha TA_Sword2Sprite            = m_Sword2Sprite.gameObject.AddComponent<TweenAlpha>();
        TA_Sword2Sprite.from                  = 1.0f;
        TA_Sword2Sprite.to                    = 0.0f;
        TA_Sword2Sprite.duration              = 0.3f;
        TA_Sword2Sprite.Play(true);

        yield return new WaitForSeconds(0.2f);
    }
}

/// <summary>
/// One row of the friend list: shows a friend's hero stats and relation, and reports a click on its
/// invite button back to the window through a delegate.
/// </summary>
public class InviteFriendObj : MonoBehaviour
{
    public delegate void OnClickFriendObj(InviteFriendObj InviteFriendObj);

    public delegate void ShowFriendDataTip(CLIENT_FRIEND_DATA FriendData);

    public UILabel m_HeroAttrib_HP;
    public UILabel m_HeroAttrib_ATK;
    public UILabel m_HeroAttrib_DEF;
    public UILabel m_FriendName;
    public CLIENT_FRIEND_DATA m_FriendData;

    public HeroBall m_HeroBall;
    public UILabel m_FriendOrNot;
    public UILabel m_FP;
    public GameObject m_InviteBtn;
    public OnClickFriendObj m_OnClickFriendObj;
    public ShowFriendDataTip m_ShowFriendDataTip;

    /// <summary>
    /// Passes the row's friend data to the tip callback, provided both the callback and the data
    /// are set.
    /// </summary>
    private void ShowTip(GameObject Obj)
    {
        if (m_ShowFriendDataTip != null && m_FriendData != null)
        {
            m_ShowFriendDataTip(m_FriendData);
        }
    }

    /// <summary>
    /// Loads the row prefab, places it under Parent, and creates the hero ball at a fixed offset.
    /// UIDragPanelContents lets drags that start on the ball still scroll the list. Callbacks are
    /// stored before SetData, and the ball's state label is hidden.
    /// </summary>
    public static InviteFriendObj Create(Transform Parent, Vector3 Pos, CLIENT_FRIEND_DATA FriendData, OnClickFriendObj Func = null, ShowFriendDataTip ShowFriendDataTip = null)
    {
        InviteFriendObj l_InviteFriendObj = GData.dataLoadManager.LoadObject("InviteFriendObj", "ResGUI/BattleWnd/").GetComponent<InviteFriendObj>();

        l_InviteFriendObj.transform.parent = Parent;
        l_InviteFriendObj.transform.localPosition = Pos;

        NGUITools.SetActive(l_InviteFriendObj.gameObject, true);
        l_InviteFriendObj.m_HeroBall = HeroBall.Create(l_InviteFriendObj.transform,
            new Vector3(-261.5f, 0.5f, -4.0f),
            FriendData.friendDbHeroData,
            false,
            HeroSelectWnd.FilterResult.NONE
            );

        l_InviteFriendObj.m_HeroBall.gameObject.AddComponent<UIDragPanelContents>();
        l_InviteFriendObj.m_HeroBall.gameObject.SetActive(true);

        l_InviteFriendObj.m_OnClickFriendObj = Func;
        l_InviteFriendObj.m_ShowFriendDataTip = ShowFriendDataTip;

        l_InviteFriendObj.SetData(FriendData);

        UIEventListener.Get(l_InviteFriendObj.m_InviteBtn).onClick = l_InviteFriendObj.ClickFriendObj;

        l_InviteFriendObj.m_HeroBall.m_StateLabel.gameObject.SetActive(false);

        return l_InviteFriendObj;
    }

    /// <summary>
    /// A null argument leaves the row as it was. Status 4 hides the row and skips the rest. Status
    /// 3 selects string 5226 and other statuses select string 5227, and both show the link number
    /// derived from nFeel.
    /// </summary>
    public void SetData(CLIENT_FRIEND_DATA FriendData)
    {
        if (FriendData == null)
        {
            return;
        }

        m_FriendData = FriendData;

        if (m_FriendData.dbFriendData.uStatus == 4u)
        {
            this.gameObject.SetActive(false);
            return;
        }

        m_FriendName.text = m_FriendData.pFriendName;

        _HERODATA_ CHero = _GAMEDATA_<uint, _HERODATA_>.GetData(m_FriendData.friendDbHeroData.uXID);
        ProtoHero Hero = new ProtoHero(m_FriendData.friendDbHeroData);

        m_HeroAttrib_HP.text = Hero.nHPMax.ToString();
        m_HeroAttrib_ATK.text = Hero.nATK.ToString();
        m_HeroAttrib_DEF.text = Hero.nDEF.ToString();

        if (m_FriendData.dbFriendData.uStatus == 3u)
        {
            m_FriendOrNot.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5226u).pString;
            m_FP.text = DB_FRIEND_DATA.GetLinkNum(FriendData.dbFriendData.nFeel).ToString();
        }
        else
        {
            m_FriendOrNot.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(5227u).pString;
            m_FP.text = DB_FRIEND_DATA.GetLinkNum(FriendData.dbFriendData.nFeel).ToString();
        }
    }

    /// <summary>
    /// Passes this row to the window's click handler, which reads its m_FriendData.
    /// </summary>
    private void ClickFriendObj(GameObject Obj)
    {
        if (m_OnClickFriendObj != null)
        {
            m_OnClickFriendObj(this);
        }
    }
}
