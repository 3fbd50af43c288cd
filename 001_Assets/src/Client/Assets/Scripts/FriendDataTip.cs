/*
 * Shows a detail popup for either a single hero or a friend, whose record carries a lead hero.
 * Create loads the prefab, parents and positions it. The caller then uses one of the SetData
 * overloads, and every overload ends in SetData(ProtoHero). That method fills the shared stats and
 * icons, then either the player layout or the hero skill layout, depending on m_infotype and
 * m_FriendData. The button handlers read m_FriendData to post push, delete and friend-ticket
 * packets. CloseFriendDataTip clears m_FriendData and hides the popup, so
 * SetData(CLIENT_FRIEND_DATA) must run again before those buttons can act.
 */
using UnityEngine;

using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Battle;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;

//伙伴信息和好友详细信息
public class FriendDataTip : MonoBehaviour
{
    /// <summary>
    /// Chooses which layout SetData(ProtoHero) fills. PLAYER is only honoured when m_FriendData is
    /// set; otherwise the field is switched to HERO.
    /// </summary>
    public enum INFOTYPE : byte
    {
        PLAYER,//玩家
        HERO,  //武将
    }

    public UILabel m_Title;
    public UILabel m_HeroLv;
    public UILabel m_HeroName;
    public UILabel m_HeroCost;
    public UILabel m_HeroCostText;
    public UILabel m_Hp;
    public UILabel m_Atk;
    public UILabel m_Def;
    
    public UILabel[] m_SkillName;
    public UILabel[] m_SkillDescription;

    public UILabel m_PlayerMsg;
    public UILabel m_PlayerLv;
    public UILabel m_SubTitle;//个性签名

    public UISprite m_CommentBg;

    public UISprite m_HeroRank;
    public UISprite m_HeroJob;
    public UISprite m_HeroPic;

    public UIDraggablePanel m_CommentDrag;

    /// <summary>
    /// Assigned only by SetData(CLIENT_FRIEND_DATA) and cleared by CloseFriendDataTip. PushFriend,
    /// IsDeleteFriend and the ticket handlers read it to build the invite ID.
    /// </summary>
    public CLIENT_FRIEND_DATA m_FriendData = null;

    public GameObject m_PushButton;
    public GameObject m_DeleteFriendBtn;
    public GameObject m_CloseBtn;
    public GameObject m_SendFriendTicket;
    public GameObject m_SignMsgBtn;

    public GameObject[] m_NoBtnUse;//不需要显示的Btn，用在招募英雄的时候

    public GameObject m_SkillCommentArea;
    public GameObject m_PlayerMsgArea;

    public GameObject m_HeroDataArea;

    /// <summary>
    /// SetData(ProtoHero) writes HERO back into this field whenever the player layout cannot be
    /// shown. After that, later calls on the same instance keep taking the hero path until
    /// something sets PLAYER again.
    /// </summary>
    public INFOTYPE m_infotype;

    #region methods
    /// <summary>
    /// Wires the button handlers. m_SendFriendTicket may be left unassigned and is checked for
    /// null, while the other buttons are used without a check. The signature button is hidden on
    /// every start.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_PushButton).onClick = PushFriend;
        UIEventListener.Get(m_DeleteFriendBtn).onClick = IsDeleteFriend;
        UIEventListener.Get(m_CloseBtn).onClick = CloseFriendDataTip;
        if (m_SendFriendTicket != null)
        {
            UIEventListener.Get(m_SendFriendTicket).onClick = IsSendFriendTicket;
        }
        m_SignMsgBtn.SetActive(false);
    }

    /**
     * 创建新tip的入口函数
     * Arg1 父节点
     * Arg2 以父坐标系为准的位置
     */
    public static FriendDataTip Create(Transform parentTrans, Vector3 localPos)
    {
        // Loads the prefab by name from the friend window folder and takes its FriendDataTip
        // component. Parent and local position are set before activation, so the first frame
        // already shows it in place.
        FriendDataTip newWnd = GData.dataLoadManager.LoadObject("FriendDataTip", "ResGUI/FriendWnd/").GetComponent<FriendDataTip>();
        newWnd.transform.parent = parentTrans;  //父节点为中介节点的子节点
        newWnd.transform.localPosition = localPos;  //以父坐标系为准的位置
        newWnd.gameObject.SetActive(true);   //显示该节点
        return newWnd;
    }


    /// <summary>
    /// Wraps the database record in a ProtoHero and reuses the common fill path.
    /// </summary>
    public void SetData(DB_HERO_DATA HeroDBData)
    {
        SetData(new ProtoHero(HeroDBData));
    }

    public void SetData(CHero PHero)
    { 
        // The ProtoHero overload runs first and writes the unbuffed ATK and DEF. These two lines
        // then overwrite them with base plus buff. For example, nATK 100 with nATKAdd 20 shows
        // "120". Reversing the order would lose the buff.
        SetData((ProtoHero)PHero);
        m_Atk.text = (PHero.nATK + PHero.m_BuffAttr.nATKAdd).ToString();
        m_Def.text = (PHero.nDEF + PHero.m_BuffAttr.nDEFAdd).ToString();
    }

    public void SetData(ProtoHero PHero)
    {
        m_HeroLv.text = string.Format(_STRINGDATA_.GetString(179), PHero.nLevel);
        // Passes SetHeroIcon as the callback, with the hero as its argument, so the picture can be
        // rescaled and offset using that hero's group data.
        m_HeroPic.LoadAndSetIconEx(PHero.GroupData.uSDPicID + "w-00",
            PHero.GroupData.pPicPath,
            "ResDATA/MERC_PIC/" + PHero.GroupData.pPicPath + "/",
            SetHeroIcon, PHero, false, true);

        m_HeroRank.SetIconEx(_HERODATA_.GetPicName(PHero.XmlData.cRank, GData.GetCountry().ToString()), "ui_common01", "ResDATA/ATLAS/", true);

        // Attribute values 1, 2 and 3 pick a job icon. Any other value leaves whatever sprite
        // m_HeroJob already had.
        switch (PHero.XmlData.cAttrib)
        {
            case 1: m_HeroJob.SetIconEx("jobicon_R", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 2: m_HeroJob.SetIconEx("jobicon_G", "ui_common01", "ResDATA/ATLAS/", true); break;
            case 3: m_HeroJob.SetIconEx("jobicon_B", "ui_common01", "ResDATA/ATLAS/", true); break;
        }

        m_Hp.text = PHero.nHPMax.ToString();
        m_Atk.text = PHero.nATK.ToString();
        m_Def.text = PHero.nDEF.ToString();

        // Default title, replaced below when the player layout is used.
        m_Title.text = _STRINGDATA_.GetString(1142);
        if (m_infotype == INFOTYPE.PLAYER && m_FriendData != null)
        {
            m_Title.text = _STRINGDATA_.GetString(5211);
            m_SkillCommentArea.SetActive(false);
            
            // Blanks every skill label with a single space, since the player layout does not show
            // skills.
            for(int i = 0; i < m_SkillName.Length; ++i)
            {
                m_SkillName[i].text = " ";
                m_SkillDescription[i].text = " ";
            }
            m_PlayerMsg.text = m_FriendData.pMsg;
            m_HeroName.text = m_FriendData.pFriendName;
            m_HeroCostText.text = _STRINGDATA_.GetString(172);
            // The cost label pair is reused here to show the friend's level instead of a cost.
            m_HeroCost.text = m_FriendData.nFriendLevel.ToString();
        }
        else
        {
            // Because the field is set here, the HERO block below runs in the same call.
            m_infotype = INFOTYPE.HERO;
            m_HeroName.text = PHero.XmlData.pName;
        }
        if (m_infotype == INFOTYPE.HERO)
        {
            m_PlayerMsgArea.SetActive(false);
            m_HeroCostText.text = _STRINGDATA_.GetString(178) + ":";
            m_HeroCost.text = PHero.XmlData.uCost.ToString();
            m_SubTitle.text = _GAMEDATA_<uint, _STRINGDATA_>.GetData(1145).pString;

            // Fixed slot order of four skills. m_SkillName and m_SkillDescription need at least
            // four entries each.
            CSkill[] Skills = new CSkill[4];
            Skills[0] = new CSkill(PHero.XmlData.uAFSkill);
            Skills[1] = new CSkill(PHero.XmlData.uARSkill);
            Skills[2] = new CSkill(PHero.XmlData.uPFSkill);
            Skills[3] = new CSkill(PHero.XmlData.uPRSkill);
            for (int i = 0; i < Skills.Length; ++i)
            {
                // Each slot formats its own heading string, 4572 + i. For example, slot 2 uses
                // 4574. A skill without data gets a placeholder name and an empty description.
                if (Skills[i].SkillData == null)
                {
                    m_SkillName[i].text = string.Format(_STRINGDATA_.GetString((uint)(4572 + i)), _STRINGDATA_.GetString(4576));
                    m_SkillDescription[i].text = string.Empty;
                }
                else
                {
                    m_SkillName[i].text = string.Format(_STRINGDATA_.GetString((uint)(4572 + i)), Skills[i].SkillData.pName);
                    m_SkillDescription[i].text = TransData.GetSkillTip(Skills[i], PHero.nATK, GData.GetCountry().ToString()) + "\n";
                }
            }

            // Stacks the labels downward, starting 0.5 below the comment background's bottom (its
            // y minus its y scale). Each label is placed, then y drops by its rendered height,
            // relativeSize.y times localScale.y. For example, with background y -10 and scale 40,
            // names start at -50.5. A name of height 1 × 20 puts its description at -70.5.
            float localPosY = m_CommentBg.transform.localPosition.y - m_CommentBg.transform.localScale.y - 0.5f;
            for (int i = 0; i < 4; ++i)
            {
                Vector3 pos = new Vector3(
                    m_SkillName[i].transform.localPosition.x,
                    localPosY,
                    m_SkillName[i].transform.localPosition.z);
                m_SkillName[i].transform.localPosition = pos;
                localPosY -= (m_SkillName[i].relativeSize.y * m_SkillName[i].transform.localScale.y);

                m_SkillDescription[i].transform.localPosition = new Vector3(
                    m_SkillDescription[i].transform.localPosition.x,
                    localPosY,
                    m_SkillDescription[i].transform.localPosition.z);
                localPosY -= m_SkillDescription[i].relativeSize.y * m_SkillDescription[i].transform.localScale.y;
            }
        }

        // A back-key entry is registered only when the friend window exists. CloseFriendDataTip
        // pops it again.
        if (MainScreen.self.m_FriendWnd != null)
        {
            BackKeys.self.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_FRIEND_WND);
        }
        gameObject.SetActive(true);
        GData.soundManager.PlaySound("tip_information", "ResDATA/SOUND");
        // Resets the scroll position only when the drag panel is actually active, so fresh content
        // starts at the top.
        if (m_CommentDrag != null && m_CommentDrag.gameObject.activeInHierarchy) m_CommentDrag.ResetPosition();
    }

    public void SetData(CLIENT_FRIEND_DATA FriendData)
    {
        // Must be stored before delegating, because SetData(ProtoHero) checks it to choose the
        // player layout.
        m_FriendData = FriendData;
        SetData(FriendData.friendDbHeroData);
    }

    public void NoShowBtn()
    {
        foreach (var btn in m_NoBtnUse)
        {
            btn.SetActive(false);
        }
    }
    #region callback
    /// <summary>
    /// Runs from the icon load callback. Each call multiplies the current scale by 0.8, so repeated
    /// calls compound. The y offset is scaled the same way; for example, nOffsetY 10 gives y = 33.5
    /// − 8 = 25.5.
    /// </summary>
    void SetHeroIcon(object obj)
    {
        ProtoHero proHero = obj as ProtoHero;
        if (proHero != null)
        {
            m_HeroPic.transform.localScale = new Vector3(
                m_HeroPic.transform.localScale.x * 0.8f,
                m_HeroPic.transform.localScale.y * 0.8f,
                m_HeroPic.transform.localScale.z);
            m_HeroPic.transform.localPosition = new Vector3(-129f, 33.5f + (-proHero.GroupData.nOffsetY * 0.8f), -5);
        }
    }
    #endregion


    //Push好友
    void PushFriend(GameObject Obj)
    {
        if (m_FriendData == null) return;
        // When the PRESENT_ENERGY bit is set in the friend flags, a note is shown and no packet is
        // sent.
        if ((m_FriendData.dbFriendData.uFlag & (uint)FriendType.PRESENT_ENERGY) != 0)
        {
            Oblefen.Tasks.MainTask.m_MainTask.SendNote(5205);
            return;
        }
        NetworkTask.PostPacket(new C2M_PushFriend()
        {
            lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid)
        });
    }

    void IsDeleteFriend(GameObject Obj)
    {
        if (m_FriendData == null) return;
        // Only entries whose status is FRIEND can be deleted. The confirmation dialog calls
        // DeleteFriend on yes and does nothing on no.
        if (m_FriendData.dbFriendData.uStatus != (uint)FriendType.FRIEND)
        {
            return;
        }
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(5249).pString,
            DeleteFriend, null,
            _GAMEDATA_<uint, _STRINGDATA_>.GetData(46).pString,
               _GAMEDATA_<uint, _STRINGDATA_>.GetData(47).pString);
    }

    void DeleteFriend()
    {
        // Runs only from the confirmation dialog, using the m_FriendData that was current when
        // that dialog was answered.
        NetworkTask.PostPacket(new C2M_DeleteFriend()
        {
            lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid)
        });
    }

    public void CloseFriendDataTip(GameObject Obj)
    {
        // Pops the back-key stack only when its top entry belongs to this tip, either from the
        // friend window or the invite-battle window.
        if (BackKeys.self.GetChildType() == BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_FRIEND_WND
            || BackKeys.self.GetChildType() == BackKeys.BackBtnType.FRIEND_DATA_TIP_BY_INVITE_FRIEND_BATTLE_WND)
            BackKeys.self.RemoveOneWnd();
        m_FriendData = null;
        gameObject.SetActive(false);
    }

    public void IsSendFriendTicket(GameObject Obj)
    {
        // The prompt shows the owned counts of items 2002 and 2001, using 0 when an item is
        // absent. Yes calls BigFriendTicket and no calls NormalFriendTicket.
        AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
            string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(5251).pString,
            _GAMEDATA_<uint, _ITEMDATA_>.GetData(2002).pName,
            GData.PlayerParams.FindItem(2002) == null ? 0 : GData.PlayerParams.FindItem(2002).uNum,
            _GAMEDATA_<uint, _ITEMDATA_>.GetData(2001).pName,
            GData.PlayerParams.FindItem(2001) == null ? 0 : GData.PlayerParams.FindItem(2001).uNum),
            BigFriendTicket, NormalFriendTicket,
            _GAMEDATA_<uint, _ITEMDATA_>.GetData(2002).pName,
            _GAMEDATA_<uint, _ITEMDATA_>.GetData(2001).pName,
            false, false, true);
    }

    void BigFriendTicket()
    {
        // With none of item 2002, an alert naming the item is shown. Otherwise the ticket is sent
        // with cost type 1.
        if (GData.PlayerParams.GetItemNum(2002) == 0)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(5252).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(2002).pName, null);
        }
        else
        {
            NetworkTask.PostPacket(new C2M_FriendTicket()
            {
                cCostType = 1,  //背包的类型
                lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid)
            });
        }
    }

    void NormalFriendTicket()
    {
        // Same as BigFriendTicket, but it checks item 2001 and sends cost type 0.
        if (GData.PlayerParams.GetItemNum(2001) == 0)
        {
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                _GAMEDATA_<uint, _STRINGDATA_>.GetData(5252).pString + _GAMEDATA_<uint, _ITEMDATA_>.GetData(2001).pName, null);
        }
        else
        {
            var OK = new C2M_FriendTicket();
            {
                OK.cCostType = 0;
                OK.lInviteID = SVR_DEFINE.LoginID2InviteID(m_FriendData.dbFriendData.lFAid);
            }
            NetworkTask.PostPacket(OK);
        }
    }
    #endregion
}
