/*
 * Shows a popup for one guild member or one guild join request. It fills in player and main-hero
 * details from a MemberObj and builds a row of action buttons. Which buttons appear depends on the
 * window type, on whether the viewer is that member, and on the viewer's leader and reserve-leader
 * flags. Create keeps one live instance in the static self: it destroys any previous one, loads
 * the prefab and then calls UpdateData. Each handler posts a packet. Most handlers then fade the
 * window out and destroy it 0.2 s later, and pop the back-key entry when it reports
 * SOCIAL_MENU_WND; MakeFriend and OpenHeroDetailWnd leave the window open.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class SocialMenuWnd : MonoBehaviour {
    /// <summary>
    /// Current instance, assigned by Create and used there to remove the previous popup; nothing
    /// here clears it, so after a destroy it holds a destroyed object, which Unity's overloaded
    /// null comparison treats as null.
    /// </summary>
    public static SocialMenuWnd self;
    public UILabel m_MenuTitle;
    public UILabel m_PlayerName, m_PlayerLevel, m_PlayerMsg, m_HeroLevel;
    public UISprite m_HeroFace, m_HeroRank, m_HeroJob;
    /// <summary>
    /// Parallel to m_BtnLabels: SetBtn indexes both with the same i, so m_BtnLabels must have at
    /// least as many entries as m_Btns.
    /// </summary>
    public UIButton[] m_Btns;
    public UILabel[] m_BtnLabels;
    public TweenAlpha m_BackBlackAlpha;
    public UISprite m_BackBlack;
    public UILabel m_HeroCost , m_HeroCostText;
    public UILabel m_Hp, m_Atk, m_Def;
    public enum WNDTYPE{MEMBER, RECRUIT}
    /// <summary>
    /// Set by UpdateData; SetBtn reads it to choose the button set.
    /// </summary>
    WNDTYPE m_Type;
    /// <summary>
    /// Source of lAid for every action handler, so it must be set before any button is clicked.
    /// </summary>
    MemberObj m_MemberObj;

    void OnDisable()
    {
        // This also stops CloseAndDestroyWndCo, so if the object is disabled during the 0.2 s
        // fade, that coroutine never reaches DestroyWnd.
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns null for a null member without touching an existing popup; otherwise the old popup
    /// is removed before the new one is created and registered.
    /// </summary>
    public static SocialMenuWnd Create(Transform parentTrans, Vector3 localPos, WNDTYPE type, MemberObj memberObj)
    {
        if (memberObj == null)
        {
            return null;
        }
        if (self != null)
        {
            // DestroyImmediate removes the old popup at once, so two popups never coexist even for
            // the rest of the frame.
            DestroyImmediate(self.gameObject);
        }
        SocialMenuWnd wnd = GData.dataLoadManager.LoadObject("SocialMenuWnd", "ResGUI/SocialWnd/").GetComponent<SocialMenuWnd>();
        NGUITools.SetActive(wnd.gameObject, true);
        GData.soundManager.PlaySound("tip_information", "ResDATA/SOUND", false);
        wnd.transform.parent = parentTrans;
        wnd.transform.localPosition = localPos;
        self = wnd;
        // self is assigned before UpdateData, so the instance is registered even if UpdateData
        // returns early.
        wnd.UpdateData(type, memberObj);
        return wnd;
    }

    /// <summary>
    /// Sets type and member, then title, then buttons, then details. An early return leaves the
    /// later parts unchanged: an unknown type skips the buttons and details, and a null XmlData
    /// keeps the buttons but leaves the name, icons and stats as they were.
    /// </summary>
    public void UpdateData(WNDTYPE type, MemberObj memberObj)
    {
        if (memberObj == null)
        {
            return;
        }
        m_Type = type;
        m_MemberObj = memberObj;
        if (type == WNDTYPE.MEMBER)
            m_MenuTitle.text = _STRINGDATA_.GetString(5427);
        else if (type == WNDTYPE.RECRUIT)
            m_MenuTitle.text = _STRINGDATA_.GetString(5428);
        else
            return;



        // SetBtn reads m_Type and m_MemberObj, so it must run after the two assignments above.
        SetBtn();
        
        // All hero details come from this object built from the member's main hero data; when its
        // XmlData is null the method stops here.
        ProtoHero phero = new ProtoHero(memberObj.mainHeroDBData);
        if (phero.XmlData == null)
        {
            return ;
        }

        m_PlayerName.text = memberObj.pName;

        
        m_PlayerMsg.text = memberObj.pMsg;
        m_HeroLevel.text = "LV." + memberObj.mainHeroDBData.nLevel.ToString();

        // SetHeroIcon is passed as the load callback with phero as its argument, so it can apply
        // the group's vertical offset to the face sprite.
        m_HeroFace.LoadAndSetIconEx(phero.GroupData.uSDPicID + "w-00", phero.GroupData.pPicPath,
            "ResDATA/MERC_PIC/" + phero.GroupData.pPicPath + "/",new WWWResLoader.LoadResBack(SetHeroIcon), (object)phero, false, true);

        m_HeroRank.LoadAndSetIconEx(_HERODATA_.GetPicName(phero.XmlData.cRank, GData.GetCountry().ToString()),
            "ui_common01", "ResDATA/ATLAS/", true, true);
        // Only cAttrib 1, 2 and 3 set a job sprite; any other value leaves m_HeroJob showing
        // whatever it had before.
        switch (phero.XmlData.cAttrib)
        {
            case 1:
                m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case 2:
                m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true);
                break;
            case 3:
                m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true);
                break;
        }

        m_Hp.text = phero.nHPMax.ToString();
        m_Atk.text = phero.nATK.ToString();
        m_Def.text = phero.nDEF.ToString();

        m_HeroCostText.text = "RANK:";
        // The value shown next to the caption is the member's nLevel, not the hero level shown in
        // m_HeroLevel.
        m_HeroCost.text = memberObj.nLevel.ToString();

    }

    /// <summary>
    /// Shrinks x and y to 80% and negates z, then places the face at x -129, z -5, with y = 33
    /// minus 0.8 times nOffsetY; for example, nOffsetY 10 gives y 25. The scale is multiplied
    /// rather than set, so each call shrinks it again.
    /// </summary>
    void SetHeroIcon(object obj)
    {
        ProtoHero phero = obj as ProtoHero;
        if (phero != null)
        {
            m_HeroFace.transform.localScale = new Vector3(m_HeroFace.transform.localScale.x * 0.8f,
                m_HeroFace.transform.localScale.y * 0.8f, -m_HeroFace.transform.localScale.z);
            m_HeroFace.transform.localPosition = new Vector3(-129, 33 + -phero.GroupData.nOffsetY * 0.8f, -5);
        }
    }

    /// <summary>
    /// Picks two parallel arrays, string IDs for the labels and click handlers, where index i of
    /// both belongs to button i; they must stay the same length and order. The loop then shows one
    /// button per entry and hides the rest.
    /// </summary>
    void SetBtn()
    {
        uint[] uitemp = new uint[0];
        UIEventListener.VoidDelegate[] voidtemp = new UIEventListener.VoidDelegate[0];
        if (m_Type == WNDTYPE.MEMBER)
        {

            // The viewer is someone else's plain member: neither leader nor reserve leader, so
            // only MakeFriend is offered.
            if (GData.PlayerParams.m_SelfData.login_id != m_MemberObj.lAid &&
                !GData.PlayerParams.m_GuildInfo.bLeader && !GData.PlayerParams.m_GuildInfo.bReserveLeader)
            {
                    uitemp = new uint[]{  5429//加好友
                                  };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                              };
            }
            else if (GData.PlayerParams.m_SelfData.login_id != m_MemberObj.lAid &&
                GData.PlayerParams.m_GuildInfo.bLeader)
            {
                // The viewer is the leader: every member gets MakeFriend, RemoverMember and
                // ResetLeader. A member with cType 99 gets RecallReserveLeader as the fourth
                // button; any other member gets SetReserveLeader.
                if (m_MemberObj.cType == 99)
                {
                    uitemp = new uint[]{  5429//加好友
                                   ,5431//踢出
                                   ,7029
                                   ,7041
                                  };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                                   ,new UIEventListener.VoidDelegate(RemoverMember)
                                   ,new UIEventListener.VoidDelegate(ResetLeader)
                                   ,new UIEventListener.VoidDelegate(RecallReserveLeader)
                              };
                }
                else
                {
                    uitemp = new uint[]{  5429//加好友
                                   ,5431//踢出
                                   ,7029
                                   ,7030//任命继任者
                                  };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                                  ,new UIEventListener.VoidDelegate(RemoverMember)
                                  ,new UIEventListener.VoidDelegate(ResetLeader)
                                  ,new UIEventListener.VoidDelegate(SetReserveLeader)
                              };
                }
            }
            else if (GData.PlayerParams.m_SelfData.login_id != m_MemberObj.lAid &&
                GData.PlayerParams.m_GuildInfo.bReserveLeader)
            {
                // Reached only when the viewer is reserve leader and not leader, because the
                // leader branch is tested first. cType 100 adds DoUsurpTheThrone, cType 99 gets
                // MakeFriend alone, and any other member gets MakeFriend and RemoverMember.
                if (m_MemberObj.cType == 100)
                {
                    uitemp = new uint[]{  5429//加好友
                                  ,7028//夺权
                                  };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                                  ,new UIEventListener.VoidDelegate(DoUsurpTheThrone)
                              };


                }
                else if (m_MemberObj.cType == 99)
                {
                    uitemp = new uint[]{  5429//加好友
                                 };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                              };
                }
                else
                {
                    uitemp = new uint[]{  5429//加好友
                                   ,5431//踢出
                                  };
                    voidtemp = new UIEventListener.VoidDelegate[]{
                                  new UIEventListener.VoidDelegate(MakeFriend)
                                   ,new UIEventListener.VoidDelegate(RemoverMember)  
                              };
                }

            }else
            {
                // Reached when the viewer is looking at their own entry; with zero entries the
                // loop hides every button.
                uitemp = new uint[0];
                voidtemp = new UIEventListener.VoidDelegate[0];
            }
        }
        else if (m_Type == WNDTYPE.RECRUIT)
        {
            // Join-request actions are the same whatever the viewer's rank.
            uitemp = new uint[]{  5429//加好友
                           ,5430//察看
                           ,5432//同意
                           ,5433 //拒绝
                          };
            voidtemp = new UIEventListener.VoidDelegate[]{
                          new UIEventListener.VoidDelegate(MakeFriend)
                          ,new UIEventListener.VoidDelegate(OpenHeroDetailWnd)
                          ,new UIEventListener.VoidDelegate(AgreeAsk)
                          ,new UIEventListener.VoidDelegate(RejectAsk)
                      };
        }
        else
        {
            return;
        }
        for (int i = 0; i < m_Btns.Length; i++)
        {
            // Buttons past the chosen count are hidden together with their labels; for example, 1
            // entry on 4 buttons leaves buttons 1 to 3 hidden.
            if (i >= uitemp.Length)
            {
                m_Btns[i].gameObject.SetActive(false);
                m_BtnLabels[i].gameObject.SetActive(false);
            }
            else
            {
                m_Btns[i].gameObject.SetActive(true);
                m_BtnLabels[i].gameObject.SetActive(true);
                UIEventListener ui = m_Btns[i].GetComponent<UIEventListener>();
                if (ui != null)
                {
                    Destroy(m_Btns[i]);
                }
                // The label text is looked up by ID, and the handler at the same index is attached
                // to the button's click.
                m_BtnLabels[i].text = _STRINGDATA_.GetString(uitemp[i]);

                    UIEventListener.Get(m_Btns[i].gameObject).onClick +=
                          voidtemp[i];
            }
        }
    }

    /// <summary>
    /// Looks up the member by lAid in the friend table. If the member is absent, a request is
    /// posted unless the accepted-friend count has reached the cap. If present, the reply depends
    /// on the status: BLACK or ACCEPT shows an alert, CONFIRMED posts an agree packet, and any
    /// other status does nothing.
    /// </summary>
    void MakeFriend(GameObject go)
    {
        CLIENT_FRIEND_DATA cfd = new CLIENT_FRIEND_DATA();

        if (!GData.PlayerParams.m_FriendDatas.TryGetValue(m_MemberObj.lAid, out cfd))
        {


            // The cap is 20 plus the tech bonus. With a bonus of 5 and 25 accepted friends, 25 >=
            // 25, so an alert is shown instead of posting a request.
            if ((uint)GData.PlayerParams.m_FriendDatas.Values.Count(
                r => r.dbFriendData.uStatus == (uint)CLIENT_FRIEND_DATA.FRIENDT_STATUS.ACCEPT
                )
                >= (uint)(20 + GData.PlayerParams.GetTechFriendLimitAdd()))
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                    _STRINGDATA_.GetData(5218).pString);
                return;
            }

            C2M_AddNewFriend c2mantf = new C2M_AddNewFriend();
            // The server expects an invite ID, derived here from the member's login ID.
            c2mantf.lInviteID = SVR_DEFINE.LoginID2InviteID(m_MemberObj.lAid);
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2mantf);
        }
        else
        {
            string value = string.Empty;
            AlertWnd alertWnd = new AlertWnd();

            switch (cfd.dbFriendData.uStatus)
            {
                case (uint)CLIENT_FRIEND_DATA.FRIENDT_STATUS.BLACK:
                    value = _STRINGDATA_.GetData(5223).pString;
                    alertWnd = AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1550), value);
                    break;
                // An existing CONFIRMED entry is answered with C2M_AgreeFriend instead of a new
                // add request.
                case (uint)CLIENT_FRIEND_DATA.FRIENDT_STATUS.CONFIRMED:
                    {
                        C2M_AgreeFriend c2magf = new C2M_AgreeFriend();
                        c2magf.lInviteID = SVR_DEFINE.LoginID2InviteID(m_MemberObj.lAid);
                        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2magf);
                    }
                    break;
                case (uint)CLIENT_FRIEND_DATA.FRIENDT_STATUS.ACCEPT:
                    value = _STRINGDATA_.GetData(5217).pString;
                    alertWnd = AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1550), value);
                    break;
            }
        }
    }

    /// <summary>
    /// Destroys any open HeroDetailWnd first, so only one exists, then opens one for the member's
    /// main hero; this popup stays open.
    /// </summary>
    void OpenHeroDetailWnd(GameObject go)
    {
        if(GeneralWnd<HeroDetailWnd>.m_Self != null)
            GeneralWnd<HeroDetailWnd>.DestroyWnd();
        HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0, 0, -1350),
            m_MemberObj.mainHeroDBData, true, true, false);
    }

    void RemoverMember(GameObject go)
    {
        C2M_ChangeMemberType changeMember = new C2M_ChangeMemberType();
        // New type 0 is what this window sends to take the member out of the guild.
        changeMember.cNewType = 0;
        changeMember.lMemberAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(changeMember);
        // CloseAndDestroyWnd only starts a coroutine, so the back-key check below runs while the
        // window still exists.
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    /// <summary>
    /// Posts C2M_ResetLeader for this member, then closes the same way RemoverMember does.
    /// </summary>
    void ResetLeader(GameObject go)
    {
        C2M_ResetLeader c2mResetLeader = new C2M_ResetLeader();
        c2mResetLeader.tarAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2mResetLeader);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    /// <summary>
    /// Posts C2M_SetReserveLeader for this member, then closes.
    /// </summary>
    void SetReserveLeader(GameObject go)
    {
        C2M_SetReserveLeader c2msra = new C2M_SetReserveLeader();
        c2msra.tarAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2msra);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    /// <summary>
    /// Posts C2M_RecallReserveLeader for this member, then closes.
    /// </summary>
    void RecallReserveLeader(GameObject go)
    {
        C2M_RecallReserveLeader c2mrrl = new C2M_RecallReserveLeader();
        c2mrrl.tarAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2mrrl);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    void DoUsurpTheThrone(GameObject go)
    {
        // The packet carries no member ID; only the acting player's request is sent.
        C2M_DoUsurpTheThrone changeMember = new C2M_DoUsurpTheThrone();
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(changeMember);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    void AgreeAsk(GameObject go)
    {
        C2M_ReplyGuildRecruit c2mReplyGuildRecruit = new C2M_ReplyGuildRecruit();
        // Reply type 1 accepts the request; RejectAsk sends 0 for the same asker.
        c2mReplyGuildRecruit.cReplyType = 1;
        c2mReplyGuildRecruit.lAskerAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2mReplyGuildRecruit);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    void RejectAsk(GameObject go)
    {
        C2M_ReplyGuildRecruit c2mReplyGuildRecruit = new C2M_ReplyGuildRecruit();
        c2mReplyGuildRecruit.cReplyType = 0;
        c2mReplyGuildRecruit.lAskerAID = m_MemberObj.lAid;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(c2mReplyGuildRecruit);
        CloseAndDestroyWnd();
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.SOCIAL_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }
    }

    /// <summary>
    /// Swaps in a fresh TweenAlpha on the dark backdrop and enables or disables every child
    /// collider to match bForward. Closing therefore blocks clicks during the fade. Forward runs
    /// alpha from 0.5 to 1 and backward from 1 to 0.5, each over 0.2 s.
    /// </summary>
    public void PlayAnim(bool bForward)
    {
        if (m_BackBlackAlpha != null)
        {
            // The old tween is removed so two tweens never drive the same alpha.
            Destroy(m_BackBlackAlpha);
        }

        m_BackBlackAlpha = m_BackBlack.gameObject.AddComponent<TweenAlpha>();

        // Passing true includes colliders on inactive children, so hidden buttons are toggled too.
        BoxCollider[] boxc = GetComponentsInChildren<BoxCollider>(true);
        if (boxc != null)
        {
            foreach (BoxCollider bc in boxc)
            {
                if (bc != null)
                {
                    bc.enabled = bForward;
                }
            }
        }




        if (bForward)
        {
            m_BackBlackAlpha.from = 0.5f;
            m_BackBlackAlpha.to = 1f;
            m_BackBlackAlpha.duration = 0.2f;
        }
        else
        {
            m_BackBlackAlpha.from = 1f;
            m_BackBlackAlpha.to = 0.5f;
            m_BackBlackAlpha.duration = 0.2f;
        }
        m_BackBlackAlpha.Play(true);

    }

    public void CloseAndDestroyWnd()
    {
        // Starting by name means this string must match the coroutine method's name exactly.
        StartCoroutine("CloseAndDestroyWndCo");
    }

    IEnumerator CloseAndDestroyWndCo()
    {
        PlayAnim(false);
        // The 0.2 s wait matches the tween duration in PlayAnim, so the fade finishes before the
        // object is removed.
        yield return new WaitForSeconds(0.2f);
        DestroyWnd(null);

    }

    /// <summary>
    /// The argument is ignored; Destroy removes the object at the end of the frame.
    /// </summary>
    void DestroyWnd(object obj)
    {
        Destroy(gameObject);
    }
}
